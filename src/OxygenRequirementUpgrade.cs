/*
 * Unlock effect that sets the oxygen multiplier in the chosen building type's module upgrades to
 * setMultiplier, replacing the earlier value.
 */
using UnityEngine;

public class OxygenRequirementUpgrade : TechTreeUnlock
{
    public BuildingTypesEnum buildingTypesEnum;
    public float setMultiplier = 1;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingTypesEnum).BuildingModuleUpgrades.oxygenMult = setMultiplier;
    }
}
