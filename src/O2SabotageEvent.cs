/*
 * Selects a fully staffed research building and, on activation, sets up the kill outcome to kill
 * every crew member working there. The condition check must run first, because it sets
 * associatedBuilding.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;

//This is the class that encapsulates specific event logic like decision effects and outcome calculations
public class O2SabotageEvent : EmergentEvent
{
    [Header("Event Specific Properties")]
    [SerializeField]
    private KillCrewInTargetBuildingOutcome killCrewOutcome;

    public override bool EventSpecificConditionsMet()
    {
        List<BuildingModule> researchModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.researchModule).ToList();
        // Fully staffed means the crew count equals the role count: 3 of 3 qualifies, 2 of 3 does
        // not.
        researchModules = researchModules.Where(x => x.allWorkplaceCrew.Count == x.buildingRoles.Count).ToList();

        if (researchModules.Count > 0)
        {
            associatedBuilding = researchModules[0];
            return true;
        }

        return false;
    }

    public override void ActivateEvent()
    {
        killCrewOutcome.targetBuilding = associatedBuilding;
        killCrewOutcome.numberOfCrewToKill = associatedBuilding.allWorkplaceCrew.Count;
    }
}
