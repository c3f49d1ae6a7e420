using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;

//This is the class that encapsulates specific event logic like decision effects and outcome calculations
public class DIYGymEvent : EmergentEvent
{
    public override bool EventSpecificConditionsMet()
    {
        // Any physical maintenance centre counts, even one that is not functional, and the first
        // in the list is used.
        List<BuildingModule> subCommandModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.PhysicalMaintenanceCentre).ToList();

        if (subCommandModules.Count > 0)
        {
            associatedBuilding = subCommandModules[0];
            return true;
        }

        return false;
    }
}
