// Stand-in for the Unity engine (UnityEngine): only the members that the game calls. The frame
// loop is in Host.cs.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // A field that points into the original points into the copy.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, null, map);
            foreach (var comp in map.Values.OfType<Component>())
                foreach (var f in comp.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(comp) is Object o && map.TryGetValue(o, out var n)) f.SetValue(comp, n);
            copy.transform.position = position;
            Host.Wake(copy.GetComponentsInChildren());
            return copy;
        }

        static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var c = (GameObject)g.MemberwiseClone();
            map[g] = c;
            c.components = g.components.Select(k =>
            {
                var kc = (Component)k.MemberwiseClone();
                kc.gameObject = c;
                if (kc is MonoBehaviour m) m.awake = m.started = false;
                return (Component)(map[k] = kc);
            }).ToList();
            c.transform = (Transform)map[g.transform];
            c.transform.children = new List<Transform>();
            c.transform.parent = parent;
            parent?.children.Add(c.transform);
            Host.objects.Add(c);
            foreach (var child in g.transform.children) Copy(child.gameObject, c.transform, map);
            return c;
        }

        public static void Destroy(Object obj)
        {
            var g = (GameObject)obj;
            // Removes the object at once, where Unity destroys it after the current frame's
            // updates; no OnDestroy is called.
            g.transform.SetParent(null);
            foreach (var t in g.GetComponentsInChildren().OfType<Transform>()) Host.objects.Remove(t.gameObject);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && Host.objects.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets a flag: unlike Unity, deactivating a GameObject calls no OnDisable on its
        /// components.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        internal IEnumerable<Component> GetComponentsInChildren() =>
            components.Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren()));

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            // Disabling calls OnDisable as Unity does, but enabling calls no OnEnable, unlike
            // Unity.
            set { if (on && !value) Host.Call(this, "OnDisable"); on = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        /// <summary>
        /// Returns nothing, unlike Unity's, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Start(this, routine);
        public void StartCoroutine(string methodName) =>
            Host.Start(this, (IEnumerator)GetType().GetMethod(methodName).Invoke(this, null));
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // The world position is only the sum of the local offsets; unlike Unity, the parent's
            // rotation and scale are ignored.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/')) t = t?.children.FirstOrDefault(c => c.gameObject.name == part);
            return t;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta) =>
            Distance(current, target) <= maxDelta ? target : current + (target - current).normalized * maxDelta;
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static float Clamp01(float t) => System.Math.Clamp(t, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;
        internal HashSet<Rigidbody> inside = new HashSet<Rigidbody>();

        internal bool Contains(Vector3 p)
        {
            var d = p - transform.position;
            return Mathf.Abs(d.x) <= size.x / 2 && Mathf.Abs(d.y) <= size.y / 2 && Mathf.Abs(d.z) <= size.z / 2;
        }
    }

    public class MeshRenderer : Behaviour { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal System.Func<bool> predicate;
        public WaitUntil(System.Func<bool> predicate) => this.predicate = predicate;
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// A fixed step of 1/30 s, whereas Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime = 1 / 30f;
    }

    // The host presses the buttons and sets the sticks.
    public static class Input
    {
        internal static HashSet<string> down = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetButtonDown(string button) => down.Contains(button);
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out var v) ? v : 0;
        public static void Press(string button) => down.Add(button);
        public static void SetAxis(string axis, float value) => axes[axis] = value;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Reads a .txt file from a Resources folder beside the program; unlike Unity, a request
        /// for any asset type that TextAsset is not comes back null.
        /// </summary>
        public static T Load<T>(string path) where T : Object =>
            new TextAsset { text = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".txt")) } as T;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying, loop;

        public void Play()
        {
            isPlaying = true;
            Host.Show("♪ " + clip.name);
        }

        public void Stop() => isPlaying = false;
        /// <summary>
        /// Only logs the clip name, where Unity plays the clip at that point in 3D.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Host.Show("♪ " + clip.name);
    }
}
