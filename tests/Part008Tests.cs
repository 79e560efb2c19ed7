using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008 (input and controller), 007 (controllable objects) and 011 (teleport) in a scene built
    /// through Host over the desktop ("Fake") AR rig.
    /// </summary>
    [Collection("Engine")]
    public class Part008Tests
    {
        static void Set(object target, string field, object value) { Part006Tests.Set(target, field, value); }

        OverInputAndControllerManager oim;
        PlayerCharacterController avatar;
        Transform pivot, cam;

        /// <summary>
        /// The Fake AR rig (manager, session, camera under its pivot, camera space), the input and
        /// controller manager with its teleport mover, a ground box with its top at y = 0, and the
        /// avatar (layer SelderexLocalPlayer, feet at its origin); the avatar is bound after one frame.
        /// </summary>
        void BuildScene(OverLiveControllerMode mode, InputType input, System.Action<GameObject> more = null)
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

                GameObject body = new GameObject("Avatar", typeof(CharacterController), typeof(CapsuleCollider));
                body.layer = LayerMask.NameToLayer("SelderexLocalPlayer");
                body.GetComponent<CharacterController>().center = Vector3.up;
                avatar = body.AddComponent<PlayerCharacterController>();
                avatar.capsule = body.GetComponent<CapsuleCollider>();
                if (more != null)
                {
                    more(ar);
                }
            });
            Host.Step();
            avatar.Init(OverInputAndControllerManager.main);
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

            // Not updating the camera pose: external input moves it by MoveInput alone, axes are
            // not read and the camera space stays put.
            BuildScene(OverLiveControllerMode.ControllerFollowDirectlyInputs_ButDontUpdateCameraPose, InputType.External);
            Host.SetAxis("Vertical", 1f);
            oim.MoveInput(new Vector2(3, -4));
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
        void BuildTouchScene()
        {
            BuildScene(OverLiveControllerMode.ControllerFollowDirectlyInputs_ButDontUpdateCameraPose, InputType.External, ar =>
            {
                cam.gameObject.AddComponent<LorlaRo.Common.InputManager>();
                cam.gameObject.AddComponent<TouchManager>();
                new GameObject("DeviceOrientation", typeof(LorlaRo.Core.DeviceOrientationManager));
                center = new GameObject("ControlCenter").AddComponent<OverInputAndControllerControlCenter>();
                Set(center, "touchPlayerMovement", new GameObject("TouchMovement").AddComponent<SelderexExperiencePlayerMovement>());
                rotation = new GameObject("TouchRotation").AddComponent<ArCameraScreenTouchBehaviour>();
                rotation.rotateOnDrag = true;
                Set(center, "touchPlayerRotation", rotation);
            });
        }

        static readonly Vector2 Middle = new Vector2(540, 960);

        /// <summary>Fingers down at the given positions, moved by step each frame, then lifted.</summary>
        static void Drag(int frames, Vector2 step, params Vector2[] fingers)
        {
            for (int i = 0; i < frames; i++)
            {
                Vector2[] at = new Vector2[fingers.Length];
                for (int f = 0; f < fingers.Length; f++)
                {
                    at[f] = fingers[f] + step * i;
                }
                Input.SetTouchPositions(at);
                Host.Step();
            }
            Input.ClearTouches();
            Host.Step();
        }

        [Fact]
        public void ControlCenterSwitchesTouchPanAndTwistAgainstDragRotationWithItsLock()
        {
            BuildTouchScene();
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
    }
}
