using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;

//This is the class that encapsulates specific event logic like decision effects and outcome calculations
public class HabitatDepletionEvent : EmergentEvent
{
    public override bool EventSpecificConditionsMet()
    {
        // Both genome hunters and advanced fauna traps are checked, so genomeHuntingModule must be
        // set on both types.
        List<BuildingModule> hunterModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => (x.buildingType == BuildingTypesEnum.GenomeHunter || x.buildingType == BuildingTypesEnum.AdvancedFaunaTrap)).ToList();
        hunterModules = hunterModules.Where(x => x.genomeHuntingModule.isHabitatDepleted == true).ToList();

        if (hunterModules.Count > 0)
        {
            associatedBuilding = hunterModules[0];
            return true;
        }

        return false;
    }
}
