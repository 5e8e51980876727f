// Stand-in for the Unity engine's object model and player loop (UnityEngine, UnityEngine.SceneManagement):
// only the members that the game's scripts, the example and the tests call, doing the engine's work for
// them in plain code. Unity itself is not rebuilt: no rendering, no real physics, no editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// The copy keeps the template's name, while Unity appends (Clone) to it.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            // References between the template's own parts point into the copy.
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
            // Made active whatever the template's state; in Unity a copy of an inactive object
            // stays inactive.
            copy.active = true;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Activate(copy, true);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)original.MemberwiseClone();
            map[original] = copy;
            copy.components = original.components.Select(c =>
            {
                // Fields are copied by reference, so an array or list is shared with the template,
                // while Unity's Instantiate gives the copy its own serialized arrays.
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                return (Component)(map[c] = k);
            }).ToList();
            copy.transform = (Transform)map[original.transform];
            copy.transform.children = new List<Transform>();
            copy.transform.SetParent(parent); // a copied root joins the loaded scene
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
        }

        /// <summary>The components of that type on the active objects of the loaded scene, as an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are searched, so asking for GameObject returns nothing, while Unity
            // returns the active GameObjects.
            Component[] found = Engine.Objects().SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        /// <summary>A new object is a root of the scene being laid out.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!Engine.laying && was != activeInHierarchy)
                Engine.Activate(this, value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is sent here, whereas Unity sends them at once when a component
            // is added to an active object; in this code they come from Engine.Activate.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return Tree().SelectMany(g => g.components).OfType<T>().ToArray(); }
        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>This object and its active descendants.</summary>
        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.Where(t => t.gameObject.active).SelectMany(t => t.gameObject.Tree()));
        }

        /// <summary>Calls that method on every component; an inactive object gets no messages.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A message that no component defines is ignored; Unity's default RequireReceiver
            // option logs an error for it.
            if (!activeInHierarchy)
                return;
            foreach (Component c in components.ToList())
                c.Send(methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null in this stub, unlike Unity, which throws.
            return Engine.Objects().FirstOrDefault(g => g.tag == tag);
        }
    }

    public class Component : Object
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started, live;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        /// <summary>Calls a message method (private or public) by name, as the engine does; an exception is logged.</summary>
        internal object Send(string message, object arg = null)
        {
            if (!messages.TryGetValue((GetType(), message), out MethodInfo m))
                messages[(GetType(), message)] = m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return null;
            }
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                on = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Enable(this, value);
            }
        }

        public bool isActiveAndEnabled { get { return on && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, while Unity refuses there and logs an error.
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this))
                c.stopped = true;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Parent scale is left out, while Unity also scales the local position by the parents'
            // scale.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Matches exact names of direct children only, while Unity's Find also follows paths
        /// separated by slashes.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(t => t.name == n); }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            Engine.roots.Remove(gameObject);
            // localPosition is kept, so the world position moves with the new parent; Unity's
            // SetParent keeps the world position by default.
            parent = p;
            if (p == null)
                Engine.roots.Add(gameObject);
            else
                p.children.Add(this);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        int resumeFrame;
        float resumeAt;

        internal bool Due { get { return !stopped && Engine.frame >= resumeFrame && Time.time >= resumeAt; } }

        /// <summary>Runs to the next yield: null waits a frame, WaitForSeconds counts scaled time.</summary>
        internal void Step()
        {
            try
            {
                stopped = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                stopped = true;
            }
            resumeFrame = Engine.frame + 1;
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    /// <summary>
    /// What Unity's player does around the scripts: the build list of scenes, laying a scene out,
    /// the lifecycle messages and the frame loop. The example and the tests drive it.
    /// </summary>
    public static class Engine
    {
        /// <summary>The scenes in build order, each with the code that lays it out.</summary>
        public static readonly List<(string name, Action layout)> BuildList = new List<(string, Action)>();
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool laying;
        internal static int frame, scene;
        static (int index, AsyncOperation operation)? pending;

        public static string SceneName { get { return BuildList[scene].name; } }

        /// <summary>The active objects of the loaded scene, parents first.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            return roots.Where(g => g.active).SelectMany(g => g.Tree());
        }

        /// <summary>Takes a laid-out object out of the scene as an inactive template for Instantiate.</summary>
        public static GameObject Prefab(GameObject template)
        {
            roots.Remove(template);
            template.active = false;
            return template;
        }

        internal static void Request(int index, AsyncOperation operation)
        {
            pending = (index, operation);
        }

        /// <summary>Unloads the loaded scene and lays out the scene of that build index at once.</summary>
        public static void Load(int index)
        {
            foreach (GameObject g in Objects().ToList())
                Activate(g, false, false);
            coroutines.Clear();
            roots = new List<GameObject>();
            scene = index;
            pending = null;
            laying = true;
            BuildList[index].layout();
            laying = false;
            foreach (GameObject g in roots.Where(g => g.active).ToList())
                Activate(g, true);
        }

        internal static void Activate(GameObject go, bool on, bool children = true)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (on && !b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
                Enable(b, on && b.enabled);
                if (!on)
                    b.StopAllCoroutines();
            }
            if (children)
                foreach (Transform t in go.transform.children.Where(t => t.gameObject.active).ToList())
                    Activate(t.gameObject, on);
        }

        internal static void Enable(Behaviour b, bool on)
        {
            if (b.live != on)
            {
                b.live = on;
                b.Send(on ? "OnEnable" : "OnDisable");
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Objects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        /// <summary>One frame of dt seconds times Time.timeScale: Start, physics, Update, coroutines, then a requested scene load.</summary>
        public static void Frame(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (b.Send("Start") is IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
                body.transform.position += body.velocity * Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled)
                    b.Send("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (c.Due)
                    c.Step();
            coroutines.RemoveAll(c => c.stopped);
            if (pending is { } request)
            {
                Load(request.index);
                request.operation.isDone = true;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            Engine.Request(sceneBuildIndex, operation);
            return operation;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(Engine.BuildList.FindIndex(s => s.name == sceneName));
        }

        public static Scene GetActiveScene() { return new Scene { name = Engine.SceneName, buildIndex = Engine.scene }; }
    }
}
