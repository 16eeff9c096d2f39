// Stand-in for UnityEngine.Object: names, null-when-destroyed, Destroy, Instantiate, Find.
using System;
using System.Linq;
namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        internal bool destroyed;

        string nm;
        public string name
        {
            get => this is Component c && c.go != null ? c.go.name : nm;
            set { if (this is Component c && c.go != null) c.go.name = value; else nm = value; }
        }
        public int GetInstanceID() => id;

        internal Object Copy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++lastId;
            return o;
        }

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (Alive(obj)) StandIn.destroys.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) => StandIn.DestroyNow(obj);
        /// <summary>
        /// The flag is ignored here; Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => StandIn.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Moves the whole root tree here; Unity works only on root objects and warns when
            // given a child.
            if (Alive(go)) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroy;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => StandIn.Find(type, false);

        public static Object Instantiate(Object original) => StandIn.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => StandIn.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => StandIn.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => StandIn.Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => StandIn.Clone(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
    }
}
