// Stand-in for UnityEngine.GameObject: components, activity, tags, scene, lookup by name or tag, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        internal int sceneHandle;
        internal bool asset;           // a loaded resource: in no scene, never active in the hierarchy
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform { go = this };
            comps.Add(tr);
            sceneHandle = SceneManager.active;
            StandIn.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, and CompareTag and FindGameObjectsWithTag just match
        /// nothing for an unknown tag; Unity throws for a tag missing from the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => new Scene(tr.root.gameObject.asset ? 0 : tr.root.gameObject.sceneHandle);
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.parent == null ? !asset : tr.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            StandIn.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type.IsInstanceOfType(tr)) return tr;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is Transform t) { tr.ReplaceWith(t); return t; }
            comps.Add(c);
            if (c is MonoBehaviour m) StandIn.Refresh(m);
            return c;
        }

        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();

        // This object and all below it, depth first.
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(tr.children.ToArray().SelectMany(c => c.gameObject.Tree()));

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (var m in comps.OfType<MonoBehaviour>().ToArray())
                    found |= StandIn.Send(m, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            var path = name.Trim('/').Split('/');
            return StandIn.objects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.tr, path, name.StartsWith("/")));
        }
        static bool Matches(Transform t, string[] path, bool fromRoot)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != path[i]) return false;
            return !fromRoot || t == null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) => StandIn.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }
}
