/*
 * Switches between the game camera and the photo mode camera. On entering, the photo mode rig is
 * moved onto the game camera's pose, so the view starts where play left off. The same toggle swaps
 * the photo mode menu for the main gameplay canvas and switches the input action map, so the
 * camera, the UI and the controls always change together. The setters pass menu values directly to
 * the free camera, the Cinemachine lens and the volume profile's depth of field override.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

/*
    This class can be found on the Photo Mode Camera Rig

    The PhotoModeController class switches between the game camera and the photo mode camera.
        Photo mode starts from the game camera's view, opens the photo mode menu, and switches
        the input to the photo mode controls; leaving it returns to the game camera and the
        gameplay controls.

        It also applies the photo mode menu's settings: the free camera's move and orbit speeds,
        the field of view and the depth of field.
*/
public class PhotoModeController : MonoBehaviour
{
#region Variables
    [Header("Cameras")]
    public GameObject gameCamera;
    public GameObject gameCameraParent;
    public GameObject photoModeCamera;
    public GameObject photomodeCameraParent;
    public CinemachineVirtualCamera photoModeVirtualCamera;

    [Header("Camera Movement")]
    public PhotoModeFreeCamera photoModeFreeCamera;
    public AutoMoveAndRotate autoMoveAndRotate;

    [Header("Post Processing")]
    public Volume photoModeVolume;
#endregion

    /// <summary>
    /// Entering photo mode puts the photo mode camera on the game camera's view.
    /// </summary>
    public void TogglePhotoMode()
    {
        // The photo mode camera's active state decides the direction, so two calls return to the
        // game view.
        bool enterPhotoMode = !photoModeCamera.activeSelf;

        if (enterPhotoMode)
        {
            // Both the rig parent and the camera copy their game counterparts' positions and
            // rotations, so the camera's world pose matches the game camera's.
            photomodeCameraParent.transform.position = gameCameraParent.transform.position;
            photomodeCameraParent.transform.rotation = gameCameraParent.transform.rotation;
            photoModeCamera.transform.position = gameCamera.transform.position;
            photoModeCamera.transform.rotation = gameCamera.transform.rotation;
        }

        photoModeCamera.SetActive(enterPhotoMode);
        gameCamera.SetActive(!enterPhotoMode);

        MenuController menuController = SceneReferenceController.SR.menuController;
        menuController.menuControllerPhotoMode.photoModeMenu.SetActive(enterPhotoMode);
        menuController.mainGameplayCanvas.SetActive(!enterPhotoMode);

        InputController inputController = SceneReferenceController.SR.inputController;
        // The Photomode action map is used while in photo mode, and PlayerControls otherwise.
        inputController.SetCurrentActionMap(enterPhotoMode ? inputController.inputManager.Photomode : inputController.inputManager.PlayerControls);
    }

    public void SetCameraSpeed(float speed)
    {
        photoModeFreeCamera.moveSpeed = speed;
    }

    public void SetOrbitSpeed(float speed)
    {
        photoModeFreeCamera.orbitSpeed = speed;
        // A non-zero orbit speed sets the camera orbiting its target; zero stops it.
        photoModeFreeCamera.isOrbiting = speed != 0f;
    }

    public void SetFOV(float fov)
    {
        // The value is written straight to the virtual camera's lens, with no clamping here.
        photoModeVirtualCamera.m_Lens.FieldOfView = fov;
    }

    public void ToggleDOF()
    {
        // Nothing changes if the profile has no DepthOfField override.
        if (photoModeVolume.profile.TryGet(out DepthOfField depthOfField))
        {
            // Flips the whole override on or off and leaves its settings as they are.
            depthOfField.active = !depthOfField.active;
        }
    }
}
