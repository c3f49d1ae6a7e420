/*
 * Opens its strand a set number of day changes after a prerequisite event completes. The count
 * starts only once the day value has also reached NumberOfDaysUntilActive. A counter value of -1
 * means counting has not started, and SubscribeTrigger restores that value.
 */
using System.Linq;
using UnityEngine;

public class ObjectiveEventStrandTriggerTimeAfterPrerequisiteEvent : ObjectiveEventStrandTrigger
{
    [SerializeField]
    private float NumberOfDaysUntilActive;
    private float currentNumberOfDaysSincePrequisiteEvent = -1;
    [SerializeField]
    private float numberOfDaysAfterPrerequisiteEventUntilActive;
    [SerializeField]
    private EventBase prerequisiteObjectiveEvent;

    public override void SubscribeTrigger()
    {
        currentNumberOfDaysSincePrequisiteEvent = -1;
        SceneReferenceController.SR.dayCycleController.OnDayChange += DayChanged;
    }

    public void DayChanged(object o, int value)
    {
        if (currentNumberOfDaysSincePrequisiteEvent == -1)
        {
            // Both conditions are checked again on each day change until they hold together.
            if (value >= NumberOfDaysUntilActive && SceneReferenceController.SR.eventManager.completedEvents
                .Where(x => x.eventID == prerequisiteObjectiveEvent.eventID).ToList().Count > 0)
            {
                currentNumberOfDaysSincePrequisiteEvent = 0;
            }
        }
        else
        {
            currentNumberOfDaysSincePrequisiteEvent++;
            // Example: with the setting at 2, the counter is 0 on the starting day, then 1, 2, 3,
            // and the strand opens on the third day change after the start.
            if (currentNumberOfDaysSincePrequisiteEvent > numberOfDaysAfterPrerequisiteEventUntilActive)
            {
                ActivateAssociatedEventStrand();
            }
        }
    }
    public override void ActivateAssociatedEventStrand()
    {
        base.ActivateAssociatedEventStrand();
        SceneReferenceController.SR.dayCycleController.OnDayChange -= DayChanged;
    }
}
