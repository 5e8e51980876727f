using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a message into this object's Text one letter at a time.
/// </summary>
public class TypingLevels : MonoBehaviour
{
    /// <summary>
    /// A new message replaces one that is still being typed.
    /// </summary>
    public void Typer(string message, float delay)
    {
        StopAllCoroutines();
        StartCoroutine(Type(message, delay));
    }

    IEnumerator Type(string message, float delay)
    {
        Text text = GetComponent<Text>();
        text.text = "";
        foreach (char letter in message)
        {
            text.text += letter;
            yield return new WaitForSeconds(delay);
        }
    }
}
