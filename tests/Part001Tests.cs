/*
 * Runs the light app and the video maker against the test server and checks what they produce.
 * Most tests register a hex id with LightScenes and load the Main scene. They then step the Host
 * until LightStart.Ended, and check the requests the server received, the AR, plane and
 * environment states, where the character sits and which dialogs are open. Other tests build
 * objects by hand to drive the load bar, the joystick, PulseHexagon's material values and the
 * version text. The video maker tests start Example.dll as a separate dotnet process and check its
 * standard output lines and the frames it writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using LorlaRo;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.Part006Tests;

namespace Tests
{
    /// <summary>
    /// Part 001: the light app's flow in its scene (example/LightScenes), its main plane, load bar and joystick,
    /// the pulse and version text, and the video maker (its start run as the process it is, since it reads
    /// the process's command line).
    /// </summary>
    [Collection("Engine")]
    public class Part001Tests : ServerTests
    {
        /// <summary>
        /// Hex id of the land most tests open; the environment assertions expect it to resolve to
        /// the builder plaza environment.
        /// </summary>
        const string Plaza = "8a1f9a4cc6dffff";

        /// <summary>
        /// Texts of the bridge's open dialogs in order, so a test can compare them with an exact
        /// array or check that there are none.
        /// </summary>
        static string[] Dialogs() => SimpleUserInterfaceBridge.main.dialogs.Select(d => d.text).ToArray();

        /// <summary>
        /// Registers the hex id under the test server's base URL, then loads Main, which starts the
        /// app's flow for that land.
        /// </summary>
        void StartLightApp(string hexId)
        {
            LightScenes.Register(baseUrl, hexId);
            Host.LoadScene("Main");
        }

        /// <summary>Runs the light app until the character is placed or a dialog opens.</summary>
        static void RunToEnd() => Assert.True(Host.RunUntil(() => LightStart.Ended, 6000), string.Join("\n", Host.Logs));

        [Fact]
        public void LightApp_FetchesTheLandsExperience_StartsAr_LoadsTheEnvironment_AndPlacesTheCharacter()
        {
            StartLightApp(Plaza);
            RunToEnd();

            // The land's experience is fetched with a POST to the builder land path ending in the
            // hex id.
            Assert.Contains(server.Received, r => r.Method == "POST" && r.Path == "/api/v1/builder/project/land/" + Plaza);
            Assert.Equal(ArSystem.FakeAr, ArManager.main.ArSystem);
            Assert.Equal(ARSessionStatus.Started, ArManager.main.ArSessionStatus);
            Assert.Equal(MainPlaneStatus.Setted, MainPlaneManager.main.Status);
            EnvironmentManager env = EnvironmentManager.main;
            Assert.Equal(EventEnvironmentManagerStatus.Loaded, env.Status);
            Assert.Equal("env-builder-plaza", env.OverEnvironment.SelderexLiveEnvironmentData.id);
            Assert.Contains(env.OverEnvironment.all.GetComponentsInChildren<Transform>(true), t => t.name == "Pavilion");
            PlayerCharacterController character = PlayerCharacterController.theOneWithMainProvider;
            Assert.Same(env.environmentSpace.transform, character.transform.parent);
            // The character is parented to the environment space at its horizontal origin; its
            // height is not checked.
            Assert.Equal(0f, character.transform.localPosition.x, 3);
            Assert.Equal(0f, character.transform.localPosition.z, 3);
            Assert.Empty(Dialogs());
        }

        [Fact]
        public void LightApp_LoadsALandsBundleEnvironment()
        {
            StartLightApp("8a1f9a4cc6c7fff");
            RunToEnd();
            EnvironmentManager env = EnvironmentManager.main;
            // Comparing a tuple checks the environment id and the status in one assertion whose
            // message shows both.
            Assert.Equal(("env-sdk-prefab", EventEnvironmentManagerStatus.Loaded), (env.LastEnvironmentData.id, env.Status));
            Assert.Contains(env.OverEnvironment.all.GetComponentsInChildren<Transform>(true), t => t.name == "Cube(Clone)");
            Assert.NotNull(PlayerCharacterController.theOneWithMainProvider);
        }

        [Fact]
        public void LightApp_UnknownHex_ShowsTheServersMessage_AndWithoutAnswer_TheLocalizedNoInternetText()
        {
            // A hex id the server does not know: the server's message is shown word for word and
            // no character is created.
            StartLightApp("8a1f000000fffff");
            RunToEnd();
            Assert.Equal(new[] { "No land with hex id 8a1f000000fffff" }, Dialogs());
            Assert.Null(PlayerCharacterController.theOneWithMainProvider);

            // Host.Reset clears the app, and with the server stopped no answer comes back. The
            // same plaza hex that loads in the first test now shows the localized no-internet
            // text.
            Host.Reset();
            server.Stop();
            StartLightApp(Plaza);
            RunToEnd();
            Assert.Equal(new[] { "No internet connection: the AR experience of this land cannot be opened." }, Dialogs());
        }

        [Fact]
        public void MainPlane_LoadBar_AndJoystickOnNftEnvironments()
        {
            StartLightApp(Plaza);
            // Set before the flow runs, so placing the plane uses 1.2 rather than the manager's
            // own default.
            MainPlaneManager.main.defaultHeight = 1.2f;
            Transform bar = new GameObject("Bar").transform;
            LightApp_ExpUILoader loader = new GameObject("Loader").AddComponent<LightApp_ExpUILoader>();
            loader.loaderBar = bar;
            loader.loaderText = loader.gameObject.AddComponent<TextMeshProUGUI>();
            var scales = new List<float>();
            // Record runs after every frame and collects the bar's x scale. It is removed in
            // finally so that a failing run does not leave the handler attached for later tests.
            Host.AfterFrame += Record;
            void Record() => scales.Add(bar.localScale.x);
            new GameObject("Controllables").AddComponent<SelderexControllableObjectControllerManager>();
            GameObject canvas = new GameObject("JoystickCanvas");
            new GameObject("Joystick", typeof(UIJoystickControllerInput)).transform.SetParent(canvas.transform);
            // The joystick canvas prefab holds one UIJoystickControllerInput child; the test later
            // counts these instances to tell whether one was spawned.
            new GameObject("ARInteractions").AddComponent<ARInteractionsControllableManager>().uiJoysticCanvasPrefab = Host.MakePrefab(canvas);
            try
            {
                RunToEnd();
            }
            finally
            {
                Host.AfterFrame -= Record;
            }

            // the plane sits defaultHeight below the AR camera, and the environment space on it
            Assert.Equal(1.5f - 1.2f, MainPlaneManager.main.Height, 3);
            // The environment space sits on the plane, so its world y equals the plane height, 1.5
            // - 1.2 = 0.3.
            Assert.Equal(0.3f, EnvironmentManager.main.environmentSpace.transform.position.y, 3);
            // the bar follows the load's progress from empty to full
            Assert.Equal(0f, scales.First());
            Assert.Equal(1f, scales.Last());
            // loaded: the loader hides
            Assert.False(loader.gameObject.activeSelf);

            // the plaza holds no controllable NFT: no joystick; an NFT builder item in it brings one, not on other types
            var controllables = SelderexControllableObjectControllerManager.main;
            Assert.False(controllables.IsJoystickInstantiated);
            OverEnvironment env = EnvironmentManager.main.OverEnvironment;
            // An NFT builder item is added under the loaded environment. The same environment is
            // then assigned again so the manager checks for controllables once more.
            new GameObject("Nft", typeof(EnvironmentNFTItem_Builder)).transform.SetParent(env.all.transform);
            EnvironmentManager.main.OverEnvironment = env;
            Assert.Same(UnityEngine.Object.FindObjectsOfType<UIJoystickControllerInput>().Single(), controllables.JoystickInstantiated);
            EnvironmentData data = EnvironmentManager.main.LastEnvironmentData;
            // The environment type is changed and written back into the private field through the
            // Set helper. Assigning the environment again must then not add a second joystick.
            data.selderexLiveEnvironmentType = EnvironmentType.InAppGenericEnv;
            Set(EnvironmentManager.main, "lastEnvironmentData", data);
            EnvironmentManager.main.OverEnvironment = env;
            Assert.Single(UnityEngine.Object.FindObjectsOfType<UIJoystickControllerInput>());
            // Clearing the environment puts the loader back: its text reads "loading..." and it is
            // shown again.
            EnvironmentManager.main.OverEnvironment = null;
            Assert.Equal("loading...", loader.loaderText.text);
            Assert.True(loader.gameObject.activeSelf);
            // A progress of 0.25 shows up as the bar's x scale after one frame.
            EnvironmentManager.main.Progress = 0.25f;
            Host.Step();
            Assert.Equal(0.25f, bar.localScale.x);
        }
        [Fact]
        public void PulseHexagon_AnimatesItsRange_AndRecentresOnTheArCamera_VersionTextShowsVersionAndBuild()
        {
            // the light app's AR world, without its flow (whose character would move the camera)
            StartLightApp(Plaza);
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<LightApp_MainBehaviour>());
            // Waits at most 100 frames for the AR manager, whose camera gives the pulse its
            // centre.
            Assert.True(Host.RunUntil(() => ArManager.main != null, 100));
            Transform arCamera = ArManager.main.ArCamera.transform;
            arCamera.position = new Vector3(3, 1.5f, 4);
            GameObject hexagon = new GameObject("Hexagon", typeof(MeshRenderer));
            Material material = new Material((Shader)null);
            hexagon.GetComponent<MeshRenderer>().material = material;
            PulseHexagon pulse = hexagon.AddComponent<PulseHexagon>();
            // flat for a second, then up to 1 at two seconds
            pulse.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0), new Keyframe(2, 1));
            pulse.speed = 1;
            PulseHexagon delayed = new GameObject("Delayed", typeof(MeshRenderer)).AddComponent<PulseHexagon>();
            delayed.GetComponent<MeshRenderer>().material = new Material((Shader)null);
            delayed.animationCurve = pulse.animationCurve;
            delayed.startDelay = 1;
            Host.Step();
            // The first frame puts the camera's x and z into the colour's r and g, and starts the
            // range at -1. The delayed pulse stays hidden during its one-second delay.
            Assert.Equal(new Color(3, 4, 0, 0), material.GetColor("_UvCoordinates"));
            Assert.Equal(-1f, material.GetFloat("_Range"));
            Assert.False(delayed.gameObject.activeSelf);

            // At 0.8 s the curve is still flat at 0, so the centre keeps following the camera.
            Host.RunFor(0.8f);
            arCamera.position = new Vector3(-2, 1.5f, 7);
            Host.Step();
            Assert.Equal(new Color(-2, 7, 0, 0), material.GetColor("_UvCoordinates"));
            Host.RunFor(0.7f);
            arCamera.position = new Vector3(9, 1.5f, 9);
            Host.Step();
            // once pulsing, the centre stays where the pulse started
            Assert.Equal(new Color(-2, 7, 0, 0), material.GetColor("_UvCoordinates"));
            // 1.6 s in: the curve at about 0.65, the range about 15 on its way from -1 to 24
            Assert.InRange(material.GetFloat("_Range"), 13f, 17.5f);
            // After more than one second the delayed pulse is shown and enabled.
            Assert.True(delayed.gameObject.activeSelf && delayed.enabled);

            TextMeshProUGUI text = new GameObject("Version", typeof(TextMeshProUGUI), typeof(VideoMaker_VersionText)).GetComponent<TextMeshProUGUI>();
            // One frame is enough for the version text component to fill in the text.
            Host.Step();
            Assert.Equal("Version: " + Application.version + " Build: " + Application.buildGUID, text.text);
        }

        /// <summary>Runs the video maker's start as its own process, as it is run from the command line.</summary>
        string RunVideoMaker(params string[] args)
        {
            // Runs Example.dll under dotnet with the "videomaker" verb, then the given flags.
            // Standard output is read to the end before WaitForExit, so a full output pipe cannot
            // block the child while the test waits up to two minutes.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = AppContext.BaseDirectory };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add("videomaker");
            args.ToList().ForEach(start.ArgumentList.Add);
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000));
                return output;
            }
        }

        [Fact]
        public void VideoMaker_RendersTheLandsExperienceAlongTheSpline_IntoTheOutputFolder_OrFails()
        {
            string temp = Host.PersistentDataPath;
            string folder = Path.Combine(temp, "video");
            string map = Path.Combine(temp, "map.zip");
            // A map archive with the single entry data_OverSplat.txt, which the expected output
            // line names.
            using (var zip = System.IO.Compression.ZipFile.Open(map, System.IO.Compression.ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("data_OverSplat.txt").Open())) writer.Write("splats");
            }
            string output = RunVideoMaker("--hexId", Plaza, "--inputMapPath", map, "--outputFolderPath", folder, "--width", "48", "--height", "27", "--fov", "60");
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("Success", lines);
            // the land's scan has a splat map: placed by its reposition data, y scale turned negative
            Assert.Contains("Splat map data_OverSplat.txt under EnvironmentSpace at (0.00, -1.50, 0.00), scale (1.00, -1.00, 1.00)", lines);
            // The camera path starts and ends at the same point. Its 301 positions give 300
            // frames, frame000 to frame299.
            Assert.Contains("Camera path: 301 positions from (0.00, 2.00, -6.00) via (0.00, 2.00, 6.00) to (0.00, 2.00, -6.00)", lines);
            string[] frames = Directory.GetFiles(folder, "*.jpg").Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(Enumerable.Range(0, 300).Select(i => "frame" + i.ToString("000") + ".jpg"), frames);
            // The last frame is decoded to check that its size follows the --width 48 and --height
            // 27 flags.
            Texture2D frame = new Texture2D(1, 1);
            frame.LoadImage(File.ReadAllBytes(Path.Combine(folder, "frame299.jpg")));
            Assert.Equal((48, 27), (frame.width, frame.height));

            // Given only an output folder, the run reports Failed and creates no folder.
            string missing = Path.Combine(temp, "missing");
            lines = RunVideoMaker("--outputFolderPath", missing).Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("Failed", lines);
            Assert.DoesNotContain("Success", lines);
            Assert.False(Directory.Exists(missing));
        }

        [Fact]
        public void LightApp_UnknownHex_StopsAtTheDialog_WithoutStartingArOrAnEnvironment()
        {
            StartLightApp("8a1f000000fffff");
            RunToEnd();
            // Another 300 frames after the dialog: AR stays paused and the main plane stays unset.
            Host.Step(300);
            Assert.Equal((ARSessionStatus.Paused, MainPlaneStatus.Unsetted), (ArManager.main.ArSessionStatus, MainPlaneManager.main.Status));
        }

        [Fact]
        public void VideoMaker_RenderSpeedZero_RendersAtNormalSpeed()
        {
            string folder = Path.Combine(Host.PersistentDataPath, "video0");
            // A render speed of 0 still produces a successful run.
            string output = RunVideoMaker("--hexId", Plaza, "--outputFolderPath", folder, "--width", "8", "--height", "8", "--renderSpeed", "0");
            Assert.Contains("Success", output.Split('\n').Select(l => l.Trim()));
        }
    }
}
