/*
 * Refinery attachment for an oil well host. On completion it keeps the base oxygen and power
 * increase and registers itself with the host's oil well module, and while active it adds one unit
 * of power demand. On destroy it deactivates, then removes its own building module from the well's
 * refinery list and itself from the host's attachments.
 */
using System.Collections.Generic;
using UnityEngine;

public class OilRefineryModule : AttachmentBase
{
    public override void OnAttachmentComplete()
    {
        base.OnAttachmentComplete();
        connectedToBuildingModule.oilWellModule.AddOilRefinery(this);
    }

    public override void AttachmentActivate()
    {
        if (attachmentBuildingModule.BuildingStage !=
            BuildingModule.BuildingConstructionStage.ConstructionComplete) return;

        attachmentActive = true;
        connectedToBuildingModule.RequiredPower += 1;
    }

    public override void AttachmentDeactivate()
    {
        if (attachmentActive)
        {
            attachmentActive = false;
            connectedToBuildingModule.RequiredPower -= 1;
        }
    }

    public void OnDestroy()
    {
        AttachmentDeactivate();
        if (connectedToBuildingModule != null)
        {
            // The well's refinery list holds building modules, so the attachment's building module
            // is removed rather than this component.
            connectedToBuildingModule.oilWellModule.oilRefineryBuildingModules.Remove(attachmentBuildingModule);
            connectedToBuildingModule.attachmentModules.Remove(this);
        }
    }
}
