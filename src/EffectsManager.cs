using UnityEngine;

/// <summary>
/// Holds the race's effects: 0 the landing blast, 2 the landing dust.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public static EffectsManager Instance;
    public GameObject[] effects;

    private void Awake()
    {
        Instance = this;
    }

    public void PlayEffect(int index, Vector3 position)
    {
        effects[index].transform.position = position;
        foreach (ParticleSystem particle in effects[index].GetComponentsInChildren<ParticleSystem>())
        {
            particle.Play();
        }
    }
}
