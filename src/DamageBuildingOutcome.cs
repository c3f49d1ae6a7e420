/*
 * Zeroes the integrity of the building an event assigned as targetBuilding and builds a localized
 * outcome description from that building's name and number. With no target, it does nothing.
 */
using Assets.SimpleLocalization;
using UnityEngine;

public class DamageBuildingOutcome : EventOutcome
{
    [HideInInspector]
    public BuildingModule targetBuilding;

    public override void TriggerOutcome(string eventName)
    {
        if (targetBuilding == null)
        {
            return;
        }

        targetBuilding.BuildingIntegrity = 0;

        string buildingText = $"{LocalizationManager.Localize(targetBuilding.objectName)} {SceneReferenceController.SR.buildingManager.GetBuildingNumber(targetBuilding)}";

        outcomeDescription = LocalizationManager.Localize("_DamagedBuildingReward", buildingText);
    }
}
