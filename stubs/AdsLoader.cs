// Stand-in for the ad service (AdsLoader): prints each placement asked for and shows no ad.
using System.Runtime.CompilerServices;

public class AdsLoader
{
    public static AdsLoader instance = new AdsLoader();

    public void MainMenu_Ads() { Ask(); }
    public void FreeCash() { Ask(); }
    public void PauseMenuAds() { Ask(); }
    public void Pause_RestartAds() { Ask(); }
    public void Pause_HomeAds() { Ask(); }
    public void GameOver_NextAds() { Ask(); }
    public void GameOver_RestartAds() { Ask(); }
    public void GameOver_HomeAds() { Ask(); }

    void Ask([CallerMemberName] string placement = "")
    {
        System.Console.WriteLine("Ad: " + placement + " (no ad shown)");
    }
}
