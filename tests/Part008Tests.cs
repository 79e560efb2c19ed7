using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;
using Xunit;
using static Tests.Part006Tests;

namespace Tests
{
    /// <summary>
    /// 008 (input and controller), 007 (controllable objects) and 011 (teleport) in a scene built
    /// through Host over the desktop ("Fake") AR rig.
    /// </summary>
    [Collection("Engine")]
    public class Part008Tests
    {
        OverInputAndControllerManager oim;
        PlayerCharacterController avatar;
        Transform pivot, cam;

        /// <summary>
        /// The Fake AR rig (manager, session, camera under its pivot, camera space), the input and
        /// controller manager with its teleport mover, a ground box with its top at y = 0, and the
        /// avatar (layer SelderexLocalPlayer, feet at its origin); the avatar is bound after one frame.
        /// </summary>
        void BuildScene(OverLiveControllerMode mode, InputType input, System.Action<GameObject> more = null, bool withAvatar = true)
        {
            Host.Reset();
            Host.Build(() =>
            {
                new GameObject("Settings", typeof(AppSettingManager));
                GameObject ar = new GameObject("ArManager");
                new GameObject("FakeArSystem", typeof(FakeArSystem)).transform.SetParent(ar.transform);
                pivot = new GameObject("ArCameraPivot", typeof(FakeArCameraPivot), typeof(SimpleMovableBehaviour)).transform;
                cam = new GameObject("ArCamera", typeof(Camera)).transform;
                cam.SetParent(pivot);
                FakeArCamera fakeArCamera = cam.gameObject.AddComponent<FakeArCamera>();
                fakeArCamera.fakeArCameraPivot = pivot.GetComponent<FakeArCameraPivot>();
                FakeArManager arManager = ar.AddComponent<FakeArManager>();
                arManager.fakeArCamera = fakeArCamera;
                Set(arManager, "_arCamera", cam.GetComponent<Camera>());
                Set(arManager, "arSystem", ArSystem.FakeAr);
                Set(ar.AddComponent<FakeArCameraSpaceManager>(), "fakeArManager", arManager);

                SimpleMovableBehaviour mover = new GameObject("TeleportMover").AddComponent<SimpleMovableBehaviour>();
                mover.useWorldSpace = true;
                mover.ActivationAnimation = new AnimationData(AnimationCurve.Linear(0, 0, 1, 1), 0.5f);
                oim = new GameObject("Controller").AddComponent<OverInputAndControllerManager>();
                oim.simpleMovableBehaviour = mover;
                oim.playerCollisionLayers = new List<bool> { true };
                oim.playerNoCollisionLayers = new List<bool> { false };
                Set(oim, "_overLiveCollisionMode", OverLiveCollisionMode.Collision);
                Set(oim, "_controllerMode", mode);
                Set(oim, "_inputType", input);

                GameObject ground = new GameObject("Ground", typeof(BoxCollider));
                ground.transform.position = new Vector3(0, -0.5f, 0);
                ground.transform.localScale = new Vector3(40, 1, 40);

                if (more != null)
                {
                    more(ar);
                }
                if (!withAvatar)
                {
                    return;
                }
                GameObject body = new GameObject("Avatar", typeof(CharacterController), typeof(CapsuleCollider));
                body.layer = LayerMask.NameToLayer("SelderexLocalPlayer");
                body.GetComponent<CharacterController>().center = Vector3.up;
                avatar = body.AddComponent<PlayerCharacterController>();
                avatar.capsule = body.GetComponent<CapsuleCollider>();
            });
            Host.Step();
            if (withAvatar)
            {
                avatar.Init(OverInputAndControllerManager.main);
            }
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, expected + " expected, not " + actual);
        }

        static float Yaw(Transform t) { return Mathf.DeltaAngle(0, t.eulerAngles.y); }

        // ---------- job 4: the avatar ----------

        [Fact]
        public void AvatarMovesByAxesAndMoveInputInEachControllerModeWithTheCameraSpaceFollowing()
        {
            // Debug mode, own input: the axes move it and the mouse turns it; the camera space
            // takes its position and heading.
            BuildScene(OverLiveControllerMode.ControllerFollowDirectlyInputs_Debug, InputType.Self);
            Host.SetAxis("Mouse X", 45f);
            Host.Step();
            Host.SetAxis("Mouse X", 0f);
            Assert.Equal(90f, Yaw(avatar.transform), 1);
            Host.SetAxis("Vertical", 1f);
            oim.MoveInput(new Vector2(-1, 0));
            Host.Step(30);
            Vector3 p = avatar.transform.position;
            Assert.InRange(p.x, 3f, 4f);
            Assert.Equal(0f, p.y, 3);
            Assert.Equal(0f, p.z, 3);
            Assert.True(avatar.IsGrounded);
            Assert.Equal(p, pivot.position);
            Assert.Equal(90f, Yaw(pivot), 1);

            // Not updating the camera pose: external input moves it by MoveInput alone (here from
            // a joystick on the main handler), axes are not read and the camera space stays put.
            BuildScene(OverLiveControllerMode.ControllerFollowDirectlyInputs_ButDontUpdateCameraPose, InputType.External,
                ar => (joystick = new GameObject("Joystick").AddComponent<UIJoystickControllerInput>()).useMainInputsHandler = true);
            Host.SetAxis("Vertical", 1f);
            joystick.VirtualMoveInput(new Vector2(3, -4));
            Assert.Equal(new Vector2(0.6f, -0.8f), oim.MovementInput);
            Host.Step(30);
            p = avatar.transform.position;
            Assert.InRange(p.magnitude, 3f, 4f);
            Assert.Equal(-4f / 3f, p.z / p.x, 2);
            Assert.Equal(Vector3.zero, pivot.position);

            // Input to move, target to turn: the avatar takes the camera's heading, walks along it
            // and carries the camera space with it.
            BuildScene(OverLiveControllerMode.ControllerFollowInputToMove_AndATargetToRotate, InputType.External);
            ArCameraSpaceManager.main.AddGlobalCameraRot(Quaternion.Euler(0, 90, 0));
            oim.MoveInput(Vector2.up);
            Host.Step(30);
            p = avatar.transform.position;
            Assert.Equal(90f, Yaw(avatar.transform), 1);
            Assert.InRange(p.x, 3f, 4f);
            Assert.Equal(0f, p.z, 1);
            Assert.Equal(p, pivot.position);

            // A target to move and turn: the avatar goes where the tracked camera goes; in the
            // hybrid mode a stick input wins over the target.
            BuildScene(OverLiveControllerMode.ControllerFollowATargetToMoveAndRotate, InputType.External);
            cam.localPosition = new Vector3(2, 1.5f, 3);
            cam.localRotation = Quaternion.Euler(20, -90, 0);
            Host.Step(2);
            Assert.Equal(new Vector3(2, 0, 3), avatar.transform.position);
            Assert.Equal(-90f, Yaw(avatar.transform), 1);
            oim.UseFollowHybridMode = true;
            oim.MoveInput(Vector2.up);
            Host.Step(30);
            Assert.InRange(avatar.transform.position.x, -2.5f, -0.5f);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AvatarJumpsFallsAndMeetsTheGroundByCollisionMode()
        {
            BuildScene(OverLiveControllerMode.ControllerFollowDirectlyInputs_Debug, InputType.External);
            Host.Step(5);
            Assert.True(avatar.IsGrounded);
            Assert.Equal(0f, avatar.transform.position.y, 3);

            // A jump rises to about jumpHeight (held while the ground check still reaches the ground), drops the request while airborne and lands again.
            oim.jump = true;
            float top = 0;
            for (int i = 0; i < 40; i++)
            {
                Host.Step();
                top = Mathf.Max(top, avatar.transform.position.y);
            }
            Assert.InRange(top, 1.2f, 1.6f);
            Assert.False(oim.jump);
            Assert.True(avatar.IsGrounded);
            Assert.Equal(0f, avatar.transform.position.y, 3);

            // Without collision against the ground's layer the avatar neither stands nor lands.
            int player = LayerMask.NameToLayer("SelderexPlayer");
            oim.OverLiveCollisionMode = OverLiveCollisionMode.NoCollision;
            Assert.True(Physics.GetIgnoreLayerCollision(player, 0));
            Host.Step(30);
            Assert.False(avatar.IsGrounded);
            Assert.True(avatar.transform.position.y < -2f);
            oim.OverLiveCollisionMode = OverLiveCollisionMode.Collision;
            Assert.False(Physics.GetIgnoreLayerCollision(player, 0));
            Assert.Empty(Host.Exceptions);
        }

        // ---------- job 5: touch control of the view ----------

        OverInputAndControllerControlCenter center;
        ArCameraScreenTouchBehaviour rotation;

        /// <summary>The avatar scene (not moving the camera) with touch input on the AR camera and the
        /// control center over its two touch behaviours.</summary>
        void BuildTouchScene<T>(System.Action more = null) where T : ArCameraScreenTouchBehaviour
        {
            BuildScene(OverLiveControllerMode.ControllerFollowDirectlyInputs_ButDontUpdateCameraPose, InputType.External, ar =>
            {
                more?.Invoke();
                AddTouch();
                new GameObject("DeviceOrientation", typeof(LorlaRo.Core.DeviceOrientationManager));
                center = new GameObject("ControlCenter").AddComponent<OverInputAndControllerControlCenter>();
                Set(center, "touchPlayerMovement", new GameObject("TouchMovement").AddComponent<SelderexExperiencePlayerMovement>());
                rotation = new GameObject("TouchRotation").AddComponent<T>();
                rotation.rotateOnDrag = true;
                Set(center, "touchPlayerRotation", rotation);
            });
        }

        void AddTouch()
        {
            cam.gameObject.AddComponent<LorlaRo.Common.InputManager>();
            cam.gameObject.AddComponent<TouchManager>();
        }

        static readonly Vector2 Middle = new Vector2(540, 960);

        [Fact]
        public void ControlCenterSwitchesTouchPanAndTwistAgainstDragRotationWithItsLock()
        {
            BuildTouchScene<ArCameraScreenTouchBehaviour>();
            List<bool> placement = new List<bool>();
            center.IsEnvPlacementEnabledChanged += placement.Add;

            // Placement on, rotation off: one finger pans the camera space against the drag, half a
            // metre a frame for 30 px, on the ground plane.
            center.DeactivateArCameraScreenTouchRotation();
            center.ActivateEnvironmentPlacement();
            Drag(10, new Vector2(-30, 0), Middle);
            Assert.Equal(new Vector3(4.5f, 0, 0), pivot.position);
            Assert.Equal(0f, Yaw(pivot), 3);
            // A pan that would leave distanceLimit (20 m) around the reference is dropped.
            Drag(60, new Vector2(-30, 0), Middle);
            Assert.InRange(pivot.position.x, 19f, 20f);

            // Two fingers twisting counter-clockwise turn it to the right, without moving it.
            Vector3 before = pivot.position;
            for (int i = 0; i < 6; i++)
            {
                float a = i * 10 * Mathf.Deg2Rad;
                Vector2 arm = new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 200;
                Input.SetTouchPositions(Middle - arm, Middle + arm);
                Host.Step();
            }
            Input.ClearTouches();
            Host.Step();
            Assert.InRange(Yaw(pivot), 40f, 120f);
            Assert.Equal(before, pivot.position);

            // Rotation on, placement off: a drag right turns the yaw by 1000 * dragRotSpeed degrees
            // a screen width, and no longer pans.
            center.DeactivateEnvironmentPlacement();
            center.ActivateArCameraScreenTouchRotation();
            Assert.Equal(new[] { true, false }, placement);
            Assert.False(center.IsEnvPlacementEnabled);
            float yaw = Yaw(pivot);
            Drag(10, new Vector2(20, 0), Middle);
            Assert.Equal(yaw + 9 * 20 * 100f / Screen.width, Yaw(pivot), 2);
            Assert.Equal(before, pivot.position);

            // A long press without drag locks the rotation until the finger lifts.
            yaw = Yaw(pivot);
            Drag(20, Vector2.zero, Middle);
            Assert.Equal(yaw, Yaw(pivot), 3);
            Input.SetTouchPositions(Middle);
            Host.Step(20);
            Drag(10, new Vector2(20, 0), Middle);
            Assert.Equal(yaw, Yaw(pivot), 3);
            Drag(10, new Vector2(-20, 0), Middle);
            Assert.Equal(yaw - 9 * 20 * 100f / Screen.width, Yaw(pivot), 2);

            // LockRotaton holds until UnlockRotaton.
            rotation.LockRotaton();
            yaw = Yaw(pivot);
            Drag(10, new Vector2(20, 0), Middle);
            Assert.Equal(yaw, Yaw(pivot), 3);
            rotation.UnlockRotaton();
            Drag(10, new Vector2(20, 0), Middle);
            Assert.NotEqual(yaw, Yaw(pivot), 1);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void DragRotationTakesTheLandscapeAxisAndIsOffOnTheLiveBroadcasterBuild()
        {
            foreach (DeviceOrientation orientation in new[] { DeviceOrientation.LandscapeLeft, DeviceOrientation.LandscapeRight })
            {
                BuildTouchScene<ArCameraScreenTouchBehaviour>(() => Input.deviceOrientation = orientation);
                center.DeactivateEnvironmentPlacement();
                Drag(10, new Vector2(0, 20), Middle);
                float expected = 9 * 20 * 100f / Screen.height;
                Assert.Equal(orientation == DeviceOrientation.LandscapeLeft ? expected : -expected, Yaw(pivot), 1);
            }
            foreach (PlatformBuild platform in new[] { PlatformBuild.SelderexLiveBroadcaster, PlatformBuild.Android })
            {
                BuildTouchScene<SelderexLiveArCameraScreenTouchBehaviour>();
                Set(AppSettingManager.Main, "_platformBuild", platform);
                center.DeactivateEnvironmentPlacement();
                Drag(10, new Vector2(20, 0), Middle);
                Assert.Equal(platform == PlatformBuild.Android ? 9 * 20 * 100f / Screen.width : 0f, Yaw(pivot), 1);
            }
            Assert.Empty(Host.Exceptions);
        }

        // ---------- job 6: a controllable object ----------

        SelderexControllableObjectControllerManager controlManager;
        UIJoystickControllerInput joystick;

        /// <summary>Scene of controllable objects (no avatar): touch on the AR camera 1 m up, the
        /// object controller manager and the joystick it is handed, as 001 does.</summary>
        void BuildControllableScene(System.Action build)
        {
            BuildScene(OverLiveControllerMode.None, InputType.External, ar =>
            {
                cam.localPosition = Vector3.up;
                AddTouch();
                controlManager = new GameObject("ControllableManager").AddComponent<SelderexControllableObjectControllerManager>();
                joystick = new GameObject("Joystick").AddComponent<UIJoystickControllerInput>();
                build();
            }, false);
            controlManager.InitJoystick(joystick);
        }

        /// <summary>An object as 014 makes one: a model two metres high with idle and walk clips,
        /// controlled on touch, standing on the Default layer, with its tag.</summary>
        static SelderexControllableObject Controllable(string name, Vector3 at, out SelderexObjectControlTag tag)
        {
            GameObject go = new GameObject(name);
            go.transform.position = at;
            GameObject model = new GameObject("Model", typeof(MeshRenderer), typeof(Animation));
            model.transform.SetParent(go.transform, false);
            model.GetComponent<MeshRenderer>().bounds = new Bounds(at + Vector3.up, new Vector3(1, 2, 1));
            model.GetComponent<Animation>().wrapMode = WrapMode.Loop;
            foreach (string clip in new[] { "Idle 01", "Walk 01" })
            {
                model.GetComponent<Animation>().AddClip(new AnimationClip { name = clip, length = 1 }, clip);
            }
            SelderexControllableObject controllable = go.AddComponent<SelderexControllableObject>();
            Set(controllable, "controlOnTouch", true);
            controllable.GroundLayers = 1;
            tag = new GameObject(name + " tag").AddComponent<SelderexObjectControlTag>();
            Set(tag, "tagReference", tag.transform);
            Set(tag, "backgroundImage", tag.gameObject.AddComponent<UnityEngine.UI.Image>());
            GameObject text = new GameObject("text");
            text.transform.SetParent(tag.transform);
            Set(tag, "tagText", text.AddComponent<TMPro.TextMeshProUGUI>());
            Set(tag, "normalColor", Color.white);
            Set(tag, "selectedColor", Color.green);
            return controllable;
        }

        void Tap(Vector3 world)
        {
            Vector3 p = cam.GetComponent<Camera>().WorldToScreenPoint(world);
            Drag(3, Vector2.zero, new Vector2(p.x, p.y));
            Host.Step(12);
        }

        static string Text(SelderexObjectControlTag tag) { return tag.GetComponentInChildren<TMPro.TextMeshProUGUI>().text; }

        [Fact]
        public void TappedObjectTakesTheJoystickAndWalksRelativeToTheCameraYawWithItsClipsTagAndIndicator()
        {
            SelderexControllableObject a = null, b = null;
            SelderexObjectControlTag tagA = null, tagB = null;
            SelderexObjectControlIndicator indicator = null;
            MeshRenderer cone = null;
            BuildControllableScene(() =>
            {
                a = Controllable("A", new Vector3(0, 0, 4), out tagA);
                b = Controllable("B", new Vector3(-3, 0, 8), out tagB);
                indicator = new GameObject("A indicator").AddComponent<SelderexObjectControlIndicator>();
                Set(indicator, "tagText", new GameObject("text").AddComponent<TMPro.TextMeshProUGUI>());
                cone = new GameObject("cone").AddComponent<MeshRenderer>();
                cone.sharedMaterial = new Material(Shader.Find("Standard"));
                Set(indicator, "cone", cone);
                Set(indicator, "animationCurve", AnimationCurve.Linear(0, 0, 1, 1));
                Set(indicator, "selectedColor", Color.green);
                Set(indicator, "unselectedColor", Color.gray);
                Set(indicator, "fadedColor", Color.clear);
                indicator.outline = a.gameObject.AddComponent<Outline>();
            });
            tagA.RegisterToManager(a);
            tagB.RegisterToManager(b);
            indicator.RegisterToManager(a);
            Animation clips = a.GetComponentInChildren<Animation>();
            Host.Step();
            Assert.Equal("Idle 01", clips.clip.name);
            Assert.Null(joystick.InputsHandler);

            // A tap on A hands it the joystick; the tags and A's indicator show who is controlled.
            Tap(a.transform.position + Vector3.up);
            Assert.Same(a.Input, joystick.InputsHandler);
            Assert.Equal("Controlling...", Text(tagA));
            Assert.Equal("Tap to control", Text(tagB));
            Assert.Equal(Color.green, cone.material.color);
            Host.Step(40);
            Assert.False(indicator.outline.enabled);

            // The stick walks it along the camera's heading (turned to +x) with the walk clip, at
            // 1.5 x half its height a second at full stick; released, it idles.
            ArCameraSpaceManager.main.SetArCameraRot(Quaternion.Euler(0, 90, 0));
            joystick.VirtualMoveInput(Vector2.up);
            Host.Step(30);
            Assert.InRange(a.transform.position.x, 1.3f, 1.55f);
            Assert.Equal(4f, a.transform.position.z, 3);
            Assert.Equal(0f, a.transform.position.y, 3);
            Assert.Equal(90f, Yaw(a.transform), 0);
            Assert.True(clips.IsPlaying("Walk 01"));
            Assert.True(clips["Walk 01"].speed > 1f);
            joystick.VirtualMoveInput(Vector2.zero);
            Host.Step(2);
            Vector3 stopped = a.transform.position;
            Host.Step(10);
            Assert.Equal(stopped, a.transform.position);
            Assert.True(clips.IsPlaying("Idle 01"));

            // A tap on B moves the joystick, the tags and the indicator over; A no longer walks.
            ArCameraSpaceManager.main.SetArCameraRot(Quaternion.identity);
            Tap(b.transform.position + Vector3.up);
            Assert.Same(b.Input, joystick.InputsHandler);
            Assert.Equal("Tap to control", Text(tagA));
            Assert.Equal("Controlling...", Text(tagB));
            Assert.True(indicator.outline.enabled);
            Assert.Equal(Color.gray, cone.material.color);
            joystick.VirtualMoveInput(new Vector2(0, -0.5f));
            Host.Step(30);
            Assert.Equal(stopped, a.transform.position);
            Assert.InRange(b.transform.position.z, 7.2f, 7.7f);
            Assert.True(b.GetComponentInChildren<Animation>().IsPlaying("Walk 01"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FingerEditMovesTurnsAndZoomsTheObjectUnlessItsJoystickIsPushed()
        {
            SelderexControllableObject a = null;
            SelderexObjectControlTag tag;
            ControllableObjectModelFingerEdit edit = null;
            BuildControllableScene(() =>
            {
                a = Controllable("A", new Vector3(0, 0, 4), out tag);
                edit = a.gameObject.AddComponent<ControllableObjectModelFingerEdit>();
            });
            edit.JoystickInput = a.Input;
            a.ObjectModelFingerEdit = edit;
            controlManager.AssignReferencesToJoystick(a);

            // One finger moves it on the ground along the camera's right, a screen height a metre.
            Drag(10, new Vector2(54, 0), Middle);
            Assert.Equal(new Vector3(9 * 54 / 1920f, 0, 4), a.transform.position);

            // Not while the joystick is pushed: then only the stick moves it.
            joystick.VirtualMoveInput(Vector2.up);
            Drag(10, new Vector2(54, 0), Middle);
            Assert.Equal(9 * 54 / 1920f, a.transform.position.x, 4);
            Assert.True(a.transform.position.z > 4.3f);
            joystick.VirtualMoveInput(Vector2.zero);

            // Two fingers twisting 30 degrees counter-clockwise and spreading to twice the distance
            // turn it 30 degrees left and double it; the object then refits its controller.
            for (int i = 0; i <= 6; i++)
            {
                float a0 = i * 5 * Mathf.Deg2Rad;
                Vector2 arm = new Vector2(Mathf.Cos(a0), Mathf.Sin(a0)) * (100 + 100 * i / 6f);
                Input.SetTouchPositions(Middle - arm, Middle + arm);
                Host.Step();
            }
            Input.ClearTouches();
            Host.Step();
            Assert.Equal(-30f, Yaw(a.transform), 2);
            Assert.Equal(2f, a.transform.localScale.x, 3);
            Assert.Equal(a.gameObject.GetBounds().size.y, a.GetComponent<CharacterController>().height * 2f, 3);
            Assert.Empty(Host.Exceptions);
        }

        // ---------- job 7: teleport ----------

        /// <summary>A teleport point: a floor marker on TransparentFX, a layer the player does not
        /// collide with.</summary>
        static SelderexTeleportPoint Point(string name, Vector3 at, float yaw)
        {
            GameObject go = new GameObject(name, typeof(BoxCollider));
            go.layer = 1;
            go.transform.SetPositionAndRotation(at, Quaternion.Euler(0, yaw, 0));
            go.GetComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
            return go.AddComponent<SelderexTeleportPoint>();
        }

        void Press(Vector3 world)
        {
            Vector3 p = cam.GetComponent<Camera>().WorldToScreenPoint(world);
            Drag(1, Vector2.zero, new Vector2(p.x, p.y));
        }

        [Fact]
        public void PressOnAPointOrItsRedirectAndTeleportToMoveTheAvatarSuddenlyOrAnimatedWithTheirEvents()
        {
            SelderexTeleporter teleporter = null;
            SelderexTeleportPoint near = null, far = null;
            BuildScene(OverLiveControllerMode.ControllerFollowInputToMove_AndATargetToRotate, InputType.External, ar =>
            {
                cam.localPosition = new Vector3(0, 1.6f, 0);
                AddTouch();
                cam.GetComponent<Camera>().cullingMask = ~(1 << LayerMask.NameToLayer("SelderexLocalPlayer"));
                oim.playerCollisionLayers = new List<bool> { true, false };
                teleporter = new GameObject("Teleporter").AddComponent<SelderexTeleporter>();
                near = Point("Near", new Vector3(0, 0, 5), 90);
                far = Point("Far", new Vector3(-4, 0, 10), 0);
                GameObject sign = new GameObject("Sign", typeof(BoxCollider));
                sign.transform.SetParent(far.transform, false);
                sign.transform.localPosition = new Vector3(2, 1.6f, 0);
                sign.AddComponent<SelderexTeleportPointRedirect>();
            });
            List<string> events = new List<string>();
            teleporter.GoingToTeleport += p => events.Add("Going " + p.name);
            teleporter.TeleportStarted += p => events.Add("Started " + p.name);
            teleporter.TeleportEnded += p => events.Add("Ended " + p.name);

            // Not allowed to teleport: a press does nothing.
            Press(near.transform.position);
            Host.Step(30);
            Assert.Empty(events);

            // A press on a point: announced at once, started after teleportOffsetTime, then the
            // avatar glides there over the mover's half second, the camera space with it.
            oim.CanTeleport = true;
            Press(near.transform.position);
            Assert.Equal(new[] { "Going Near" }, events);
            Near(Vector3.zero, avatar.transform.position);
            Host.Step(8);
            Assert.Equal(new[] { "Going Near", "Started Near" }, events);
            Assert.InRange(avatar.transform.position.z, 0.5f, 4.5f);
            Near(avatar.transform.position, pivot.position);
            Host.Step(20);
            Assert.Equal(new[] { "Going Near", "Started Near", "Ended Near" }, events);
            Near(new Vector3(0, 0, 5), avatar.transform.position);
            Near(new Vector3(0, 0, 5), pivot.position);
            Assert.Equal(0f, Yaw(avatar.transform), 1);

            // A press on the redirect's sign takes the avatar to the point it belongs to.
            events.Clear();
            Press(far.transform.TransformPoint(new Vector3(2, 1.6f, 0)));
            Host.Step(30);
            Assert.Equal(new[] { "Going Far", "Started Far", "Ended Far" }, events);
            Near(far.transform.position, avatar.transform.position);

            // A new request during a move ends that move first; the new one ends once.
            events.Clear();
            teleporter.TeleportTo(near);
            Host.Step(8);
            teleporter.TeleportTo(far);
            Host.Step(30);
            Assert.Equal(new[] { "Going Near", "Started Near", "Ended Near", "Going Far", "Started Far", "Ended Far" }, events);

            // TeleportTo, sudden and with the point's rotation: all in the same frame, the camera
            // space aligned to the new heading; a point to destroy after use goes.
            events.Clear();
            near.SelderexTeleporter = teleporter;
            near.destroyAfterTeleport = true;
            teleporter.TeleportTo(near, true, true);
            Assert.Equal(new[] { "Going Near", "Started Near", "Ended Near" }, events);
            Near(new Vector3(0, 0, 5), avatar.transform.position);
            Assert.Equal(90f, Yaw(avatar.transform), 1);
            Assert.Equal(90f, Yaw(pivot), 1);
            Host.Step();
            Assert.True(near == null);
            Assert.Equal(90f, Yaw(avatar.transform), 1);

            // A random spot on the nav mesh within the teleporter's default radius, same height.
            Vector3 before = far.transform.position;
            far.MoveToRandomNavMeshPosition();
            Vector3 moved = far.transform.position - before;
            Assert.Equal(0f, moved.y);
            Assert.InRange(moved.magnitude, 0.0001f, teleporter.randomDefaultRadius);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void APointWithItsTeleporterSetBeforeAwakeIsDestroyedAfterUse()
        {
            SelderexTeleportPoint point = null;
            BuildScene(OverLiveControllerMode.ControllerFollowInputToMove_AndATargetToRotate, InputType.External, ar =>
            {
                SelderexTeleporter teleporter = new GameObject("Teleporter").AddComponent<SelderexTeleporter>();
                GameObject prefab = Host.NewPrefab("Point", typeof(SelderexTeleportPoint));
                prefab.GetComponent<SelderexTeleportPoint>().destroyAfterTeleport = true;
                Set(prefab.GetComponent<SelderexTeleportPoint>(), "_selderexTeleporter", teleporter);
                point = Object.Instantiate(prefab).GetComponent<SelderexTeleportPoint>();
            });
            oim.CanTeleport = true;
            point.SelderexTeleporter.TeleportTo(point, true, true);
            Host.Step();
            Assert.True(point == null);
            Assert.Empty(Host.Exceptions);
        }
    }
}
