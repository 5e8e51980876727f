/*
 * Reads saved player preferences once at scene start, turning the sound and music AudioSources on
 * or off and setting the directional light's shadows.
 */
using UnityEngine;

public class CheckQualitySettingsOnGamePlay : MonoBehaviour {

    public static CheckQualitySettingsOnGamePlay instance;
    public Light directionalLight;
    public GameObject soundSource;
    public GameObject musicSource;

    // Use this for initialization
    void Start () {
        instance = this; 

        CheckSettings ();
    }

    void CheckSettings(){
        // A missing key reads as 0, so sound is on by default; any nonzero value disables it.
        if(PlayerPrefs.GetInt("Sound", 0) == 0 ){
            soundSource.GetComponent<AudioSource>().enabled = true;

        }else{
            soundSource.GetComponent<AudioSource>().enabled = false;
        }


        if(PlayerPrefs.GetInt("Music", 0) == 0){
            musicSource.GetComponent<AudioSource>().enabled = true;

        }else{
            musicSource.GetComponent<AudioSource>().enabled = false;
        }

      
        // Graphics 0 gives soft shadows and 1 gives none; any other value leaves shadows
        // unchanged.
        if(PlayerPrefs.GetInt("Graphics", 0) == 0 ){
            directionalLight.shadows = LightShadows.Soft;

        }else if(PlayerPrefs.GetInt("Graphics", 0) == 1 ){
            directionalLight.shadows = LightShadows.None;
        }


    }
}
