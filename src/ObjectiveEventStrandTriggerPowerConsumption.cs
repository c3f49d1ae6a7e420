/*
 * Opens its strand the first time the power output event reports a valueFloat at or above
 * PowerConsumptionThreshold, then unsubscribes. Example: with a threshold of 50, a report of 50
 * triggers and 49.9 does not.
 */
using UnityEngine;

public class ObjectiveEventStrandTriggerPowerConsumption : ObjectiveEventStrandTrigger
{
    [SerializeField]
    private float PowerConsumptionThreshold;

    public override void SubscribeTrigger()
    {
        SceneReferenceController.SR.powerPriorityManager.PowerOutputEventHandler += PowerUsageChanged;
    }

    public void PowerUsageChanged(object o, EventInfo value)
    {
        if (value.valueFloat >= PowerConsumptionThreshold)
        {
            ActivateAssociatedEventStrand();
        }

    }
    public override void ActivateAssociatedEventStrand()
    {
        base.ActivateAssociatedEventStrand();
        SceneReferenceController.SR.powerPriorityManager.PowerOutputEventHandler -= PowerUsageChanged;
    }
}
