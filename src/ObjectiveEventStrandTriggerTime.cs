/*
 * Opens its strand on the first day change whose value reaches NumberOfDaysUntilActive, then
 * unsubscribes. With a setting of 3, day 3 triggers.
 */
using UnityEngine;

public class ObjectiveEventStrandTriggerTime : ObjectiveEventStrandTrigger
{
    [SerializeField]
    private float NumberOfDaysUntilActive;

    public override void SubscribeTrigger()
    {
        SceneReferenceController.SR.dayCycleController.OnDayChange += DayChanged;
    }

    public void DayChanged(object o, int value)
    {
        if (value >= NumberOfDaysUntilActive)
        {
            ActivateAssociatedEventStrand();
        }

    }
    public override void ActivateAssociatedEventStrand()
    {
        base.ActivateAssociatedEventStrand();
        SceneReferenceController.SR.dayCycleController.OnDayChange -= DayChanged;
    }
}
