/*
 * Tracks light-module buildings through construction until they are fully functional, and
 * completes when enough are working. TaskEnter turns the configured target into an absolute count,
 * and CheckPreplacedBuildings hooks construction or functional events on existing lights.
 * CheckBuildingModuleList recounts working lights, and ConstructionObjectiveCheck reruns that
 * count on every building-list change and hooks new lights.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LightModuleBuildingTask : ConstructionTaskBase
{
    public override void TaskEnter()
    {
        //if targetNumber is 0, we're trying to get 2/more off the diff to start with
        if (targetNumberOfBuildings > 0)
        {
            List<BuildingModule> startLightBuildingsList = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.lightModule != null).ToList();

            // Every existing light is added, working or not. For example, a target of 1 with 2
            // lights present becomes 3.
            targetNumberOfBuildings += startLightBuildingsList.Count();
        }
        else
        {
            targetNumberOfBuildings = 1;
        }

        CheckPreplacedBuildings();
        CheckBuildingModuleList();

        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged += ConstructionObjectiveCheck;
    }

    public override void CheckPreplacedBuildings()
    {
        // Unfinished buildings wait for construction and finished non-working ones wait to become
        // functional. Working ones get no hook.
        targetBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.lightModule != null).ToList();
        for (int i = 0; i < targetBuildingModules.Count; i++)
        {
            if(targetBuildingModules[i].BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                targetBuildingModules[i].OnBuildingComplete += BuildingConstructed;
            }
            else
            {
                if(!targetBuildingModules[i].FullyFunctional)
                {
                    targetBuildingModules[i].OnBuildingFullyFunctional += BuildingFunctional;
                }
            }
        }
    }

    public override void CheckBuildingModuleList()
    {
        // Clears the old list object before the fresh query result replaces it.
        targetBuildingModules.Clear();
        targetBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.lightModule != null).ToList();
        // Below the target size nothing is counted or hooked. For example, a target of 3 with only
        // 2 lights returns at once.
        if (targetBuildingModules.Count >= targetNumberOfBuildings)
        {
            int count = 0;
            for (int i = 0; i < targetBuildingModules.Count; i++)
            {
                // Working lights are unhooked from BuildingFunctional and the rest are hooked.
                // With a target of 3 and 4 lights, 3 of them working, count reaches 3 and the task
                // completes.
                if (targetBuildingModules[i].FullyFunctional)
                {
                    count++;
                    targetBuildingModules[i].OnBuildingFullyFunctional -= BuildingFunctional;
                }
                else
                {
                    targetBuildingModules[i].OnBuildingFullyFunctional += BuildingFunctional;
                }
            }

            if (count >= targetNumberOfBuildings)
            {
                TaskComplete();
                return;
            }
        }
    }

    public void ObjectiveBuildingModuleDestroyed(object o, BuildingModule building)
    {
        if(building.lightModule == null)
        {
            // Destroyed buildings without a light module leave the count alone.
            return;
        }
        else
        {
            SceneReferenceController.SR.buildingManager.buildingModuleDestroyedEventHandler -= ObjectiveBuildingModuleDestroyed;
            CheckBuildingModuleList();
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        SceneReferenceController.SR.buildingManager.buildingModuleDestroyedEventHandler -= ObjectiveBuildingModuleDestroyed;
    }

    public override void ConstructionObjectiveCheck(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
    {
        CheckBuildingModuleList();
        // NewItems is null for removals and resets, so those get only the recount.
        var newItems = args.NewItems;
        if (newItems != null)
        {
            for (var i = 0; i < newItems.Count; i++)
            {
                var newBuilding = (BuildingModule)newItems[i];
                if(newBuilding.lightModule != null)
                {
                    newBuilding.OnBuildingComplete += BuildingConstructed;
                }
            }
        }
    }

}
