/*
 * Decides which events reach the event manager's queue and when. Objective strands live as
 * instantiated copies in currentActiveObjectiveEventStrands: Update counts down each strand's
 * current step delay, and CheckObjectiveEventStrands queues that step's event once the step is
 * marked complete and the delay has run out. Triggers subscribed in ObjectiveEventStart and the
 * per-step unlocks in CheckForNewEventStrandUnlocks add further strands. Emergent events pass
 * SharedEventConditionsMet, a rebuilt availability list and IsValidEvent before a testing or
 * random pick is queued. Every event handed to AddEventToQueue here is an Instantiate copy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventTriggerManager : MonoBehaviour, IInitialise
{
    [Header("General References")]
    public EventManager eventManager;
    public CrewManager crewManager;
    public ExplorationManager explorationManager;

    [Header("Event Scriptable Object Organiser")]
    public EventSCManager eventSCManager;
    public EventStrandsSCManager eventStrandsSCManager;
    public List<ObjectiveEventStrand> currentActiveObjectiveEventStrands = new List<ObjectiveEventStrand>();

    [Header("Emergent Events")]
    [SerializeField]
    public List<EmergentEvent> allEmergentEvents;
    [SerializeField]
    public List<EmergentEvent> allAvailableEmergentEvents;

    [Header("Events: Narrative Objectives")]
    [SerializeField]
    public List<EventBase> narrativeObjectiveEvents;

    [Header("Events: Main Objectives")]
    [SerializeField]
    public ObjectiveEventStrand firstObjectiveEventStrandTutorial;
    [SerializeField]
    public ObjectiveEventStrand firstObjectiveEventStrandNormal;

    [Header("Events Strand Triggers")]
    [SerializeField]
    public List<ObjectiveEventStrandTrigger> objectiveEventStrandTriggers;

    [Header("Events: POI Descision")]
    [SerializeField]
    private List<POIEvent> allPOIEvents;

    [Header("Events: Resource Collection")]
    [SerializeField]
    private CollectFoodObjective collectFoodObjective;

    [Header("Events: Last Ditch Event")]
    [SerializeField]
    private ObjectiveEventBase lastDitchEvent;

    [Header("Events: Testing")]
    public bool isTesting;
    public int testingEventIndex;
    public List<EmergentEvent> testingEvent;

    /// <summary>
    /// When isLoaded is true, nothing is set up here. The cooldown is written onto the tutorial
    /// strand before AddStrand copies it. ObjectiveEventStart is invoked by name after 12 seconds,
    /// so renaming that method breaks the start without a compile error.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        if (!isLoaded)
        {
            firstObjectiveEventStrandTutorial.coolDownTime = eventManager.objectiveEventCoolDownTimeThreshold;
            Invoke("ObjectiveEventStart", 12);
        }
    }

    /// <summary>
    /// The strand check runs after AddStrand so that an opening step with no delay queues its event
    /// at once.
    /// </summary>
    public void ObjectiveEventStart()
    {
        if (SceneReferenceController.SR.persistantController.isTutorialSelected)
        {
            AddStrand(firstObjectiveEventStrandTutorial, false);
        }
        else
        {
            AddStrand(firstObjectiveEventStrandNormal, false);
        }

        ActivateEventStrandTriggers();
        CheckObjectiveEventStrands();

        eventManager.hasMainObjectiveEventStrandBeenActivated = true;
    }

    /// <summary>
    /// Each trigger's completion flag is cleared before it subscribes, so every trigger starts
    /// unfired.
    /// </summary>
    private void ActivateEventStrandTriggers()
    {
        for (int i = 0; i < objectiveEventStrandTriggers.Count; i++)
        {
            objectiveEventStrandTriggers[i].isComplete = false;
            objectiveEventStrandTriggers[i].SubscribeTrigger();
        }
    }

    /// <summary>
    /// Step progress and delay countdowns change only the copy, never the asset. A new strand
    /// flagged resetEventStrandOnStart goes back to step 0 and is marked step-complete, so the next
    /// CheckObjectiveEventStrands can queue step 0.
    /// </summary>
    public void AddStrand(ObjectiveEventStrand objectiveEventStrand, bool loaded)
    {
        ObjectiveEventStrand objectiveEventStrandCopy = (ObjectiveEventStrand)CreateCopyScriptableObject(objectiveEventStrand);

        if (!loaded && objectiveEventStrand.resetEventStrandOnStart)
        {
            objectiveEventStrandCopy.ResetStrand();
            objectiveEventStrandCopy.currentEventStepComplete = true;
        }

        if (!currentActiveObjectiveEventStrands.Contains(objectiveEventStrandCopy))
        {
            currentActiveObjectiveEventStrands.Add(objectiveEventStrandCopy);
        }
    }

    public void AddEvent(UnityEngine.Object o)
    {
        UnityEngine.Object eventCopy = CreateCopyScriptableObject(o);

        if (IsValidEvent(eventCopy))
        {
            SceneReferenceController.SR.eventManager.AddEventToQueue(eventCopy);
        }
    }

    /// <summary>
    /// A valid testing event replaces the random pick. If the testing event fails validation, a
    /// random available event is queued instead.
    /// </summary>
    public void EmergentEventCheck()
    {
        if (!SharedEventConditionsMet())
        {
            return;
        }

        UpdateAvailableEvents();

        if (TriggerTestingEmergentEvent())
        {
            return;
        }

        TriggerEmergentEvent();
    }

    /// <summary>
    /// The cast means any non-EventBase argument throws. An event is rejected if its gameTimeState
    /// is above the current one (this check is skipped while isTesting), if its eventID is in the
    /// cooldown queue, or if it is single-time and has already occurred.
    /// </summary>
    public bool IsValidEvent(UnityEngine.Object newEvent)
    {
        EventBase newEventBase = (EventBase)newEvent;
        if (!isTesting && newEventBase.gameTimeState > Game.current.gameTimeState)
        {
            return false; // if this is not an instant and we are in that states then we return
        }

        if (eventManager.coolDownQueue.FirstOrDefault(x => x.eventID == newEventBase.eventID) != null)
        {
            Debug.Log(newEventBase.name + "is not valid, currently in cooldown queue");
            return false;
        }

        if (newEventBase.isSingleTimeEvent)
        {
            if (eventManager.ocurredEventIds.Contains(newEventBase.eventID))
            {
                return false;
            }
        }

        return true;
    }

    public bool SharedEventConditionsMet()
    {
        // we want to prevent emergent events during emergencies
        if (SceneReferenceController.SR.resourceController.IsEmergencyMode)
        {
            return false;
        }

        // we require a certain amount of crew for emergent events, as this is used in most emergent events, as it requires crew to solve/
        if (SceneReferenceController.SR.crewManager.allCrew.Count <= 8)
        {
            // Example: 8 crew fails this check; 9 or more pass.
            return false;
        }

        // we dont want any events whilst the player is in photomode
        if (SceneReferenceController.SR.photoModeController.photoModeCamera.activeSelf)
        {
            return false;
        }
        return true;
    }

    public void UpdateAvailableEvents()
    {
        // The list is rebuilt from scratch and holds the original assets; the pick is copied
        // later.
        allAvailableEmergentEvents.Clear();
        for (int i = 0; i < allEmergentEvents.Count; i++)
        {
            if (allEmergentEvents[i].EventSpecificConditionsMet())
            {
                if (IsValidEvent(allEmergentEvents[i]))
                {
                    allAvailableEmergentEvents.Add(allEmergentEvents[i]);
                }
            }
        }
    }

    /// <summary>
    /// Queues at most one event per strand per call, and only when the current step is complete, a
    /// step remains and that step's delay is 0 or below. delayTimeBeforeEventStep needs an entry
    /// for every step index. Always returns true.
    /// </summary>
    public bool CheckObjectiveEventStrands()
    {
        for (int i = 0; i < currentActiveObjectiveEventStrands.Count; i++)
        {
            if (currentActiveObjectiveEventStrands[i].currentEventStepComplete)
            {
                if (currentActiveObjectiveEventStrands[i].currentStepInObjectiveStrand < currentActiveObjectiveEventStrands[i].objectiveEvents.Count)
                {
                    if (currentActiveObjectiveEventStrands[i].delayTimeBeforeEventStep[currentActiveObjectiveEventStrands[i].currentStepInObjectiveStrand] <= 0)
                    {
                        EventBase newEvent = (EventBase)CreateCopyScriptableObject(currentActiveObjectiveEventStrands[i].objectiveEvents[currentActiveObjectiveEventStrands[i].currentStepInObjectiveStrand]);
                        // This links the event back to the strand copy, which
                        // CheckForNewEventStrandUnlocks later reads.
                        newEvent.parentObjectiveEventStrand = currentActiveObjectiveEventStrands[i];
                        eventManager.AddEventToQueue(newEvent);

                        currentActiveObjectiveEventStrands[i].currentEventStepComplete = false;
                        // Example: with events A and B and delays [0, 4], the first call queues A
                        // and moves to step 1. B then waits until currentEventStepComplete is set
                        // again and its own delay has run down.
                        currentActiveObjectiveEventStrands[i].currentStepInObjectiveStrand++;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The decrement stops once the delay is at or below -1, and the check runs on the frame it
    /// drops below -1, so the check fires at most once per step. Example: a delay of 2 triggers
    /// about 3 seconds after its step becomes current. Mathf.Max keeps the index from going
    /// negative.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < currentActiveObjectiveEventStrands.Count; i++)
        {
            if (currentActiveObjectiveEventStrands[i].currentStepInObjectiveStrand < currentActiveObjectiveEventStrands[i].objectiveEvents.Count)
            {
                if (currentActiveObjectiveEventStrands[i].delayTimeBeforeEventStep[Mathf.Max(0, currentActiveObjectiveEventStrands[i].currentStepInObjectiveStrand)] > -1)
                {
                    currentActiveObjectiveEventStrands[i].delayTimeBeforeEventStep[Mathf.Max(0, currentActiveObjectiveEventStrands[i].currentStepInObjectiveStrand)] -= Time.deltaTime;

                    if (currentActiveObjectiveEventStrands[i].delayTimeBeforeEventStep[Mathf.Max(0, currentActiveObjectiveEventStrands[i].currentStepInObjectiveStrand)] < -1)
                    {
                        CheckObjectiveEventStrands();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The step was advanced when its event was queued, so the finished step is
    /// currentStepInObjectiveStrand - 1. Example: once step 0's event is queued, the step becomes
    /// 1, and unlockedStrandsPerStep[0] lists the strands to add as new.
    /// </summary>
    public void CheckForNewEventStrandUnlocks(EventBase completedEvent)
    {
        if (completedEvent.parentObjectiveEventStrand)
        {

            if (completedEvent.parentObjectiveEventStrand.currentStepInObjectiveStrand - 1 < completedEvent.parentObjectiveEventStrand.unlockedStrandsPerStep.Count)
            {
                for (int i = 0; i < completedEvent.parentObjectiveEventStrand.unlockedStrandsPerStep[completedEvent.parentObjectiveEventStrand.currentStepInObjectiveStrand - 1].objectiveEventStrands.Count; i++)
                {
                    AddStrand(completedEvent.parentObjectiveEventStrand.unlockedStrandsPerStep[completedEvent.parentObjectiveEventStrand.currentStepInObjectiveStrand - 1].objectiveEventStrands[i], false);
                }
            }
        }
    }

    public UnityEngine.Object CreateCopyScriptableObject(UnityEngine.Object SC)
    {
        // The result is a separate runtime object, so edits to it leave the source asset
        // unchanged.
        return Instantiate(SC);
    }

    /// <summary>
    /// Cycles through testingEvent and wraps to 0 after the last entry, so 3 entries give 0, 1, 2,
    /// 0. The index advances even when the picked event fails validation.
    /// </summary>
    public bool TriggerTestingEmergentEvent()
    {
        if (!isTesting)
        {
            return false;
        }

        EmergentEvent emergentEvent = (EmergentEvent)CreateCopyScriptableObject(testingEvent[testingEventIndex]);

        testingEventIndex++;

        if (testingEventIndex >= testingEvent.Count)
        {
            testingEventIndex = 0;
        }

        if (!IsValidEvent(emergentEvent))
        {
            return false;
        }

        eventManager.AddEventToQueue(emergentEvent);
        return true;
    }

    public bool TriggerEmergentEvent()
    {
        if (allAvailableEmergentEvents.Count <= 0)
        {
            return false;
        }

        // The integer overload excludes its upper bound, so the index runs from 0 to Count - 1. No
        // revalidation happens here; this relies on UpdateAvailableEvents having filtered the
        // list.
        int randomEventIndex = Random.Range(0, allAvailableEmergentEvents.Count);

        EmergentEvent emergentEvent = (EmergentEvent)CreateCopyScriptableObject(allAvailableEmergentEvents[randomEventIndex]);

        eventManager.AddEventToQueue(emergentEvent);

        return true;
    }

    public void TriggerPOIEvent(ExplorationSubmarineModule explorationSubmarineModule, PointOfInterest pointOfInterest, PointOfInterestTypes type)
    {
        // The list is indexed by the enum's numeric value, so its order must match
        // PointOfInterestTypes.
        POIEvent triggeredPOIEvent = (POIEvent)CreateCopyScriptableObject(allPOIEvents[(int)type]);
        triggeredPOIEvent.explorationSubmarineModule = explorationSubmarineModule;
        triggeredPOIEvent.pointOfInterest = pointOfInterest;
        eventManager.AddEventToQueue(triggeredPOIEvent);
    }

    public void ActivateLastDitchEvent()
    {
        // we dont activate the event if the last ditch event is in cooldown as this is the end game angry event
        if (SceneReferenceController.SR.eventManager.coolDownQueue.FirstOrDefault(x => x.eventID == lastDitchEvent.eventID))
        {
            // Any matching cooldown entry counts as true through Unity's implicit object-to-bool
            // conversion.
            return;
        }

        // This copy skips IsValidEvent. The setup call runs only if the asset is a LastDitchEvent.
        ObjectiveEventBase newModeUnlockedEvent = (ObjectiveEventBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(lastDitchEvent);
        (newModeUnlockedEvent as LastDitchEvent)?.SetUpLastDitchEvent();
        SceneReferenceController.SR.eventManager.AddEventToQueue(newModeUnlockedEvent);
    }

    public void OnTargetReachedDistressSignalEvent(ExplorationSubmarineModule explorationSubmarineModule, PointOfInterest pointOfInterest)
    {
        // Acts on the listed asset itself, not a copy. If no entry has eventID 16, FirstOrDefault
        // returns null and this call throws.
        narrativeObjectiveEvents.Where(x => x.eventID == 16).FirstOrDefault().ActivateOutcome();
    }
}
