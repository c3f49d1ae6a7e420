/*
 * Counts only fully functional buildings of the task type that stand within the placeable range of
 * a target light, by default the last MiniHub in the building list. The light is looked up on
 * entry when not set and again during checks while missing; if none is found, the task logs an
 * error and completes.
 */
using UnityEngine;
using System.Linq;

public class ConstructBuildingInLightRadiusTask : ConstructionTaskBase
{
    public BuildingModule targetLight;
    public float distanceFromTargetBuilding = 200;


    public override void TaskEnter()
    {
        if (targetLight == null)
        {
            FindTargetLight();
        }
        // Runs even when FindTargetLight already completed the task for lack of a light.
        base.TaskEnter();
    }

    private void FindTargetLight()
    {
        targetLight = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.MiniHub).LastOrDefault();
        if (targetLight == null)
        {
            Debug.LogError("ConstructBuildingInLightRadiusTask has no target light");
            TaskComplete();
            return;
        }
    }

    public override void CheckBuildingModuleList()
    {
        targetBuildingModules.Clear();
        targetBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == taskBuildingType).ToList();

        // The total count of buildings of this type must reach the target before lit ones are
        // counted.
        if (targetBuildingModules.Count >= targetNumberOfBuildings)//check to see if the guy has the minimum requirement
        {
            int numberCompleted = 0;
            for (int i = 0; i < targetBuildingModules.Count; i++)
            {
                if (targetBuildingModules[i].FullyFunctional)
                {
                    if (targetLight == null)
                    {
                        FindTargetLight();
                    }
                    if (IsLitByTargetLight(targetBuildingModules[i]))
                    {
                        numberCompleted++;
                    }
                }
            }
            if (numberCompleted >= targetNumberOfBuildings)
            {
                TaskComplete();
                return;
            }
        }
    }

    private bool IsLitByTargetLight(BuildingModule builtBuilding)
    {
        if (targetLight == null)
        {
            FindTargetLight();
            if (targetLight == null)
            {
                return false;
            }
        }

        // The distance test is strict: with a placeable range of 150, a building 120 units away
        // counts and one at 150 does not. A Beacon as target light never counts.
        if (Vector3.Distance(targetLight.transform.position, builtBuilding.transform.position) < targetLight.lightModule.lightSettingsSC.lightSettings.placeableRange && targetLight.buildingType != BuildingTypesEnum.Beacon)
        {
            return true;
        }
        return false;
    }
}
