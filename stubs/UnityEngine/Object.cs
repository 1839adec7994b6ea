// Stand-in for the Unity engine: Object/GameObject/Component lifetime, Instantiate, Destroy, messages, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model. GameObjects register themselves and their components in
    /// Runtime's shared lists, and Runtime drives the lifetime messages, activation, coroutines and
    /// destruction. Instantiate builds the whole copied hierarchy with CopyTree, re-points its
    /// fields with CopyFields, and only then activates it, so no message runs on a half-built copy.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool _destroyed, _dying;
        public virtual string name { get => _name; set => _name = value; }

        // Unity's fake null: a destroyed object equals null and is false.
        public static implicit operator bool(Object o) => o is not null && !o._destroyed;
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, true, position, rotation);

        /// <summary>
        /// Outside a frame, when Runtime.inFrame is false, the object is destroyed at once, and
        /// OnDisable and OnDestroy run inside this call. Unity always defers Destroy until after
        /// the current frame's update loop.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (!obj) return;
            if (t > 0) Runtime.delayed.Add((obj, Time.now + t));
            else if (Runtime.inFrame) Runtime.endOfFrame.Add(obj);
            else Runtime.DestroyNow(obj, true);
        }

        // The whole copy is built (fields re-pointed into the copy) before any message runs.
        static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            copy.name = src.name + "(Clone)";
            if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
            if (parent is not null) copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy) Runtime.Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name, (Transform)Activator.CreateInstance(s.transform.GetType())) { tag = s.tag, layer = s.layer };
            g.active = s.active;
            map[s] = g;
            foreach (var c in s.comps)
            {
                var n = c is Transform ? g.transform : g.Attach((Component)Activator.CreateInstance(c.GetType()));
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in s.transform.children)
            {
                var t = CopyTree(ch.gameObject, map, pairs).transform;
                t.par = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }

        // Game scripts: Unity's serialization (public fields); engine types: all their state.
        static void CopyFields(Component a, Component b, Dictionary<Object, Object> map)
        {
            for (Type t = a.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // Non-public fields of game scripts are never copied here, even those marked
                    // SerializeField. Unity copies private SerializeField fields when it
                    // instantiates.
                    if (!engine && !f.IsPublic) continue;
                    if (Copyable(f.FieldType, engine, true)) f.SetValue(b, Remap(f.GetValue(a), map));
                }
            }
        }

        static bool Copyable(Type t, bool engine, bool outer)
        {
            if (t.IsValueType) return engine || t.IsPrimitive || t.IsEnum || t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
            // Reference-type fields are copied only when they hold strings, Objects, or arrays or
            // Lists of copyable types. A field holding an instance of a Serializable class is
            // skipped here, while Unity deep-copies such fields.
            if (t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            return e != null && (engine || outer) && Copyable(e, engine, false);
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case Array a:
                    var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                    return n;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Remap(e, map));
                    return nl;
                default: return v;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true;
        Transform tr;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Transform()) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, Transform t)
        {
            this.name = name;
            tr = t;
            Attach(t);
            Runtime.objects.Add(this);
        }

        internal Component Attach(Component c)
        {
            c._go = this;
            comps.Add(c);
            Runtime.comps.Add(c);
            return c;
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.par is null || tr.par.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Runtime.Changed(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // Only this one pairing gets an automatic required component. RequireComponent
            // attributes on other types, scripts included, are ignored here, while Unity honours
            // them for any added component.
            if (type == typeof(HingeJoint2D) && GetComponent<Rigidbody2D>() is null) AddComponent(typeof(Rigidbody2D)); // RequireComponent
            var c = (Component)Activator.CreateInstance(type);
            if (c is RectTransform rt) UseRectTransform(rt);
            else Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Runtime.Wake(mb);
            return c;
        }

        // A RectTransform takes the plain Transform's place, keeping parent, children and local values.
        void UseRectTransform(RectTransform rt)
        {
            var o = tr;
            rt._go = this;
            (rt.lp, rt.lr, rt.ls, rt.par, rt.children) = (o.lp, o.lr, o.ls, o.par, o.children);
            foreach (var ch in rt.children) ch.par = rt;
            if (o.par is not null) o.par.children[o.par.children.IndexOf(o)] = rt;
            comps[0] = rt;
            Runtime.comps[Runtime.comps.IndexOf(o)] = rt;
            o._destroyed = true;
            tr = rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> l, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            l.AddRange(g.comps.OfType<T>());
            foreach (var ch in g.tr.children) Collect(ch.gameObject, l, inactive);
        }
        /// <summary>
        /// Walks up from this object whether or not each parent is active. Unity's
        /// GetComponentInParent skips inactive GameObjects by default.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t is not null; t = t.par)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName)
        {
            bool any = false;
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour mb && Runtime.Call(mb, methodName)) any = true;
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _go;
        public GameObject gameObject => _go;
        public Transform transform => _go.transform;
        public override string name { get => _go.name; set => _go.name = value; }
        public bool CompareTag(string t) => _go.CompareTag(t);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is not MonoBehaviour mb) return;
                if (!value) Runtime.Disable(mb);
                else if (mb._awoken && _go.activeInHierarchy) Runtime.Enable(mb);
            }
        }
        public bool isActiveAndEnabled => on && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _started, _queued, _live;
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);
        public void StopAllCoroutines()
        {
            foreach (var c in Runtime.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; } = EngineHost.FrameTime;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Fixed at 0.02 with no setter. Unity starts at 0.02 but lets scripts change it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    // Engine state: live objects, message dispatch, activation, coroutines and destruction.
    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, double due)> delayed = new List<(Object, double)>();
        internal static readonly List<Object> endOfFrame = new List<Object>();
        internal static bool inFrame;
        internal static int frame;
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        // Calls a message (private too, base types included); false when the type has none.
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            var key = (mb.GetType(), name, arg != null);
            if (!cache.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1));
                cache[key] = m;
            }
            if (m == null) return false;
            try { m.Invoke(mb, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.WriteLine("Exception: " + e.InnerException); }
            return true;
        }

        internal static void Broadcast(string name)
        {
            foreach (var mb in comps.OfType<MonoBehaviour>().Where(m => m._started).ToArray())
                if (!mb._destroyed && mb.isActiveAndEnabled) Call(mb, name);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken) { mb._awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb._dying && mb._go.activeInHierarchy) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb)
        {
            if (mb._live) return;
            mb._live = true;
            Call(mb, "OnEnable");
            if (!mb._started && !mb._queued) { mb._queued = true; starts.Add(mb); }
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (mb._live) { mb._live = false; Call(mb, "OnDisable"); }
        }

        internal static void Changed(GameObject g, bool nowActive) { if (nowActive) Activate(g); else Deactivate(g); }
        // Parent first, then children; each component gets Awake (first time) then OnEnable.
        internal static void Activate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb._destroyed) Wake(mb);
            }
            foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
        }
        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); }
            foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.active) Deactivate(ch.gameObject);
        }

        internal static void RunStarts()
        {
            while (starts.Count > 0)
            {
                var batch = starts.ToArray();
                starts.Clear();
                foreach (var mb in batch)
                {
                    mb._queued = false;
                    if (mb._destroyed || mb._started || !mb.isActiveAndEnabled) continue;
                    mb._started = true;
                    Call(mb, "Start");
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb._go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            try { c.done = !c.routine.MoveNext(); }
            catch (Exception e) { Console.WriteLine("Exception: " + e); c.done = true; }
            if (c.done) return;
            c.frame = frame;
            // Anything yielded other than WaitForSeconds resumes on the next frame, including a
            // Coroutine or a nested IEnumerator. Unity waits for a yielded coroutine to finish.
            c.until = c.routine.Current is WaitForSeconds w ? now + w.seconds : -1;
        }
        static double now => Time.now;
        internal static void ResumeCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner._destroyed || !c.owner._go.activeInHierarchy) c.done = true;
                else if (frame > c.frame && now >= c.until - 1e-6) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void FlushDestroys()
        {
            var due = delayed.FindAll(d => d.due <= now + 1e-6);
            delayed.RemoveAll(d => d.due <= now + 1e-6);
            foreach (var d in due) DestroyNow(d.obj, true);
            for (int i = 0; i < endOfFrame.Count; i++) DestroyNow(endOfFrame[i], true);
            endOfFrame.Clear();
        }

        // OnDisable (if active) then OnDestroy on every component of the hierarchy, then it is gone.
        internal static void DestroyNow(Object o, bool messages)
        {
            if (o is null || o._destroyed || o._dying) return;
            if (o is GameObject g)
            {
                if (messages && g.activeInHierarchy) Deactivate(g);
                var all = new List<GameObject>();
                Gather(g, all);
                foreach (var x in all) x._dying = true;
                foreach (var x in all)
                    foreach (var c in x.comps.ToArray())
                        if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb._awoken) Call(mb, "OnDestroy"); }
                g.transform.par?.children.Remove(g.transform);
                g.transform.par = null;
                foreach (var x in all) { x._destroyed = true; foreach (var c in x.comps) c._destroyed = true; }
                objects.RemoveAll(x => x._destroyed);
                comps.RemoveAll(c => c._destroyed);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here. Unity also refuses, but it logs
                // an error.
                if (c is Transform) return;
                c._dying = true;
                if (c is MonoBehaviour mb) { if (messages) Disable(mb); mb.StopAllCoroutines(); if (mb._awoken) Call(mb, "OnDestroy"); }
                c._go.comps.Remove(c);
                comps.Remove(c);
                c._destroyed = true;
            }
            else o._destroyed = true;
        }
        static void Gather(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var ch in g.transform.children) Gather(ch.gameObject, all);
        }

        internal static void Clear()
        {
            foreach (var g in objects.Where(g => g.transform.par is null).ToArray()) DestroyNow(g, false);
            objects.Clear(); comps.Clear(); coroutines.Clear(); starts.Clear(); delayed.Clear(); endOfFrame.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }
}
