// Stand-in for the part of Unity with no public name: the scene's objects and the frame loop that
// the host runs. What a player sees or hears goes to the console through Show.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static List<string> log = new List<string>();
        static List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float at;
            public System.Func<bool> until;
            public bool Ready => Time.time >= at && (until == null || until());

            public bool Step()
            {
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                    at = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                    until = (top.Current as WaitUntil)?.predicate;
                    return true;
                }
                return false;
            }
        }

        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            log.Clear();
            Time.time = 0;
        }

        public static void Show(string line)
        {
            log.Add(line);
            System.Console.WriteLine(line);
        }

        internal static void Start(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (r.Step()) routines.Add(r);
        }

        internal static void Call(Component c, string method, params object[] args) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);

        internal static void Wake(IEnumerable<Component> components)
        {
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => !b.awake && b.gameObject.activeInHierarchy).ToList())
            {
                b.awake = true;
                Call(b, "Awake");
            }
        }

        // One frame: a fixed step of game time, no sleeping; then Awake/Start/Update, physics, coroutines.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
            // Awake runs here, in the first frame an object is live, while Unity calls it at
            // AddComponent or Instantiate on an active object.
            Wake(live);
            foreach (var b in live.OfType<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy))
            {
                if (!b.started) { b.started = true; Call(b, "Start"); }
                Call(b, "Update");
            }
            var bodies = live.OfType<Rigidbody>().ToList();
            // Physics runs after Update and just adds velocity × deltaTime with no collisions,
            // while Unity steps physics before Update.
            foreach (var rb in bodies.Where(rb => !rb.isKinematic)) rb.transform.position += rb.velocity * Time.deltaTime;
            foreach (var t in live.OfType<BoxCollider>())
            {
                var now = t.isTrigger ? bodies.Where(rb => t.Contains(rb.transform.position)).ToList() : new List<Rigidbody>();
                foreach (var rb in now.Where(rb => !t.inside.Contains(rb)))
                    foreach (var b in t.gameObject.components.OfType<MonoBehaviour>()) Call(b, "OnTriggerEnter", rb.GetComponent<Collider>());
                t.inside = new HashSet<Rigidbody>(now);
            }
            foreach (var r in routines.ToList())
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.Ready && !r.Step()) routines.Remove(r);
            Input.down.Clear();
        }
    }
}
