// Stand-in for the engine's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) over the
// host's scene registry: a scene is the build action registered with Host.RegisterScene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    [Serializable]
    public partial struct Scene : IEquatable<Scene>
    {
        int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        internal SceneManager.SceneData Data { get { return SceneManager.Get(m_Handle); } }
        public int handle { get { return m_Handle; } }
        public string name { get { SceneManager.SceneData d = Data; return d != null ? d.name : null; } }
        /// <summary>
        /// The path is always made from a fixed Assets/Scenes/ folder and the scene's name, unlike
        /// Unity, which gives the scene file's real path in the project.
        /// </summary>
        public string path { get { SceneManager.SceneData d = Data; return d != null ? "Assets/Scenes/" + d.name + ".unity" : null; } }
        public bool isLoaded { get { SceneManager.SceneData d = Data; return d != null && d.isLoaded; } }
        public bool IsValid() { return Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> r = new List<GameObject>();
            GetRootGameObjects(r);
            return r.ToArray();
        }
        /// <summary>
        /// A scene that is not loaded fills an empty list here, unlike Unity, which throws an
        /// ArgumentException saying the scene is not loaded.
        /// </summary>
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            foreach (GameObject go in Host.LiveGameObjects())
                if (go.m_SceneHandle == m_Handle && go.transform.parent == null) rootGameObjects.Add(go);
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene && Equals((Scene)other); }
        public override int GetHashCode() { return m_Handle; }
    }

    public partial class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public bool isLoaded;
        }

        sealed class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; public int unloadHandle; }

        internal const int DontDestroyOnLoadHandle = 1;
        static readonly Dictionary<string, Action> s_Builds = new Dictionary<string, Action>();
        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly List<int> s_Loaded = new List<int>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static int s_NextHandle = 2;
        static int s_Active;
        static int s_Building;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            s_Builds.Clear(); s_Scenes.Clear(); s_Loaded.Clear(); s_Pending.Clear();
            s_NextHandle = 2;
            s_Scenes[DontDestroyOnLoadHandle] = new SceneData { handle = DontDestroyOnLoadHandle, name = "DontDestroyOnLoad", isLoaded = true };
            SceneData first = new SceneData { handle = s_NextHandle++, name = "Untitled", isLoaded = true };
            s_Scenes[first.handle] = first;
            s_Loaded.Add(first.handle);
            s_Active = first.handle;
            s_Building = 0;
        }

        internal static SceneData Get(int handle) { SceneData d; return s_Scenes.TryGetValue(handle, out d) ? d : null; }
        internal static int HandleForNewObject() { return s_Building != 0 ? s_Building : s_Active; }

        internal static void Register(string name, Action build)
        {
            s_Builds[name] = build;
        }

        public static int sceneCount { get { return s_Loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == DontDestroyOnLoadHandle) return false;
            if (scene.handle == s_Active) return true;
            s_Active = scene.handle;
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_Loaded[index]); }
        public static Scene GetSceneByName(string name)
        {
            foreach (int h in s_Loaded) if (s_Scenes[h].name == name) return new Scene(h);
            return new Scene(0);
        }

        static bool Known(string name)
        {
            if (name != null && s_Builds.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        /// <summary>Loads at the start of the next frame, like the engine.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { if (Known(sceneName)) s_Pending.Add(new Pending { name = sceneName, mode = mode }); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName)) return null;
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new Pending { name = sceneName, mode = mode, op = op });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || s_Loaded.Count <= 1) { Debug.LogError("Unloading the last loaded scene or an invalid scene is not supported."); return null; }
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new Pending { op = op, unloadHandle = scene.handle });
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        /// <summary>Runs the loads and unloads asked since the last frame (a held async load waits for allowSceneActivation).</summary>
        internal static void ProcessPending()
        {
            if (s_Pending.Count == 0) return;
            Pending[] now = s_Pending.ToArray();
            s_Pending.Clear();
            for (int i = 0; i < now.Length; i++)
            {
                Pending p = now[i];
                if (p.op != null && p.unloadHandle == 0 && !p.op.allowSceneActivation)
                {
                    p.op.SetProgress(0.9f);
                    // the engine keeps later loads queued behind a held one
                    for (int j = i; j < now.Length; j++) s_Pending.Add(now[j]);
                    return;
                }
                if (p.unloadHandle != 0) Unload(p.unloadHandle);
                else LoadNow(p.name, p.mode);
                if (p.op != null) p.op.MarkDone();
            }
        }

        internal static Scene LoadNow(string name, LoadSceneMode mode)
        {
            Action build;
            if (!s_Builds.TryGetValue(name, out build)) throw new ArgumentException("Scene '" + name + "' is not registered with Host.RegisterScene.");
            if (mode == LoadSceneMode.Single)
                foreach (int h in s_Loaded.ToArray()) Unload(h);
            SceneData d = new SceneData { handle = s_NextHandle++, name = name };
            s_Scenes[d.handle] = d;
            s_Loaded.Add(d.handle);
            if (mode == LoadSceneMode.Single) s_Active = d.handle;
            int outer = s_Building;
            s_Building = d.handle;
            Host.BeginDefer();
            try { if (build != null) build(); }
            finally { s_Building = outer; Host.EndDefer(); }
            d.isLoaded = true;
            return new Scene(d.handle);
        }

        static void Unload(int handle)
        {
            if (!s_Loaded.Contains(handle)) return;
            foreach (GameObject go in new List<GameObject>(Host.LiveGameObjects()))
                if (go.m_SceneHandle == handle && go.transform.parent == null) Host.DestroyNow(go);
            s_Loaded.Remove(handle);
            s_Scenes[handle].isLoaded = false;
            if (s_Active == handle && s_Loaded.Count > 0) s_Active = s_Loaded[0];
        }
    }
}
