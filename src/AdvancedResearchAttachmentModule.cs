/*
 * Adds a research multiplier and one unit of power demand to the connected building module while
 * active, and takes both back on deactivation or destruction. Activation waits until the
 * attachment's own building has finished construction. The attachmentActive flag makes
 * deactivation subtract only after a matching activation.
 */
using System.Collections.Generic;
using UnityEngine;
using static BuildingEnums;

public class AdvancedResearchAttachmentModule : AttachmentBase
{
    public float moduleMultiplier;

    /// <summary>
    /// Left empty, so the base oxygen and power increase is not applied for this attachment.
    /// </summary>
    public override void OnAttachmentComplete()
    {
    }

    public override void AttachmentActivate()
    {
        if (attachmentBuildingModule.BuildingStage !=
            BuildingModule.BuildingConstructionStage.ConstructionComplete) return;

        attachmentActive = true;
        connectedToBuildingModule.researchModule.moduleMultiplier += moduleMultiplier;
        connectedToBuildingModule.RequiredPower += 1;
    }

    public override void AttachmentDeactivate()
    {
        if (attachmentActive)
        {
            attachmentActive = false;
            connectedToBuildingModule.researchModule.moduleMultiplier -= moduleMultiplier;
            connectedToBuildingModule.RequiredPower -= 1;
        }
    }

    public void OnDestroy()
    {
        // Deactivation runs before the host link is used to unregister, so the multiplier and
        // power are returned while the host is still reachable.
        AttachmentDeactivate();
        if (connectedToBuildingModule != null)
        {
            connectedToBuildingModule.attachmentModules.Remove(this);
        }
    }
}
