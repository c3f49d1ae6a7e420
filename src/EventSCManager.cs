/*
 * Groups the designer-assigned lists of event assets, event tasks, message and objective events,
 * crew relations triggers and outcomes into one menu-creatable asset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Event Organiser", menuName = "ScriptableObjects/Event Organiser", order = 1)]
public class EventSCManager : ScriptableObject
{
    public List<EventBase> allEvents;

    public List<EventTaskBase> allEventTasks;

    public List<MessageEventBase> messageEvents;

    public List<ObjectiveEventBase> objectiveEvents;

    public List<CrewRelationsEventTrigger> criticalEventTriggers;

    public List<EventOutcome> eventOutcomes;
}
