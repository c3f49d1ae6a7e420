/*
 * Unlock effect that sets the fuel usage multiplier for the chosen building type to setMultiplier.
 * It overwrites the value rather than stacking on it.
 */
using UnityEngine;

public class FuelUsageUpgrade : TechTreeUnlock
{
    public BuildingTypesEnum buildingTypesEnum;
    public float setMultiplier = 1f;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingTypesEnum).PowerGeneratorUpgrades.fuelUsageMult = setMultiplier;
    }
}
