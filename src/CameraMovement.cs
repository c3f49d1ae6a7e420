using UnityEngine;

/// <summary>
/// Moves the camera rig with the movement input, across the ground in the direction the rig faces.
/// Holding shift raises the speed multiplier to maxShiftMult (set by InputController); moving
/// stops the camera following an object. The orbit and pitch keys, or the mouse while its middle
/// button is held, turn the rig around the orbit target and tilt the camera under it, and the
/// wheel zooms the camera towards the target.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    public CameraController cameraController;

    [Tooltip("Units per second at a multiplier of 1.")]
    public float moveSpeed;
    public float currentShiftMult = 1;
    public float maxShiftMult;

    [Header("Orbit and Pitch")]
    [Tooltip("Degrees per second at full orbit or pitch input (per unit of mouse movement while the middle button is held).")]
    public float orbitSpeed;
    [Tooltip("Lowest and highest angle of the camera above the orbit target, in degrees.")]
    public float minPitch;
    public float maxPitch;

    [Header("Zoom")]
    [Tooltip("Units per unit of scroll.")]
    public float zoomSpeed;
    [Tooltip("Nearest and farthest distance from the orbit target.")]
    public float minZoomDistance;
    public float maxZoomDistance;

    private void Update()
    {
        InputController inputController = SceneReferenceController.SR.inputController;
        if (inputController == null)
        {
            return;
        }

        Orbit(inputController);
        Zoom(inputController.cameraZoomVector2.y);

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

    /// <summary>
    /// Turns the rig about the vertical through the orbit target, and tilts it up or down within
    /// minPitch and maxPitch; the invert settings flip each axis.
    /// </summary>
    private void Orbit(InputController inputController)
    {
        Vector2 turn = new Vector2(inputController.orbitVector2.x, inputController.pitchVector2.y);
        if (inputController.middleMouseInputValue > 0f)
        {
            turn += inputController.middleMouseDeltaValue;
        }
        if (turn == Vector2.zero)
        {
            return;
        }

        Transform rig = cameraController.cameraParent.transform;
        Vector3 target = cameraController.cameraOrbitTarget.transform.position;
        float step = orbitSpeed * Time.unscaledDeltaTime;
        rig.RotateAround(target, Vector3.up, turn.x * inputController.invertOrbitXMultiplyer * step);

        // The camera sits under the rig, away from the target: it is the one that tilts.
        Transform eye = cameraController.transform;
        Vector3 offset = eye.position - target;
        float pitch = Mathf.Asin(Mathf.Clamp(offset.normalized.y, -1f, 1f)) * Mathf.Rad2Deg;
        float newPitch = Mathf.Clamp(pitch + turn.y * inputController.invertOrbitYMultiplyer * step, minPitch, maxPitch);
        eye.RotateAround(target, Vector3.Cross(offset, Vector3.up).normalized, newPitch - pitch);
    }

    /// <summary>
    /// Scrolling up brings the rig nearer the orbit target, within minZoomDistance and
    /// maxZoomDistance.
    /// </summary>
    private void Zoom(float scroll)
    {
        if (scroll == 0f)
        {
            return;
        }

        Transform eye = cameraController.transform;
        Vector3 target = cameraController.cameraOrbitTarget.transform.position;
        Vector3 offset = eye.position - target;
        float distance = Mathf.Clamp(offset.magnitude - scroll * zoomSpeed, minZoomDistance, maxZoomDistance);
        eye.position = target + offset.normalized * distance;
    }
}
