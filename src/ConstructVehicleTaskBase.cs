/*
 * Completes when a controllable unit of the chosen submarineType exists, either already at entry
 * or when one is added to the unit list later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

public class ConstructVehicleTaskBase : EventTaskBase
{
    public SubmarineType submarineType;
    public override void TaskEnter()
    {
        if(SceneReferenceController.SR.controllableUnitManager.controllableUnits.Where(x => x.submarineType == submarineType).ToList().Count() > 0)
        {
            TaskComplete();
            return;
        }
        SceneReferenceController.SR.controllableUnitManager.controllableUnits.CollectionChanged += EventUpdate;
    }

    public void EventUpdate(object sender, NotifyCollectionChangedEventArgs args)
    {
        // NewItems is null for removals and resets, so those changes are ignored.
        System.Collections.IList newList = args.NewItems;
        if (newList == null)
        {
            return;
        }
        for (int i = 0; i < newList.Count; i++)
        {
            // Each added unit is tested, so a batch holding several matching units calls
            // TaskComplete once per match.
            if (((ControllableUnit)newList[i]).submarineType == submarineType)
            {
                TaskComplete();
            }
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        SceneReferenceController.SR.controllableUnitManager.controllableUnits.CollectionChanged -= EventUpdate;
    }
}
