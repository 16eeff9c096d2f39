// Stand-in for UnityEngine.Resources and TextAsset: files in the Resources folder beside the program; art and prefabs are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly JsonSerializerSettings json = new JsonSerializerSettings { ContractResolver = new UnityFields() };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            var name = Path.GetFileName(path);
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            if (type == typeof(Object)) type = file != null ? typeof(TextAsset) : typeof(GameObject);
            // A new TextAsset is read from disk on each call and never cached; Unity hands back
            // the same loaded asset.
            if (type == typeof(TextAsset)) return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (type.IsAbstract) return null;

            bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            var key = prefab ? path : path + "|" + type.FullName;
            if (!cache.TryGetValue(key, out var asset))
            {
                // A missing prefab still gives a blank object here, so Load never returns null for
                // a GameObject or component; Unity returns null when nothing is at the path.
                if (prefab)
                {
                    var g = new GameObject(name) { asset = true };
                    StandIn.objects.Remove(g);
                    asset = g;
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    var jsonFile = Path.Combine(dir, name + ".json");
                    if (!File.Exists(jsonFile)) return null;
                    asset = (Object)Activator.CreateInstance(type, true);
                    JsonConvert.PopulateObject(File.ReadAllText(jsonFile), asset, json);
                }
                else asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                cache[key] = asset;
            }
            if (asset is GameObject go && type != typeof(GameObject))
            {
                var c = go.GetComponent(type);
                if (c == null) StandIn.Blank(c = go.AddComponent(type)); // as the editor saved it: its fields blank
                return c;
            }
            return asset;
        }

        /// <summary>
        /// Loads synchronously, and isDone is only set by an action queued on nextFrame; Unity
        /// loads in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path)
        {
            var r = new ResourceRequest { asset = Load(path) };
            StandIn.nextFrame.Add(() => r.isDone = true);
            return r;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray()) cache.Remove(k);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            StandIn.nextFrame.Add(() => op.isDone = true);
            return op;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) => StandIn.Find(type, true);

        internal static void Clear() => cache.Clear();

        // Reads fields as Unity serializes them: public ones and [SerializeField] private ones.
        class UnityFields : DefaultContractResolver
        {
            /// <summary>
            /// Fields holding a UnityEngine.Object are skipped, so references to other assets stay
            /// null; Unity restores them.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(ScriptableObject); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))
                            && !typeof(Object).IsAssignableFrom(f.FieldType) && list.All(m => m.Name != f.Name))
                            list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                return c;
            }
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
        public byte[] bytes => data;
        public override string ToString() => text;
    }
}
