using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's garage: shows the selected car and the saved earning.
/// </summary>
public class RCCCarChange : MonoBehaviour
{
    public static RCCCarChange _instance;
    public static RCCCarChange Instance { get { return _instance; } }
    // The car the race spawns.
    public static int selectedCar;
    public GameObject[] cars;
    public Text earningText;

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        SetupEarning();
    }

    public int GetEarning()
    {
        return PlayerPrefs.GetInt("Earning");
    }

    public void SetupEarning()
    {
        earningText.text = GetEarning().ToString();
    }

    /// <summary>
    /// Waits for the garage to open, then shows the selected car.
    /// </summary>
    public IEnumerator WaitAnim()
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].SetActive(i == selectedCar);
        }
    }
}
