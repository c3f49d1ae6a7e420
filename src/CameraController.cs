using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
    This class can be found on the Camera Rig

    The CameraController class holds the game camera's rig: the parent that carries the camera,
        the orbit target it turns around and the raycaster that keeps the orbit target on the
        ground. Their transforms are what CameraInfo saves.

        It sends the camera to an object and keeps it following that object until follow is
        turned off, and cycles the camera through the colony's outposts (the central hub and the
        mini hubs).
*/
public class CameraController : MonoBehaviour
{
#region Variables
    [Header("Camera Rig")]
    public GameObject cameraParent;
    public GameObject cameraOrbitTarget;
    public GameObject cameraOrbitRaycaster;

    [Header("Movement")]
    public CameraMovement cameraMovmentTemp;

    private Transform followTarget;
    private int currentOutpostIndex = -1;
#endregion

    private void LateUpdate()
    {
        if (followTarget == null)
        {
            return;
        }

        MoveRigTo(followTarget.position);
    }

    /// <summary>
    /// Moves the rig so its orbit target sits on the target, keeping the camera's offset from the
    /// orbit target, and follows the target until CameraFollowOff.
    /// </summary>
    public void SendCameraToPosition(Transform target)
    {
        followTarget = target;
        MoveRigTo(target.position);
    }

    public void CameraFollowOff()
    {
        followTarget = null;
    }

    private void MoveRigTo(Vector3 position)
    {
        Vector3 offset = position - cameraOrbitTarget.transform.position;
        cameraParent.transform.position += offset;
        cameraOrbitTarget.transform.position = position;
        cameraOrbitRaycaster.transform.position += offset;
    }

    /// <summary>
    /// Sends the camera to the next outpost, in building order, wrapping back to the first.
    /// </summary>
    public void CycleThroughOutposts()
    {
        List<BuildingModule> outposts = SceneReferenceController.SR.buildingManager.buildingModules
            .Where(x => x != null && (x.buildingType == BuildingTypesEnum.CentralHub || x.buildingType == BuildingTypesEnum.MiniHub))
            .ToList();

        if (outposts.Count == 0)
        {
            return;
        }

        currentOutpostIndex = (currentOutpostIndex + 1) % outposts.Count;
        SendCameraToPosition(outposts[currentOutpostIndex].transform);
    }
}
