/*
 * Opens its strand when steel drops below minSteelBeforeActive after the day value has reached
 * NumberOfDaysUntilActive; once set, the day flag stays true. Steel is checked only when the steel
 * event fires, so steel that is already low when the day passes waits for the next steel change.
 */
using System.Linq;
using UnityEngine;

public class ObjectiveEventStrandTriggerTimeAndLowSteel : ObjectiveEventStrandTrigger
{
    [SerializeField]
    private float NumberOfDaysUntilActive;
    [SerializeField]
    private float minSteelBeforeActive;

    private bool timeTriggerActivated = false;

    public override void SubscribeTrigger()
    {
        timeTriggerActivated = false;
        SceneReferenceController.SR.dayCycleController.OnDayChange += DayChanged;
        SceneReferenceController.SR.resourceController.SteelEventHandler += SteelChanged;
    }

    public void DayChanged(object o, int value)
    {
        if (value >= NumberOfDaysUntilActive)
        {
            timeTriggerActivated = true;
        }
    }

    public void SteelChanged(object sender, int value)
    {
        if (value < minSteelBeforeActive && timeTriggerActivated)
        {
            ActivateAssociatedEventStrand();
        }
    }

    public override void ActivateAssociatedEventStrand()
    {
        // Only activate the strand if no alloy furnace has been built
        if (SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.AlloyFurnace).ToList().Count <= 0)
        {
            base.ActivateAssociatedEventStrand();
        }

        // Unsubscribes whether or not the strand opened, so with an alloy furnace built the
        // trigger stops listening and isComplete stays false.
        SceneReferenceController.SR.dayCycleController.OnDayChange -= DayChanged;
        SceneReferenceController.SR.resourceController.SteelEventHandler -= SteelChanged;
    }
}
