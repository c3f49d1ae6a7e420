using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;

//This is the class that encapsulates specific event logic like decision effects and outcome calculations
public class CaughtFishEvent : EmergentEvent
{
    public override bool EventSpecificConditionsMet()
    {
        // The first fully functional submarine command in list order becomes the associated
        // building.
        List<BuildingModule> subCommandModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.SubmarineCommand).ToList();
        subCommandModules = subCommandModules.Where(x => x.FullyFunctional).ToList();

        if (subCommandModules.Count > 0)
        {
            associatedBuilding = subCommandModules[0];
            return true;
        }

        return false;
    }
}
