using UnityEngine.Rendering.HighDefinition;

public partial class SettingsManager
{
    /// <summary>
    /// FrameSettings is a struct, so an edited copy only takes effect once it is written back to the
    /// camera's custom frame settings.
    /// </summary>
    private void SetFrameSettings(HDAdditionalCameraData cameraData, FrameSettings settings)
    {
        cameraData.renderingPathCustomFrameSettings = settings;
    }
}
