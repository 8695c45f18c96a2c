// Stand-in for the Unity engine's core (UnityEngine): objects, components, the transform tree,
// MonoBehaviour's messages and coroutines, and a player loop stepped frame by frame on an engine
// clock. A plain stand-in that lets the app's scripts run outside Unity, not a rebuild of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) PlayerLoop.pendingDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t) return t;
            }
            return null;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, parent, map);
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            if (copy.activeInHierarchy) PlayerLoop.Awaken(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name, whereas Unity's Instantiate appends (Clone) to
            // it.
            var go = new GameObject(source.name, source.transform is RectTransform, false);
            go.tag = source.tag;
            go.activeSelf = source.activeSelf;
            go.transform.SetParent(parent);
            go.transform.localScale = source.transform.localScale;
            go.transform.localPosition = source.transform.localPosition;
            if (go.transform is RectTransform rt) rt.sizeDelta = ((RectTransform)source.transform).sizeDelta;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, go.transform, map);
            if (parent == null) PlayerLoop.Register(go);
            return go;
        }

        /// <summary>Copies the serialized fields, pointing references inside the clone into it.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly fields are copied too, while Behaviour.enabled, an auto-property
                    // with a private backing field, is skipped, so a disabled behaviour's clone
                    // comes out enabled; Unity serializes no readonly field and keeps a
                    // component's enabled state when instantiating.
                    if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase e: return e.CloneFor(map);
                case string _: return value;
                case Array a:
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
            }
            Type type = value.GetType();
            // An object of a class without [Serializable] is shared by reference between the
            // original and the clone, whereas Unity does not copy such a field at all.
            if (type.IsValueType || type.GetCustomAttribute<SerializableAttribute>() == null) return value;
            object clone = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(clone, Remap(f.GetValue(value), map));
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object", false, true) { }

        public GameObject(string name) : this(name, false, true) { }

        public GameObject(string name, params Type[] types) : this(name, types.Contains(typeof(RectTransform)), true)
        {
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            if (register) PlayerLoop.Register(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
        }

        public bool activeSelf { get { return active; } internal set { active = value; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) PlayerLoop.Awaken(this);
            if (was && !activeInHierarchy) PlayerLoop.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy && !PlayerLoop.Loading) PlayerLoop.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T); }


        /// <summary>
        /// Matches only a plain name; Unity's Find also takes a path such as a parent's name, a
        /// slash and a child's name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return PlayerLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return PlayerLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object, as Unity's SendMessage does.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                if (m != null) m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localPosition { get; set; }
        /// <summary>
        /// Adds up the local positions only; Unity's world position also applies each parent's
        /// rotation and scale.
        /// </summary>
        public Vector3 position { get { return parent == null ? localPosition : parent.position + localPosition; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// The local position is kept, so the world position can change; Unity's SetParent(p) keeps
        /// the world position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parent != null) parent.children.Remove(this);
            else PlayerLoop.Unregister(gameObject);
            parent = p;
            if (p != null) p.children.Add(this);
            else PlayerLoop.Register(gameObject);
        }

        public void SetAsFirstSibling() { Move(0); }

        /// <summary>
        /// For a root object Move returns at once, so the order of roots never changes, unlike
        /// Unity, which moves the root in the scene's order.
        /// </summary>
        public void SetAsLastSibling() { Move(parent == null ? 0 : parent.children.Count - 1); }

        void Move(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(index, this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Switching enabled off or on calls no OnDisable or OnEnable as Unity does; this stub
        /// never sends those messages.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            stack.Push(routine);
        }

        /// <summary>Runs the routine to its next yield; sets done once it has ended.</summary>
        internal void Step()
        {
            waitingOn = null;
            steppedFrame = Time.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (!endOfFrame && steppedFrame == Time.frameCount) return false;
            switch (waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine c: return !endOfFrame && c.done;
                default: return !endOfFrame;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(routine);
            co.Step();
            if (!co.done) coroutines.Add(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList()) StopCoroutine(co);
        }

        internal void Message(string method)
        {
            MethodInfo m = null;
            for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m == null) return;
            try
            {
                m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The player loop that Unity runs: loads the scene (every Awake, then Start before the first
    /// Update), then steps frames on the engine clock. The player and the tests drive it.
    /// </summary>
    public static class PlayerLoop
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Action> frameHooks = new List<Action>();

        /// <summary>While true, AddComponent defers Awake to LoadScene, as a scene being loaded does.</summary>
        public static bool Loading { get; set; }

        /// <summary>Runs each frame after the scripts' Update (tweens, media, web views).</summary>
        public static void AddFrameHook(Action hook) { frameHooks.Add(hook); }

        internal static void Register(GameObject go) { if (!roots.Contains(go) && !prefabs.Contains(go)) roots.Add(go); }
        internal static void Unregister(GameObject go) { roots.Remove(go); }

        static readonly HashSet<GameObject> prefabs = new HashSet<GameObject>();

        /// <summary>Takes a hierarchy out of the scene: an asset that only Instantiate brings alive.</summary>
        public static void MakePrefab(GameObject go)
        {
            roots.Remove(go);
            prefabs.Add(go);
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToList())
                foreach (GameObject go in Walk(root.transform)) yield return go;
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            if (t.gameObject.destroyed) yield break;
            yield return t.gameObject;
            foreach (Transform c in t.children.ToList())
                foreach (GameObject go in Walk(c)) yield return go;
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool activeOnly)
        {
            foreach (GameObject go in SceneObjects().ToList())
            {
                if (activeOnly && !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && !mb.destroyed) yield return mb;
            }
        }

        /// <summary>Awake for every component of the scene active in the hierarchy; Start follows on the first frame.</summary>
        public static void LoadScene()
        {
            Loading = false;
            foreach (GameObject root in roots.ToList()) Awaken(root);
        }

        internal static void Awaken(GameObject go)
        {
            foreach (GameObject g in Walk(go.transform).ToList())
                foreach (Component c in g.components.ToList())
                    if (g.activeInHierarchy) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                mb.Message("Awake");
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (GameObject g in Walk(go.transform).ToList())
                foreach (Component c in g.components)
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        /// <summary>One frame of dt seconds: Start, Update, coroutines, frame hooks, end of frame, destroys.</summary>
        public static void Frame(float dt = 1f / 30f)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            foreach (MonoBehaviour mb in Behaviours(true).ToList())
            {
                if (mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                mb.Message("Start");
            }
            foreach (MonoBehaviour mb in Behaviours(true).ToList())
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) mb.Message("Update");
            Input.EndFrame();
            RunCoroutines(false);
            foreach (Action hook in frameHooks.ToList()) hook();
            RunCoroutines(true);
            foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Behaviours(true).ToList())
            {
                foreach (Coroutine co in mb.coroutines.ToList())
                {
                    if (co.done || !co.Ready(endOfFrame)) continue;
                    try
                    {
                        co.Step();
                    }
                    catch (Exception e)
                    {
                        co.done = true;
                        Debug.LogException(e);
                    }
                    if (co.done) mb.coroutines.Remove(co);
                }
            }
        }

        static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                foreach (GameObject g in Walk(go.transform).ToList())
                {
                    foreach (Component c in g.components)
                    {
                        if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.Message("OnDestroy"); }
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Component c)
            {
                // No OnDestroy is sent when a single MonoBehaviour is destroyed, though Unity
                // sends it; here only destroying its GameObject does that.
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>Calls OnGUI on every active behaviour, as when the screen is drawn.</summary>
        public static void DrawGUI()
        {
            foreach (MonoBehaviour mb in Behaviours(true).ToList())
                if (mb.enabled) mb.Message("OnGUI");
        }

        /// <summary>Forgets the scene and the clock, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear();
            prefabs.Clear();
            pendingDestroy.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }
    }
}
