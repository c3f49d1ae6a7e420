/*
 * Serializable snapshot of the camera rig: the camera parent's position and Euler rotation, plus
 * the orbit target and orbit raycaster positions. One constructor takes explicit vectors, and the
 * other copies them from the live scene.
 */
using UnityEngine;

[System.Serializable]
public class CameraInfo 
{
    public SerializableVector3 cameraPosition;
    public SerializableVector3 cameraRotation;

    public SerializableVector3 cameraOrbitPosition;
    public SerializableVector3 cameraOrbitRaycasterPosition;

    /// <summary>
    /// Each Vector3 argument is stored through an implicit conversion to SerializableVector3.
    /// </summary>
    public CameraInfo(Vector3 pCameraPosition, Vector3 pCameraRotation, Vector3 pCamerOrbitPosition, Vector3 pCameraOrbitRaycaster)
    {
        this.cameraPosition = pCameraPosition;
        this.cameraRotation = pCameraRotation;
        this.cameraOrbitPosition = pCamerOrbitPosition;
        this.cameraOrbitRaycasterPosition = pCameraOrbitRaycaster;
    }

    /// <summary>
    /// Reads the live rig through SceneReferenceController.SR, so the scene's camera controller
    /// must exist when this runs. Rotation is kept as Euler angles, not as a quaternion.
    /// </summary>
    public CameraInfo()
    {
        this.cameraPosition = SceneReferenceController.SR.cameraController.cameraParent.transform.position;
        this.cameraRotation = SceneReferenceController.SR.cameraController.cameraParent.transform.rotation.eulerAngles;
        this.cameraOrbitPosition = SceneReferenceController.SR.cameraController.cameraOrbitTarget.transform.position;
        this.cameraOrbitRaycasterPosition = SceneReferenceController.SR.cameraController.cameraOrbitRaycaster.transform.position;
    }

}
