// Stand-in for the renderer's camera effects (UnityStandardAssets.ImageEffects): plain components.
namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour { }

    public class Antialiasing : UnityEngine.MonoBehaviour { }
}
