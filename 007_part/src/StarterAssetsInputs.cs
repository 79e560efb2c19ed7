/*
 * Stores the latest movement vector from the base input handler in a public field.
 */
using UnityEngine;


public class StarterAssetsInputs : InputsHandler
{
    [Header("Character Input Values")]
    public Vector2 move;
    public bool jump;

    [Header("Movement Settings")]
    public bool analogMovement = true;

    public override void MoveInput(Vector2 newMoveDirection)
    {
        move = newMoveDirection;
    }
}
