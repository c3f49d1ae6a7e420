using Cinemachine;
using UnityEngine;

/// <summary>
/// The photo mode camera's free movement: it moves with the movement input at moveSpeed, and while
/// orbiting the orbital transposer turns it around its target at orbitSpeed.
/// </summary>
public class PhotoModeFreeCamera : MonoBehaviour
{
    public CinemachineOrbitalTransposer vc1OrbitalTransposer;
    public Transform cameraParent;

    public float moveSpeed = 1;
    public float orbitSpeed;
    public bool isOrbiting;

    private void Update()
    {
        if (isOrbiting)
        {
            vc1OrbitalTransposer.m_XAxis.Value += orbitSpeed * Time.unscaledDeltaTime;
            return;
        }

        InputController inputController = SceneReferenceController.SR.inputController;
        if (inputController == null)
        {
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
