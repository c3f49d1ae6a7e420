/*
 * Queues a copy of the configured event when triggered: it passes the object returned by
 * CreateCopyScriptableObject to the event queue, never eventToActivate itself.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Activate Event")]
public class ActivateEventOutcome : EventOutcome
{
    public EventBase eventToActivate;


    public override void TriggerOutcome(string eventName)
    {
        Object cloneScriptableObject = SceneReferenceController.SR.eventManager.eventTriggerManager.CreateCopyScriptableObject(eventToActivate);
        SceneReferenceController.SR.eventManager.AddEventToQueue(cloneScriptableObject);
    }
    
}
