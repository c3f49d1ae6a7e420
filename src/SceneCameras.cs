using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// Lists the cameras of a scene, so the settings can apply graphics options to all of them.
/// </summary>
public class SceneCameras : MonoBehaviour
{
    public HDAdditionalCameraData[] allCameras;
    public Camera[] allCameraComps;
}
