/*
 * Connects the photo mode menu controls to the scene's photo mode controller. Each public property
 * stores its value in a private field and then passes it straight on to the camera settings, the
 * orbital transposer's follow offset or the auto move-and-rotate component. Reading a property
 * gives back the last value set through it. ResetCamera uses those setters to clear the motion
 * speeds, then copies the game camera's parent and camera transforms onto the photo mode ones. The
 * remaining methods toggle depth of field and mute the music.
 */
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//This class can be found within the Photo Mode Canvas

/*
    The MenuControllerPhotoMode class is essential for controlling the photo mode feature, enabling 
    players to modify various camera settings for their photographic needs. 

    Players can alter key parameters such as the follow distance used when orbiting, the pan and 
    rotation speeds along each axis, and the field of view (FOV).

    The camera and orbit speeds can also be tuned to capture images flawlessly, and the camera 
    can be reset back to the game camera's position with default settings.
*/
public class MenuControllerPhotoMode : MonoBehaviour
{
    [SerializeField] private MenuController menuController;

    public GameObject photoModeMenu;

    [Header("Cinemachine")]
    public GameObject CinematicCanvas;
    public Animator fadeAnimator;
    public TextMeshProUGUI cinematicDiscoveryText;

    /// <summary>
    /// These backing fields are private and not serialized, so they start at zero (fov at null) and
    /// change only through the properties below.
    /// </summary>
    [Header("Camera Speed")]
    float cameraSpeed;

    [Header("Orbit Speed")]
    float orbitSpeed;

    [Header("Follow Distance")]
    float followDistance;

    [Header("FOV")]
    string fov;

    [Header("Pan Speeds")]
    float xPanSpeed;
    float yPanSpeed;
    float zPanSpeed;

    [Header("Pan Speeds")]
    float xRotateSpeed;
    float yRotateSpeed;
    float zRotateSpeed;

    #region Getters and Setters
    public float CameraSpeed
    {
        get => cameraSpeed;
        set
        {
            cameraSpeed = value;
            // The field is assigned before the controller call, so the getter shows the new value
            // even if forwarding fails.
            SceneReferenceController.SR.photoModeController.SetCameraSpeed(cameraSpeed);
        }
    }
    public float OrbitSpeed
    {
        get => orbitSpeed;
        set
        {
            orbitSpeed = value;
            SceneReferenceController.SR.photoModeController.SetOrbitSpeed(orbitSpeed);
        }
    }
    
    public float FollowDistance
    {
        get => followDistance;
        set
        {
            followDistance = value;
            // One distance feeds all three axes, so a value of 10 gives a follow offset of (10,
            // 10, 10).
            SceneReferenceController.SR.photoModeController.photoModeFreeCamera.vc1OrbitalTransposer.m_FollowOffset = new Vector3(followDistance, followDistance, followDistance);
        }
    }
    public string Fov
    {
        get => fov;
        set
        {
            fov = value;
            // float.Parse uses the current culture and throws on null or non-numeric text, so "60"
            // sets 60 but an empty entry throws after fov has already changed.
            SceneReferenceController.SR.photoModeController.SetFOV(float.Parse(fov));
        }
    }
    /// <summary>
    /// The pan and rotate setters write directly into fields of the auto move-and-rotate component
    /// rather than calling a controller method.
    /// </summary>
    public float XPanSpeed
    {
        get => xPanSpeed;
        set
        {
            xPanSpeed = value;
            SceneReferenceController.SR.photoModeController.autoMoveAndRotate.panXSpeed = xPanSpeed;
        }
    }
    public float YPanSpeed
    {
        get => yPanSpeed;
        set
        {
            yPanSpeed = value;
            SceneReferenceController.SR.photoModeController.autoMoveAndRotate.panYSpeed = yPanSpeed;
        }
    }
    public float ZPanSpeed
    {
        get => zPanSpeed;
        set
        {
            zPanSpeed = value;
            SceneReferenceController.SR.photoModeController.autoMoveAndRotate.panZSpeed = zPanSpeed;
        }
    }
    public float XRotateSpeed
    {
        get => xRotateSpeed;
        set
        {
            xRotateSpeed = value;
            SceneReferenceController.SR.photoModeController.autoMoveAndRotate.rotateXSpeed = xRotateSpeed;
        }
    }
    public float YRotateSpeed
    {
        get => yRotateSpeed;
        set
        {
            yRotateSpeed = value;
            SceneReferenceController.SR.photoModeController.autoMoveAndRotate.rotateYSpeed = yRotateSpeed;
        }
    }
    public float ZRotateSpeed
    {
        get => zRotateSpeed;
        set
        {
            zRotateSpeed = value;
            SceneReferenceController.SR.photoModeController.autoMoveAndRotate.rotateZSpeed = zRotateSpeed;
        }
    }
    #endregion
    #region Camera Functionality
    public void ResetCamera()
    {
        // Going through the property also writes the offset onto the orbital transposer.
        FollowDistance = 10; // reset xyz offsets
        // Orbiting is turned off first, then both the camera parent and the camera itself take the
        // game camera's position and rotation.
        SceneReferenceController.SR.photoModeController.photoModeFreeCamera.isOrbiting = false;
        SceneReferenceController.SR.photoModeController.photoModeFreeCamera.DeactivateOrbit();
        SceneReferenceController.SR.photoModeController.photomodeCameraParent.transform.position = SceneReferenceController.SR.photoModeController.gameCameraParent.transform.position;
        SceneReferenceController.SR.photoModeController.photomodeCameraParent.transform.rotation = SceneReferenceController.SR.photoModeController.gameCameraParent.transform.rotation;
        SceneReferenceController.SR.photoModeController.photoModeCamera.transform.position = SceneReferenceController.SR.photoModeController.gameCamera.transform.position;
        SceneReferenceController.SR.photoModeController.photoModeCamera.transform.rotation = SceneReferenceController.SR.photoModeController.gameCamera.transform.rotation;
        // The speeds are set through the properties so that the backing fields and the controller
        // stay in step: orbit, pan and rotate speeds go to zero and camera speed goes back to 1.
        OrbitSpeed = 0;
        XPanSpeed = 0;
        YPanSpeed = 0;
        ZPanSpeed = 0;
        XRotateSpeed = 0;
        YRotateSpeed = 0;
        ZRotateSpeed = 0;
        CameraSpeed = 1;
        // FOV is sent straight to the controller, not through Fov, so the fov field keeps its last
        // text.
        SceneReferenceController.SR.photoModeController.SetFOV(60);
    }
    public void ToggleGameUI()
    {
        // The only shown effect is the controller's depth-of-field toggle.
        SceneReferenceController.SR.photoModeController.ToggleDOF();
    }
    #endregion

    #region Music Functionality
    public void ToggleMusic()
    {
        AudioSource music = SceneReferenceController.SR.gameAudioController.musicAudio;
        // Flipping mute on the shared music source means each call undoes the one before it.
        music.mute = !music.mute;
    }
    #endregion
}
