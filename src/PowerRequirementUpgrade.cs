/*
 * Unlock effect that sets the power required multiplier in the chosen building type's module
 * upgrades to setMultiplier, replacing any earlier value.
 */
using UnityEngine;

public class PowerRequirementUpgrade : TechTreeUnlock
{
    public BuildingTypesEnum buildingTypesEnum;
    public float setMultiplier = 1f;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingTypesEnum).BuildingModuleUpgrades.powerRequiredMult = setMultiplier;
    }
}
