/*
 * Lets the player choose low, medium or high graphics quality. The choice is stored under the
 * quality key as 0, 1 or 2, applied as Unity quality levels 2, 3 and 6, and marked by one
 * indicator image. Start reapplies the saved choice, and a missing key reads as 0, so new players
 * start on low. The settings panel opens by itself only while the settingpannel flag is unset.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class qualitysetting : MonoBehaviour
{
    public GameObject lowimage;
    public GameObject mediumimage;
    public GameObject highimage;
    public GameObject settingpannel;

    private BloomOptimized bloom;
    private Antialiasing antialiasing;



    private void Awake()
    {
        bloom = Camera.main.GetComponent<BloomOptimized>();
       
        antialiasing = Camera.main.GetComponent<Antialiasing>();
    }

    private void Start()
    {


        // The flag reads 0 until it is set, so this branch runs once unless preferences are
        // deleted.
        if (PlayerPrefs.GetInt("settingpannel") == 0)
        {
            settingpannel.SetActive(true);
            PlayerPrefs.SetInt("settingpannel", 1);
        }

        if (PlayerPrefs.GetInt("quality") == 0)
        {
            QualitySettings.SetQualityLevel(2);
            lowimage.SetActive(true); mediumimage.SetActive(false); highimage.SetActive(false);

        }
        if (PlayerPrefs.GetInt("quality") == 1)
        {
            mediumimage.SetActive(true);
            QualitySettings.SetQualityLevel(3);
            lowimage.SetActive(false); highimage.SetActive(false);
        }
        if (PlayerPrefs.GetInt("quality") == 2)
        {
            QualitySettings.SetQualityLevel(6);
            highimage.SetActive(true);
            lowimage.SetActive(false); mediumimage.SetActive(false);
        }





    }



    public void QualityHigh()
    {
        PlayerPrefs.SetInt("quality", 2);
        highimage.SetActive(true);
        lowimage.SetActive(false); mediumimage.SetActive(false);
        QualitySettings.SetQualityLevel(6);
    }

    public void QualityMedium()
    {
        PlayerPrefs.SetInt("quality", 1);
        mediumimage.SetActive(true);
        lowimage.SetActive(false); highimage.SetActive(false);
        QualitySettings.SetQualityLevel(3);
    }

    public void QualityLow()
    {

        PlayerPrefs.SetInt("quality", 0);
        lowimage.SetActive(true);
        mediumimage.SetActive(false); highimage.SetActive(false);
        // Low also turns HDR off on the main camera.
        Camera.main.allowHDR = false;
        QualitySettings.SetQualityLevel(2);
    }

    public void settingButton()
    {

        settingpannel.SetActive(true);


    }

    public void settingcross()
    {
        settingpannel.SetActive(false);

    }




}
