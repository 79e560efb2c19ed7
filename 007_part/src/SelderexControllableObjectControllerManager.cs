/*
 * Keeps one scene-wide manager that points a UI joystick's input handler at the most recently
 * assigned controllable object, and tells listeners each time a new object is assigned.
 */
using UnityEngine;
using System;

public class SelderexControllableObjectControllerManager : MonoBehaviour
{
    public static SelderexControllableObjectControllerManager main;
    [SerializeField] UIJoystickControllerInput _joystickInstantiated;
    public UIJoystickControllerInput JoystickInstantiated
    {
        get { return _joystickInstantiated; }
        private set { _joystickInstantiated = value; }
    }

    /// <summary>
    /// Tests both the reference and Equals(null), so a joystick that reports itself equal to null
    /// counts as absent.
    /// </summary>
    public bool IsJoystickInstantiated => _joystickInstantiated != null && !_joystickInstantiated.Equals(null);
    public event Action<SelderexControllableObject> OnNewObjectReferenceAssigned;

    [SerializeField] SelderexControllableObject lastObjectAssigned;

    private void Awake()
    {
        // The first instance to wake becomes main; any later instance destroys its own GameObject.
        if (main == null)
        {
            main = this;
        }
        else
        {
            if (main != this)
            {
                Destroy(gameObject);
            }
        }
    }

    public void InitJoystick(UIJoystickControllerInput joystick)
    {
        if (joystick == null || joystick.Equals(null))
        {
            return;
        }
        JoystickInstantiated = joystick;
        // An object assigned before the joystick arrived is wired up now; with no object assigned,
        // the handler is cleared.
        if (lastObjectAssigned != null)
        {
            if (IsJoystickInstantiated)
            {
                JoystickInstantiated.InputsHandler = lastObjectAssigned.Input;
            }
        }
        else
        {
            JoystickInstantiated.InputsHandler = null;
        }
    }
    public void AssignReferencesToJoystick(SelderexControllableObject objectToControl)
    {
        if (objectToControl != null && IsJoystickInstantiated)
        {
            JoystickInstantiated.InputsHandler = objectToControl.Input;
        }
        // The object is stored and the event raised even when objectToControl is null or no
        // joystick exists, so a later InitJoystick can still wire it.
        lastObjectAssigned = objectToControl;
        OnNewObjectReferenceAssigned?.Invoke(objectToControl);
    }
}
