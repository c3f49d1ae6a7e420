/*
 * Opens its strand when the injured-crew event reports a value above 2 (3 or more), then
 * unsubscribes so it fires only once.
 */
using UnityEngine;

public class ObjectiveEventStrandTriggerInjuries : ObjectiveEventStrandTrigger
{
    public override void SubscribeTrigger()
    {
        SceneReferenceController.SR.crewManager.InjuredCrewEventHandler += InjuredCrewChanged;
    }

    public void InjuredCrewChanged(object o, int value)
    {
        if (value > 2)
        {
            ActivateAssociatedEventStrand();
        }

    }
    public override void ActivateAssociatedEventStrand()
    {
        base.ActivateAssociatedEventStrand();
        SceneReferenceController.SR.crewManager.InjuredCrewEventHandler -= InjuredCrewChanged;
    }
}
