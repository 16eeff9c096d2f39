// Stand-in for UnityEngine.SceneManagement: scenes are built in code by the host (StandIn.Scenes) and hold the objects made while they load.
using System;
using System.Linq;
using UnityEngine.Events;
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        SceneManager.Data Info => SceneManager.Get(handle);
        public string name => Info?.name;
        public int buildIndex => Info?.index ?? -1;
        public bool isLoaded => Info?.loaded == true;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return StandIn.objects.Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal class Data { public string name; public int index; public bool loaded; }
        internal const int DontDestroy = -1;
        internal static int active;
        static int last;
        static readonly System.Collections.Generic.Dictionary<int, Data> scenes = new System.Collections.Generic.Dictionary<int, Data>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() => Clear();
        internal static void Clear()
        {
            scenes.Clear();
            scenes[DontDestroy] = new Data { name = "DontDestroyOnLoad", index = -1, loaded = true };
            scenes[active = ++last] = new Data { name = "", index = 0, loaded = true };
        }
        internal static Data Get(int handle) => scenes.TryGetValue(handle, out var d) ? d : null;

        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) =>
            new Scene(scenes.FirstOrDefault(s => s.Value.loaded && s.Key != DontDestroy && s.Value.name == name).Key);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == DontDestroy) return false;
            active = scene.handle;
            return true;
        }

        /// <summary>
        /// Loads at once here; Unity completes LoadScene only in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneBuildIndex, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneName, mode);
        /// <summary>
        /// The whole load runs in that frame, and Unity's allowSceneActivation does not exist here.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Later(() => Load(sceneBuildIndex, mode));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Later(() => Load(sceneName, mode));
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Later(() => Unload(scene.handle));

        // The work is done at the start of the next frame, then the operation is done.
        static AsyncOperation Later(Action work)
        {
            var op = new AsyncOperation();
            StandIn.nextFrame.Add(() => { work(); op.isDone = true; });
            return op;
        }

        static void Load(object key, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var h in scenes.Keys.Where(h => h != DontDestroy).ToArray()) Unload(h);
            // A name or index with no registered build still makes an empty scene, after unloading
            // the others in Single mode; Unity logs an error and loads nothing.
            StandIn.Scenes.TryGetValue(key, out var build);
            var other = StandIn.Scenes.FirstOrDefault(p => p.Value == build && build != null && p.Key.GetType() != key.GetType()).Key;
            int handle = ++last, keep = active;
            scenes[handle] = new Data
            {
                name = key as string ?? other as string ?? "",
                index = key is int i ? i : other is int j ? j : -1,
                loaded = true
            };
            active = handle;
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            if (mode == LoadSceneMode.Additive) active = keep;
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }

        static void Unload(int handle)
        {
            if (!scenes.TryGetValue(handle, out var d) || handle == DontDestroy) return;
            foreach (var g in new Scene(handle).GetRootGameObjects()) StandIn.DestroyNow(g);
            scenes.Remove(handle);
            // With no scene left, active falls to 0, which names no scene; Unity refuses to unload
            // the last loaded scene.
            if (active == handle) active = scenes.Keys.FirstOrDefault(h => h != DontDestroy);
        }
    }
}
