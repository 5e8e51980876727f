// Stand-in for the billing service (PurchasingScript): every purchase answers unpaid, and the
// "Purchasing" key is never set here.
public class PurchasingScript
{
    public static PurchasingScript Instance = new PurchasingScript();

    public void BuyProductID(string productId)
    {
        System.Console.WriteLine("Purchase " + productId + ": not paid");
    }
}
