/*
 * Single manager that holds the on-screen joystick and routes its input to the object chosen for
 * control. InitJoystick stores the joystick and calls AssignReferencesToJoystick. That method
 * remembers the target and binds the joystick's InputsHandler to the target's Input only while the
 * main plane status is Setted, otherwise clearing it. Plane status changes re-run the assignment
 * with the remembered target, so binding follows the plane state. OnJoystickInstantiated fires
 * after init and whenever the bound handler changes.
 */
using System;
using UnityEngine;

public class NFTControllerManager : MonoBehaviour
{
    public static NFTControllerManager main;

    [SerializeField]
    private UIJoystickControllerInput joystickUIPrefab;
    [SerializeField]
    private UIJoystickControllerInput _joystickInstantiated;
    [SerializeField]
    private SimpleRotator parentRotator;

    public event Action<UIJoystickControllerInput> OnJoystickInstantiated;

    private SelderexControllableObject lastObjectToControl;

    public UIJoystickControllerInput JoystickInstantiated
    {
        get => _joystickInstantiated;
        set => _joystickInstantiated = value;
    }
    public bool IsJoystickInstantiated => _joystickInstantiated != null && !_joystickInstantiated.Equals(null);

    private void Awake()
    {
        // The first instance wins; any later duplicate destroys its own GameObject and skips the
        // rest.
        if (main == null)
        {
            main = this;
        }
        else if (main != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    private void Start()
    {
        MainPlaneManager.MainPlaneStatusChanged += MainArPlaneManager_MainPlaneStatusChanged;
    }

    private void OnDestroy()
    {
        MainPlaneManager.MainPlaneStatusChanged -= MainArPlaneManager_MainPlaneStatusChanged;
    }

    private void MainArPlaneManager_MainPlaneStatusChanged(MainPlaneStatus newStatus)
    {
        AssignReferencesToJoystick(lastObjectToControl);
    }

    public void InitJoystick(UIJoystickControllerInput joystick)
    {
        // The rotator is switched off once a joystick exists and is not re-enabled here.
        if (parentRotator != null)
            parentRotator.enabled = false;

        JoystickInstantiated = joystick;

        AssignReferencesToJoystick(lastObjectToControl);
        OnJoystickInstantiated?.Invoke(JoystickInstantiated);
    }

    public void AssignReferencesToJoystick(SelderexControllableObject objectToControl)
    {
        // Stored before any check, so a target chosen before the joystick or plane is ready gets
        // bound later by InitJoystick or a status change.
        lastObjectToControl = objectToControl;

        if (JoystickInstantiated != null)
        {
            if (objectToControl != null &&
                MainPlaneManager.main != null &&
                MainPlaneManager.main.Status == MainPlaneStatus.Setted &&
                IsJoystickInstantiated)
            {
                // Reassigning and notifying only on change keeps repeated calls with the same
                // target from re-raising the event.
                if (JoystickInstantiated.InputsHandler != objectToControl.Input)
                {
                    JoystickInstantiated.InputsHandler = objectToControl.Input;
                    OnJoystickInstantiated?.Invoke(JoystickInstantiated);
                }
                return;
            }

            // Any unmet condition unbinds, so leaving Setted or passing null stops the joystick
            // from driving the object.
            JoystickInstantiated.InputsHandler = null;

        }
    }
}
