/*
 * Completes when the DestroyedCentralHub has at least as many workplace crew as building roles,
 * checking on entry and on every change to its crew collection.
 */
using UnityEngine;
using System.Collections.Specialized;
using System.Linq;

public class CheckBuildingCrewRequirementsTaskBase : EventTaskBase
{
    BuildingModule bm;

    public override void TaskEnter()
    {
        // First throws an InvalidOperationException if no DestroyedCentralHub exists.
        bm = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.DestroyedCentralHub).First();

        // With 4 roles, 3 crew keeps the task waiting; the fourth crew member completes it.
        if (bm.allWorkplaceCrew.Count >= bm.buildingRoles.Count)
        {
            TaskComplete();
            return;
        }
        bm.allWorkplaceCrew.CollectionChanged += BiomeDiscoverCheck;        
    }

    public void BiomeDiscoverCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        if (bm.allWorkplaceCrew.Count >= bm.buildingRoles.Count)
        {
            TaskComplete();
            return;
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        bm.allWorkplaceCrew.CollectionChanged -= BiomeDiscoverCheck;
    }
}
