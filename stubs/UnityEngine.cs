// Stand-in for the Unity engine's object model and player loop (UnityEngine): objects, components,
// transforms, Instantiate, Destroy and the frame. Unity can't be had here; this lets the scripts run.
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
        internal bool m_dead;

        internal virtual bool Alive => !m_dead;

        public static implicit operator bool(Object o) => o is not null && o.Alive;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.s_destroy.Add(obj);
        /// <summary>
        /// Does nothing here; Unity moves the object to a scene kept across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Active().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
        /// <summary>
        /// The rotation is ignored, since transforms here have no rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, null, position);

        static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(original is Component c ? c.gameObject : original as GameObject, map);
            foreach (var (from, to) in map)
                if (from is Component)
                    CopyFields(from, to, map);
            root.name += "(Clone)";
            root.transform.SetParent(parent, false);
            if (position.HasValue)
                root.transform.position = position.Value;
            Engine.Awaken(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType()) { m_active = src.m_active };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized)
                        f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value != null && value is not string && value.GetType().IsClass && value.GetType().IsSerializable)
            {
                var copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        public readonly Transform transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.m_gameObject = this;
            m_components.Add(transform);
            Engine.s_scene.Add(this);
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            m_active = value;
            // No OnEnable or OnDisable is sent here; Unity sends them when an object turns active
            // or inactive.
            Engine.Awaken(this);
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!m_components.Any(require.m_Type0.IsInstanceOfType))
                    AddComponent(require.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            Engine.Awaken(this);
            return component;
        }

        /// <summary>"A/B": an active root named A, then the path B below it.</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split('/', 2);
            // A name without a slash matches only active root objects here, while Unity's Find
            // looks for an active object of that name at any depth.
            var root = Engine.s_scene.FirstOrDefault(g => g.transform.parent == null && g.m_active && g.name == parts[0]);
            return parts.Length == 1 ? root : root?.transform.Find(parts[1])?.gameObject;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken, m_started;

        internal override bool Alive => !m_dead && !m_gameObject.m_dead;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // The world position is the parent's plus localPosition, without the parent's scale
            // and rotation that Unity applies.
            get => m_parent == null ? localPosition : m_parent.position + localPosition;
            set => localPosition = m_parent == null ? value : value - m_parent.position;
        }

        public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
            if (worldPositionStays)
                position = world;
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t?.m_children.FirstOrDefault(c => c.gameObject.name == part)) == null)
                    return null;
            return t;
        }

        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);

        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        /// <summary>
        /// rect is sizeDelta at the origin here; Unity also takes the anchors and pivot into
        /// account.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class Coroutine { }

    public class MonoBehaviour : Component
    {
        /// <summary>Runs the routine to its first yield; each yield resumes it a frame later.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // What is yielded is ignored here; Unity waits on it, for example the seconds of a
            // WaitForSeconds or the end of a nested routine.
            if (routine.MoveNext())
                Engine.s_routines.Add((this, routine));
            return new Coroutine();
        }
    }

    /// <summary>The player loop that Unity runs; the host and the tests call it. Not a Unity class.</summary>
    public static class Engine
    {
        internal static List<GameObject> s_scene = new List<GameObject>();
        internal static List<Object> s_destroy = new List<Object>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> s_routines = new List<(MonoBehaviour, IEnumerator)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> s_touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Empties the scene and the frame's state, for a new game.</summary>
        public static void Reset()
        {
            s_scene.Clear();
            s_destroy.Clear();
            s_routines.Clear();
            s_touching.Clear();
            Time.timeScale = 1;
            Input.touches = new Touch[0];
        }

        internal static IEnumerable<GameObject> Active() => s_scene.Where(g => g.activeInHierarchy);

        internal static List<BoxCollider2D> Colliders() => Active().SelectMany(g => g.m_components.OfType<BoxCollider2D>()).ToList();

        static bool Live(Component c) => c && c.gameObject.activeInHierarchy;

        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var c in go.m_components.ToList().Where(c => !c.m_awoken))
            {
                c.m_awoken = true;
                Send(c, "Awake");
            }
            foreach (Transform child in go.transform)
                Awaken(child.gameObject);
        }

        /// <summary>One frame: Start, the 2D triggers while time runs, Update, coroutines, LateUpdate, then the destroys.</summary>
        public static void Frame()
        {
            var components = Active().SelectMany(g => g.m_components).ToList();
            var routines = s_routines.ToList();
            foreach (var c in components.Where(c => !c.m_started && Live(c)))
            {
                c.m_started = true;
                Send(c, "Start");
            }
            if (Time.timeScale > 0)
                Triggers();
            foreach (var c in components.Where(Live))
                Send(c, "Update");
            foreach (var r in routines)
                if (!Live(r.owner) || !Step(r.routine))
                    s_routines.Remove(r);
            foreach (var c in components.Where(Live))
                Send(c, "LateUpdate");
            foreach (var obj in s_destroy.ToList())
                Kill(obj);
            s_destroy.Clear();
        }

        static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        static void Kill(Object obj)
        {
            obj.m_dead = true;
            if (obj is Component c)
                c.gameObject.m_components.Remove(c);
            if (obj is GameObject g)
            {
                g.transform.SetParent(null, true);
                Remove(g, true);
            }
        }

        /// <summary>Takes an object and its children out of the scene: destroyed, or kept as an asset.</summary>
        internal static void Remove(GameObject go, bool dead)
        {
            s_scene.Remove(go);
            go.m_dead |= dead;
            foreach (Transform child in go.transform)
                Remove(child.gameObject, dead);
        }

        static void Triggers()
        {
            var colliders = Colliders();
            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    Bounds p = a.bounds, q = b.bounds;
                    // Any overlapping pair where one is a trigger fires here, with only box
                    // colliders tested and no Rigidbody2D needed; Unity needs a Rigidbody2D on one
                    // of the two.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                        && p.min.x < q.max.x && q.min.x < p.max.x && p.min.y < q.max.y && q.min.y < p.max.y)
                        touching.Add((a, b));
                }
            foreach (var pair in touching)
                Send(pair, s_touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in s_touching.Where(p => !touching.Contains(p) && p.Item1 && p.Item2))
                Send(pair, "OnTriggerExit2D");
            s_touching = touching;
        }

        static void Send((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            foreach (var c in pair.a.gameObject.m_components.OfType<MonoBehaviour>().ToList())
                if (Live(c))
                    Send(c, message, pair.b);
            foreach (var c in pair.b.gameObject.m_components.OfType<MonoBehaviour>().ToList())
                if (Live(c))
                    Send(c, message, pair.a);
        }

        /// <summary>Calls the message by name, whatever its access, as Unity does; an exception is logged.</summary>
        static void Send(Component c, string message, Collider2D other = null)
        {
            var key = (c.GetType(), message);
            if (!s_methods.TryGetValue(key, out var method))
            {
                var args = other == null ? Type.EmptyTypes : new[] { typeof(Collider2D) };
                for (var t = c.GetType(); method == null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                s_methods[key] = method;
            }
            try
            {
                method?.Invoke(c, other == null ? null : new object[] { other });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
