/*
 * Variant of the light building task whose starting offset counts only the light buildings already
 * fully functional.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LightModuleBringOnlineTask : LightModuleBuildingTask
{
    public override void TaskEnter()
    {
        //if targetNumber is 0, we're trying to get 2/more off the diff to start with
        if (targetNumberOfBuildings > 0)
        {
            List<BuildingModule> startLightBuildingsList = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.lightModule != null).ToList();
            
            startLightBuildingsList = startLightBuildingsList.Where(x => x.FullyFunctional).ToList();
            // Example: a target of 2 with 3 working lights at entry becomes 5, so two more must
            // come online. A target of 0 or below becomes 1.
            targetNumberOfBuildings += startLightBuildingsList.Count;
        }
        else
        {
            targetNumberOfBuildings = 1;
        }

        CheckPreplacedBuildings();
        CheckBuildingModuleList();

        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged += ConstructionObjectiveCheck;
    }
}
