// The light app's scene as its scene file would hold it ("Main": the light app's only scene, a SceneName
// the ChangeSceneManager knows): the core managers, the Fake AR system (camera 1.5 m above its moved pivot,
// a default plane), the light main plane, the input and controller managers, the bundles manager (streaming,
// as the app keeps no cache), the environment manager with its space, provider and builder loader, the
// light, sound, NFT and SDK-settings handlers of environments,
// and LightApp_MainBehaviour with the land's hex id and a character prefab. The video maker's scene ("Main"
// too) holds the same world and VideoMaker_MainBehaviour with its camera, its spline (a loop round the
// land's centre) and the splat renderer and backdrop prefabs.
using System;
using Battlehub.SplineEditor;
using GaussianSplatting.Runtime;
using LorlaRo;
using LorlaRo.Common;
using LorlaRo.Environment.NFT;
using UnityEngine;

namespace Example
{
    public static class LightScenes
    {
        /// <summary>Registers the light app's scene and the default lighting scene.</summary>
        public static void Register(string serverBaseUrl, string hexId)
        {
            Host.RegisterScene("Main", () => Build(serverBaseUrl, hexId));
            Host.RegisterScene("SimpleLightScene", () => new GameObject("Directional Light", typeof(Light)));
        }

        /// <summary>Registers the video maker's scene and the default lighting scene.</summary>
        public static void RegisterVideoMaker(string serverBaseUrl)
        {
            Host.RegisterScene("Main", () => BuildVideoMaker(serverBaseUrl));
            Host.RegisterScene("SimpleLightScene", () => new GameObject("Directional Light", typeof(Light)));
        }

        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void BuildVideoMaker(string baseUrl)
        {
            BuildWorld(baseUrl);
            GameObject cameraSpace = new GameObject("VideoCameraSpace");
            Camera camera = Child(cameraSpace, "VideoCamera", typeof(Camera)).GetComponent<Camera>();
            cameraSpace.SetActive(false);
            Spline spline = new GameObject("Spline").AddComponent<Spline>();
            spline.m_controlPoints = new[] { new Vector3(0, 2, -6), new Vector3(8, 2, -6), new Vector3(8, 2, 6), new Vector3(0, 2, 6),
                new Vector3(-8, 2, 6), new Vector3(-8, 2, -6), new Vector3(0, 2, -6) };
            GameObject splat = Host.NewPrefab("SplatRenderer", typeof(GaussianSplatRenderer));
            GameObject sphere = Host.NewPrefab("SkyboxSphere", typeof(MeshRenderer));

            VideoMaker_MainBehaviour maker = new GameObject("VideoMaker").AddComponent<VideoMaker_MainBehaviour>();
            maker.videoCameraSpace = cameraSpace;
            maker.cameraObj = camera;
            maker.spline = spline;
            maker.splatRendererPrefab = splat.GetComponent<GaussianSplatRenderer>();
            maker.skyboxShparePrefab = sphere;
        }

        /// <summary>What both apps' scenes hold.</summary>
        static void BuildWorld(string baseUrl)
        {
            LoginScenes.BuildCoreManagers(baseUrl);
            BuildArSystem();

            new GameObject("OverInputAndControllerManager", typeof(OverInputAndControllerManager));
            GameObject center = new GameObject("OverInputAndControllerControlCenter");
            center.AddComponent<OverInputAndControllerControlCenter>()
                .Set("touchPlayerMovement", Child(center, "TouchMovement", typeof(SelderexExperiencePlayerMovement)).GetComponent<SelderexExperiencePlayerMovement>())
                .Set("touchPlayerRotation", Child(center, "TouchRotation", typeof(ArCameraScreenTouchBehaviour)).GetComponent<ArCameraScreenTouchBehaviour>());

            BuildEnvironmentManager();
        }

        static void Build(string baseUrl, string hexId)
        {
            BuildWorld(baseUrl);
            GameObject character = Host.NewPrefab("PlayerCharacter", typeof(CharacterController), typeof(CapsuleCollider), typeof(PlayerCharacterController));
            PlayerCharacterController controller = character.GetComponent<PlayerCharacterController>();
            controller.characterController = character.GetComponent<CharacterController>();
            controller.capsule = character.GetComponent<CapsuleCollider>();

            LightApp_MainBehaviour app = new GameObject("LightApp").AddComponent<LightApp_MainBehaviour>();
            app.envCreationType = EnvCreationType.ByApp;
            app.id = hexId;
            app.Set("characterControllerPrefab", controller);
        }

        /// <summary>ArSystemManager with the Fake AR system as its secondary system, and the light main plane.</summary>
        static void BuildArSystem()
        {
            GameObject fakeAr = new GameObject("FakeAr");
            GameObject pivot = Child(fakeAr, "ArCameraPivot", typeof(FakeArCameraPivot), typeof(SimpleMovableBehaviour));
            GameObject cameraObject = Child(pivot, "ArCamera", typeof(Camera), typeof(CameraCullingMaskManager), typeof(FakeArCamera));
            cameraObject.GetComponent<FakeArCamera>().fakeArCameraPivot = pivot.GetComponent<FakeArCameraPivot>();
            cameraObject.transform.localPosition = new Vector3(0, 1.5f, 0);
            Camera camera = cameraObject.GetComponent<Camera>();
            cameraObject.GetComponent<CameraCullingMaskManager>().Set("camera", camera);
            GameObject skybox = Child(cameraObject, "SkyBoxCamera", typeof(Camera), typeof(ARSkyBoxCamera));
            skybox.GetComponent<ARSkyBoxCamera>().camera = skybox.GetComponent<Camera>();

            GameObject plane = Host.NewPrefab("FakePlane", typeof(FakeArTrackableEventHandler));
            plane.GetComponent<FakeArTrackableEventHandler>().Set("_type", ArTrackableType.Plane);
            GameObject session = Child(fakeAr, "FakeArSystem", typeof(FakeTrackableManager), typeof(FakeArSystem));
            FakeArSystem system = session.GetComponent<FakeArSystem>();
            system.useDefaultPlane = true;
            system.defaultPlanePrefab = plane.GetComponent<FakeArTrackableEventHandler>();

            FakeArManager manager = fakeAr.AddComponent<FakeArManager>();
            manager.fakeArCamera = cameraObject.GetComponent<FakeArCamera>();
            manager.Set("arSystem", ArSystem.FakeAr).Set("_arCamera", camera);
            manager.setThisAsMainOnAwake = false;
            fakeAr.AddComponent<FakeArCameraSpaceManager>().Set("fakeArManager", manager);

            new GameObject("ArSystemManager").AddComponent<ArSystemManager>().secondaryArSystem = manager;

            new GameObject("MainPlane").AddComponent<LightApp_MainPlane>().defaultHeight = 1.5f;
        }

        /// <summary>The bundles manager, EnvironmentManager with its space, and the provider (generic environment prefab, builder loader).</summary>
        static void BuildEnvironmentManager()
        {
            new GameObject("AssetBundlesManager").AddComponent<AssetBundlesManager>().Mode = AssetBundlesLoadMode.Stream;
            GameObject managerObject = new GameObject("EnvironmentManager");
            EnvironmentManager manager = managerObject.AddComponent<EnvironmentManager>();
            manager.environmentSpace = Child(managerObject, "EnvironmentSpace", typeof(EnvironmentSpace)).GetComponent<EnvironmentSpace>();

            GameObject env = new GameObject("GenericExperienceEnv");
            OverEnvironment overEnvironment = env.AddComponent<OverEnvironment>();
            overEnvironment.all = Child(env, "All");
            overEnvironment.center = env.transform;
            Host.MakePrefab(env);

            new GameObject("LightSettingManager").AddComponent<LightSettingManager>().Set("forcedEnvLightLayers", (LayerMask)(1 << 9));
            new GameObject("EnvironmentSoundManager", typeof(EnvironmentSoundManager));
            new GameObject("EnvironmentNftHandler", typeof(EnvironmentNftHandler));
            new GameObject("EnvironmentSDKSettingsHandler", typeof(EnvironmentSDKSettingsHandler));
            GameObject provider = new GameObject("EnvironmentsProvider", typeof(EnvironmentsProvider), typeof(IpfsAsker), typeof(EnvBuilderLoader));
            provider.GetComponent<EnvironmentsProvider>().Set("genericExperienceEnv", overEnvironment).Set("genericExperienceEnv_Virtual", overEnvironment)
                .Set("ipfsAsker", provider.GetComponent<IpfsAsker>());
        }
    }
}
