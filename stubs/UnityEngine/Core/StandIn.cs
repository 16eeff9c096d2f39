// Stand-in for the Unity player's engine loop (StandIn is the stand-in's own API for the host and tests): frames, messages, coroutines, destroys, cloning, blanks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
    public static class StandIn
    {
        /// <summary>Scene builders by build index (int) or name (string).</summary>
        public static readonly Dictionary<object, Action> Scenes = new Dictionary<object, Action>();
        /// <summary>Set by Application.Quit; the host's loop ends on it.</summary>
        public static bool Quit;
        public static Vector3 MousePosition;
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static bool inFrame, quitting;
        static double fixedTime;

        /// <summary>Holds a key (or mouse button, KeyCode.Mouse0..) down for the next frame.</summary>
        public static void Press(KeyCode k) => pressed.Add(k);

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Flush(); // what a command destroyed between frames is gone before this frame's scripts run, as a click's is in Unity
            inFrame = true;
            Time.Advance();
            up = new HashSet<KeyCode>(held.Except(pressed));
            down = new HashSet<KeyCode>(pressed.Except(held));
            held = pressed;
            pressed = new HashSet<KeyCode>();
            var pending = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (var a in pending) a();

            foreach (var m in Behaviours())
                if (m.live && !m.started)
                {
                    m.started = true;
                    Send(m, "Start");
                }
            while (fixedTime + Time.fixedDeltaTime <= Time.exact + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Message("FixedUpdate");
            }
            Message("Update");
            RunRoutines(false);
            Message("LateUpdate");
            RunRoutines(true);
            Flush();
            inFrame = false;
            if (Quit) QuitNow();
        }

        static void Flush()
        {
            foreach (var d in destroys.ToArray())
                if (d.at <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        static IEnumerable<MonoBehaviour> Behaviours() => objects.ToArray().SelectMany(g => g.comps.OfType<MonoBehaviour>().ToArray());
        static void Message(string name)
        {
            foreach (var m in Behaviours()) if (m.live && m.started) Send(m, name);
        }

        internal static void RequestQuit()
        {
            Quit = true;
            if (!inFrame) QuitNow();
        }
        static void QuitNow()
        {
            if (quitting) return;
            quitting = true;
            foreach (var m in Behaviours()) Send(m, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object and clears the stand-in's static state.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.tr.parent == null) DestroyNow(g);
            objects.Clear(); routines.Clear(); destroys.Clear(); nextFrame.Clear(); Scenes.Clear(); Axes.Clear();
            held.Clear(); down.Clear(); up.Clear(); pressed.Clear();
            MousePosition = Vector3.zero;
            Quit = quitting = inFrame = false;
            fixedTime = 0;
            Time.Clear();
            SceneManager.Clear();
            Resources.Clear();
            PlayerPrefs.Clear();
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var c = t; c != null && m == null; c = c.BaseType)
                m = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(t, name)] = m;
        }

        // Calls a message by name as Unity does (any access, on the class or a base); an exception is logged and the frame goes on.
        internal static bool Send(MonoBehaviour m, string name, object arg = null)
        {
            var mi = Method(m.GetType(), name);
            if (mi == null) return false;
            try
            {
                // A message that returns an IEnumerator is run as a coroutine whatever the message
                // is; Unity does this only for Start and a few messages such as the collision
                // ones, and rejects Update or Awake as a coroutine with an error.
                if (mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator e) StartRoutine(m, e);
            }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
            return true;
        }

        // Awake when first active, then OnEnable/OnDisable as active-and-enabled changes.
        internal static void Refresh(MonoBehaviour m)
        {
            if (m.destroyed || m.go == null) return;
            if (!m.awoken && m.go.activeInHierarchy) { m.awoken = true; Send(m, "Awake"); }
            bool on = m.on && m.go.activeInHierarchy && !m.destroyed;
            if (on == m.live) return;
            m.live = on;
            Send(m, on ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (var o in g.Tree().ToArray())
                foreach (var m in o.comps.OfType<MonoBehaviour>().ToArray()) Refresh(m);
            foreach (var c in routines) if (c.owner.go == null || !c.owner.go.activeInHierarchy) c.done = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            if (e == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(e);
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator n) { c.stack.Push(n); continue; }
                c.wait = y;
                c.since = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                switch (c.wait)
                {
                    case WaitForEndOfFrame _: ready = endOfFrame; break;
                    case WaitForSeconds _: ready = !endOfFrame && c.since < Time.frameCount && Time.time >= c.until; break;
                    case Coroutine o: ready = !endOfFrame && o.done; break;
                    case AsyncOperation a: ready = !endOfFrame && a.isDone; break;
                    default: ready = !endOfFrame && c.since < Time.frameCount; break;
                }
                if (ready) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        // ---- destroy ----
        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject g)
            {
                var tree = g.Tree().ToArray();
                var all = tree.SelectMany(x => x.comps.OfType<MonoBehaviour>()).ToArray();
                foreach (var m in all) if (m.live) { m.live = false; Send(m, "OnDisable"); }
                foreach (var m in all) if (m.awoken) Send(m, "OnDestroy");
                foreach (var x in tree)
                {
                    foreach (var c in x.comps) c.destroyed = true;
                    x.destroyed = true;
                    objects.Remove(x);
                }
                g.tr.parent?.children.Remove(g.tr);
            }
            else if (o is Transform) return;
            else if (o is Component c)
            {
                if (c is MonoBehaviour m)
                {
                    if (m.live) { m.live = false; Send(m, "OnDisable"); }
                    if (m.awoken) Send(m, "OnDestroy");
                }
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
            foreach (var r in routines) if (!Object.Alive(r.owner)) r.done = true;
        }

        // ---- find ----
        internal static Object[] Find(Type type, bool includeInactive)
        {
            var found = objects.Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.comps.Where(type.IsInstanceOfType).ToArray<Object>()).ToArray();
            var a = Array.CreateInstance(type, found.Length);
            Array.Copy(found, a, found.Length);
            return (Object[])a;
        }

        // ---- instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is Component oc)
            {
                var g = (GameObject)Clone(oc.go, parent, worldStays, pos, rot);
                return g.comps[oc.go.comps.IndexOf(oc)];
            }
            if (!(original is GameObject src))
            {
                var o = original.Copy();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            foreach (var c in map.Values.OfType<Component>().ToArray()) Remap(c, c.GetType(), map);
            root.name = src.name + "(Clone)";
            root.asset = false;
            root.sceneHandle = SceneManager.active;
            objects.AddRange(root.Tree());
            if (worldStays || parent == null) { root.tr.position = src.tr.position; root.tr.rotation = src.tr.rotation; }
            if (parent != null) root.tr.SetParent(parent, worldStays);
            if (pos.HasValue) { root.tr.position = pos.Value; root.tr.rotation = rot.Value; }
            RefreshTree(root);
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var g = (GameObject)src.Copy();
            map[src] = g;
            g.comps = new List<Component>();
            foreach (var sc in src.comps)
            {
                // Each component is a memberwise copy, so private and [NonSerialized] fields carry
                // the original's values into the clone; Unity's Instantiate copies only serialized
                // fields and leaves the rest at their initial values.
                var c = (Component)sc.Copy();
                map[sc] = c;
                c.go = g;
                if (c is MonoBehaviour m) m.awoken = m.started = m.live = false;
                if (c is Transform t) { t.par = null; t.children = new List<Transform>(); g.tr = t; }
                g.comps.Add(c);
            }
            foreach (var child in src.tr.children)
            {
                var cg = CopyTree(child.go, map);
                cg.tr.par = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static readonly HashSet<Type> own = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        // Points references at the original's parts to the clone's parts; lists, arrays and serializable objects are copied.
        static void Remap(object o, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && !own.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType) f.SetValue(o, Value(f.GetValue(o), map));
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object Value(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            var t = v.GetType();
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                map[v] = b;
                if (!t.GetElementType().IsValueType) for (int i = 0; i < b.Length; i++) b.SetValue(Value(b.GetValue(i), map), i);
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                map[v] = l;
                foreach (var x in (IList)v) l.Add(Value(x, map));
                return l;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("System") == true) return v;
            var copy = memberwise.Invoke(v, null);
            map[v] = copy;
            Remap(copy, t, map);
            return copy;
        }

        // ---- blanks ----
        /// <summary>Fills each null public or [SerializeField] field (declared in the game's classes) as Unity's serializer
        /// would: an engine type with a blank object, an event with an empty event, an array or list with an empty one.</summary>
        public static void Blank(Component c)
        {
            var engine = typeof(Object).Assembly;
            for (var t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null) continue;
                    object v;
                    if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) v = Activator.CreateInstance(ft);
                    else if (ft.Namespace?.StartsWith("UnityEngine") != true || !typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract) continue;
                    else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        // An unassigned GameObject or component field gets a new child object
                        // named after the field; Unity's serializer leaves such a reference null.
                        var g = new GameObject(f.Name);
                        g.transform.SetParent(c.transform, false);
                        v = ft == typeof(GameObject) ? g : (object)(g.GetComponent(ft) ?? g.AddComponent(ft));
                    }
                    else
                    {
                        // Other unassigned engine objects get a fresh instance named after the
                        // field, where Unity would leave the field null.
                        var a = (Object)Activator.CreateInstance(ft, true);
                        a.name = f.Name;
                        v = a;
                    }
                    f.SetValue(c, v);
                }
        }
    }
}
