/*
 * Completes once any crew member has a path through docks to the MiniHub that comes last in the
 * building list. TaskEnter runs that path search once; if it fails, it attaches CheckDocksPath to
 * the fully-functional event of every Docks building still under construction and listens to the
 * building list so newly added buildings with a dock module get the same handler. Every module it
 * attaches to is recorded in subscribedBuildingModules, which TaskComplete walks to detach them
 * along with the list listener.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections.Specialized;

public class AddDocksToBase : EventTaskBase
{
    private BuildingModule targetBuildingModule;
    private List<BuildingModule> subscribedBuildingModules;

    public override void TaskEnter()
    {
        // Created before any early return so that TaskComplete, which may run from inside this
        // method, finds an empty list here rather than null.
        subscribedBuildingModules = new List<BuildingModule>();
        // LastOrDefault returns null when no MiniHub exists; the search is then skipped and the
        // task only waits for dock events.
        targetBuildingModule = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.MiniHub).LastOrDefault();
        if (targetBuildingModule != null)
        {
            for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
            {
                CheckPathViaDockDetails tempMove = SceneReferenceController.SR.crewManager.crewNavigationManager.CheckPathViaDocks(SceneReferenceController.SR.crewManager.allCrew[i], targetBuildingModule, true);
                if (tempMove != null)
                {
                    TaskComplete();
                    return;
                }
            }
        }
        // Only docks not yet at ConstructionComplete are watched here; the current state was
        // already covered by the path search above.
        var buildingWithDocks = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.Docks && x.BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete).ToList();
        for (int i = 0; i < buildingWithDocks.Count; i++)
        {
            buildingWithDocks[i].OnBuildingFullyFunctional += CheckDocksPath;
            subscribedBuildingModules.Add(buildingWithDocks[i]);
        }
        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged += ConstructionObjectiveCheck;
    }
    public virtual void ConstructionObjectiveCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        //GENERIC CHECK
        System.Collections.IList newList = args.NewItems;
        if (newList == null)
        {
            return;
        }
        for (int i = 0; i < newList.Count; i++)
        {
            BuildingModule tempBuilding = (BuildingModule)newList[i];
            if (tempBuilding.dockModule)
            {
                tempBuilding.OnBuildingFullyFunctional += CheckDocksPath;
                subscribedBuildingModules.Add(tempBuilding);
            }
        }
    }

    /// <summary>
    /// The flag argument is not read, and the MiniHub is looked up again on each call so a hub
    /// added after TaskEnter is used.
    /// </summary>
    public void CheckDocksPath(object sender, bool fullyFunctional)
    {
        targetBuildingModule = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.MiniHub).LastOrDefault();
        if (targetBuildingModule != null)
        {
            for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
            {
                CheckPathViaDockDetails tempMove = SceneReferenceController.SR.crewManager.crewNavigationManager.CheckPathViaDocks(SceneReferenceController.SR.crewManager.allCrew[i], targetBuildingModule, true);
                if (tempMove != null)
                {
                    TaskComplete();
                    return;
                }
            }
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged -= ConstructionObjectiveCheck;
        for (int i = 0; i < subscribedBuildingModules.Count; i++)
        {
            subscribedBuildingModules[i].OnBuildingFullyFunctional -= CheckDocksPath;
        }
    }
}
