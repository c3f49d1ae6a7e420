/*
 * While active, adds its multiplier to the production manager's global extraction multiplier, so
 * the effect is game-wide rather than tied to the host. Deactivation or destruction subtracts it
 * again. Activation waits for its own construction, and it adds no power demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtractionAttachmentModule : AttachmentBase
{
   public float extractionRateMultilpier;

    /// <summary>
    /// Left empty, so no base oxygen or power increase is applied.
    /// </summary>
    public override void OnAttachmentComplete()
    {
    }

    public override void AttachmentActivate()
    {
        if (attachmentBuildingModule.BuildingStage !=
            BuildingModule.BuildingConstructionStage.ConstructionComplete) return;

        attachmentActive = true;
        SceneReferenceController.SR.productionManager.globalExtractionMultiplier += extractionRateMultilpier;
    }

    public override void AttachmentDeactivate()
    {
        if (attachmentActive)
        {
            attachmentActive = false;
            SceneReferenceController.SR.productionManager.globalExtractionMultiplier -= extractionRateMultilpier;
        }
    }

    public void OnDestroy()
    {
        AttachmentDeactivate();

        if (connectedToBuildingModule != null)
        {
            connectedToBuildingModule.attachmentModules.Remove(this);
        }
    }
}
