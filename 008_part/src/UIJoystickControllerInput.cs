/*
 * Forwards a virtual joystick direction to an InputsHandler. The handler is set through the
 * property or, when useMainInputsHandler is on, taken from OverInputAndControllerManager.main at
 * Start. Each assignment raises InputsHandlerChanged, and moves are dropped while no handler is
 * set.
 */
using System;
using UnityEngine;

public class UIJoystickControllerInput : MonoBehaviour
{
    [Header("Output")] public InputsHandler _inputsHandler;
    public bool useMainInputsHandler = false; 
    public event Action<InputsHandler> InputsHandlerChanged = (x) => { };
    public InputsHandler InputsHandler
    {
        get => _inputsHandler;
        set
        {
            _inputsHandler = value;
            InputsHandlerChanged(_inputsHandler);
        }
    }

    private void Start()
    {
        if (useMainInputsHandler)
        {
            InputsHandler =  OverInputAndControllerManager.main;
        }
    }

    public void VirtualMoveInput(Vector2 virtualMoveDirection)
    {
        if ((InputsHandler == null || InputsHandler.Equals(null)))
            return;

        InputsHandler.MoveInput(virtualMoveDirection);
    }
}
