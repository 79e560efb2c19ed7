using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Example;
using LorlaRo;
using LorlaRo.Common;
using SimpleJSON;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 009 (GLTF loader), 013 (environments) and 014 (NFT items) against the server stand-in, in scenes
    /// built through Host.
    /// </summary>
    [Collection("Engine")]
    public class Part013Tests : IDisposable
    {
        readonly BackendServer server = new BackendServer();
        readonly string baseUrl;

        public Part013Tests()
        {
            Host.Reset();
            baseUrl = server.Start();
            LoginScenes.Register(baseUrl);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        static T Set<T>(T target, string field, object value)
        {
            Part006Tests.Set(target, field, value);
            return target;
        }

        /// <summary>A nestable coroutine that runs until the test ends, as a caller's task would.</summary>
        static NestableCoroutine Task(MonoBehaviour owner)
        {
            return owner.StartNestableCoroutine(Forever());
            static IEnumerator Forever() { while (true) yield return null; }
        }

        /// <summary>
        /// The app signed in as anna (saved token) in its Main scene, plus the environment scene's objects:
        /// manager and space, provider (generic environment prefab, IPFS asker), the builder loader, the
        /// ground plane (set on Start) and the bundles manager.
        /// </summary>
        void World()
        {
            PlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, "tok-anna-saved");
            Host.LoadScene("Login");
            Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main" && UserManager.main.IsLogged, 600));
            Set(AppSettingManager.Main, "useCache", true);
            GameObject generic = Host.NewPrefab("GenericEnv", typeof(OverEnvironment));
            var all = new GameObject("All");
            all.transform.SetParent(generic.transform);
            generic.GetComponent<OverEnvironment>().all = all;
            var plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
            plane.transform.SetParent(all.transform);
            generic.GetComponent<OverEnvironment>().genericShadowPlaneRender = plane.GetComponent<Renderer>();
            Host.Build(() =>
            {
                new GameObject("Bundles", typeof(AssetBundlesManager));
                var env = new GameObject("Environment", typeof(EnvironmentManager));
                env.GetComponent<EnvironmentManager>().environmentSpace = new GameObject("Space", typeof(EnvironmentSpace)).GetComponent<EnvironmentSpace>();
                var provider = new GameObject("Provider", typeof(EnvironmentsProvider), typeof(IpfsAsker), typeof(EnvBuilderLoader)).GetComponent<EnvironmentsProvider>();
                provider.GetComponent<IpfsAsker>().endPoint = "api/v1/ipfs/report";
                Set(provider, "ipfsAsker", provider.GetComponent<IpfsAsker>());
                Set(provider, "genericExperienceEnv", generic.GetComponent<OverEnvironment>());
                new GameObject("Plane", typeof(GroundPlane)).transform.position = new Vector3(0, -1.2f, 0);
            });
        }

        /// <summary>The environment's data as the server sends it (inside the experiences reply).</summary>
        EnvironmentData Data(string uuid)
        {
            using var http = new System.Net.Http.HttpClient();
            var data = new EnvironmentData();
            data.ParseJson(JSON.Parse(http.GetStringAsync(baseUrl + "api/v1/environment/" + uuid).Result)["environment"]);
            return data;
        }

        static readonly List<string> changes = new List<string>();

        static Part013Tests()
        {
            EnvironmentManager.OverEnvironmentWillChange += e => changes.Add("will:" + (e != null));
            EnvironmentManager.OverEnvironmentChanging += e => changes.Add("changing:" + (e != null));
            EnvironmentManager.OverEnvironmentChanged += e => changes.Add("changed:" + (e != null));
        }

        /// <summary>An asker for the environment asked of the manager; the manager's change events recorded.</summary>
        static EnvironmentAsker Ask(EnvironmentData data)
        {
            changes.Clear();
            var asker = new GameObject("Asker").AddComponent<EnvironmentAsker>();
            asker.selderexLiveEnvironmentData = data;
            EnvironmentManager.main.AskForEnvironment(asker);
            return asker;
        }

        [Fact]
        public void BundleEnvironmentLoadsItsSceneThroughTheBundleLoaderAndAGenericOneNeedsNoServer()
        {
            Host.RegisterScene("Lobby", () =>
            {
                var root = new GameObject("LobbyRoot");
                foreach (var (id, console) in new[] { ("a", false), ("b", false), ("seat", true) })
                {
                    var sp = new GameObject(id, typeof(EnvSpawnPoint)).GetComponent<EnvSpawnPoint>();
                    sp.transform.SetParent(root.transform);
                    sp.id = id;
                    sp.isConsole = console;
                }
            });
            World();
            var data = Data("env-sdk-lobby");
            Assert.Equal(EnvironmentType.UnitySDKBundle, data.selderexLiveEnvironmentType);
            var asker = Ask(data);
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 3000));
            var env = EnvironmentManager.main.OverEnvironment;
            Assert.Equal("Lobby", env.sceneName);
            Assert.Equal(new[] { "a", "b" }, env.spawnPoints.Select(p => p.id));
            Assert.Equal("seat", env.consoleSpawnPoints.Single().id);
            Assert.Same(env.all.transform, GameObject.Find("LobbyRoot").transform.parent);
            Assert.True(File.Exists(Path.Combine(InternalDir.Bundle.Path, "SelderexLive/Environments/land-lobby/lobby.unity3d")));
            Assert.Equal(new[] { "will:True", "changing:True", "changed:True" }, changes);
            Assert.Equal(1f, EnvironmentManager.main.Progress);

            changes.Clear();
            EnvironmentManager.main.NotifyEnvironmentDisuse(asker);
            Host.Step(3);
            Assert.Equal(EventEnvironmentManagerStatus.Unloaded, EnvironmentManager.main.Status);
            Assert.True(env == null);
            Assert.Equal(new[] { "will:False", "changing:False", "changed:False" }, changes);

            // a generic in-app environment: the provider's own prefab, its shadow plane hidden for NoPlane
            Ask(new EnvironmentData { selderexLiveEnvironmentType = EnvironmentType.InAppGenericEnv_NoPlane });
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 600));
            env = EnvironmentManager.main.OverEnvironment;
            Assert.Equal("GenericEnv(Clone)", env.name);
            Assert.False(env.genericShadowPlaneRender.enabled);
            Assert.Equal(EnvironmentStatus.Initialized, env.Status);
            Assert.Equal(-1.2f, env.transform.position.y, 3);
        }

        [Fact]
        public void BuilderEnvironmentIsDownloadedCachedAndBuiltAndAFailedDownloadIsReported()
        {
            World();
            var data = Data("env-builder-garden");
            Assert.Equal(EnvironmentType.BuilderFile, data.selderexLiveEnvironmentType);
            Assert.Equal("land-garden", data.environmentIndex);
            var asker = Ask(data);
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 100000));
            Host.Step();
            var env = EnvironmentManager.main.OverEnvironment;
            string dir = Path.Combine(InternalDir.GLB.Path, "SelderexLive/BulderAssets/land-garden");
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.DataPath("env/files"), "builder_env.glb")), File.ReadAllBytes(Path.Combine(dir, "env-builder-garden_builder_env.glb")));
            Assert.Contains(baseUrl + "env/files/nft_model.glb", File.ReadAllText(Path.Combine(dir, "env-builder-garden_builder_env.selderex")));
            Transform model = env.all.transform.Find("Temp GLTF");
            Assert.NotNull(model.GetComponent<BuilderFileLoader>());
            Assert.NotNull(model.Find("Environment/EnvironmentRoot/Pavilion"));
            Assert.Equal(180f, env.all.transform.localEulerAngles.y, 3);
            Assert.Equal(new[] { "will:True", "changing:True", "changed:True" }, changes);
            EnvironmentManager.main.NotifyEnvironmentDisuse(asker);
            Host.Step(3);
            Assert.True(env == null);
            Assert.Equal(EventEnvironmentManagerStatus.Unloaded, EnvironmentManager.main.Status);

            // the model is gone from the server: the error dialog, and nothing stays loaded
            Ask(Data("env-builder-missing"));
            Assert.True(Host.RunUntil(() => SimpleUserInterfaceBridge.main.OpenDialog != null, 3000));
            Assert.Equal("The environment could not be loaded.", SimpleUserInterfaceBridge.main.OpenDialog.text);
            Assert.Equal(EventEnvironmentManagerStatus.Unloaded, EnvironmentManager.main.Status);
            Assert.Empty(EnvironmentManager.main.environmentAskers);
            Assert.Null(EnvironmentManager.main.OverEnvironment);
        }

        [Fact]
        public void GltfLoaderBuildsTheModelUnderItsParentAndReportsABrokenFile()
        {
            var parent = new GameObject("Parent");
            var loader = new GameObject("Loader").AddComponent<SelderexGLTFLoader>();
            var progress = new List<float>();
            var ends = new List<bool>();
            GameObject completed = null;
            loader.OnLoadingPercentage += progress.Add;
            loader.loadingEnd += ends.Add;
            Task load = loader.LoadUrl(baseUrl + "env/files/builder_env.glb", parent.transform, Task(parent.AddComponent<EmptyBehaviour>()), onLoadCompleted: go => completed = go);
            Assert.True(Host.RunUntil(() => load.IsCompleted, 100000));
            Host.Step();
            Assert.Equal(new[] { true }, ends);
            Assert.NotNull(completed);
            Assert.Same(parent.transform, completed.transform.parent);
            Assert.Equal(new[] { "EnvironmentRoot", "Floor", "Pavilion", "Lamp" }, completed.GetComponentsInChildren<Transform>().Skip(2).Select(t => t.name));
            Assert.Equal(1f, progress.Last());
            Assert.True(loader == null, "the loader removes itself once the model is handed over");

            var broken = new GameObject("Loader").AddComponent<SelderexGLTFLoader>();
            ends.Clear();
            broken.loadingEnd += ends.Add;
            completed = null;
            load = broken.LoadUrl(baseUrl + "env/files/broken.glb", parent.transform, Task(parent.GetComponent<EmptyBehaviour>()), onLoadCompleted: go => completed = go);
            Assert.True(Host.RunUntil(() => load.IsCompleted, 100000));
            Assert.Equal(new[] { false }, ends);
            Assert.Null(completed);
        }
    }

    public class EmptyBehaviour : MonoBehaviour { }

    /// <summary>The AR ground plane (its detection is the AR system's): found at once, at this object's height.</summary>
    public class GroundPlane : MainPlaneManager
    {
        protected override void OnStatusChange(bool changed) { }
        void Start() { Status = MainPlaneStatus.Setted; }
    }
}
