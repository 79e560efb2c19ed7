/*
 * Runs the light app's startup as a single coroutine. It waits for scene changes to settle. For
 * `ByApp` creation it then downloads the experience info for `id` and shows a popup on failure. On
 * success, or for other creation types, it configures plane detection and the controller. It then
 * asks `EnvironmentManager` for the environment and waits for loading to end. Finally it places or
 * removes the player character, depending on whether an environment loaded.
 */
using System.Collections;
using LorlaRo;
using LorlaRo.Core;
using LorlaRo.Experiences;
using UnityEngine;

public class LightApp_MainBehaviour : MonoBehaviour
{
    public EnvCreationType envCreationType;
    public string id;
    [Header("Editor")]
    [SerializeField] private PlayerCharacterController characterControllerPrefab;
    [SerializeField] [ReadOnly] private PlayerCharacterController characterController;

    private IEnumerator Start()
    {
        // Five frames pass before any manager state is read.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        // Waits while the capture scene is active, a scene change is in progress or an additive
        // scene is switching.
        while (ChangeSceneManager.main.ActualScene == SceneName.CaptureScene || ChangeSceneManager.main.ChangeSceneStatus == ChangeSceneStatus.Changing || AdditiveSceneSwitcher.main.IsSwitchingAdditiveScene)
        {
            yield return null;
        }

        // Only the `ByApp` branch can set this to false.
        bool allOk = true;

        bool done = false;
        bool well = false;
        // For creation types other than `ByApp`, this default value is what gets passed to the
        // environment asker.
        EnvironmentData environmentData = default(EnvironmentData);
        // The callback only ends the wait below; success is judged from `lastDataRecived.result`,
        // not from the value passed in.
        System.Action<bool> onExperienceInfoReceived = (bool value) => { done = true; well = value; };
        if(envCreationType == EnvCreationType.ByApp)
        {
            // A new asker component is added on each run of this coroutine.
            ExperieceInLandInfoAsker selderexAssetInLandInfoAsker = gameObject.AddComponent<ExperieceInLandInfoAsker>();
            selderexAssetInLandInfoAsker.SetSelderexDefautUrlsMWS();
            // The callback is attached before Download, so a response raised during the call is
            // not missed.
            selderexAssetInLandInfoAsker.LastDataRecivedChanged += onExperienceInfoReceived;
            selderexAssetInLandInfoAsker.Download(id);
            // Waits with no time limit until the callback fires.
            while (!done)
            {
                yield return null;
            }
            if (!allOk || !selderexAssetInLandInfoAsker.lastDataRecived.result)
            {
                Debug.LogError("Get Environment Info Error");
                allOk = false;
                string errorMessage = selderexAssetInLandInfoAsker.lastDataRecived.message;
                // An empty server message falls back to the localized no-connection text.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    SelderexLiveStringKeyData selderexLiveStringKeyData = SelderexLiveStringKeyData.GetOneNew(this, SelderexLiveStringKey.NoConnectionError); ;
                    UserInterfaceBridge.OpenSimpleDialogPopUp(LocalizedStringsManager.main.GetString(selderexLiveStringKeyData));
                }
                else
                {
                    UserInterfaceBridge.OpenSimpleDialogPopUp(errorMessage);
                }
            }
            // This runs only when no error was reported.
            if (allOk)
            {
                // The environment data is taken from the geolocalized experience in the received
                // response.
                environmentData = selderexAssetInLandInfoAsker.lastDataRecived.experienceData.geolocalizedExperience.environmentData;
            }
        }
        

        // allOk is false here after an environment info error, so setup stops.
        if (allOk)
        {
            //Control center PLANE
            ArSystemManager.main.EnableSecondaryArSystem(true, false, false);
            MainPlaneManager.main.PrepareAndStartDetection();

            // The controller moves by following input and rotates toward a target, with no
            // collision, teleport allowed and hybrid follow off.
            OverInputAndControllerManager.main.ControllerMode = OverLiveControllerMode.ControllerFollowInputToMove_AndATargetToRotate;
            OverInputAndControllerManager.main.OverLiveCollisionMode = OverLiveCollisionMode.NoCollision;
            OverInputAndControllerManager.main.ControllArFoundationCameraHeight = false;
            OverInputAndControllerManager.main.CanTeleport = true;
            OverInputAndControllerManager.main.UseFollowHybridMode = false;
            OverInputAndControllerControlCenter.main.ActivateArCameraScreenTouchRotation();
            // Environment placement stays off while loading and is switched on only after an
            // environment loads.
            OverInputAndControllerControlCenter.main.DeactivateEnvironmentPlacement();

            EnvironmentAsker environmentAsker = gameObject.GetOrAddComponent<EnvironmentAsker>();
            environmentAsker.selderexLiveEnvironmentData = new EnvironmentData();
            // The environment manager's own loader is disabled for this request.
            environmentAsker.disableLoader = true;
            environmentAsker.selderexLiveEnvironmentData = environmentData;
            EnvironmentManager.main.AskForEnvironment(environmentAsker);

            // Polls once per frame until the manager leaves the Loading status, whatever status
            // follows.
            while (EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loading)
            {
                
                yield return null;

            }
            if(EnvironmentManager.main.OverEnvironment != null)
            {
                OverInputAndControllerControlCenter.main.ActivateEnvironmentPlacement();
                if (characterController == null)
                {
                    // A character already assigned in the inspector is reused instead of spawning
                    // a new one.
                    characterController = Instantiate(characterControllerPrefab);
                }
                characterController.transform.SetParent(EnvironmentManager.main.environmentSpace.transform);
                // `position` is world space, so after parenting the character sits at the world
                // origin, not necessarily at the environment space's origin.
                characterController.transform.position = Vector3.zero;
                characterController.transform.rotation = Quaternion.identity;

                // The character is initialized with the input manager only after it has been
                // parented and placed.
                characterController.Init(OverInputAndControllerManager.main);
            }
            else
            {
                // With no environment loaded, any existing character is destroyed and the
                // reference cleared.
                if (characterController != null)
                {
                    Destroy(characterController.gameObject);
                }
                characterController = null;
            }
        }
    }
}
