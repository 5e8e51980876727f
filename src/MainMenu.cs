/*
 * Runs the main menu. It switches between the vehicle and level selection panels and marks level
 * buttons as unlocked from the count stored under "Level". SelectLevel fills the static LevelInfo
 * fields with the mission type, target and time for the chosen level. Play loads gameplay only
 * once LevelInfo.levelTime is positive, so SelectLevel must come first. A "Purchasing" value of 1
 * takes a direct path with no loading delay; otherwise the loading panel and LoadingManager are
 * used. Earnings, level progress and skip state are read from and written to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using ToastPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Indexed by the stored "Car" value in SetupCars.
    /// </summary>
    public GameObject[] Cars;
    public GameObject Splash;
    /// <summary>
    /// One overlay per mode. SelectMode shows them all, then hides the chosen one.
    /// </summary>
    public GameObject[] blacks;
    public GameObject VehicleSelection;
    public GameObject LevelSelection;
    public GameObject garage;
    public GameObject nativePlay;
    public TypingLevels MissionText;
    public GameObject qualityPanel;
    public GameObject Loading;

    public GameObject SkipDialog;
    /// <summary>
    /// One button per level index. Child 0 carries the BubbleFast pulse and child 1 is hidden when
    /// a level opens.
    /// </summary>
    public Button[] levelHolder;

    private static MainMenu _instance;
    public static MainMenu Instance { get { return _instance; } }
    /// <summary>
    /// Copy of the stored "Level", or 1 when that key is missing.
    /// </summary>
    private int unlockedLevels;
    private Button[] bns;
    private AsyncOperation async;
    public string[] message;

    private Slider loadingSlider;

    // Start is called before the first frame update
    void Start()
    {

        // The instance is published in Start, so other scripts see it only after the first frame
        // begins.
        _instance = this;
        Time.timeScale = 1;
        // unlockedLevels is still 0 at this point, so the loop in UnlockLevels is skipped. Only
        // the button for the stored level has its child 1 hidden and starts pulsing.
        UnlockLevels(unlockedLevels);
    }

    IEnumerator RemoveSplash()
    {
        yield return new WaitForSeconds(3);
        Splash.SetActive(false);
    }

    void SetupCars()
    {
        // Falls back to car 0 when no "Car" key exists. The stored index must be inside Cars.
        int playerSelected = 0;
        if (PlayerPrefs.HasKey("Car"))
        {
            playerSelected = PlayerPrefs.GetInt("Car");
        }
        else
        {
            playerSelected = 0;
        }

        Cars[playerSelected].SetActive(true);
    }

    public void StartQuality()
    {
        qualityPanel.SetActive(true);
    }
    public void CrossQuality()
    {
        qualityPanel.SetActive(false);
    }

    /// <summary>
    /// num counts buttons from index 0 that become interactable with child 1 hidden. Then the
    /// button for the stored level pulses. For example, with Level 3 and num 3, buttons 0 to 2 open
    /// and button 2 pulses. This needs Level of at least 1 and num no larger than
    /// levelHolder.Length.
    /// </summary>
    public void UnlockLevels(int num)
    {
        if (PlayerPrefs.HasKey("Level"))
        {
            unlockedLevels = PlayerPrefs.GetInt("Level");
        }
        else
        {
            unlockedLevels = 1;
        }
        for (int i = 0; i < num; i++)
        {
            levelHolder[i].transform.GetChild(1).gameObject.SetActive(false);
            levelHolder[i].GetComponent<Button>().interactable = true;
        }
        levelHolder[unlockedLevels - 1].transform.GetChild(1).gameObject.SetActive(false);
        levelHolder[unlockedLevels - 1].transform.GetChild(0).GetComponent<BubbleFast>().enabled = true;
    }

    public void LetsStart()
    {
        AdsLoader.instance.MainMenu_Ads();
        garage.SetActive(false);
        nativePlay.SetActive(true);
        // A "Purchasing" value of 1 opens level selection at once; otherwise a two-second loading
        // panel comes first.
        if (PlayerPrefs.GetInt("Purchasing") == 1)
        {
            DeselectAll();
            LevelSelection.SetActive(true);
            UnlockLevels(unlockedLevels);
        }
        else
        {
            StartCoroutine(VtoLForClient());
        }
    }
    IEnumerator VtoLForClient()
    {
        Loading.SetActive(true);
        yield return new WaitForSeconds(2);
        DeselectAll();
        LevelSelection.SetActive(true);
        UnlockLevels(unlockedLevels);
        // LoadingManager on the loading panel is turned off before the panel is hidden, so
        // reopening the panel later does not start it.
        Loading.GetComponent<LoadingManager>().enabled = false;
        Loading.SetActive(false);
    }

    public void VehicleSelect()
    {
        DeselectAll();
        VehicleSelection.SetActive(true);
        garage.SetActive(true);
        nativePlay.SetActive(false);
        // Starts RCCCarChange's WaitAnim coroutine on this object, so it stops if this menu is
        // disabled.
        StartCoroutine(RCCCarChange._instance.WaitAnim());
    }

    void DeselectAll()
    {
        LevelSelection.SetActive(false);
        VehicleSelection.SetActive(false);
    }

    public void SelectMode(int index)
    {
        DeselectMode();
        // The mode index goes into the static LevelInfo for the gameplay scene to read.
        LevelInfo.envType = index;
        blacks[index].SetActive(false);
    }

    void DeselectMode()
    {
        foreach (GameObject go in blacks)
        {
            go.SetActive(true);
        }
    }

    public void SelectLevel(int level)
    {
        {

            // Stops the pulse on every unlocked button, then starts it on the chosen one.
            for (int i = 0; i < unlockedLevels; i++)
            {
                levelHolder[i].transform.GetChild(0).GetComponent<BubbleFast>().enabled = false;
            }
            levelHolder[level].transform.GetChild(0).GetComponent<BubbleFast>().enabled = true;

            // message must hold an entry for each level index, plus index 25 used by Play.
            MissionText.Typer(message[level], .1f);

            // currentlevel is 1-based while level is the 0-based button index. For example, index
            // 4 gives level 5, a destruction mission with a target of 4.
            LevelInfo.currentlevel = level + 1;
            // Types repeat every five levels: Drift, Travel, Air, Speed, Distruct. Each cycle
            // raises the target, for example Air 10, 15, 20, 25, 30. An index outside 0 to 24
            // leaves the previous LevelInfo values in place.
            switch (level)
            {
                case 0:
                    LevelInfo.levelType = (int)GameManager.MissionType.Drift;
                    LevelInfo.driftCount = 1;
                    LevelInfo.levelTime = 300;
                    break;
                case 1:
                    LevelInfo.levelType = (int)GameManager.MissionType.Travel;
                    LevelInfo.distanceToTravel = 600;
                    LevelInfo.levelTime = 300;
                    break;
                case 2:
                    LevelInfo.levelType = (int)GameManager.MissionType.Air;
                    LevelInfo.airTime = 10;
                    LevelInfo.levelTime = 300;
                    break;
                case 3:
                    LevelInfo.levelType = (int)GameManager.MissionType.Speed;
                    LevelInfo.speedTime = 3;
                    LevelInfo.levelTime = 400;
                    break;
                case 4:
                    LevelInfo.levelType = (int)GameManager.MissionType.Distruct;
                    LevelInfo.distriction = 4;
                    LevelInfo.levelTime = 300;
                    break;
                case 5:
                    LevelInfo.levelType = (int)GameManager.MissionType.Drift;
                    LevelInfo.driftCount = 2;
                    LevelInfo.levelTime = 300;
                    break;
                case 6:
                    LevelInfo.levelType = (int)GameManager.MissionType.Travel;
                    LevelInfo.distanceToTravel = 1000;
                    LevelInfo.levelTime = 300;
                    break;
                case 7:
                    LevelInfo.levelType = (int)GameManager.MissionType.Air;
                    LevelInfo.airTime = 15;
                    LevelInfo.levelTime = 300;
                    break;
                case 8:
                    LevelInfo.levelType = (int)GameManager.MissionType.Speed;
                    LevelInfo.speedTime = 6;
                    LevelInfo.levelTime = 300;
                    break;
                case 9:
                    LevelInfo.levelType = (int)GameManager.MissionType.Distruct;
                    LevelInfo.distriction = 6;
                    LevelInfo.levelTime = 300;
                    break;
                case 10:
                    LevelInfo.levelType = (int)GameManager.MissionType.Drift;
                    LevelInfo.driftCount = 3;
                    LevelInfo.levelTime = 300;
                    break;
                case 11:
                    LevelInfo.levelType = (int)GameManager.MissionType.Travel;
                    LevelInfo.distanceToTravel = 1500;
                    LevelInfo.levelTime = 300;
                    break;
                case 12:
                    LevelInfo.levelType = (int)GameManager.MissionType.Air;
                    LevelInfo.airTime = 20;
                    LevelInfo.levelTime = 400;
                    break;
                case 13:
                    LevelInfo.levelType = (int)GameManager.MissionType.Speed;
                    LevelInfo.speedTime = 10;
                    LevelInfo.levelTime = 400;
                    break;
                case 14:
                    LevelInfo.levelType = (int)GameManager.MissionType.Distruct;
                    LevelInfo.distriction = 8;
                    LevelInfo.levelTime = 400;
                    break;
                case 15:
                    LevelInfo.levelType = (int)GameManager.MissionType.Drift;
                    LevelInfo.driftCount = 4;
                    LevelInfo.levelTime = 400;
                    break;
                case 16:
                    LevelInfo.levelType = (int)GameManager.MissionType.Travel;
                    LevelInfo.distanceToTravel = 2000;
                    LevelInfo.levelTime = 400;
                    break;
                case 17:
                    LevelInfo.levelType = (int)GameManager.MissionType.Air;
                    LevelInfo.airTime = 25;
                    LevelInfo.levelTime = 400;
                    break;
                case 18:
                    LevelInfo.levelType = (int)GameManager.MissionType.Speed;
                    LevelInfo.speedTime = 15;
                    LevelInfo.levelTime = 400;
                    break;
                case 19:
                    LevelInfo.levelType = (int)GameManager.MissionType.Distruct;
                    LevelInfo.distriction = 10;
                    LevelInfo.levelTime = 400;
                    break;
                case 20:
                    LevelInfo.levelType = (int)GameManager.MissionType.Drift;
                    LevelInfo.driftCount = 5;
                    LevelInfo.levelTime = 400;
                    break;
                case 21:
                    LevelInfo.levelType = (int)GameManager.MissionType.Travel;
                    LevelInfo.distanceToTravel = 2500;
                    LevelInfo.levelTime = 400;
                    break;
                case 22:
                    LevelInfo.levelType = (int)GameManager.MissionType.Air;
                    LevelInfo.airTime = 30;
                    LevelInfo.levelTime = 400;
                    break;
                case 23:
                    LevelInfo.levelType = (int)GameManager.MissionType.Speed;
                    LevelInfo.speedTime = 20;
                    LevelInfo.levelTime = 400;
                    break;
                case 24:
                    LevelInfo.levelType = (int)GameManager.MissionType.Distruct;
                    LevelInfo.distriction = 12;
                    LevelInfo.levelTime = 400;
                    break;
            }
        }
    }

    public void Play()
    {
        // With no time set, no level has been chosen, so the message at index 25 is shown instead
        // of loading.
        if (LevelInfo.levelTime <= 0)
        {
            MissionText.Typer(message[25], .1f);
            return;
        }

        if (PlayerPrefs.GetInt("Purchasing") == 1)
        {
            // Loads scene at build index 2 directly; the loading argument is not used.
            LoadScene(2, Loading);
        }
        else
        {
            // The non-purchase path loads the gameplay scene by name through LoadingManager.
            Loading.SetActive(true);
            LoadingManager.instance.LoadLevel("ATMP");
        }

    }

    public void LoadScene(int level, GameObject loading)
    {
        StartCoroutine(LoadAsyncGameplay(level));
    }

    IEnumerator LoadAsyncGameplay(int lev)
    {
        // The operation is kept in a field, and the coroutine yields each frame until the scene
        // has loaded.
        async = SceneManager.LoadSceneAsync(lev);
        while (!async.isDone)
        {
            yield return null;
        }
    }

    public void IncreamentEarning(int inc)
    {
        // Adds inc to the stored "Earning", then asks RCCCarChange to refresh its display.
        int earning = PlayerPrefs.GetInt("Earning");
        earning += inc;
        PlayerPrefs.SetInt("Earning", earning);
        RCCCarChange.Instance.SetupEarning();
    }

    public void IncreamentLevel()
    {
        int level = 0;
        if (PlayerPrefs.HasKey("Level"))
        {
            level = PlayerPrefs.GetInt("Level");
        }
        else
        {
            level = 1;
        }

        // Capped at 25. A missing key counts as 1 and becomes 2, while 25 stays 25.
        if (level < 25)
        {
            level++;
        }

        PlayerPrefs.SetInt("Level", level);
        // Opens every button up to the new level, then closes the skip dialog.
        UnlockLevels(level);
        NoSkip();
    }

    public void FreeCashButton()
    {
        // Only records the flag; nothing in this class reads it.
        PlayerPrefs.SetInt("FreeCashAdds", 1);
    }

    /// <summary>
    /// Opens the developer's page in the app store.
    /// </summary>
    public void More()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void RateUs()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void SkipButton()
    {
        SkipDialog.SetActive(true);
    }

    public void YesSkipThisLevel()
    {
        if (PlayerPrefs.GetInt("Purchasing") == 1)
        {
            // Progress is advanced by GameManager. The buttons are then refreshed with the count
            // held in unlockedLevels.
            GameManager.Instance.IncreamentLevel();
            UnlockLevels(unlockedLevels);
        }
        else
        {
            // Only the "SkipLevel" flag is stored; the level itself is not advanced here.
            PlayerPrefs.SetInt("SkipLevel", 1);
            UnlockLevels(unlockedLevels);
        }
    }

    /// <summary>
    /// Same step as IncreamentLevel, but it also updates the unlockedLevels field before refreshing
    /// the buttons.
    /// </summary>
    public void UnlockSkipLevel()
    {
        if (PlayerPrefs.HasKey("Level"))
        {
            unlockedLevels = PlayerPrefs.GetInt("Level");
        }
        else
        {
            unlockedLevels = 1;
        }

        if (unlockedLevels < 25)
        {
            unlockedLevels++;
        }

        PlayerPrefs.SetInt("Level", unlockedLevels);
        UnlockLevels(unlockedLevels);
        NoSkip();
    }


    public void NoSkip()
    {
        SkipDialog.SetActive(false);
    }

    public void OnFreecash()
    {
        // Without a network connection a toast is shown instead of asking AdsLoader for the
        // free-cash ad.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ToastHelper.ShowToast("No Internet Connection", false);
        }
        else
        {
            AdsLoader.instance.FreeCash();
        }
    }

    public void OnMore()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void OnPurchased(string id)
    {
        // Hands the product id to PurchasingScript's BuyProductID.
        PurchasingScript.Instance.BuyProductID(id);
    }
}
