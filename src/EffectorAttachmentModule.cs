using UnityEngine;

/// <summary>
/// Class to be added as a component of an empty game object child of the attachment module.
/// Empty game object can then be positioned as needed inside the buildings land ownership radius collider.
/// </summary>
public class EffectorAttachmentModule : MonoBehaviour
{
    /// <summary>
    /// Both categories go through AddRemovePowerMultiplier.
    /// </summary>
    public enum ResearchAttachmentEffectorCategory
    {
        Power,
        CaptureRate
    }

    public ResearchAttachmentEffectorCategory researchAttachmentEffectorCategory;
    public float multiplierValue = 0.05f;

    public void AttachmentActivate()
    {
        switch (researchAttachmentEffectorCategory)
        {
            case ResearchAttachmentEffectorCategory.Power:
                // Activation passes the negated value; e.g. 0.05 passes -0.05, and deactivation
                // passes +0.05 back.
                SceneReferenceController.SR.researchManager.AddRemovePowerMultiplier(-multiplierValue);
                break;
            case ResearchAttachmentEffectorCategory.CaptureRate:
                SceneReferenceController.SR.researchManager.AddRemoveCaptureRateMultiplier(-multiplierValue);
                break;
        }
    }

    /// <summary>
    /// Not guarded: calling it without a matching activation shifts the multiplier.
    /// </summary>
    public void AttachmentDeactivate()
    {
        switch (researchAttachmentEffectorCategory)
        {
            case ResearchAttachmentEffectorCategory.Power:
                SceneReferenceController.SR.researchManager.AddRemovePowerMultiplier(multiplierValue);
                break;
            case ResearchAttachmentEffectorCategory.CaptureRate:
                SceneReferenceController.SR.researchManager.AddRemoveCaptureRateMultiplier(multiplierValue);
                break;
        }
    }
}
