using UnityEngine;

/// <summary>
/// Moves the camera rig with the movement input, across the ground in the direction the rig faces.
/// Holding shift raises the speed multiplier to maxShiftMult (set by InputController); moving
/// stops the camera following an object.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    public CameraController cameraController;

    [Tooltip("Units per second at a multiplier of 1.")]
    public float moveSpeed;
    public float currentShiftMult = 1;
    public float maxShiftMult;

    private void Update()
    {
        InputController inputController = SceneReferenceController.SR.inputController;
        if (inputController == null)
        {
            return;
        }

        Vector2 movement = inputController.GetMovementVector2();
        if (movement == Vector2.zero)
        {
            return;
        }

        cameraController.CameraFollowOff();

        Transform rig = cameraController.cameraParent.transform;
        Vector3 forward = Vector3.ProjectOnPlane(rig.forward, Vector3.up).normalized;
        Vector3 right = Vector3.ProjectOnPlane(rig.right, Vector3.up).normalized;
        Vector3 step = (forward * movement.y + right * movement.x) * moveSpeed * currentShiftMult * Time.unscaledDeltaTime;

        rig.position += step;
        cameraController.cameraOrbitTarget.transform.position += step;
        cameraController.cameraOrbitRaycaster.transform.position += step;
    }
}
