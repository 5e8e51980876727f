using UnityEngine;

/// <summary>
/// Highlight of the current level button: pulses the object's scale while enabled.
/// </summary>
public class BubbleFast : MonoBehaviour
{
    private Vector3 normalScale;

    private void Awake()
    {
        normalScale = transform.localScale;
    }

    private void Update()
    {
        transform.localScale = normalScale * (1 + 0.1f * Mathf.Sin(Time.time * 8f));
    }

    private void OnDisable()
    {
        transform.localScale = normalScale;
    }
}
