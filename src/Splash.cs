/*
 * Waits 0.8 seconds, optionally deleting all saved PlayerPrefs first, then asks LoadingManager to
 * load the Menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Splash : MonoBehaviour
{
    public bool ClearData;
    IEnumerator Start()
    {
        if (ClearData)
        {
            PlayerPrefs.DeleteAll();
        }
        yield return new WaitForSeconds(0.8f);
        LoadingManager.instance.LoadLevel("Menu");
    }
}
