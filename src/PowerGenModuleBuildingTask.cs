/*
 * Counts buildings that have a power generator module and completes once enough are fully
 * functional. TaskEnter is inherited, and the recount, destruction and list-change handling follow
 * the same flow as the light building task with a different filter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PowerGenModuleBuildingTask : ConstructionTaskBase
{
    public override void CheckBuildingModuleList()
    {
        targetBuildingModules.Clear();
        // Rebuilt from the full building list on every call, so new or destroyed generators are
        // reflected.
        targetBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.powerGeneratorModule != null).ToList();
        // Example: a target of 2 with 3 generators, 2 of them working, gives a count of 2 and
        // completes. With only 1 generator nothing is counted.
        if (targetBuildingModules.Count >= targetNumberOfBuildings)
        {
            int count = 0;
            for (int i = 0; i < targetBuildingModules.Count; i++)
            {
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
        // Buildings without a generator are ignored.
        if (building.powerGeneratorModule == null)
        {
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
        // The recount runs before new generators are hooked to BuildingConstructed.
        CheckBuildingModuleList();
        var newItems = args.NewItems;
        if (newItems != null)
        {
            for (var i = 0; i < newItems.Count; i++)
            {
                if(((BuildingModule)newItems[i]).powerGeneratorModule != null)
                {
                    ((BuildingModule)newItems[i]).OnBuildingComplete += BuildingConstructed;
                }              
            }
        }
    }
}
