using System.Linq;
using Scripts.Developer.DeveloperConsole;
using UnityEngine;

/// <summary>
/// Console command that queues a copy of a named event so the shared scriptable object asset is
/// never mutated.
/// </summary>
public class EventCommand : ConsoleCommand
{
    public override bool Operation(string[] args)
    {
        // If we do not have a single arg, then we know that we can't match the command.
        // return false to print "Invalid Command" in the response text
        if (args.Length != 1)
        {
            return false;
        }

        // Find the event with our arg in the scriptable object call

        EventBase ourEvent = SceneReferenceController.SR.eventManager.eventTriggerManager.eventSCManager.allEvents.FirstOrDefault(x => x.name.ToLower() == args[0]);

        if (ourEvent == null)
        {
            return false;
        }

        // Each branch copies the asset before queueing; an event of any other type is found but
        // not queued, yet still returns true.
        if(ourEvent is EmergentEvent)
        {
            EmergentEvent decisionEvent = (EmergentEvent)SYLALIAUtilities.CreateCopyScriptableObject(ourEvent);
            SceneReferenceController.SR.eventManager.AddEventToQueue(decisionEvent);

        }

        else if (ourEvent is ObjectiveEventBase)
        {
            ObjectiveEventBase objectiveGoalEvent = (ObjectiveEventBase)SYLALIAUtilities.CreateCopyScriptableObject(ourEvent);

            SceneReferenceController.SR.eventManager.AddEventToQueue(objectiveGoalEvent);
        }
        else if (ourEvent is POIEvent)
        {
            // if event is a POI event

            POIEvent currPOIEvent = (POIEvent)SYLALIAUtilities.CreateCopyScriptableObject(ourEvent);

            SceneReferenceController.SR.eventManager.AddEventToQueue(currPOIEvent);


        }
        else if (ourEvent is CrewObjective)
        {
            CrewObjective deathEvent = (CrewObjective)SYLALIAUtilities.CreateCopyScriptableObject(ourEvent);
            SceneReferenceController.SR.eventManager.AddEventToQueue(deathEvent);
        }

        return true;
    }

  
}
