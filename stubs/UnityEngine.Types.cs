// Stand-in for the rest of the Unity engine that the scripts call (UnityEngine): math and colour values,
// saved settings, physics components, device, audio, lighting and particles. Plain code in place of the
// engine: nothing is rendered or played, and no collision geometry is simulated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }

        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + 2w(u x v) + 2u x (u x v), with u the vector part.
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color blue { get { return new Color(0, 0, 1); } }
    }

    public static class ColorUtility
    {
        /// <summary>Reads #RRGGBB or #RRGGBBAA.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color();
            // Only #RRGGBB and #RRGGBBAA are read here; Unity also accepts the short #RGB and
            // #RGBA forms and colour names such as red.
            if (htmlString == null || htmlString[0] != '#' || (htmlString.Length != 7 && htmlString.Length != 9)
                || !uint.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                return false;
            if (htmlString.Length == 7)
                v = v << 8 | 0xFF;
            color = new Color((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Draws nothing here, while Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class HideInInspector : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public static class LayerMask
    {
        // The engine's built-in layers, then the project's user layer 8.
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground" };
        public static int GetMask(params string[] layerNames) { return layerNames.Sum(n => 1 << Array.IndexOf(layers, n)); }
    }

    /// <summary>Saved keys, kept for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> prefs = new SortedDictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); }
        /// <summary>Every saved key and value (the host's view, for the example's show).</summary>
        public static IEnumerable<KeyValuePair<string, object>> All { get { return prefs; } }
    }

    /// <summary>Its velocity moves its transform every frame; the angular values are kept.</summary>
    public class Rigidbody : Component
    {
        /// <summary>
        /// No gravity or drag changes the velocity here, unlike Unity's Rigidbody, which uses
        /// gravity by default.
        /// </summary>
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float angularDrag = 0.05f;
    }

    public class Collider : Component { }

    /// <summary>A contact, delivered by the host as OnCollisionEnter/OnCollisionExit.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit { }

    public static class Physics
    {
        /// <summary>No geometry is simulated, so nothing is hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public static class Input
    {
        /// <summary>The accelerometer; the host sets it.</summary>
        public static Vector3 acceleration { get; set; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// A fixed value here; Unity takes the identifier from the player settings and offers it
        /// read-only.
        /// </summary>
        public static string identifier = "com.example.offroad";
        /// <summary>Offline unless the host says otherwise.</summary>
        public static NetworkReachability internetReachability { get; set; }
        /// <summary>
        /// Only prints the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    /// <summary>
    /// Clips and sprites are made with new here; Unity gives neither a public constructor, so they
    /// come from assets or Create methods.
    /// </summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// Stays true until Stop, because nothing plays here; in Unity a non-looping clip stops
        /// playing when it ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        /// <summary>A disabled source does not play.</summary>
        public void Play() { isPlaying = enabled; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows;
        public Color color;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static float fogDensity;
    }

    public class Camera : Behaviour
    {
        public bool allowHDR = true;
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return ((Camera[])FindObjectsOfType(typeof(Camera))).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Sets only this system's flag; Unity's Play also plays the child systems by default.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Sprite : Object { }
}
