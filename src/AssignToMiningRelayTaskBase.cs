/*
 * Completes the first time any mining relay reports a submarine assignment, or at once if a relay
 * already has one. TaskEnter attaches MiningSubsAssigned to every existing MiningRelay and then
 * listens to the building list to attach it to relays added later. TaskComplete detaches from the
 * relays currently in the list and from the list itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Specialized;

public class AssignToMiningRelayTaskBase : EventTaskBase
{
    public override void TaskEnter()
    {
        for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
        {
            if(SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType == BuildingTypesEnum.MiningRelay)
            {
                SceneReferenceController.SR.buildingManager.buildingModules[i].miningRelayModule.AssignedSubEventHandler += MiningSubsAssigned;
                // The handler is attached before the count check; if this relay completes the
                // task, later relays are skipped and the list listener is never added, and
                // TaskComplete detaches the handler again.
                if (SceneReferenceController.SR.buildingManager.buildingModules[i].miningRelayModule.assignedMiningSubmarines.Count > 0)
                {
                    TaskComplete();
                    return;
                }
            }
        }
        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged += ListenForNewMiningRelays;
    }

    public void ListenForNewMiningRelays(object sender, NotifyCollectionChangedEventArgs args)
    {
        if ((args == null))
        {
            return;
        }
        if ((args.NewItems != null && args.NewItems.Count > 0))
        {
            IList newList = args.NewItems;
            for (int i = 0; i < newList.Count; i++)
            {
                BuildingModule tempBuilding = (BuildingModule)newList[i];
                if (tempBuilding.miningRelayModule)
                {
                    tempBuilding.miningRelayModule.AssignedSubEventHandler += MiningSubsAssigned;
                }
            }
        }
    }

    /// <summary>
    /// The count argument is not read; any assignment event completes the task.
    /// </summary>
    public void MiningSubsAssigned(object o, int housedCrewCount)
    {
        TaskComplete();
    }

    public override void TaskComplete()
    {
        base.TaskComplete();

        for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
        {
            if (SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType == BuildingTypesEnum.MiningRelay)
            {
                SceneReferenceController.SR.buildingManager.buildingModules[i].miningRelayModule.AssignedSubEventHandler -= MiningSubsAssigned;
            }
        }
        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged -= ListenForNewMiningRelays;
    }
}
