/*
 * These xUnit tests build AR scenes through Host.Build, advance frames with Host.Step and assert
 * how the AR layer behaves under the desktop simulation backend and the gyro-only backend. The
 * static helpers at the top assemble the same object hierarchy each time: a root, a pivot that the
 * camera space moves, the AR camera with a child skybox camera, a session object beside the pivot,
 * and the manager objects every scene needs. Each test calls Host.Reset before building and again
 * when done, so that scenes do not leak into one another. Tests that subscribe to static events
 * remove their handlers in a finally block before that reset.
 */
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Part006Tests;

namespace Tests
{
    /// <summary>
    /// 012_part: the AR layer on its desktop simulation (Fake…) and gyro-only backends, in scenes built
    /// through Host: system choice and sessions, the camera space, trackables, markers and AR light.
    /// </summary>
    [Collection("Engine")]
    public class Part012Tests
    {
        // ---------- scene pieces (what the AR scenes hold) ----------

        /// <summary>An AR camera with its culling-mask manager and a child skybox camera.</summary>
        static Camera ArCamera(Transform parent)
        {
            // CameraCullingMaskManager sits on the same object as the Camera, and its camera field
            // is pointed at that Camera just below.
            GameObject go = new GameObject("ArCamera", typeof(Camera), typeof(CameraCullingMaskManager));
            go.transform.SetParent(parent, false);
            // Set is the helper imported from Part006Tests and is used for fields the test cannot
            // assign directly. It takes the component, a field name as a string and the value.
            Set(go.GetComponent<CameraCullingMaskManager>(), "camera", go.GetComponent<Camera>());
            GameObject sky = new GameObject("SkyBoxCamera", typeof(Camera), typeof(ARSkyBoxCamera));
            sky.transform.SetParent(go.transform, false);
            // The skybox camera is a child of the AR camera, so it follows every turn of that
            // camera. The first test expects it to pick up the AR camera's field of view.
            sky.GetComponent<ARSkyBoxCamera>().camera = sky.GetComponent<Camera>();
            return go.GetComponent<Camera>();
        }

        /// <summary>Root / pivot (moved by the camera space) / camera, and the session object beside the pivot.</summary>
        static T Rig<T, TPivot, TSystem>(string name, ArSystem system, bool main, out Camera camera) where T : ArManager
        {
            // The root holds the manager component, added last so that the pivot and session
            // children already exist when it is created.
            GameObject root = new GameObject(name);
            // TPivot marks this object as the backend's camera pivot, and SimpleMovableBehaviour
            // goes on the same object. The camera space tests move and turn this object, not the
            // camera.
            GameObject pivot = new GameObject("Pivot", typeof(TPivot), typeof(SimpleMovableBehaviour));
            pivot.transform.SetParent(root.transform, false);
            // The camera is created at the pivot's local origin. Because of that, moving the pivot
            // places the camera exactly at the pivot position.
            camera = ArCamera(pivot.transform);
            // The TSystem session object is a sibling of the pivot, not its child. Tests reach it
            // through GetComponentInChildren on the manager.
            new GameObject("System", typeof(TSystem)).transform.SetParent(root.transform, false);
            T manager = root.AddComponent<T>();
            Set(manager, "_arCamera", camera);
            Set(manager, "arSystem", system);
            // One flag drives both settings: a rig built with main true makes itself main and
            // activates on Awake, while false leaves it idle until something enables it.
            manager.setThisAsMainOnAwake = main;
            manager.activateOnAwake = main;
            return manager;
        }

        static FakeArManager FakeRig(bool main)
        {
            Camera camera;
            FakeArManager manager = Rig<FakeArManager, FakeArCameraPivot, FakeArSystem>("FakeAr", ArSystem.FakeAr, main, out camera);
            manager.fakeArCamera = camera.gameObject.AddComponent<FakeArCamera>();
            // GetComponentInParent searches upward from the camera, and the FakeArCameraPivot
            // component exists only on the pivot, so the lookup returns the pivot built in Rig.
            manager.fakeArCamera.fakeArCameraPivot = camera.GetComponentInParent<FakeArCameraPivot>();
            return manager;
        }

        static OnlyGyroArManager GyroRig(bool main)
        {
            Camera camera;
            OnlyGyroArManager manager = Rig<OnlyGyroArManager, ArGyroCameraPivot, OnlyGyroArSystem>("OnlyGyroAr", ArSystem.OnlyGyroAr, main, out camera);
            OnlyGyroArCamera gyro = manager.onlyGyroArCamera = camera.gameObject.AddComponent<OnlyGyroArCamera>();
            // The Unity tracking type makes the camera follow the attitude that
            // Host.SetGyroAttitude sets.
            gyro.trackingType = OnlyGyroArCamera.OnlyGyroArCameraTrackingType.Unity;
            gyro.arGyroCameraPivot = camera.GetComponentInParent<ArGyroCameraPivot>();
            // The background canvas is 800 by 600. The first test expects the feed image to be
            // sized against this 600 height.
            GameObject canvas = Ui("Background", camera.transform, Vector2.zero, new Vector2(800, 600), typeof(Canvas));
            GameObject raw = Ui("Feed", canvas.transform, Vector2.zero, new Vector2(100, 100), typeof(RawImage));
            gyro.canvasRectTrans = (RectTransform)canvas.transform;
            gyro.rawImage = raw.GetComponent<RawImage>();
            gyro.rawImageRectTrans = (RectTransform)raw.transform;
            // The quad transform and quadMaterial receive the feed as well; the first test asserts
            // that the material's mainTexture is the same texture as the RawImage's.
            gyro.quadTrans = (RectTransform)Ui("Quad", camera.transform, Vector2.zero, Vector2.one).transform;
            gyro.quadMaterial = new Material(Shader.Find("Unlit/Texture"));
            return manager;
        }

        /// <summary>The managers every AR scene holds beside the rigs.</summary>
        static void Managers()
        {
            // These four objects are created in every test before any rig, inside the Host.Build
            // callback.
            new GameObject("AppSettingManager", typeof(AppSettingManager));
            new GameObject("XRLoaderSystemManager", typeof(XRLoaderSystemManager));
            new GameObject("GyroscopeManager", typeof(GyroscopeManager));
            new GameObject("ArBridgeConnector", typeof(ArBridgeConnector));
        }

        // ---------- job 1: choosing and enabling the AR system, sessions, ArBridge ----------

        [Fact]
        public void ArSystemManagerEnablesTheSecondarySystemAndSwitchArSystemHandsTheSessionOver()
        {
            // Reset clears any earlier scene, static main references and logs before the build.
            Host.Reset();
            OnlyGyroArManager gyro = null;
            FakeArManager fake = null;
            ArSystemManager systems = null;
            // Both rigs are built with main false, so neither system makes itself main or starts
            // on Awake. The choice is left to ArSystemManager.
            Host.Build(() =>
            {
                Managers();
                gyro = GyroRig(false);
                fake = FakeRig(false);
                // No main system (the ArFoundation one is not in this build): the gyro-only one is chosen.
                systems = new GameObject("ArSystemManager").AddComponent<ArSystemManager>();
                systems.secondaryArSystem = gyro;
            });
            // These counters record how many times each static event fires. bridgeStarted counts
            // calls of the callback registered through ArBridge.
            int loaded = 0, started = 0, poses = 0, bridgeStarted = 0;
            List<ARSessionStatus> statuses = new List<ARSessionStatus>();
            System.Action onLoaded = () => loaded++;
            System.Action onStart = () => started++;
            // Only LateUpdate pose updates are counted, so the later assertions show that poses
            // arrive in LateUpdate.
            System.Action<ARUpdatePoseType> onPose = t => poses += t == ARUpdatePoseType.LateUpdate ? 1 : 0;
            System.Action<ARSessionStatus> onStatus = statuses.Add;
            System.Action bridgeCallback = () => bridgeStarted++;
            // The handlers are subscribed after the build, so events raised during Awake of the
            // built objects are not counted.
            ArSystemManager.ArSystemLoaded += onLoaded;
            ArManager.ArStart += onStart;
            ArManager.ArCameraPoseUpdated += onPose;
            ArManager.ARSessionStatusChanged += onStatus;
            try
            {
                // Twice: the connector subscribes a callback once.
                ArBridge.RegisterArStartedEvent(bridgeCallback);
                // The same delegate is registered a second time. The assertions that follow expect
                // a single call per start anyway, so the count stays 1 after the first start.
                ArBridge.RegisterArStartedEvent(bridgeCallback);
                Host.SetGyroAttitude(Quaternion.identity);
                // The first two frames let ArSystemManager run its autodetection and make the
                // secondary system main.
                Host.Step(2);
                Assert.True(systems.ArSystemAutodetectionDone);
                Assert.True(systems.IsSecondarySystemActive);
                Assert.Equal(1, loaded);
                Assert.Same(gyro, ArManager.main);
                // The system is main but paused, because its rig was built with activateOnAwake
                // off.
                Assert.Equal(ARSessionStatus.Paused, gyro.ArSessionStatus);
                Assert.False(ArBridge.IsArStarted());
                // Without a supported main system, enabling it changes nothing.
                systems.EnableMainArSystem(true, false, false);
                Assert.Same(gyro, ArManager.main);

                // The app enables it, with the camera feed and the skybox: the session starts.
                gyro.ArCamera.fieldOfView = 50f;
                systems.EnableSecondaryArSystem(true, true, true);
                Host.Step(2);
                Assert.Equal(ARSessionStatus.Started, gyro.ArSessionStatus);
                Assert.Equal(ARTrackingStatus.Tracking, gyro.ArTrackingStatus);
                // Enabling raised ArSystemLoaded a second time. The call to EnableMainArSystem
                // just above did not raise it.
                Assert.Equal(2, loaded);
                Assert.Equal(1, started);
                Assert.Equal(1, bridgeStarted);
                Assert.True(poses >= 1);
                // A started session keeps the screen awake.
                Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
                Assert.True(ArBridge.IsArStarted());
                Assert.Same(gyro.ArCamera, ArBridge.ActualArCamera);
                // The gyroscope lying face up turns the camera to look down.
                Assert.True(Vector3.Distance(Vector3.down, gyro.ArCamera.transform.forward) < 1e-4f);
                Assert.True(gyro.IsSkyBoxEnabled);
                Assert.Equal(CameraClearFlags.Depth, gyro.ArCamera.clearFlags);
                Assert.Equal(50f, gyro.ArCamera.GetComponentInChildren<ARSkyBoxCamera>().camera.fieldOfView);
                // The feed plays, sized to its 4:3 frames over the 600 high canvas.
                OnlyGyroArCamera feed = gyro.onlyGyroArCamera;
                Assert.True(feed.canvasRectTrans.gameObject.activeSelf);
                Assert.Same(feed.rawImage.texture, feed.quadMaterial.mainTexture);
                // The feed is sized to a 4:3 frame at the 600 canvas height: 600 × 4 / 3 = 800
                // wide, which fills the canvas exactly.
                Assert.Equal(800f, feed.rawImageRectTrans.rect.width, 3);
                Assert.Equal(600f, feed.rawImageRectTrans.rect.height, 3);
                // World canvases placed now take the AR camera; the updater's one follows later changes.
                Canvas placed = new GameObject("Placed", typeof(Canvas), typeof(SelderexArWorldCanvas)).GetComponent<Canvas>();
                Canvas follows = new GameObject("Follows", typeof(Canvas), typeof(WorldCanvasArCameraUpdater)).GetComponent<Canvas>();
                Host.Step();
                Assert.Same(gyro.ArCamera, placed.worldCamera);
                Assert.Same(gyro.ArCamera, follows.worldCamera);

                // Enabled inactive, without feed or skybox: the session pauses.
                systems.EnableSecondaryArSystem(false, false, false);
                Assert.Equal(ARSessionStatus.Paused, gyro.ArSessionStatus);
                // Pausing also disables the AR camera itself, not only the session status.
                Assert.False(gyro.ArCamera.enabled);
                Assert.False(ArBridge.IsArStarted());
                Assert.False(gyro.IsSkyBoxEnabled);
                Assert.Equal(CameraClearFlags.SolidColor, gyro.ArCamera.clearFlags);
                Assert.False(feed.canvasRectTrans.gameObject.activeSelf);
                // Each EnableSecondaryArSystem call raised ArSystemLoaded, and this disabling call
                // is the third event.
                Assert.Equal(3, loaded);

                // SwitchArSystem hands over to the desktop simulation, whose mouse look turns the camera.
                ArManager.SwitchArSystem(ArSystem.FakeAr);
                Assert.Same(fake, ArManager.main);
                Assert.False(systems.IsSecondarySystemActive);
                fake.fakeArCamera.FakeArCameraStatus = FakeArCameraStatus.MouseLooking;
                Host.SetAxis("Mouse X", 10f);
                // The counter is reset so that the next assertion counts only poses from the
                // simulation system.
                poses = 0;
                Host.Step();
                Assert.Equal(ARSessionStatus.Started, fake.ArSessionStatus);
                Assert.Equal(2, bridgeStarted);
                Assert.Same(fake.ArCamera, ArBridge.ActualArCamera);
                Assert.Same(fake.ArCamera, follows.worldCamera);
                Assert.Same(gyro.ArCamera, placed.worldCamera);
                Assert.True(poses >= 1);
                // A Mouse X axis of 10 over one step yields a local yaw of 20 degrees. Later tests
                // use this same 20 degree turn.
                Assert.Equal(20f, fake.ArCamera.transform.localEulerAngles.y, 3);

                // A re-run session goes through Stoped and starts again; a deregistered callback hears nothing.
                statuses.Clear();
                // Statuses were cleared just before, so the list holds only the Stoped then
                // Started pair produced by the re-run.
                fake.ReInitArSession();
                Assert.Equal(new[] { ARSessionStatus.Stoped, ARSessionStatus.Started }, statuses);
                // Each start of a session calls the ArBridge callback once: 1 from the gyro start,
                // 2 from the switch, 3 from this re-run.
                Assert.Equal(3, bridgeStarted);
                ArBridge.DeregisterArStartedEvent(bridgeCallback);
                fake.ReInitArSession();
                Assert.Equal(3, bridgeStarted);
                // No system of that kind in the scene: none is main.
                ArManager.SwitchArSystem(ArSystem.ArFoundation);
                Assert.Null(ArBridge.ActualArCamera);
                Assert.False(ArBridge.IsArStarted());
                // No exception is expected to have been logged over the whole sequence.
                Assert.Empty(Host.Exceptions);
            }
            finally
            {
                ArSystemManager.ArSystemLoaded -= onLoaded;
                ArManager.ArStart -= onStart;
                ArManager.ArCameraPoseUpdated -= onPose;
                ArManager.ARSessionStatusChanged -= onStatus;
                // The bridge callback is also removed from ArStart, so that no handler from this
                // test outlives it.
                ArManager.ArStart -= bridgeCallback;
                Host.Reset();
            }
        }

        // ---------- job 2: moving and rotating the camera space ----------

        [Fact]
        public void CameraSpaceManagerMovesAndTurnsThePivotUnderTheArCamera()
        {
            Host.Reset();
            FakeArManager fake = null;
            OnlyGyroArManager gyro = null;
            ArCameraSpaceManager gyroSpace = null, space = null;
            // Only the simulation rig is main here; the gyro rig and its camera space exist to
            // show which pivot each space moves.
            Host.Build(() =>
            {
                Managers();
                gyro = GyroRig(false);
                fake = FakeRig(true);
                gyroSpace = new GameObject("GyroCameraSpace").AddComponent<OnlyGyroArCameraSpaceManager>();
                Set(gyroSpace, "onlyGyroArManager", gyro);
                space = new GameObject("FakeCameraSpace").AddComponent<FakeArCameraSpaceManager>();
                Set(space, "fakeArManager", fake);
            });
            // reached counts the position-reached event, and updated counts every position or
            // rotation update.
            int reached = 0, updated = 0;
            System.Action onReached = () => reached++, onUpdated = () => updated++;
            ArCameraSpaceManager.ArCameraPositionReached += onReached;
            ArCameraSpaceManager.ArCameraPositionOrRotationUpdated += onUpdated;
            try
            {
                // One frame lets the camera space managers wake and the simulation manager become
                // main.
                Host.Step();
                Transform pivot = fake.fakeArCamera.fakeArCameraPivot.transform, camera = fake.ArCamera.transform;
                Assert.Same(space, ArCameraSpaceManager.main);
                Assert.Same(pivot, space.TransformToMove);
                // Giving the pivot a height of 1.6 makes it possible to see which calls keep the
                // height and which replace it.
                pivot.position = new Vector3(0f, 1.6f, 0f);

                // A plane position keeps the height; a rotation keeps only the yaw.
                space.SetArCameraPlanePos(new Vector3(2f, 5f, -3f));
                // The plane position (2, 5, -3) keeps the current height: x and z come from the
                // argument and y stays 1.6.
                Assert.Equal(new Vector3(2f, 1.6f, -3f), camera.position);
                Assert.Equal(1, reached);
                space.SetArCameraRot(Quaternion.Euler(30f, 90f, 10f));
                // From Euler (30, 90, 10) only the 90 degree yaw is kept, so the camera faces +x
                // exactly.
                Assert.True(Vector3.Distance(Vector3.right, camera.forward) < 1e-4f);
                Assert.Equal(new Vector3(2f, 1.6f, -3f), camera.position);
                Assert.Equal(1, reached);
                // Both calls raised the update event, but only the position call raised the
                // reached event.
                Assert.Equal(2, updated);
                space.AddGlobalCameraRot(Quaternion.Euler(0f, 45f, 0f));
                // The global rotation adds to the current yaw: 90 + 45 = 135 on the pivot.
                Assert.Equal(135f, pivot.eulerAngles.y, 3);

                // The camera turned 20 degrees by itself: removing that offset makes it face the target yaw.
                fake.fakeArCamera.FakeArCameraStatus = FakeArCameraStatus.MouseLooking;
                Host.SetAxis("Mouse X", 10f);
                Host.Step();
                Host.SetAxis("Mouse X", 0f);
                // The camera's own mouse look yaw is 20 (10 axis over one step). To face yaw 90,
                // the pivot goes to 90 − 20 = 70, and forceHeight sets the height to 2.
                space.SetArCameraPlanePosAndRot(new Vector3(1f, 2f, 1f), Quaternion.Euler(0f, 90f, 0f), removeCameraRotOffset: true, forceHeight: true);
                Assert.Equal(new Vector3(1f, 2f, 1f), camera.position);
                Assert.Equal(70f, pivot.eulerAngles.y, 3);
                Assert.Equal(90f, camera.eulerAngles.y, 3);
                Assert.Equal(2, reached);
                // An animated move is not used: it lands at once, with an error logged.
                space.SetArCameraPlanePos(new Vector3(4f, 0f, 4f), false);
                // Without forceHeight the height from the previous call, 2, is kept, so (4, 0, 4)
                // lands at (4, 2, 4).
                Assert.Equal(new Vector3(4f, 2f, 4f), camera.position);
                Assert.Contains(Host.Logs, l => l.Contains("Should be unused"));

                // The gyro-only camera space moves the gyro pivot.
                gyroSpace.SetArCameraRot(Quaternion.Euler(0f, -90f, 0f));
                // A yaw of −90 is read back from eulerAngles as 270.
                Assert.Equal(270f, gyro.onlyGyroArCamera.arGyroCameraPivot.transform.eulerAngles.y, 3);
                // The simulation pivot keeps its 70 degrees, which shows that each space moves
                // only the pivot of its own backend.
                Assert.Equal(70f, pivot.eulerAngles.y, 3);
                Assert.Empty(Host.Exceptions);
            }
            finally
            {
                ArCameraSpaceManager.ArCameraPositionReached -= onReached;
                ArCameraSpaceManager.ArCameraPositionOrRotationUpdated -= onUpdated;
                Host.Reset();
            }
        }

        // ---------- job 3: trackables, markers and AR light ----------

        public class CountingAmountListener : MarkerAmountListener
        {
            /// <summary>
            /// Each zero or not-zero callback appends one entry, so the list records the order of
            /// the count changes.
            /// </summary>
            public readonly List<bool> notZero = new List<bool>();
            protected override void OnZeroMarkerFounds() { notZero.Add(false); }
            protected override void OnNotZeroMarkerFounds() { notZero.Add(true); }
        }

        public class MarkerMessages : MonoBehaviour
        {
            public readonly List<string> heard = new List<string>();
            /// <summary>
            /// These private methods have Unity message names. The test expects
            /// MarkerListenerMessenger on the same object to reach them for found and lost events
            /// of its handler.
            /// </summary>
            void OnMarkerFound(TrackableEventHandler trackableEventHandler) { heard.Add("found " + trackableEventHandler.name); }
            void OnMarkerLost(TrackableEventHandler trackableEventHandler) { heard.Add("lost " + trackableEventHandler.name); }
        }

        static bool Shown(GameObject go)
        {
            // Content counts as shown only when its renderer and its collider are both enabled.
            return go.GetComponent<MeshRenderer>().enabled && go.GetComponent<BoxCollider>().enabled;
        }

        [Fact]
        public void TrackablesRegisterAndSwitchTheirContentAndMarkerManagerCountsThemForTheListeners()
        {
            Host.Reset();
            FakeArManager fake = null;
            FakeArSystem session = null;
            TrackableEventHandler marker = null;
            GameObject content = null;
            ResetPositionOnMarkerLost follower = null;
            CountingAmountListener amount = null;
            MarkerMessages messages = null;
            Host.Build(() =>
            {
                Managers();
                fake = FakeRig(true);
                session = fake.GetComponentInChildren<FakeArSystem>();
                // With useDefaultPlane on, the started session places an instance of
                // defaultPlanePrefab, which is given the Plane trackable type.
                session.useDefaultPlane = true;
                session.defaultPlanePrefab = Host.NewPrefab("DefaultPlane", typeof(MeshRenderer), typeof(BoxCollider)).AddComponent<FakeArTrackableEventHandler>();
                Set(session.defaultPlanePrefab, "_type", ArTrackableType.Plane);
                new GameObject("TrackableManager", typeof(FakeTrackableManager));
                // The marker manager starts with an empty handler array. The marker and the plane
                // get counted only through the events they raise.
                Set(new GameObject("MarkerManager").AddComponent<MarkerManager>(), "trackableEvenHandlers", new TrackableEventHandler[0]);
                marker = new GameObject("Marker", typeof(MeshRenderer), typeof(BoxCollider)).AddComponent<FakeArTrackableEventHandler>();
                content = new GameObject("Content", typeof(MeshRenderer), typeof(BoxCollider), typeof(Canvas));
                content.transform.SetParent(marker.transform, false);
                follower = new GameObject("Follower").AddComponent<ResetPositionOnMarkerLost>();
                follower.trackableEventHandler = marker;
                follower.defaultPos = new Vector3(1f, 2f, 3f);
                amount = new GameObject("MarkerAmount").AddComponent<CountingAmountListener>();
                messages = new GameObject("Messages", typeof(MarkerMessages)).GetComponent<MarkerMessages>();
                // The messenger watches the marker only, so messages.heard never mentions the
                // plane.
                messages.gameObject.AddComponent<MarkerListenerMessenger>().trackableEvenHandler = marker;
            });
            // Two frames start the session, create the default plane and register both trackables
            // as found.
            Host.Step(2);
            TrackableManager trackables = TrackableManager.main;
            MarkerManager markers = MarkerManager.main;
            // The started session placed its default plane; it and the marker register and are found.
            Assert.Equal(2, trackables.TrackableCount);
            Assert.Same(session.defaultPlane, Assert.Single(trackables.GetPlaneTrackableEventHandlers()));
            // The default plane is placed at (0, 0, 1.5).
            Assert.Equal(new Vector3(0f, 0f, 1.5f), session.defaultPlane.transform.position);
            Assert.Equal(2, markers.MarkersFoundCount);
            Assert.Same(session.defaultPlane, markers.LastMarkerFound);
            // Each of the two finds raised a not-zero notification, one per found trackable, not
            // once for the change from zero.
            Assert.Equal(new[] { true, true }, amount.notZero);
            // Found: the content shows; the marker's own renderer and collider only with ShowMarker.
            Assert.True(Shown(content) && content.GetComponent<Canvas>().enabled);
            // A found marker shows its child content but keeps its own renderer and collider off,
            // until ShowMarker is set.
            Assert.False(marker.GetComponent<MeshRenderer>().enabled || marker.GetComponent<BoxCollider>().enabled);
            marker.ShowMarker = true;
            Assert.True(Shown(marker.gameObject));

            // Lost (the editor toggle stands in for a tracker): all hidden, the listener back in place.
            follower.transform.position = Vector3.zero;
            marker.setLost = true;
            Validate(marker);
            Assert.False(Shown(content) || content.GetComponent<Canvas>().enabled || marker.GetComponent<MeshRenderer>().enabled);
            Assert.Equal(ARTrackableStatus.Lost, marker.TrackableStatus);
            Assert.Equal(new Vector3(1f, 2f, 3f), follower.transform.position);
            // Losing the marker drops the found count from 2 to 1 and removes the marker from
            // MarkersFound.
            Assert.Equal(1, markers.MarkersFoundCount);
            Assert.DoesNotContain(marker, markers.MarkersFound);
            // Lost again while not found: the plane still counts.
            marker.setLost = true;
            Validate(marker);
            // A second loss of a marker that is not found does not lower the count again.
            Assert.Equal(1, markers.MarkersFoundCount);
            session.defaultPlane.setLost = true;
            Validate(session.defaultPlane);
            Assert.Equal(0, markers.MarkersFoundCount);
            // The sequence reads: two finds, the marker loss with 1 still found, then the plane
            // loss reaching 0, which gives the only false.
            Assert.Equal(new[] { true, true, true, false }, amount.notZero);
            // The messenger still passes on the repeated loss, although the count did not change.
            Assert.Equal(new[] { "found Marker", "lost Marker", "lost Marker" }, messages.heard);

            // A re-run session puts a fresh default plane, and removing it puts another: one stays registered.
            TrackableEventHandler first = session.defaultPlane;
            fake.ReInitArSession();
            Host.Step();
            TrackableEventHandler second = session.defaultPlane;
            trackables.RemoveTrackable(second);
            Host.Step(2);
            // A destroyed Unity object compares equal to null, so this checks that both earlier
            // planes were destroyed and a third now exists.
            Assert.True(first == null && second == null && session.defaultPlane != null);
            // After the re-run and the removal, the count is back to 2: the marker plus one
            // default plane.
            Assert.Equal(2, trackables.TrackableCount);
            Assert.Same(session.defaultPlane, Assert.Single(trackables.GetPlaneTrackableEventHandlers()));
            Assert.Empty(Host.Exceptions);
            Host.Reset();
        }

        [Fact]
        public void ArLightsAndTheReflectionProbeFollowTheLightManagersIntensity()
        {
            Host.Reset();
            FakeArLightManager lights = null;
            ReflectionProbe probe = null;
            Light sceneLight = null, attached = null;
            Host.Build(() =>
            {
                Managers();
                FakeRig(true);
                lights = new GameObject("ArLightManager").AddComponent<FakeArLightManager>();
                // With setAmbientLight on, the manager writes the simulated ambient gradient into
                // RenderSettings.
                lights.setAmbientLight = true;
                GameObject probeObject = new GameObject("Probe", typeof(ReflectionProbe), typeof(ReflectionProbeArLightListener));
                ReflectionProbeArLightListener listener = probeObject.GetComponent<ReflectionProbeArLightListener>();
                // Validate runs before minIntensity is set to 0.2, so the later assertions depend
                // on the value assigned afterwards.
                Validate(listener);
                listener.minIntensity = 0.2f;
                probe = probeObject.GetComponent<ReflectionProbe>();
                sceneLight = new GameObject("SceneLight", typeof(Light), typeof(ArLight)).GetComponent<Light>();
                attached = new GameObject("Sun", typeof(Light)).GetComponent<Light>();
                // The starting intensity of 2 is not reflected in the later values, which come
                // from the correction and the estimate alone.
                attached.intensity = 2f;
            });
            Host.Step();
            // The simulated light estimate: fixed ambient gradient and reflections.
            Assert.Same(lights, ArLightManager.main);
            Assert.Equal(UnityEngine.Rendering.AmbientMode.Trilight, RenderSettings.ambientMode);
            // The simulated estimate uses fixed values: 0.8 red sky, 0.7 green equator, 0.2 blue
            // ground and a reflection intensity of 0.7.
            Assert.Equal(0.8f, RenderSettings.ambientSkyColor.r, 4);
            Assert.Equal(0.7f, RenderSettings.ambientEquatorColor.g, 4);
            Assert.Equal(0.2f, RenderSettings.ambientGroundColor.b, 4);
            Assert.Equal(0.7f, RenderSettings.reflectionIntensity, 4);
            ArLight sceneArLight = sceneLight.GetComponent<ArLight>();
            // An ArLight that is part of the scene at build time registers with the manager by
            // itself.
            Assert.True(ArLightManager.Contains(sceneArLight));

            // A light attached through ArBridge after the start joins with its correction.
            ArBridge.AttachArLight(attached.gameObject, attached, 0.5f);
            Host.Step();
            ArLight arLight = attached.GetComponent<ArLight>();
            Assert.True(ArLightManager.Contains(arLight));
            ArLightManager.main.LastIntensity = 0.5f;
            // The asserted probe value fits 0.2 + (1 − 0.2) × 0.5 = 0.6, and the attached light
            // gets 0.5 × 0.5 = 0.25 from its 0.5 correction.
            Assert.Equal(0.6f, probe.intensity, 4);
            Assert.Equal(0.25f, attached.intensity, 4);
            ArLightManager.main.LastIntensity = 1f;
            Assert.Equal(1f, probe.intensity, 4);
            // At an estimate of 1 the probe reaches 1 and the attached light 1 × 0.5 = 0.5. The
            // scene light, which has no correction, reads 1.
            Assert.Equal(0.5f, attached.intensity, 4);
            Assert.Equal(1f, sceneLight.intensity, 4);
            Object.Destroy(attached.gameObject);
            Host.Step();
            // After the object is destroyed and one frame has passed, its ArLight is no longer in
            // the manager.
            Assert.False(ArLightManager.Contains(arLight));
            Assert.Empty(Host.Exceptions);
            Host.Reset();
        }

        [Fact]
        public void MouseLookKeepsTheCameraStartingRotation()
        {
            Host.Reset();
            FakeArManager fake = null;
            Host.Build(() =>
            {
                Managers();
                fake = FakeRig(true);
                // The starting rotation (10, 30, 0) and mouse look are both set inside the build,
                // before the first frame runs.
                fake.ArCamera.transform.localRotation = Quaternion.Euler(10f, 30f, 0f);
                fake.fakeArCamera.FakeArCameraStatus = FakeArCameraStatus.MouseLooking;
            });
            Host.Step();
            // After one frame the pitch of 10 and yaw of 30 are still in place, so mouse look
            // starts from the camera's existing rotation.
            Assert.Equal(10f, fake.ArCamera.transform.localEulerAngles.x, 2);
            Assert.Equal(30f, fake.ArCamera.transform.localEulerAngles.y, 2);
            Host.Reset();
        }
    }
}
