/*
 * Shows the end-of-round screen from values the gameplay scene leaves in PlayerPrefs. The
 * "GameOver" string picks the level-complete or crash panel. The stored "Level" decides whether
 * the next button and the rate prompt appear. "Earning" and "Time" fill the two texts. Start also
 * adds the round's earning to the saved "TotalEarning". Each button handler requests an ad through
 * AdsLoader, shows the loading panel and passes the scene change to LoadingManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    public GameObject crash;
    public GameObject levelComplete;
    public GameObject loading;
    public GameObject nextButton;
    public GameObject rateNowPanel;
    public Text totalEarningTxt;
    public Text timeTxt;
    public int totalEarning;
    /// <summary>
    /// Stored level read once in Awake; only the rate-prompt check uses this copy, while the other
    /// checks read PlayerPrefs again.
    /// </summary>
    int levelpref;

    private void Awake()
    {
        levelpref = PlayerPrefs.GetInt("Level");
    }

    void Start()
    {
        AudioListener.volume = 1;
        Time.timeScale = 1;
        if (PlayerPrefs.GetString("GameOver") == "LevelComplete")
        {
            // Level 20 is treated as the last: below it a next button is offered, from 20 on it is
            // hidden.
            if (PlayerPrefs.GetInt("Level") < 20)
            {
                nextButton.SetActive(true);
                levelComplete.SetActive(true);
            }

            if (PlayerPrefs.GetInt("Level") >= 20)
            {
                levelComplete.SetActive(true);
                nextButton.SetActive(false);
            }

            // The prompt shows only on the listed levels and only while "Rate" is 0. RateNow_Yes
            // sets it to 1, which stops the prompt from coming back.
            if ((PlayerPrefs.GetInt("Rate") == 0) && (levelpref == 3 || levelpref == 6 || levelpref == 9 || levelpref == 11 || levelpref == 15 || levelpref == 18))
                rateNowPanel.SetActive(true);
        }
        if (PlayerPrefs.GetString("GameOver") == "Crash")
        {
            // On a crash the next button stays in the layout but cannot be pressed.
            nextButton.GetComponent<Button>().interactable = false;
            crash.SetActive(true);
        }

        // The round's earning is added to the running total and saved, for example 500 + 120 =
        // 620. The text below shows only this round's 120.
        totalEarning = PlayerPrefs.GetInt("TotalEarning") + PlayerPrefs.GetInt("Earning");
        PlayerPrefs.SetInt("TotalEarning", totalEarning);
        timeTxt.text = " " + PlayerPrefs.GetInt("Time") + " Sec";
        totalEarningTxt.text = " $" + PlayerPrefs.GetInt("Earning");
    }
    void Update()
    {

    }

    public void NextBtnFun()
    {
        // Acts whenever Start shows the button, below level 20.
        if (PlayerPrefs.GetInt("Level") < 20)
        {
            AdsLoader.instance.GameOver_NextAds();
            loading.SetActive(true);
            // Same "unlock" flag that HomeBtnFun sets before the menu loads.
            PlayerPrefs.SetInt("unlock", 1);
            LoadingManager.instance.LoadLevel("Menu");
        }
    }

    public void RestartBtnFun()
    {
        AdsLoader.instance.GameOver_RestartAds();
        loading.SetActive(true);
        // Restart reloads the gameplay scene directly and leaves "unlock" untouched.
        LoadingManager.instance.LoadLevel("ATMP");
    }

    public void HomeBtnFun()
    {
        AdsLoader.instance.GameOver_HomeAds();
        loading.SetActive(true);
        PlayerPrefs.SetInt("unlock", 1);
        LoadingManager.instance.LoadLevel("Menu");
    }
    public void RateNow_Yes()
    {
        PlayerPrefs.SetInt("Rate", 1);
        // Opens the store listing for this app's own identifier, and the rate prompt is not shown
        // again.
        Application.OpenURL("market://details?id=" + Application.identifier);
        rateNowPanel.SetActive(false);
    }

    public void RateNow_No()
    {
        rateNowPanel.SetActive(false);
        PlayerPrefs.SetInt("Rate", 0);
    }

}
