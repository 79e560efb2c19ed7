/*
 * Runs the environment code end to end against the HTTP server from ServerTests. Each test signs
 * in through the Login scene, builds the environment scene's managers, asks EnvironmentManager for
 * an environment parsed from the server's JSON, and waits on Host's clock for the status Loaded. A
 * static constructor records the manager's change events in a shared list, so the order will,
 * changing, changed can be compared per request. Further tests cover the on-disk GLB cache and
 * IPFS reports, spawn points, the ground plane and sound, touch teleporting, and NFT items in
 * bundle and builder environments. They also cover the GLTF loader on its own and the platform's
 * choice of bundle file.
 */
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
using UnityEngine;
using Xunit;
using static Tests.Part006Tests;

namespace Tests
{
    /// <summary>
    /// 009 (GLTF loader), 013 (environments) and 014 (NFT items) against the server stand-in, in scenes
    /// built through Host.
    /// </summary>
    [Collection("Engine")]
    public class Part013Tests : ServerTests
    {
        /// <summary>
        /// xUnit constructs the class again for every test, so the Login scenes are registered
        /// against this instance's baseUrl before each one.
        /// </summary>
        public Part013Tests()
        {
            LoginScenes.Register(baseUrl);
        }

        /// <summary>A nestable coroutine that runs until the test ends, as a caller's task would.</summary>
        static NestableCoroutine Running(MonoBehaviour owner)
        {
            // The local iterator yields null forever and is never stopped here, so a caller gets a
            // parent coroutine that stays alive for the whole test.
            return owner.StartNestableCoroutine(Forever());
            static IEnumerator Forever() { while (true) yield return null; }
        }

        /// <summary>
        /// The app signed in as anna (saved token) in its Main scene, plus the environment scene's objects:
        /// manager and space, provider (generic environment prefab, IPFS asker), the builder loader, the
        /// ground plane (set on Start) and the bundles manager.
        /// </summary>
        void World(Action<GameObject> content = null)
        {
            // The Login scene is expected to sign in from this saved token. The wait below ends
            // once Main is the active scene and UserManager reports a logged user, and fails after
            // its bound of 600.
            PlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, "tok-anna-saved");
            Host.LoadScene("Login");
            Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main" && UserManager.main.IsLogged, 600));
            // The cache is on for every test; the cache test turns it off later to force
            // downloads.
            Set(AppSettingManager.Main, "useCache", true);
            // The generic environment prefab is assembled before Build. Its All child becomes the
            // content root, and a Plane primitive under All is the shadow plane renderer that
            // NoPlane environments disable.
            GameObject generic = Host.NewPrefab("GenericEnv", typeof(OverEnvironment));
            var all = new GameObject("All");
            all.transform.SetParent(generic.transform);
            generic.GetComponent<OverEnvironment>().all = all;
            var plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
            plane.transform.SetParent(all.transform);
            generic.GetComponent<OverEnvironment>().genericShadowPlaneRender = plane.GetComponent<Renderer>();
            // content lets a test put its own objects under All before the prefab is used, as the
            // builder item test does.
            content?.Invoke(all);
            Host.Build(() =>
            {
                new GameObject("Bundles", typeof(AssetBundlesManager));
                var env = new GameObject("Environment", typeof(EnvironmentManager));
                env.GetComponent<EnvironmentManager>().environmentSpace = new GameObject("Space", typeof(EnvironmentSpace)).GetComponent<EnvironmentSpace>();
                var provider = new GameObject("Provider", typeof(EnvironmentsProvider), typeof(IpfsAsker), typeof(EnvBuilderLoader)).GetComponent<EnvironmentsProvider>();
                // The provider's IPFS reports go by POST to this endpoint; the GLB cache test
                // reads them back from the server.
                provider.GetComponent<IpfsAsker>().endPoint = "api/v1/ipfs/report";
                provider.GetComponent<IpfsAsker>().UWRType = UWRType.POST;
                Set(provider, "ipfsAsker", provider.GetComponent<IpfsAsker>());
                Set(provider, "genericExperienceEnv", generic.GetComponent<OverEnvironment>());
                // GroundPlane sets itself Setted in Start, so environments are placed at this
                // height. The generic environment test expects y = -1.2.
                new GameObject("Plane", typeof(GroundPlane)).transform.position = new Vector3(0, -1.2f, 0);
            });
        }

        /// <summary>
        /// The player: the input and controller manager (teleport allowed, its mover) and the avatar bound
        /// to it; the teleporter of spawn points (its particles prefab) and the touch teleport generator.
        /// </summary>
        PlayerCharacterController Player()
        {
            PlayerCharacterController avatar = null;
            Host.Build(() =>
            {
                var oim = new GameObject("Controller").AddComponent<OverInputAndControllerManager>();
                oim.simpleMovableBehaviour = new GameObject("TeleportMover").AddComponent<SimpleMovableBehaviour>();
                oim.simpleMovableBehaviour.useWorldSpace = true;
                // Teleports move the avatar through this mover over 0.5 s on a linear curve; the
                // touch test's 1.5 s waits cover that.
                oim.simpleMovableBehaviour.ActivationAnimation = new AnimationData(AnimationCurve.Linear(0, 0, 1, 1), 0.5f);
                oim.playerCollisionLayers = new List<bool> { true };
                oim.playerNoCollisionLayers = new List<bool> { false };
                // canTeleport and the three modes are private and set by reflection. The touch
                // test later refuses teleporting through the public CanTeleport.
                Set(oim, "canTeleport", true);
                Set(oim, "_overLiveCollisionMode", OverLiveCollisionMode.Collision);
                Set(oim, "_controllerMode", OverLiveControllerMode.ControllerFollowDirectlyInputs_ButDontUpdateCameraPose);
                Set(oim, "_inputType", InputType.External);
                var ground = new GameObject("Ground", typeof(BoxCollider));
                // A box collider is one unit high, so this one, centred at y = -1.7, has its top
                // at -1.2, level with the GroundPlane. It is 100 units wide on x and z.
                ground.transform.position = new Vector3(0, -1.7f, 0);
                ground.transform.localScale = new Vector3(100, 1, 100);
                var body = new GameObject("Avatar", typeof(CharacterController), typeof(CapsuleCollider));
                avatar = body.AddComponent<PlayerCharacterController>();
                avatar.capsule = body.GetComponent<CapsuleCollider>();
                // With the default height of 2, a centre of (0, 1, 0) puts the controller's bottom
                // at the object's origin. The avatar's position is therefore its feet, which the
                // asserts compare with floor points.
                body.GetComponent<CharacterController>().center = Vector3.up;
                var teleporter = new GameObject("Teleporter").AddComponent<EnvSpawnPointAndSelderexTeleporter>();
                Set(teleporter, "particlesPrefab", Host.NewPrefab("Particles"));
                new GameObject("TouchTeleport").AddComponent<TouchTeleportGenerator>().liveTeleport = teleporter;
            });
            // One step lets the built objects wake before avatar.Init reads
            // OverInputAndControllerManager.main.
            Host.Step();
            avatar.Init(OverInputAndControllerManager.main);
            return avatar;
        }

        /// <summary>Within a frame's fall.</summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, expected + " " + actual);

        /// <summary>The Lobby scene of the bundle: spawn points a, b, console seats x (marco's) and y (anna's), an ambient and a video sound.</summary>
        void RegisterLobby(Action<GameObject> more = null)
        {
            Host.RegisterScene("Lobby", () =>
            {
                var root = new GameObject("LobbyRoot");
                more?.Invoke(root);
                // Each tuple gives the id, the console flag, the console user id and the local x;
                // every point sits at local z 5 under LobbyRoot. The console test expects the
                // avatar on y, which needs y's user id to match the signed-in user.
                foreach (var (id, console, user, x) in new[] { ("a", false, "", 1f), ("b", false, "", 2f), ("x", true, "7d41c0e3-52b9-4a0f-8e1c-9f2b6a4d3c02", 3f), ("y", true, "0b5e2a8c-1f3d-4c8e-9a61-3c2f6d7e8a01", 4f) })
                {
                    var sp = new GameObject(id, typeof(EnvSpawnPoint), typeof(SelderexTeleportPoint)).GetComponent<EnvSpawnPoint>();
                    sp.transform.SetParent(root.transform);
                    sp.transform.localPosition = new Vector3(x, 0, 5);
                    (sp.id, sp.isConsole, sp.consoleUserId, sp.selderexTeleportPoint) = (id, console, user, sp.GetComponent<SelderexTeleportPoint>());
                }
                new GameObject("Ambient", typeof(AudioSource)).transform.SetParent(root.transform);
                // The Screen source carries a VideoPlayer; the sound test expects it routed to the
                // environment group but not playing.
                new GameObject("Screen", typeof(AudioSource), typeof(UnityEngine.Video.VideoPlayer)).transform.SetParent(root.transform);
            });
        }

        /// <summary>The environment's data as the server sends it (inside the experiences reply).</summary>
        EnvironmentData Data(string uuid)
        {
            // The request blocks on Result. Only the reply's environment node is parsed, which is
            // the part EnvironmentManager is handed inside an experiences reply.
            using var http = new System.Net.Http.HttpClient();
            var data = new EnvironmentData();
            data.ParseJson(JSON.Parse(http.GetStringAsync(baseUrl + "api/v1/environment/" + uuid).Result)["environment"]);
            return data;
        }

        /// <summary>
        /// Shared by every test of the class and cleared by Ask, so it holds only the events since
        /// the last request.
        /// </summary>
        static readonly List<string> changes = new List<string>();

        /// <summary>
        /// The handlers are subscribed once, in the static constructor, because an instance
        /// constructor runs for every test and would add them again each time. Each entry records
        /// the event and whether it carried an environment, such as "will:True" on a load and
        /// "will:False" on an unload.
        /// </summary>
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
            // The asker stays in environmentAskers until NotifyEnvironmentDisuse; the keep-alive
            // test shows the environment staying while any asker remains.
            EnvironmentManager.main.AskForEnvironment(asker);
            return asker;
        }

        [Fact]
        public void BundleEnvironmentLoadsItsSceneThroughTheBundleLoaderAndAGenericOneNeedsNoServer()
        {
            // This test's own Lobby has two plain spawn points and one console seat, so the split
            // into spawnPoints and consoleSpawnPoints can be checked.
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
            // Only the non-console points a and b are listed as spawn points, and seat is the
            // single console point.
            Assert.Equal(new[] { "a", "b" }, env.spawnPoints.Select(p => p.id));
            Assert.Equal("seat", env.consoleSpawnPoints.Single().id);
            // The bundle scene's root is moved under the environment's All object.
            Assert.Same(env.all.transform, GameObject.Find("LobbyRoot").transform.parent);
            // The downloaded bundle is kept under the Bundle directory, in a folder for the
            // environment next to the file name the server gives.
            Assert.True(File.Exists(Path.Combine(InternalDir.Bundle.Path, "SelderexLive/Environments/land-lobby/lobby.unity3d")));
            Assert.Equal(new[] { "will:True", "changing:True", "changed:True" }, changes);
            Assert.Equal(1f, EnvironmentManager.main.Progress);

            changes.Clear();
            // Releasing the only asker unloads the environment; three steps give the unload time
            // to finish.
            EnvironmentManager.main.NotifyEnvironmentDisuse(asker);
            Host.Step(3);
            Assert.Equal(EventEnvironmentManagerStatus.Unloaded, EnvironmentManager.main.Status);
            // Unity's == reports a destroyed object as null while the C# reference is still set,
            // so Assert.Null would not see the destruction.
            Assert.True(env == null);
            Assert.Equal(new[] { "will:False", "changing:False", "changed:False" }, changes);

            // an older bundle holding prefabs: the first one under the environment's content
            asker = Ask(Data("env-sdk-prefab"));
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 3000));
            env = EnvironmentManager.main.OverEnvironment;
            // Apart from the shadow Plane, All holds only the older bundle's prefab, as a clone.
            Assert.Equal(new[] { "Cube(Clone)" }, env.all.transform.GetChildren().Select(t => t.name).Where(n => n != "Plane"));
            Assert.Same(EnvironmentManager.main.transform, env.transform.parent);
            EnvironmentManager.main.NotifyEnvironmentDisuse(asker);
            Host.Step(3);

            // a generic in-app environment: the provider's own prefab, its shadow plane hidden for NoPlane
            Ask(new EnvironmentData { selderexLiveEnvironmentType = EnvironmentType.InAppGenericEnv_NoPlane });
            // A generic environment needs no server data: it loads from the provider's own prefab
            // with a smaller wait bound.
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 600));
            env = EnvironmentManager.main.OverEnvironment;
            Assert.Equal("GenericEnv(Clone)", env.name);
            // The NoPlane type disables the shadow plane renderer; the plain InAppGenericEnv in
            // later tests keeps it.
            Assert.False(env.genericShadowPlaneRender.enabled);
            Assert.Equal(EnvironmentStatus.Initialized, env.Status);
            // The GroundPlane from World sits at -1.2 and is already Setted, so the environment
            // takes that height.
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
            // The bound is far larger here, since the GLB and its layout are downloaded and built.
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 100000));
            Host.Step();
            var env = EnvironmentManager.main.OverEnvironment;
            // Builder files are cached under the GLB directory in a folder per environment index.
            // Each file is named by the environment's uuid and the server's file name, such as
            // env-builder-garden_builder_env.glb.
            string dir = Path.Combine(InternalDir.GLB.Path, "SelderexLive/BulderAssets/land-garden");
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.DataPath("env/files"), "builder_env.glb")), File.ReadAllBytes(Path.Combine(dir, "env-builder-garden_builder_env.glb")));
            // The cached .selderex layout keeps the absolute URL of the NFT model it places.
            Assert.Contains(baseUrl + "env/files/nft_model.glb", File.ReadAllText(Path.Combine(dir, "env-builder-garden_builder_env.selderex")));
            // The model is built in a Temp GLTF child of All, which carries the BuilderFileLoader
            // and the GLB's node tree.
            Transform model = env.all.transform.Find("Temp GLTF");
            Assert.NotNull(model.GetComponent<BuilderFileLoader>());
            Assert.NotNull(model.Find("Environment/EnvironmentRoot/Pavilion"));
            // The content root ends up turned 180 degrees about y.
            Assert.Equal(180f, env.all.transform.localEulerAngles.y, 3);
            Assert.Equal(new[] { "will:True", "changing:True", "changed:True" }, changes);
            EnvironmentManager.main.NotifyEnvironmentDisuse(asker);
            Host.Step(3);
            Assert.True(env == null);
            Assert.Equal(EventEnvironmentManagerStatus.Unloaded, EnvironmentManager.main.Status);

            // the model is gone from the server: the error dialog, and nothing stays loaded
            Ask(Data("env-builder-missing"));
            // A failed download shows this dialog and leaves the manager Unloaded, with no askers
            // and no environment.
            Assert.True(Host.RunUntil(() => SimpleUserInterfaceBridge.main.OpenDialog != null, 3000));
            Assert.Equal("The environment could not be loaded.", SimpleUserInterfaceBridge.main.OpenDialog.text);
            Assert.Equal(EventEnvironmentManagerStatus.Unloaded, EnvironmentManager.main.Status);
            Assert.Empty(EnvironmentManager.main.environmentAskers);
            Assert.Null(EnvironmentManager.main.OverEnvironment);
        }

        [Fact]
        public void EnvironmentStaysWhileAskedAndACachedBuilderFileIsNotFetchedAgain()
        {
            World();
            var data = Data("env-builder-garden");
            // Counts requests under /env/files/builder_env., one for the model and one for the
            // layout, so a first load makes two.
            int Fetches() => server.Received.Count(r => r.Path.StartsWith("/env/files/builder_env."));
            var first = Ask(data);
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 100000));
            var env = EnvironmentManager.main.OverEnvironment;
            Assert.Equal(2, Fetches());
            var second = Ask(data);
            // A second asker still holds the environment, so releasing the first keeps the same
            // one loaded. No change events arrive, since the second Ask cleared the list.
            EnvironmentManager.main.NotifyEnvironmentDisuse(first);
            Host.Step(3);
            Assert.Same(env, EnvironmentManager.main.OverEnvironment);
            Assert.Empty(changes);
            EnvironmentManager.main.NotifyEnvironmentDisuse(second);
            Host.Step(3);
            Assert.Equal(EventEnvironmentManagerStatus.Unloaded, EnvironmentManager.main.Status);

            // asked again: from the cache, nothing downloaded
            Ask(data);
            // The files cached by the first load are used: the fetch count stays at two.
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 100000));
            Assert.Equal(2, Fetches());
            Assert.NotNull(EnvironmentManager.main.OverEnvironment.all.transform.Find("Temp GLTF/Environment/EnvironmentRoot"));

            // without the cache the loader reads the model from its URL, the layout is fetched again
            EnvironmentManager.main.NotifyEnvironmentDisuse(EnvironmentManager.main.environmentAskers[0]);
            Host.Step(3);
            // With the cache off, the model is read from its URL and the layout is fetched again.
            Set(AppSettingManager.Main, "useCache", false);
            Ask(data);
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 100000));
            // Two more fetches than before, one for the model and one for the layout, make four.
            Assert.Equal(4, Fetches());
            Assert.NotNull(EnvironmentManager.main.OverEnvironment.all.transform.Find("Temp GLTF/Environment/EnvironmentRoot"));
        }

        [Fact]
        public void GlbCacheKeepsTheThreeLatestFoldersAndIpfsFilesAreReported()
        {
            // Four folders from an earlier run, named in LastGLBListPrefKey with the newest first.
            foreach (string old in new[] { "old1", "old2", "old3", "old4" })
            {
                Directory.CreateDirectory(Path.Combine(SelderexGLBAssetDownloader.RootFileDirPath, old));
            }
            PlayerPrefs.SetString("LastGLBListPrefKey", "old1|old2|old3|old4");
            World();
            // Starting the provider keeps the folders of the first three names in the list, so
            // old4's folder is deleted and old3's is kept.
            Assert.False(Directory.Exists(Path.Combine(SelderexGLBAssetDownloader.RootFileDirPath, "old4")));
            Assert.True(Directory.Exists(Path.Combine(SelderexGLBAssetDownloader.RootFileDirPath, "old3")));

            Ask(Data("env-builder-ipfs"));
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 100000));
            // land-ipfs is put in front of the three names kept at start-up, so the saved list
            // briefly holds four names.
            Assert.Equal("land-ipfs|old1|old2|old3", PlayerPrefs.GetString("LastGLBListPrefKey"));
            // Two reports are made: one marked file_glb and one marked file_selderex, each with
            // the environment uuid and the file URL.
            Assert.True(Host.RunUntil(() => server.IpfsReports.Count == 2, 300));
            IpfsAsker ipfs = EnvironmentsProvider.main.GetComponent<IpfsAsker>();
            // LastData holds the last reply, whose message names the file_selderex report.
            Assert.True(Host.RunUntil(() => ipfs.LastData.message == "Reported file_selderex of env-builder-ipfs", 300));
            Assert.True(ipfs.LastData.result);
            Assert.Equal(new[] { "env-builder-ipfs " + baseUrl + "ipfs/bafy0garden/builder_env.glb file_glb", "env-builder-ipfs " + baseUrl + "ipfs/bafy0garden/builder_env.glb file_selderex" },
                server.IpfsReports.Select(r => string.Join(" ", r)));

            // the next start keeps the three latest
            UnityEngine.Object.Destroy(EnvironmentsProvider.main.gameObject);
            Host.Step();
            // A new provider repeats the start-up cleanup. With land-ipfs first, old3 is now
            // fourth, so its folder is deleted.
            new GameObject("Provider", typeof(EnvironmentsProvider));
            Assert.False(Directory.Exists(Path.Combine(SelderexGLBAssetDownloader.RootFileDirPath, "old3")));
            Assert.True(Directory.Exists(Path.Combine(SelderexGLBAssetDownloader.RootFileDirPath, "land-ipfs")));
        }

        [Fact]
        public void SpawnPointOnEnvironmentChangeFloorPlaneAndEnvironmentSound()
        {
            RegisterLobby();
            World();
            var avatar = Player();
            var sound = new GameObject("Sound").AddComponent<EnvironmentSoundManager>();
            // The group is given a mixer so that the volume can be read back with
            // GetFloat("EnvVolume").
            sound.envMixerGroup = new UnityEngine.Audio.AudioMixerGroup { audioMixer = new UnityEngine.Audio.AudioMixer() };
            sound.volumeCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // With the linear curve, volumes from 0 to 1 map onto -40 to 0 dB, except for zero,
            // which is checked below.
            sound.minMaxBustVolume = new Vector2(-40, 0);

            // a console build seats the user on its own console seat
            Set(AppSettingManager.Main, "_platformBuild", PlatformBuild.SelderexLiveBroadcaster);
            // On the broadcaster build the avatar must land on console seat y, the one linked to
            // the signed-in user.
            var asker = Ask(Data("env-sdk-lobby"));
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 3000));
            Host.Step();
            var env = EnvironmentManager.main.OverEnvironment;
            // Reads a point's world position from the loaded environment, so the value follows
            // wherever the environment was placed.
            Vector3 Spawn(string id) => env.GetComponentsInChildren<EnvSpawnPoint>().Single(p => p.id == id).transform.position;
            Near(Spawn("y"), avatar.transform.position);

            // the environment's sounds: routed to the environment group and played; toggled; the volume curve
            var ambient = GameObject.Find("Ambient").GetComponent<AudioSource>();
            var screen = GameObject.Find("Screen").GetComponent<AudioSource>();
            Assert.Same(sound.envMixerGroup, ambient.outputAudioMixerGroup);
            Assert.Same(sound.envMixerGroup, screen.outputAudioMixerGroup);
            Assert.True(ambient.isPlaying);
            // The Screen source is routed to the group but left stopped, unlike the plain Ambient
            // source.
            Assert.False(screen.isPlaying);
            sound.ToggleAudio(false);
            Assert.False(ambient.isPlaying);
            // Turning audio off stops the ambient source and disables the screen's source.
            Assert.False(screen.enabled);
            sound.AdjustVolume(0.25f);
            sound.envMixerGroup.audioMixer.GetFloat("EnvVolume", out float volume);
            // 0.25 on the linear curve gives -40 + 0.25 × 40 = -30 dB.
            Assert.Equal(-30f, volume);
            sound.AdjustVolume(0f);
            sound.envMixerGroup.audioMixer.GetFloat("EnvVolume", out volume);
            // Zero does not map to the curve's -40 dB; it sets -80 dB.
            Assert.Equal(-80f, volume);
            sound.RestorePreviewsVolume();
            sound.envMixerGroup.audioMixer.GetFloat("EnvVolume", out volume);
            // Restoring returns to the volume before the zero, -30 dB.
            Assert.Equal(-30f, volume);
            var added = new GameObject("Added", typeof(AudioSource)).AddComponent<AudioSourceBehaviour>();
            added.Init(added.GetComponent<AudioSource>());
            // An AudioSourceBehaviour added later is routed to the environment group and, with
            // true, played.
            sound.AddEnvAudio(added, true);
            Assert.True(added.audioSource.isPlaying);
            Assert.Same(sound.envMixerGroup, added.audioSource.outputAudioMixerGroup);

            // the environment keeps to the floor plane as it moves
            var plane = (GroundPlane)MainPlaneManager.main;
            // The plane moves to (3, 0.5, 0) and goes through GoingToBeSetted to Setted. The space
            // and the environment follow only its height, so x stays 0.
            plane.transform.position = new Vector3(3, 0.5f, 0);
            plane.Set(MainPlaneStatus.GoingToBeSetted);
            plane.Set(MainPlaneStatus.Setted);
            GameObject.Find("Ground").transform.position = new Vector3(0, 0, 0);
            Assert.Equal(new Vector3(0, 0.5f, 0), EnvironmentManager.main.environmentSpace.transform.position);
            Assert.Equal(new Vector3(0, 0.5f, 0), env.transform.position);

            // elsewhere a random spawn point
            EnvironmentManager.main.NotifyEnvironmentDisuse(asker);
            Host.Step(3);
            // Unloading empties the sound manager's envAudio list.
            Assert.Empty(sound.envAudio);
            Set(AppSettingManager.Main, "_platformBuild", PlatformBuild.Android);
            asker = Ask(Data("env-sdk-lobby"));
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 3000));
            Host.Step();
            env = EnvironmentManager.main.OverEnvironment;
            // On a non-console build the avatar lands on one of the plain points, and either a or
            // b is accepted.
            Assert.Contains(new[] { Spawn("a"), Spawn("b") }, p => Vector3.Distance(p, avatar.transform.position) < 0.05f);

            // no spawn point: the environment's origin
            EnvironmentManager.main.NotifyEnvironmentDisuse(asker);
            Host.Step(3);
            // InAppGenericEnv has no spawn points, so the avatar is placed at the environment's
            // origin.
            Ask(new EnvironmentData { selderexLiveEnvironmentType = EnvironmentType.InAppGenericEnv });
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 600));
            Host.Step();
            Near(EnvironmentManager.main.OverEnvironment.transform.position, avatar.transform.position);
        }

        [Fact]
        public void TouchTeleportByDoubleTapAndByPressOnTheFloor()
        {
            World();
            var avatar = Player();
            // The camera is 5 units up and turned 90 degrees about x, so it looks straight down at
            // the floor.
            var eye = new GameObject("Eye", typeof(Camera), typeof(InputManager), typeof(TouchManager));
            eye.transform.SetPositionAndRotation(new Vector3(0, 5, 0), Quaternion.Euler(90, 0, 0));
            Ask(new EnvironmentData { selderexLiveEnvironmentType = EnvironmentType.InAppGenericEnv });
            Assert.True(Host.RunUntil(() => EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loaded, 600));
            var camera = eye.GetComponent<Camera>();
            // Gives the screen position of a floor point at the ground's height of -1.2.
            Vector2 Screen(float x, float z) => camera.WorldToScreenPoint(new Vector3(x, -1.2f, z));
            // Holds the touch for two steps and releases it for three; two calls in a row make a
            // double tap.
            void Tap(Vector2 at)
            {
                Input.SetTouchPositions(at);
                Host.Step(2);
                Input.ClearTouches();
                Host.Step(3);
            }

            // a double tap on flat ground: the particles there, the player walked there
            Tap(Screen(2, 3));
            Tap(Screen(2, 3));
            // The particles prefab is instantiated for the teleport.
            Assert.NotNull(GameObject.Find("Particles(Clone)"));
            Host.RunFor(1.5f);
            // The 1.5 s covers the 0.5 s mover animation set up in Player.
            Near(new Vector3(2, -1.2f, 3), avatar.transform.position);

            // a press on the floor that asks for it
            var floor = GameObject.Find("Ground");
            // With this asker on the Ground object, a single press on the floor teleports.
            floor.AddComponent<TouchEnvironmentTeleportAsker>().selderexLiveTeleport = EnvSpawnPointAndSelderexTeleporter.mainEnvSpawnPointAndSelderexTeleporter;
            Tap(Screen(-3, -1));
            Host.RunFor(1.5f);
            Near(new Vector3(-3, -1.2f, -1), avatar.transform.position);

            // not onto a step too small to stand on
            var step = new GameObject("Step", typeof(BoxCollider));
            // A 0.2 cube centred at y = -1.1 has its top at -1.0, only 0.1 above the floor and 0.2
            // wide.
            step.transform.position = new Vector3(1, -1.1f, 1);
            step.transform.localScale = Vector3.one * 0.2f;
            Tap(Screen(1, 1));
            Tap(Screen(1, 1));
            Host.RunFor(1.5f);
            // Without the navigation mesh, the double tap on the step leaves the avatar where the
            // press put it.
            Near(new Vector3(-3, -1.2f, -1), avatar.transform.position);
            // with the navigation mesh (the stand-in's: any point is on it) the hit point is taken
            TouchTeleportGenerator.main.useNavMesh = true;
            // With useNavMesh the hit point on the step's top, y = -1, is taken.
            Tap(Screen(1, 1));
            Tap(Screen(1, 1));
            Host.RunFor(1.5f);
            Near(new Vector3(1, -1f, 1), avatar.transform.position);
            UnityEngine.Object.Destroy(step);

            // not while teleport is refused
            OverInputAndControllerManager.main.CanTeleport = false;
            Tap(Screen(-2, 2));
            Tap(Screen(-2, 2));
            Host.RunFor(1.5f);
            // The step was destroyed, so the avatar has dropped to the floor at -1.2, and the
            // refused double tap leaves it there.
            Near(new Vector3(1, -1.2f, 1), avatar.transform.position);
        }

        /// <summary>The NFT handlers and the controllables' manager; the tag (its label and cone) and the placeholder prefabs.</summary>
        static void NftHandlers()
        {
            // The tag prefab carries a control indicator and a label; its cone child and the label
            // are set on the indicator by reflection.
            GameObject tag = Host.NewPrefab("Tag", typeof(SelderexObjectControlIndicator), typeof(TMPro.TextMeshProUGUI));
            var cone = new GameObject("Cone", typeof(MeshRenderer));
            cone.transform.SetParent(tag.transform);
            Set(tag.GetComponent<SelderexObjectControlIndicator>(), "cone", cone.GetComponent<MeshRenderer>());
            Set(tag.GetComponent<SelderexObjectControlIndicator>(), "tagText", tag.GetComponent<TMPro.TextMeshProUGUI>());
            Host.Build(() =>
            {
                new GameObject("Controllables", typeof(SelderexControllableObjectControllerManager));
                new GameObject("Light", typeof(LightSettingManager));
                new GameObject("SdkSettings", typeof(EnvironmentSDKSettingsHandler));
                var nft = new GameObject("Nft").AddComponent<LorlaRo.Environment.NFT.EnvironmentNftHandler>();
                // The handler places tags and placeholders from these prefabs.
                Set(nft, "objectTagPrefab", tag.GetComponent<SelderexObjectControlIndicator>());
                Set(nft, "placeholderPrefab", Host.NewPrefab("Placeholder"));
            });
        }

        [Fact]
        public void SdkEnvironmentShowsOnlyTheOwnedNftsEachFetchedLoadedAndPlaced()
        {
            // Three slots sit under an SDK asset at local x 1 to 3 and z 2, each with scale 2. The
            // walker and the statue are controllable and the lamp is not.
            RegisterLobby(root =>
            {
                var sdk = new GameObject("SdkAsset", typeof(BriviNix.SelderexAsset), typeof(BriviNix.SelderexGeneralSettings), typeof(BriviNix.SelderexLightSettings));
                sdk.transform.SetParent(root.transform);
                sdk.GetComponent<BriviNix.SelderexAsset>().Init();
                foreach (var (id, x, controllable) in new[] { ("walker-101", 1f, true), ("statue-7", 2f, true), ("lamp-3", 3f, false) })
                {
                    var item = new GameObject(id).AddComponent<BriviNix.NftExperienceItem>();
                    item.transform.SetParent(sdk.transform);
                    item.transform.localPosition = new Vector3(x, 0, 2);
                    item.transform.localScale = Vector3.one * 2;
                    (item.NftId, item.IsControllable) = (id, controllable);
                }
            });
            World();
            NftHandlers();
            Ask(Data("env-sdk-lobby"));
            // Waits until the owned NFTs are placed under their display names.
            Assert.True(Host.RunUntil(() => GameObject.Find("Walker 101") != null && GameObject.Find("Lamp 3") != null, 100000));
            Host.Step();

            var asked = server.Received.Single(r => r.Path == "/api/v1/user/nft/ownership");
            // One ownership request carries every slot id, joined by commas in slot order.
            Assert.Equal("walker-101,statue-7,lamp-3", asked["nft_ids"]);
            // statue-7 is not owned, so no model is placed and its slot object stays.
            Assert.Null(GameObject.Find("Statue 7"));
            Assert.NotNull(GameObject.Find("statue-7"));
            // The walker's slot object is gone, and no placeholder remains once loading has ended.
            Assert.Null(GameObject.Find("walker-101"));
            Assert.Null(GameObject.Find("Placeholder(Clone)"));
            // Each NFT model is cached in a folder named by its NFT id.
            Assert.True(File.Exists(Path.Combine(SelderexGLBAssetDownloader.RootFileDirPath, "walker-101", "nft_model.glb")));

            // the walker: placed where its slot was, controllable with an outline and its tag, walker speeds
            var walker = UnityEngine.Object.FindObjectOfType<SelderexControllableObject>().gameObject;
            // Only the walker is both owned and controllable, so it is the single
            // SelderexControllableObject.
            Assert.Equal("Walker 101", walker.name);
            var sdkAsset = GameObject.Find("SdkAsset").transform;
            Assert.Same(sdkAsset, walker.transform.parent);
            Assert.Equal((1f, 2f), (walker.transform.localPosition.x, walker.transform.localPosition.z)); // y: falling as it may
            // The slot's scale of 2 ends up on the inner model object, not on the controllable
            // wrapper.
            Assert.Equal(Vector3.one * 2, walker.transform.Find("Walker 101").localScale);
            Assert.NotNull(walker.transform.Find("Walker 101/Nft/NftBody/NftHead"));
            var control = walker.GetComponent<SelderexControllableObject>();
            // The walker gets speed overrides of 0.6 for moving and 2.7 for animation.
            Assert.Equal((0.6f, 2.7f), (control.MoveSpeedMultiplierOverride, control.AnimationSpeedMultiplierOverride));
            Assert.Equal(Outline.Mode.OutlineVisible, walker.GetComponent<Outline>().OutlineMode);
            Assert.True(walker.GetComponentInChildren<SelderexObjectControlIndicator>().gameObject.activeSelf);

            // the lamp is not controllable: placed as it is
            var lamp = GameObject.Find("Lamp 3");
            Assert.Equal("Lamp 3", lamp.transform.parent.name);
            // The found object is the model. Its parent of the same name is the placed wrapper, at
            // the slot's position and without controls.
            lamp = lamp.transform.parent.gameObject;
            Assert.Equal(new Vector3(3, 0, 2), lamp.transform.localPosition);
            Assert.Null(lamp.GetComponent<SelderexControllableObject>());
        }

        [Fact]
        public void BuilderEnvironmentBuildsItsImageAudioVideoAndModelItems()
        {
            // Five builder items go under the prefab's All: an image, an audio, a video and a GLB
            // item, plus one with no id and no URL.
            World(all =>
            {
                foreach (var (id, name, url, type, x) in new[] { ("pic-1", "pic", "assets/red4x3.png", AssetType.Image, 1f), ("sound-1", "sound", "lands/files/chime.mp3", AssetType.Audio, 2f),
                    ("film-1", "film", "videos/intro.mp4", AssetType.Video, 3f), ("statue-b", "nft_model.glb", "env/files/nft_model.glb", AssetType.Glb, 4f), ("", "empty", "", AssetType.Image, 5f) })
                {
                    var item = new GameObject(name).AddComponent<EnvironmentNFTItem_Builder>();
                    item.transform.SetParent(all.transform);
                    item.transform.localPosition = new Vector3(x, 0, 0);
                    (item.ObjectId, item.ObjectName, item.UrlSource, item.Assetype) = (id, name, baseUrl + url, type);
                }
            });
            NftHandlers();
            Set(LorlaRo.Environment.NFT.EnvironmentNftHandler.main, "audioTexture", new Texture2D(8, 8));
            Ask(Data("env-builder-garden"));
            // Five controllables are expected: the four items with an id plus the layout's Statue.
            // The item with an empty id makes none.
            Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<SelderexControllableObject>().Length == 5, 100000));
            Host.Step();
            var all = EnvironmentManager.main.OverEnvironment.all.transform;
            // the layout's own controllable model too
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<SelderexControllableObject>(), c => c.name == "Statue");
            // Sorting by x makes indexes 0 to 3 the image, audio, video and GLB items.
            var placed = UnityEngine.Object.FindObjectsOfType<SelderexControllableObject>().Where(c => c.name != "Statue").OrderBy(c => c.transform.localPosition.x).ToArray();
            Assert.All(placed, c => Assert.Same(all, c.transform.parent));
            Assert.Equal(new[] { 1f, 2f, 3f, 4f }, placed.Select(c => c.transform.localPosition.x));
            Assert.All(placed, c => Assert.NotNull(c.GetComponent<Outline>()));
            Assert.All(placed, c => Assert.NotNull(c.GetComponentInChildren<SelderexObjectControlIndicator>()));
            Assert.Null(GameObject.Find("empty"));
            Assert.Null(GameObject.Find("Placeholder(Clone)"));

            // the 4x3 picture on a two-sided quad one metre wide
            var faces = placed[0].GetComponentsInChildren<MeshRenderer>().Where(r => r.GetComponentInParent<SelderexObjectControlIndicator>() == null).ToArray();
            // The two MeshRenderers outside the tag are the quad's front and back.
            Assert.Equal(2, faces.Length);
            // The picture is one metre wide and three quarters of that high, for a 4 by 3 image.
            Assert.All(faces, f => Assert.Equal(new Vector3(1, 0.75f, 1), f.transform.localScale));
            // The texture keeps its 4 pixel width. The tag height checked below is 0.75 + 0.1 ×
            // 0.75 = 0.825.
            Assert.Equal(4, faces[0].material.mainTexture.width);
            // its tag 10 % of the quad's height above its top
            Assert.Equal(0.825f, placed[0].GetComponentInChildren<SelderexObjectControlIndicator>().transform.localPosition.y, 4);
            // the sound: looping, 3D, playing
            var source = placed[1].GetComponentInChildren<AudioSource>();
            // A spatialBlend of 1 is fully 3D.
            Assert.Equal((true, 1f, true), (source.loop, source.spatialBlend, source.isPlaying));
            Assert.NotNull(source.clip);
            // the video from its URL, fitted to its 16:9 frame
            var video = placed[2].GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
            Assert.Equal(baseUrl + "videos/intro.mp4", video.url);
            // 0.5625 is 9 / 16, the height of a 16:9 frame one metre wide.
            Assert.Equal(new Vector3(1, 0.5625f, 1), video.transform.localScale);
            // the model, cached under its id
            Assert.Equal("nft_model.glb", placed[3].name);
            Assert.NotNull(placed[3].transform.Find("nft_model.glb/Nft/NftBody"));
            // The model is cached under the item's ObjectId, statue-b.
            Assert.True(File.Exists(Path.Combine(SelderexGLBAssetDownloader.RootFileDirPath, "statue-b", "nft_model.glb")));
        }

        [Fact]
        public void GltfLoaderBuildsTheModelUnderItsParentPlacedByItsMeshesAndReportsABrokenFile()
        {
            var parent = new GameObject("Parent");
            var loader = new GameObject("Loader").AddComponent<SelderexGLTFLoader>();
            var progress = new List<float>();
            var ends = new List<bool>();
            GameObject completed = null;
            // Progress values and end flags are collected in the order they arrive.
            loader.OnLoadingPercentage += progress.Add;
            loader.loadingEnd += ends.Add;
            // LoadUrl returns a Task and takes a running nestable coroutine of its caller, here
            // owned by a bare EmptyBehaviour on the parent.
            Task load = loader.LoadUrl(baseUrl + "env/files/builder_env.glb", parent.transform, Running(parent.AddComponent<EmptyBehaviour>()), onLoadCompleted: go => completed = go);
            Assert.True(Host.RunUntil(() => load.IsCompleted, 100000));
            Host.Step();
            // Exactly one end, reporting success.
            Assert.Equal(new[] { true }, ends);
            Assert.NotNull(completed);
            Assert.Same(parent.transform, completed.transform.parent);
            // The names start at the third transform, past the loaded object and its first child,
            // in hierarchy order.
            Assert.Equal(new[] { "EnvironmentRoot", "Floor", "Pavilion", "Lamp" }, completed.GetComponentsInChildren<Transform>().Skip(2).Select(t => t.name));
            // placed by its meshes' bounds: the 10 m floor and the 2 m pavilion beside it make a box centred 1 m up, extents (5, 1, 5): moved by -(2 / 5) × (0, 1, 0)
            Assert.Equal(new Vector3(0, -0.4f, 0), completed.transform.position);
            // The last reported percentage is 1.
            Assert.Equal(1f, progress.Last());
            // Unity's == treats the destroyed loader as null.
            Assert.True(loader == null, "the loader removes itself once the model is handed over");

            var broken = new GameObject("Loader").AddComponent<SelderexGLTFLoader>();
            ends.Clear();
            broken.loadingEnd += ends.Add;
            completed = null;
            // The EmptyBehaviour added for the first load owns the coroutine again.
            load = broken.LoadUrl(baseUrl + "env/files/broken.glb", parent.transform, Running(parent.GetComponent<EmptyBehaviour>()), onLoadCompleted: go => completed = go);
            Assert.True(Host.RunUntil(() => load.IsCompleted, 100000));
            // A broken file ends with a single false and no completed callback.
            Assert.Equal(new[] { false }, ends);
            Assert.Null(completed);
        }

        [Fact]
        public void BundleSpacePicksTheRunningPhonesFile()
        {
            var files = Data("env-sdk-lobby").filesData;
            Host.Platform = RuntimePlatform.Android;
            // The same file list gives the Android bundle on Android and the iOS bundle on iPhone.
            Assert.Equal("lobby_android.unity3d", files.GetPlatformCorrectFileData(false).fileName);
            Host.Platform = RuntimePlatform.IPhonePlayer;
            Assert.Equal("lobby_ios.unity3d", files.GetPlatformCorrectFileData(false).fileName);
        }
    }

    /// <summary>
    /// A MonoBehaviour with no code, used only as the owner of coroutines.
    /// </summary>
    public class EmptyBehaviour : MonoBehaviour { }

    /// <summary>The AR ground plane (its detection is the AR system's): found at once, at this object's height.</summary>
    public class GroundPlane : MainPlaneManager
    {
        /// <summary>
        /// Empty override: status changes trigger nothing further here.
        /// </summary>
        protected override void OnStatusChange(bool changed) { }
        /// <summary>
        /// Setted at once on Start, so environments are placed at this object's height without
        /// waiting for detection.
        /// </summary>
        void Start() { Status = MainPlaneStatus.Setted; }
        /// <summary>
        /// Lets tests step the status by hand, as the sound test does when it moves the plane.
        /// </summary>
        public void Set(MainPlaneStatus status) { Status = status; }
    }
}
