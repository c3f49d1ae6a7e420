using Cinemachine;
using UnityEngine;

/// <summary>
/// The photo mode camera's free movement: it moves with the movement input at moveSpeed, and while
/// orbiting (a non-zero orbit speed) the orbital transposer turns it around its target at
/// orbitSpeed. The orbit input turns the orbit by hand at inputOrbitSpeed, and the zoom input moves
/// the camera along its view at zoomSpeed.
/// </summary>
public class PhotoModeFreeCamera : MonoBehaviour
{
    public CinemachineOrbitalTransposer vc1OrbitalTransposer;
    public Transform cameraParent;

    public float moveSpeed = 1;
    public float orbitSpeed;
    public bool isOrbiting;
    [Tooltip("Degrees per second at full orbit input.")]
    public float inputOrbitSpeed;
    [Tooltip("Units per unit of scroll.")]
    public float zoomSpeed;

    private void Update()
    {
        InputController inputController = SceneReferenceController.SR.inputController;
        if (inputController == null)
        {
            return;
        }

        vc1OrbitalTransposer.m_XAxis.Value += inputController.orbitVector2.x * inputController.invertOrbitXMultiplyer * inputOrbitSpeed * Time.unscaledDeltaTime;
        cameraParent.position += cameraParent.forward * inputController.cameraZoomVector2.y * zoomSpeed;

        if (isOrbiting)
        {
            vc1OrbitalTransposer.m_XAxis.Value += orbitSpeed * Time.unscaledDeltaTime;
            return;
        }

        Vector2 movement = inputController.GetMovementVector2();
        cameraParent.position += (cameraParent.forward * movement.y + cameraParent.right * movement.x) * moveSpeed * Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Stops the orbit turning and puts the orbit back to its start.
    /// </summary>
    public void DeactivateOrbit()
    {
        isOrbiting = false;
        vc1OrbitalTransposer.m_XAxis.Value = 0f;
    }
}
