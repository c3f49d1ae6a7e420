/*
 * Unlock effect that sets the resource production output multiplier for the chosen building type
 * to setMultiplier. It overwrites the value rather than multiplying it.
 */
using UnityEngine;

public class ResourceProductionOutputUpgrade : TechTreeUnlock
{
    public BuildingTypesEnum buildingTypesEnum;
    public float setMultiplier = 1f;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingTypesEnum).resourceProductionUpgrades.resourceProductionOutputMult = setMultiplier;
    }
}
