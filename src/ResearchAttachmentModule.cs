using System.Collections.Generic;
using UnityEngine;
using static BuildingEnums;

/// <summary>
/// Research attachment whose effect depends on type. RatePerDay adds flatRate to the host research
/// module's attachmentFlatRate, and Multiplier adds baseResearchMultiplier to its multiplier; any
/// other type adds only the power demand. Activation also registers the attachment in the host's
/// snap list and triggers an optional effector that changes a global research-manager multiplier.
/// OnDestroyAttachmentModule reverses all of this.
/// </summary>
public class ResearchAttachmentModule : AttachmentBase
{
    [Tooltip("The desired function of this Research attachment module")]
    public ResearchModuleType type;

    [Header("Rate per day properties")] public float flatRate;

    [Header("Multiplier properties")] public float baseResearchMultiplier;
    
    public EffectorAttachmentModule effectorAttachmentModule;

    /// <summary>
    /// Left empty, so the base oxygen and power increase is not applied.
    /// </summary>
    public override void OnAttachmentComplete()
    {
    }

    public override void AttachmentActivate()
    {
        // only active if complete
        if (attachmentBuildingModule.BuildingStage !=
            BuildingModule.BuildingConstructionStage.ConstructionComplete) return;

        //ensure it's not already in the snap collection
        if (!connectedToBuildingModule.researchModule.researchModuleSnapBuildingModules.Contains(this))
        {
            connectedToBuildingModule.researchModule.researchModuleSnapBuildingModules.Add(this);
        }

        attachmentActive = true;
        connectedToBuildingModule.RequiredPower += 1;

        switch (type)
        {
            case ResearchModuleType.RatePerDay:
                connectedToBuildingModule.researchModule.attachmentFlatRate += flatRate;
                break;
            case ResearchModuleType.Multiplier:
                connectedToBuildingModule.researchModule.baseResearchMultiplier += baseResearchMultiplier;
                break;
        }

        if (effectorAttachmentModule)
        {
            // The effector passes the negative of its value on activation, for example -0.05 for
            // the default, and the positive value on deactivation.
            effectorAttachmentModule.AttachmentActivate();
        }
    }

    public override void AttachmentDeactivate()
    {
        if (attachmentActive)
        {
            attachmentActive = false;
            switch (type)
            {
                case ResearchModuleType.RatePerDay:
                    connectedToBuildingModule.researchModule.attachmentFlatRate -= flatRate;
                    break;
                case ResearchModuleType.Multiplier:
                    connectedToBuildingModule.researchModule.baseResearchMultiplier -= baseResearchMultiplier;
                    break;
            }

            connectedToBuildingModule.RequiredPower -= 1;
        }
        // The effector is deactivated even when this module was not active, since this call sits
        // outside the attachmentActive check.
        if (effectorAttachmentModule)
        {
            effectorAttachmentModule.AttachmentDeactivate();
        }
    }

    /// <summary>
    /// Not named OnDestroy, so Unity does not call it; it has to be invoked explicitly.
    /// </summary>
    public void OnDestroyAttachmentModule()
    {
        AttachmentDeactivate();
        if (connectedToBuildingModule != null)
        {
            // The snap list entry is removed only here; plain deactivation leaves the attachment
            // listed.
            connectedToBuildingModule.researchModule.researchModuleSnapBuildingModules.Remove(this);
            connectedToBuildingModule.attachmentModules.Remove(this);
        }
    }
}
