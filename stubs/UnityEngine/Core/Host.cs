// Not an engine name: the driver that plays the engine's part on .NET. It keeps the world (objects,
// scripts, coroutines, scenes), runs frames (Step / RunUntil) on simulated time, and resets everything.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host of the engine stand-in: frames, scenes, resets and the knobs tests turn.</summary>
    public static partial class Host
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> s_Assets = new List<Object>();
        internal static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
        internal static int s_DeferDepth;
        static bool s_CreatingAsset;
        static long s_Sequence;
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string s_AutoRunFolder;
        static int s_RunCounter;

        /// <summary>Seconds each frame advances the simulated clock (default 1/30 s).</summary>
        public static float DeltaTime = 1f / 30f;
        /// <summary>Wall-clock milliseconds to sleep after each frame (0 = run frames as fast as possible).</summary>
        public static int FrameSleepMs;
        /// <summary>Write Debug.Log* lines to the console (they are always kept in Logs).</summary>
        public static bool EchoLogs = true;

        /// <summary>Raised at the start of every frame, before scripts run (input, web polling...).</summary>
        public static event Action BeforeFrame;
        /// <summary>Raised after Update and the coroutines, before LateUpdate.</summary>
        public static event Action AfterUpdate;
        /// <summary>Raised at the very end of every frame.</summary>
        public static event Action AfterFrame;
        /// <summary>Raised at the end of Reset, so other stand-ins clear their state.</summary>
        public static event Action AfterReset;

        /// <summary>Every URL passed to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Every exception a script message, coroutine or callback threw (the engine logs and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Every Debug.Log* line, prefixed "Log: ", "Warning: ", "Error: " or "Exception: ".</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>True once Application.Quit (or Host.Quit) ran; RunUntil stops then.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>The layer name table (index = layer).</summary>
        public static readonly string[] LayerNames = new string[32];

        public static string PersistentDataPath { get { return Application.s_PersistentDataPath; } set { Application.s_PersistentDataPath = value; PlayerPrefs.Unload(); } }

        static Host() { ResetSettings(); }

        // ================= frames =================

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (BeforeFrame != null) BeforeFrame();
            Time.BeginFrame(DeltaTime);
            SceneManager.ProcessPending();
            RunStarts();

            float fdt = Time.fixedDeltaTime;
            while (fdt > 0 && Time.s_FixedTime + fdt <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += fdt;
                Time.s_InFixed = true;
                try
                {
                    CallAll("FixedUpdate");
                    Coroutines.Run(1);
                }
                finally { Time.s_InFixed = false; }
            }

            CallAll("Update");
            Invokes.Run();
            Coroutines.Run(0);
            if (AfterUpdate != null) AfterUpdate();
            CallAll("LateUpdate");
            Coroutines.Run(2);
            ProcessDestroyQueue();
            Compact();
            if (AfterFrame != null) AfterFrame();
            if (FrameSleepMs > 0) Thread.Sleep(FrameSleepMs);
        }

        /// <summary>Runs `frames` frames.</summary>
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Runs frames until done() is true (checked before each frame), the app quit, or maxFrames ran; returns done().</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                if (QuitRequested) return done();
                Step();
            }
            return done();
        }

        /// <summary>Runs frames until `seconds` of simulated time have passed.</summary>
        public static void RunFor(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds;
            while (Time.s_UnscaledTime < end - 1e-6 && !QuitRequested) Step();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                object r = Messages.Call(mb, "Start");
                System.Collections.IEnumerator routine = r as System.Collections.IEnumerator;
                if (routine != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, routine);
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Messages.Call(mb, message);
        }

        // ================= world bookkeeping =================

        internal static void Register(GameObject go)
        {
            go.m_SceneHandle = SceneManager.HandleForNewObject();
            if (s_CreatingAsset) go.m_IsAsset = true;
            s_GameObjects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            mb.m_Sequence = ++s_Sequence;
            int order = Lifecycle.ExecutionOrder(mb.GetType());
            int i = s_Behaviours.Count;
            while (i > 0 && Lifecycle.ExecutionOrder(s_Behaviours[i - 1].GetType()) > order) i--;
            s_Behaviours.Insert(i, mb);
        }

        internal static void RegisterAsset(Object o) { s_Assets.Add(o); }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset) yield return go;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (Object o in s_Assets.ToArray())
                if (!o.m_Destroyed && type.IsInstanceOfType(o)) yield return o;
        }

        internal static void BeginDefer() { s_DeferDepth++; }
        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            s_DeferDepth = 0;
            List<MonoBehaviour> pending = new List<MonoBehaviour>(s_PendingAwake);
            s_PendingAwake.Clear();
            pending.Sort((a, b) =>
            {
                int c = Lifecycle.ExecutionOrder(a.GetType()).CompareTo(Lifecycle.ExecutionOrder(b.GetType()));
                return c != 0 ? c : a.m_Sequence.CompareTo(b.m_Sequence);
            });
            HashSet<MonoBehaviour> seen = new HashSet<MonoBehaviour>();
            foreach (MonoBehaviour mb in pending)
                if (seen.Add(mb) && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Lifecycle.Activate(mb);
        }

        internal static void QueueDestroy(Object o, float t) { s_DestroyQueue.Add(new KeyValuePair<Object, double>(o, Time.s_Time + Math.Max(0f, t))); }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsDead(o)) return;
            GameObject go = o as GameObject;
            if (go != null) { Lifecycle.DestroyGameObject(go); return; }
            Component c = o as Component;
            if (c != null) { Lifecycle.DestroyComponent(c); return; }
            o.m_Destroyed = true;
        }

        static void ProcessDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0) return;
            List<KeyValuePair<Object, double>> due = s_DestroyQueue.FindAll(e => e.Value <= Time.s_Time + 1e-6);
            s_DestroyQueue.RemoveAll(e => e.Value <= Time.s_Time + 1e-6);
            foreach (KeyValuePair<Object, double> e in due) DestroyNow(e.Key);
        }

        static void Compact()
        {
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Assets.RemoveAll(a => a.m_Destroyed);
        }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ================= building the world =================

        /// <summary>Registers the build action of a scene (its objects).</summary>
        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        /// <summary>Loads a registered scene now (Single mode), like the first scene of the player.</summary>
        public static Scene LoadScene(string name) { return SceneManager.LoadNow(name, LoadSceneMode.Single); }

        /// <summary>Runs `build` like a scene load: objects it makes get Awake/OnEnable only after it returns
        /// (in execution order), so fields set by `build` are seen by Awake.</summary>
        public static void Build(Action build)
        {
            BeginDefer();
            try { build(); }
            finally { EndDefer(); }
        }

        /// <summary>A prefab-like object: not in any scene, never active, found by nobody; Instantiate clones it.</summary>
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            s_CreatingAsset = true;
            try { return new GameObject(name, components); }
            finally { s_CreatingAsset = false; }
        }

        /// <summary>Turns an existing hierarchy into a prefab-like object (see NewPrefab).</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            bool wasActive = go.activeInHierarchy;
            go.transform.SetParent(null, false);
            MarkAsset(go);
            if (wasActive) Lifecycle.HierarchyActiveChanged(go, false);
            return go;
        }
        static void MarkAsset(GameObject go)
        {
            go.m_IsAsset = true;
            foreach (Transform c in go.transform.m_Children) MarkAsset(c.gameObject);
        }

        /// <summary>Makes Resources.Load(path) return this asset (a GameObject becomes prefab-like).</summary>
        public static void RegisterResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null && !go.m_IsAsset) MakePrefab(go);
            s_Resources[path] = asset;
        }
        internal static Object RegisteredResource(string path)
        {
            Object o;
            return s_Resources.TryGetValue(path, out o) ? o : null;
        }

        /// <summary>Quits like the player: OnApplicationQuit on every script, PlayerPrefs saved.</summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Messages.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>A clean world: every object destroyed (OnDisable/OnDestroy called), scenes, coroutines, invokes, time, logs,
        /// PlayerPrefs in memory, screen, platform and paths back to their defaults (a fresh temporary
        /// persistent folder). Event subscribers of Host stay; AfterReset is raised.</summary>
        public static void Reset()
        {
            // like the player quitting: OnDisable/OnDestroy on every live object (so scripts drop their
            // static subscriptions); what they throw is logged, then everything left is dropped silently
            s_DeferDepth = 0;
            s_PendingAwake.Clear();
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset && go.transform.m_Parent == null)
                {
                    try { Lifecycle.DestroyGameObject(go); }
                    catch (Exception e) { ReportException(e); }
                }
            foreach (GameObject go in s_GameObjects)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            foreach (Object o in s_Assets) o.m_Destroyed = true;
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Assets.Clear();
            s_CreatingAsset = false;
            s_DestroyQueue.Clear();
            s_Resources.Clear();
            Coroutines.Clear();
            Resources.ClearCache();
            Invokes.Clear();
            Time.Reset();
            SceneManager.Reset();
            OpenedUrls.Clear();
            Exceptions.Clear();
            Logs.Clear();
            QuitRequested = false;
            DeltaTime = 1f / 30f;
            FrameSleepMs = 0;
            Random.InitState(0);
            ResetSettings();
            if (AfterReset != null) AfterReset();
        }

        static void ResetSettings()
        {
            for (int i = 0; i < 32; i++) LayerNames[i] = null;
            LayerNames[0] = "Default"; LayerNames[1] = "TransparentFX"; LayerNames[2] = "Ignore Raycast"; LayerNames[4] = "Water"; LayerNames[5] = "UI";
            // the project's own layers (its tag manager settings)
            LayerNames[8] = "ArLayer"; LayerNames[9] = "ArLayer2"; LayerNames[10] = "ShadowPlane"; LayerNames[11] = "SelderexPlayer"; LayerNames[12] = "SelderexLocalPlayer";

            // each Reset gets a fresh folder; earlier ones stay (a test may point the next run at one) until the process ends
            string processFolder = Path.Combine(Path.GetTempPath(), "enginehost-" + Environment.ProcessId);
            if (s_AutoRunFolder == null)
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(processFolder, true); } catch (Exception) { } };
            s_AutoRunFolder = Path.Combine(processFolder, "run" + (++s_RunCounter));
            Application.s_PersistentDataPath = Path.Combine(s_AutoRunFolder, "persistent");
            Directory.CreateDirectory(Application.s_PersistentDataPath);
            string baseDir = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            Application.s_StreamingAssetsPath = FindFolder("StreamingAssets") ?? Path.Combine(baseDir, "StreamingAssets");
            Screen.ResetSettings();
            PlayerPrefs.Unload();
        }

        /// <summary>A data folder beside the program, or else the nearest one up from the current folder.</summary>
        internal static string FindFolder(string name)
        {
            string beside = Path.Combine(AppContext.BaseDirectory, name);
            if (Directory.Exists(beside)) return beside;
            for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, name);
                if (Directory.Exists(p)) return p;
            }
            return null;
        }
    }
}
