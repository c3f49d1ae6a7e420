/*
 * Supplies movement input as a Vector2 through one method.
 */
using UnityEngine;

public interface IInputController
{
    Vector2 GetMovementVector2();
}
