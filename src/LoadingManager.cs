using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on a scene's loading panel and loads the next scene; it starts no load by itself.
/// </summary>
public class LoadingManager : MonoBehaviour
{
    public static LoadingManager instance;
    private AsyncOperation async;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Works while the component is disabled too, since the load runs as a coroutine.
    /// </summary>
    public void LoadLevel(string name)
    {
        StartCoroutine(LoadAsync(name));
    }

    IEnumerator LoadAsync(string name)
    {
        async = SceneManager.LoadSceneAsync(name);
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
