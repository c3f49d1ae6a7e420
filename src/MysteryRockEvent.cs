/*
 * Ties the event to the first fully functional alloy furnace. On activation it passes that
 * building to the serialized damage outcome, which zeroes the building's integrity when triggered.
 * ActivateEvent relies on EventSpecificConditionsMet having set associatedBuilding first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;

//This is the class that encapsulates specific event logic like decision effects and outcome calculations
public class MysteryRockEvent : EmergentEvent
{
    [Header("Event Specific Properties")]
    [SerializeField]
    private DamageBuildingOutcome damageAlloyFurnaceOutcome;

    public override bool EventSpecificConditionsMet()
    {
        List<BuildingModule> alloyModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.AlloyFurnace && x.FullyFunctional).ToList();

        if (alloyModules.Count > 0)
        {
            associatedBuilding = alloyModules[0];
            return true;
        }

        return false;
    }

    public override void ActivateEvent()
    {

        damageAlloyFurnaceOutcome.targetBuilding = associatedBuilding;
    }
}
