// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.UI): game
// objects, components and the frame loop that the host runs. Nothing is drawn or heard; renderers,
// sounds, particles and animators keep their state so that it can be read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Unlike Unity, the copy keeps the original's name without "(Clone)" and ignores the
        /// rotation argument. Awake also runs on every script in the copy, including those on
        /// inactive objects.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Loop.Copy(original as GameObject);
            copy.transform.position = position;
            Loop.roots.Add(copy);
            foreach (var b in copy.GetComponentsInChildren<MonoBehaviour>()) Loop.Call(b, "Awake");
            return copy as T;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null) Loop.destroys.Add((obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Loop.roots.Add(this);
            transform = AddComponent<Transform>();
        }

        /// <summary>Host: takes this object out of the scene, so the loop does not run it.</summary>
        public GameObject AsPrefab()
        {
            Loop.roots.Remove(this);
            return this;
        }

        internal bool inScene => transform.parent == null ? Loop.roots.Contains(this) : transform.parent.gameObject.inScene;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { activeSelf = value; }
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Awake runs here even on an inactive object, and OnEnable is never called. Unity defers
        /// Awake until activation and calls OnEnable too.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, order = ++Loop.added };
            components.Add(c);
            if (c is MonoBehaviour && inScene) Loop.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Components on inactive children are included, whereas Unity leaves them out by default.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        /// <summary>Calls the named method, private ones too, on each component of this object.</summary>
        public void SendMessage(string methodName) { foreach (var c in components.ToList()) Loop.Call(c, methodName); }
        public void SendMessage(string methodName, object value) { foreach (var c in components.ToList()) Loop.Call(c, methodName, value); }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal int order;
        internal bool started;

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// These coroutines stop only when the owner is destroyed; Unity also stops them when the
        /// object is deactivated.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Loop.Step(new Loop.Routine { owner = this, body = routine }); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this); else Loop.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this); else Loop.roots.Add(gameObject);
            }
        }

        public Vector3 position
        {
            // The parent's rotation and scale play no part here, whereas Unity applies both to
            // world position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string childName) => children.Find(c => c.gameObject.name == childName);
    }

    /// <summary>
    /// The host's part of the engine: the frame loop, the scene's root objects, deferred destroys and
    /// coroutines.
    /// </summary>
    public static class Loop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool fixedStep;
            public float until;
            public int frame;
        }

        internal static int frame;
        internal static int added;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static Action pendingScene;

        /// <summary>Runs frames for the given number of seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (int n = Mathf.RoundToInt(seconds / Time.deltaTime); n > 0; n--) Frame();
        }

        /// <summary>
        /// Each frame runs Start, trigger contacts, WaitForFixedUpdate coroutines, Update, other
        /// coroutines and then due destroys. Unlike Unity, there is no FixedUpdate or LateUpdate,
        /// and physics steps exactly once per frame.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Time.time = frame * Time.deltaTime;
            Input.NextFrame();
            foreach (var b in Scene<MonoBehaviour>())
            {
                if (b.started || b.destroyed) continue;
                b.started = true;
                Call(b, "Start");
            }
            Contacts();
            Resume(true);
            foreach (var b in Scene<MonoBehaviour>())
            {
                if (b.started && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            Resume(false);
            foreach (var d in destroys.ToList())
            {
                if (Time.time < d.at - 0.001f) continue;
                destroys.Remove(d);
                Kill(d.obj);
            }
            if (pendingScene != null)
            {
                var build = pendingScene;
                pendingScene = null;
                foreach (var root in roots.ToList()) Kill(root);
                destroys.Clear();
                routines.Clear();
                contacts.Clear();
                build();
            }
        }

        /// <summary>The components of active objects in the scene, in the order they were added.</summary>
        public static List<T> Scene<T>() where T : Component
        {
            var found = new List<T>();
            foreach (var root in roots.ToList()) Collect(root, found);
            found.Sort((a, b) => a.order.CompareTo(b.order));
            return found;
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeSelf) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, found);
        }

        internal static void Call(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, a script's exception is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Step(Routine r)
        {
            if (!r.body.MoveNext()) return;
            r.frame = frame;
            r.fixedStep = r.body.Current is WaitForFixedUpdate;
            r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            routines.Add(r);
        }

        static void Resume(bool fixedStep)
        {
            foreach (var r in routines.ToList())
            {
                if (r.fixedStep != fixedStep || r.frame >= frame || Time.time < r.until - 0.001f) continue;
                routines.Remove(r);
                if (!r.owner.destroyed) Step(r);
            }
        }

        static void Contacts()
        {
            var colliders = Scene<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var t in colliders.Where(c => c.isTrigger))
            {
                foreach (var c in colliders)
                {
                    if (c.gameObject == t.gameObject || (c.isTrigger && c.order < t.order)) continue;
                    var a = t.transform.position;
                    var b = c.transform.position;
                    float dx = a.x - b.x, dy = a.y - b.y, reach = t.worldRadius + c.worldRadius;
                    if (dx * dx + dy * dy >= reach * reach) continue;
                    now.Add((t, c));
                    // No OnTriggerExit2D is sent when a pair separates, and no Rigidbody2D is
                    // needed; Unity differs on both.
                    string message = contacts.Contains((t, c)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    foreach (var m in t.GetComponents<MonoBehaviour>()) Call(m, message, c);
                    foreach (var m in c.GetComponents<MonoBehaviour>()) Call(m, message, t);
                }
            }
            contacts = now;
        }

        static void Kill(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) Kill(child.gameObject);
                foreach (var c in go.components.ToList()) Kill(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform); else roots.Remove(go);
            }
            else if (obj is Component c)
            {
                // Unity calls OnDisable before OnDestroy, but this stub does not.
                Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>Copies an object with its children and components; references inside it point at the copy.</summary>
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(original, map);
            foreach (var c in map.Values.OfType<Component>())
            {
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
                }
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            var copy = (GameObject)original.Clone();
            map[original] = copy;
            copy.components = original.components.Select(c =>
            {
                var cc = (Component)c.Clone();
                cc.gameObject = copy;
                cc.order = ++added;
                return (Component)(map[c] = cc);
            }).ToList();
            copy.transform = (Transform)map[original.transform];
            copy.transform.children = new List<Transform>();
            foreach (var child in original.transform.children)
            {
                var cc = Clone(child.gameObject, map);
                cc.transform.parentTransform = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var inside)) return inside;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Host: names the code that builds a scene.</summary>
        public static void Register(string sceneName, Action build) { scenes[sceneName] = build; }

        /// <summary>Destroys every scene object and builds the named scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (scenes.TryGetValue(sceneName, out var build)) Loop.pendingScene = build;
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
        }
    }
}

namespace UnityEngine.UI
{
    // BoardLogic imports this namespace and uses nothing from it.
    internal static class Namespace { }
}
