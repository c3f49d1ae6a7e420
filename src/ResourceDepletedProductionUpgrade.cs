/*
 * Unlock effect that sets the resource depleted production multiplier for the chosen building type
 * to setMultiplier. The default here is 1.5, while the controller starts at 2.
 */
using UnityEngine;

public class ResourceDepletedProductionUpgrade : TechTreeUnlock
{
    public BuildingTypesEnum buildingTypesEnum;
    public float setMultiplier = 1.5f;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingTypesEnum).resourceProductionUpgrades.resourceDepletedProductionMult = setMultiplier;
    }
}
