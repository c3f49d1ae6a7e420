/*
 * Unlock effect that sets the oxygen output multiplier for the chosen building type to
 * setMultiplier. The entry is found through GetBuildingModuleUpgrade.
 */
using UnityEngine;

public class O2OutputUpgrade : TechTreeUnlock
{
    public BuildingTypesEnum buildingTypesEnum;       
    public float setMultiplier = 1f;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingTypesEnum).oxygenGeneratorUpgrades.oxygenOutputMult = setMultiplier;
    }
}
