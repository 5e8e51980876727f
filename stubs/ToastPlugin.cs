// Stand-in for the Android toast plug-in (ToastPlugin): the device's toast is printed instead.
namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string text, bool isLong)
        {
            System.Console.WriteLine("Toast: " + text);
        }
    }
}
