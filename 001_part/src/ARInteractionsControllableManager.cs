/*
 * Keeps a single scene-wide instance that adds an on-screen joystick when a loaded environment
 * holds controllable items. Awake makes the first instance `main` and destroys any later copy.
 * Start subscribes to the environment events and to the controllable-object manager, and OnDestroy
 * removes those subscriptions. When an environment finishes changing, `OverEnvironmentChanged`
 * checks its type and children. If they qualify, it instantiates `uiJoysticCanvasPrefab` and
 * passes the prefab's joystick input to
 * `SelderexControllableObjectControllerManager.main.InitJoystick`.
 */
using LorlaRo;
using LorlaRo.Common;
using UnityEngine;

public class ARInteractionsControllableManager : MonoBehaviour
{
    public static ARInteractionsControllableManager main;
    
    public GameObject uiJoysticCanvasPrefab;

    #region MonoBehaviour
    protected void Awake()
    {
        if (main == null)
        {
            main = this;
        }
        else if (main != this)
        {
            // A copy destroyed here still reaches OnDestroy, but removing a handler that was never
            // added does nothing.
            Destroy(gameObject);
        }
    }

    #endregion

    #region Subscribe

    private void Start()
    {
        // Subscriptions are made in Start, not Awake, so
        // SelderexControllableObjectControllerManager.main has a chance to be assigned first; if it is
        // null here this line throws.
        EnvironmentManager.OverEnvironmentWillChange += OverEnvironmentWillChange;
        EnvironmentManager.OverEnvironmentChanged += OverEnvironmentChanged;
        SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned += SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
    }

    private void OnDestroy()
    {
        EnvironmentManager.OverEnvironmentWillChange -= OverEnvironmentWillChange;
        EnvironmentManager.OverEnvironmentChanged -= OverEnvironmentChanged;
        // The other manager may be destroyed before this one during teardown, so its `main` is
        // checked before unsubscribing.
        if (SelderexControllableObjectControllerManager.main != null)
        {
            SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned -= SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
        }
    }
    private void OverEnvironmentWillChange(OverEnvironment obj)
    {
    }

    private void OverEnvironmentChanged(OverEnvironment obj)
    {
        // Returns when no environment is set, including a Unity object that is already destroyed.
        if (obj == null || obj.Equals(null))
        {
            return;
        }
        // Only SDK bundle and builder-file environments can get a joystick; every other type falls
        // through and does nothing.
        switch(EnvironmentManager.main.LastEnvironmentData.selderexLiveEnvironmentType)
        {
            case EnvironmentType.UnitySDKBundle:
            case EnvironmentType.BuilderFile:
                if (GameObjects.TryGetComponentInChildren<EnvironmentNFTItem_SDK>(obj.gameObject, out _, true)
                    || GameObjects.TryGetComponentInChildren<EnvironmentNFTItem_Builder>(obj.gameObject, out _, true))
                {
                    // A new canvas is instantiated on every qualifying environment change.
                    GameObject instantiadedObject = Instantiate(uiJoysticCanvasPrefab);
                    // Passing true also finds the joystick when its object starts inactive; if the
                    // prefab has no such component, null is passed on.
                    UIJoystickControllerInput joystickController = instantiadedObject.GetComponentInChildren<UIJoystickControllerInput>(true);
                    SelderexControllableObjectControllerManager.main.InitJoystick(joystickController);
                }
                break;
        }
    }

    private void SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned(SelderexControllableObject newControllableReference)
    {
    }
    #endregion

}
