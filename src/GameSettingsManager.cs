/*
 * Keeps the settings panel's quality, sound, music and control toggles in step with small integer
 * choices stored in PlayerPrefs. Awake publishes the instance and shows the stored control type.
 * OnEnable calls CheckSettings each time the panel opens, which shows the matching toggle images
 * and enables or disables the two audio sources. The public setters save the chosen index to
 * PlayerPrefs and update the images at once, so the next opening shows the same state. Sound
 * changes also start or stop every AudioSource in the scene through StartAudio and StopAudio.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently woken instance is the one other scripts reach.
    /// </summary>
    public static GameSettingsManager instance;
    int soundValue;
    int musicValue;
    int graphicsValue;
    public Image[] qualitySettings;
    public Image[] controlImages;
    public Image[] soundImage;
    public Image[] MusicImage;
    public AudioSource soundAudioSource;
    public AudioSource musicAudioSource;
    int quality_Value;
    int controlType;
    int j;
    AudioSource[] allAudioSource;

    private void Awake()
    {
        instance = this;
        graphicsValue = PlayerPrefs.GetInt("Graphics", 0);
        soundValue = PlayerPrefs.GetInt("Sound", 0);
        musicValue = PlayerPrefs.GetInt("Music", 0);
        controlType = PlayerPrefs.GetInt("Controls", 0);

        // Only stored values 0 to 2 show an image. Other images are not hidden here, so their
        // starting state comes from the scene. Any other value hides every control image.
        if (controlType == 0)
            controlImages[controlType].gameObject.SetActive(true);
        else if (controlType == 1)
            controlImages[controlType].gameObject.SetActive(true);
        else if (controlType == 2)
            controlImages[controlType].gameObject.SetActive(true);
        else
        {
            for (int i = 0; i < controlImages.Length; i++)
            {
                controlImages[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        // Runs on each enable, so a change saved elsewhere is reflected the next time the panel
        // opens.
        CheckSettings();
    }

    void CheckSettings()
    {
        quality_Value = PlayerPrefs.GetInt("Quality", 0);
        // Only the highlighted image is restored here. The engine quality level itself is applied
        // only in SetQuality.
        if (quality_Value == 0)
            qualitySettings[quality_Value].gameObject.SetActive(true);
        else if (quality_Value == 1)
            qualitySettings[quality_Value].gameObject.SetActive(true);
        else if (quality_Value == 2)
            qualitySettings[quality_Value].gameObject.SetActive(true);
        else
        {
            for (int i = 0; i < qualitySettings.Length; i++)
            {
                qualitySettings[i].gameObject.SetActive(false);
            }
        }

        // All sound images are hidden first so exactly one shows for 0 or 1. Any other value
        // leaves none showing and the source unchanged.
        j = 0;
        while (j < soundImage.Length)
        {
            soundImage[j].gameObject.SetActive(false);
            j++;
        }

        if (PlayerPrefs.GetInt("Sound", 0) == 0)
        {
            soundImage[0].gameObject.SetActive(true);
            soundAudioSource.enabled = true;
            // StartAudio plays every scene AudioSource, so turning sound on also resumes music.
            StartAudio();
        }
        else if (PlayerPrefs.GetInt("Sound", 0) == 1)
        {
            soundImage[1].gameObject.SetActive(true);
            soundAudioSource.enabled = false;
            StopAudio();
        }

        j = 0;
        while (j < MusicImage.Length)
        {
            MusicImage[j].gameObject.SetActive(false);
            j++;
        }

        // Music only enables or disables its own source and never calls StartAudio or StopAudio.
        if (PlayerPrefs.GetInt("Music", 0) == 0)
        {
            MusicImage[0].gameObject.SetActive(true);
            musicAudioSource.enabled = true;
        }
        else if (PlayerPrefs.GetInt("Music", 0) == 1)
        {
            MusicImage[1].gameObject.SetActive(true);
            musicAudioSource.enabled = false;
        }
    }

    public void SetQuality(int _index)
    {
        // The index is saved before it is used. It must fall inside qualitySettings and be a valid
        // engine quality level, or the array access throws after the save.
        PlayerPrefs.SetInt("Quality", _index);

        for (int i = 0; i < qualitySettings.Length; i++)
        {
            qualitySettings[i].gameObject.SetActive(false);
        }
        qualitySettings[_index].gameObject.SetActive(true);
        QualitySettings.SetQualityLevel(_index);
    }

    public void CheckSound(int _index)
    {
        // Values other than 0 and 1 are still saved below but change nothing on screen.
        if (_index == 0)
        {
            soundImage[0].gameObject.SetActive(true);
            soundImage[1].gameObject.SetActive(false);
            soundAudioSource.enabled = true;
            StartAudio();
        }
        else if (_index == 1)
        {
            soundImage[1].gameObject.SetActive(true);
            soundImage[0].gameObject.SetActive(false);
            soundAudioSource.enabled = false;
            StopAudio();
        }
        PlayerPrefs.SetInt("Sound", _index);
    }

    public void CheckMusic(int _index)
    {
        if (_index == 0)
        {
            MusicImage[0].gameObject.SetActive(true);
            MusicImage[1].gameObject.SetActive(false);
            musicAudioSource.enabled = true;
        }
        else if (_index == 1)
        {
            MusicImage[1].gameObject.SetActive(true);
            MusicImage[0].gameObject.SetActive(false);
            musicAudioSource.enabled = false;
        }
        PlayerPrefs.SetInt("Music", _index);
    }

    public void ControlSettings(int _index)
    {
        // Saved before the images change. Indices outside 0 to 2 leave every control image hidden.
        PlayerPrefs.SetInt("Controls", _index);
        for (int i = 0; i < controlImages.Length; i++)
        {
            controlImages[i].gameObject.SetActive(false);
        }

        if (_index == 0)
            controlImages[_index].gameObject.SetActive(true);
        else if (_index == 1)
            controlImages[_index].gameObject.SetActive(true);
        else if (_index == 2)
            controlImages[_index].gameObject.SetActive(true);
    }

    /// <summary>
    /// Plays every AudioSource active in the scene that is not already playing, music included, not
    /// just soundAudioSource.
    /// </summary>
    public void StartAudio()
    {
        allAudioSource = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        foreach (AudioSource audioS in allAudioSource)
        {
            if (!audioS.isPlaying)
                audioS.Play();
        }
    }
    /// <summary>
    /// Stops every AudioSource found, music included, even though musicAudioSource stays enabled.
    /// </summary>
    public void StopAudio()
    {
        allAudioSource = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        foreach (AudioSource audioS in allAudioSource)
        {
            audioS.Stop();
        }
    }

}
