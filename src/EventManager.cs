/*
 * Moves game events through queued, active and completed lists, driven each frame by Update.
 * AddEventToQueue gives an event a fresh uniqueID and queues it. UpdateQueue then tags it on the
 * central hub, a building or a point of interest through ActivateEventTag, and once the event
 * reports itself active it moves to the active list and starts. Per-frame timers advance queued
 * events toward auto-open, active events toward their time limit, emergent spawning and per-event
 * cooldowns. Emergent and POI choices end in EventComplete, which asks EventTriggerManager for
 * strand unlocks; SaveData and LoadData snapshot these lists and rebuild them from copies of event
 * templates.
 */
using Assets.SimpleLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
///   EventManager is responsible for managing the flow and timing of events in the game, including procedural/emergent, narrative/objective, and timed events.
/// </summary>
public class EventManager : MonoBehaviour, ISaveable
{
    #region Debug
    /// <summary>
    /// Adds an inspector context-menu entry that opens an external document through
    /// Application.OpenURL; it changes no game state.
    /// </summary>
    [ContextMenu("Open Objective Identifier Spreadsheet")]
    public void OpenObjectiveIdentifierDoc()
    {
        Application.OpenURL("https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/edit#gid=0");
    }
    #endregion

    /// <summary>
    /// Events waiting in the queue: they are tagged on the map first and move to
    /// currentActiveEvents once they report isEventActive.
    /// </summary>
    [Header("Event Queue")]
    [HideInInspector]
    public List<EventBase> currentQueuedEvents = new List<EventBase>();
    /// <summary>
    /// Events started by ProcessQueue and not yet finished; pinning and completion look events up
    /// here by uniqueID.
    /// </summary>
    [HideInInspector]
    public List<EventBase> currentActiveEvents = new List<EventBase>();
    /// <summary>
    /// Finished events, appended by EventComplete and written out by SaveData.
    /// </summary>
    [HideInInspector]
    public List<EventBase> completedEvents = new List<EventBase>();
    /// <summary>
    /// Objectives shown on the HUD; AddPinnedEvent keeps each instance in here at most once.
    /// </summary>
    [HideInInspector]
    public List<EventBase> currentPinnedUIEvents = new List<EventBase>();
    /// <summary>
    /// Events in cooldown, at most one per eventID, each dropped once its own coolDownTime reaches
    /// its coolDownTimeThresold.
    /// </summary>
    [HideInInspector]
    public List<EventBase> coolDownQueue = new List<EventBase>();
    /// <summary>
    /// Emergent events whose tag has been raised, added in ActivateEventTag and removed on
    /// completion or auto-resolve.
    /// </summary>
    [HideInInspector]
    public List<EmergentEvent> currentEmergentEvents = new List<EmergentEvent>();
    /// <summary>
    /// POI events whose tag has been raised, added in ActivateEventTag and removed in
    /// CompletePOIEvent.
    /// </summary>
    [HideInInspector]
    public List<POIEvent> currentPOIEvents = new List<POIEvent>();
    /// <summary>
    /// eventIDs, not uniqueIDs, each stored once: non-emergent ids when queued, emergent ids when
    /// their tag is raised.
    /// </summary>
    [HideInInspector]
    public List<int> ocurredEventIds = new List<int>();
    
    [Header("General References")]
    public CrewManager crewManager;
    public EventTriggerManager eventTriggerManager;

    [HideInInspector]
    private int currentNumberOfPinnedEvents;
    /// <summary>
    /// Tags matched to events by whether their associatedEventUID contains the event's uniqueID;
    /// completion removes the matching tag.
    /// </summary>
    [HideInInspector]
    public List<ObjectTag> eventObjectTags;

    [Header("Queue Buffer Settings")]
    public int maxNumberOfPinnedUIEvents;

    [Header("Objective Event Settings")]
    public float objectiveEventCoolDownTime;
    /// <summary>
    /// Minimum gap in seconds between processing queued events of one objective strand in
    /// UpdateQueue.
    /// </summary>
    public float objectiveEventCoolDownTimeThreshold = 240f;

    [Header("Emergent Event Settings")]
    public float emergentEventCoolDownTime;
    public float emergentEventCoolDownTimeThreshold = 240f;
    public bool emergentEventsActive = true;
    /// <summary>
    /// Chooses how overdue queued events are handled in UpdateEventTimerTags: true opens their tag
    /// for the player, false resolves emergent ones with their default choice.
    /// </summary>
    public bool emergentEventAutoActivate;
    /// <summary>
    /// Gates only the auto-open path; the auto-resolve path does not check it.
    /// </summary>
    public bool emergentEventIsAllowedToPopUp = true;

    /// <summary>
    /// Raised by CompletePOIEvent with the finished point of interest.
    /// </summary>
    public event EventHandler<PointOfInterest> OnPOIEventComplete;

    /// <summary>
    /// True while the UpdateTimerTasks coroutine runs; AddTimerTask checks it so a second coroutine
    /// is never started.
    /// </summary>
    private bool updatingTimerTasks;
    public List<TimerTaskBase> timerTasks = new List<TimerTaskBase>();

    [HideInInspector]
    public bool hasFirstMessageBeenReceived;

    /// <summary>
    /// Nullable so LoadData can recognise a missing saved value, which it turns into true.
    /// </summary>
    [HideInInspector]
    public bool? hasMainObjectiveEventStrandBeenActivated = false;
    /// <summary>
    /// Runs three stages in a fixed order each frame: cooldowns, then timers on active and queued
    /// events, then queue processing. An event promoted by UpdateQueue this frame is therefore
    /// first timed as active on the next frame.
    /// </summary>
    public void Update()
    {
        UpdateCoolDownQueue();
        UpdateCurrentEvents();
        UpdateQueue();
    }

    /// <summary>
    /// Takes the first queued event whose eventID has a match in
    /// eventTriggerManager.narrativeObjectiveEvents and plays its outcome at once. The objective
    /// cooldown is then set to its threshold whether or not such an event was found.
    /// </summary>
    public void StartNextMainObjectiveCommand()
    {
        //for now commands are for narrative events only
        var objectiveEvent = currentQueuedEvents.FirstOrDefault(x => eventTriggerManager.narrativeObjectiveEvents.FirstOrDefault(y => y.eventID == x.eventID));
        if (objectiveEvent != null)
        {
            objectiveEvent.ActivateOutcome();
        }
        objectiveEventCoolDownTime = objectiveEventCoolDownTimeThreshold;
    }

    /// <summary>
    /// Counts each cooled event's coolDownTime up by frame time and drops it once it reaches that
    /// event's own threshold. For example, a threshold of 30 at 50 frames per second removes the
    /// entry after about 1500 frames.
    /// </summary>
    public void UpdateCoolDownQueue()
    {
        //add to cooldown time
        for (int i = 0; i < coolDownQueue.Count; i++)
        {
            coolDownQueue[i].coolDownTime += Time.deltaTime;
        }

        //remove when time elapsed is over the threshold
        for (int i = coolDownQueue.Count - 1; i >= 0; i--)
        {
            // The removal pass walks backwards so deleting an entry does not shift the ones still
            // to be checked.
            if (coolDownQueue[i].coolDownTime >= coolDownQueue[i].coolDownTimeThresold)
            {
                coolDownQueue.Remove(coolDownQueue[i]);
            }
        }
    }

    public void UpdateCurrentEvents()
    {
        UpdateCurrentActiveEvents();
        UpdateEventTimerTags();
    }

    /// <summary>
    /// Advances each time-limited active event in in-game hours, adding 24 / lengthOfDayInSeconds *
    /// deltaTime per frame. With a 600-second day that is 0.04 hours per real second, so an
    /// eventTimeRemainingToCompleteTasks of 12 is reached after 300 seconds and ActivateOutcome
    /// fires. Walking backwards keeps the loop valid if ActivateOutcome removes entries from the
    /// list.
    /// </summary>
    private void UpdateCurrentActiveEvents()
    {
        for(int i = currentActiveEvents.Count -1; i>= 0; i--)
        {
            if (currentActiveEvents[i].hasTimeLimitToComplete)
            {
                currentActiveEvents[i].eventTime += ((24f / (float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds) * Time.deltaTime);
                SceneReferenceController.SR.menuController.menuControllerObjective.UpdateTimeRemainingText(currentActiveEvents[i]);

                if (currentActiveEvents[i].eventTime >= currentActiveEvents[i].eventTimeRemainingToCompleteTasks)
                {
                    currentActiveEvents[i].ActivateOutcome();
                }
            }
        }
    }
    /// <summary>
    /// Unlike the active-event timer, this one counts real seconds. Once eventTime passes
    /// eventTimeRemainingUntilAutoOpen, the check repeats every frame while the event stays queued,
    /// so with auto-activate on the tag is clicked on the first frame where no event is selected.
    /// </summary>
    private void UpdateEventTimerTags()
    {
        //add event timer

        //adds event time if the event tag is subscribed to the timing logic
        //updates the event tag's timer ui
        //if timer is over time limit and autocomplete is enabled the event outcome(s) will play
        //else if timer is over time limit and autocomplete is disabled the emergenet event panel will pop up with the default choice clicked
        //(update will only perform the previous listed actions if the selected event is null, so if the player moves to a different event, the given event won't update. 
        //this blocks the possibility of having multiple events try to update the same panel)
        for (int i = currentQueuedEvents.Count - 1; i >= 0; i--)
        {
            if (currentQueuedEvents[i].hasTimeLimitToOpen)
            {
                currentQueuedEvents[i].eventTime += Time.deltaTime;
                SceneReferenceController.SR.menuController.menuControllerMessagingSystem.UpdateTimedFillImage();
                if (currentQueuedEvents[i].eventTime >= currentQueuedEvents[i].eventTimeRemainingUntilAutoOpen)
                {
                    // With auto-activate off, only emergent events are resolved; overdue events of
                    // other types keep counting and nothing else happens.
                    if (emergentEventAutoActivate)
                    {
                        // FirstOrDefault gives null when no tag carries this event's uniqueID, and
                        // the null test below then skips the click.
                        if (eventObjectTags.Count > 0)
                        {
                            ObjectTag currentTag = eventObjectTags.FirstOrDefault(x => x.associatedEventUID.Contains(currentQueuedEvents[i].uniqueID));
                            if (SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent == null && currentTag != null && emergentEventIsAllowedToPopUp)
                            {
                                currentTag.OnClickCrewTag();
                            }
                        }
                    }
                    else if (currentQueuedEvents[i] is EmergentEvent)
                    {
                        // Without auto-activate, an overdue emergent event is resolved with its default
                        // choice instead of being shown to the player.
                        EmergentEvent currentEvent = (EmergentEvent)currentQueuedEvents[i];
                        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.SelectOption(currentEvent.uniqueID, currentEvent.defaultChoiceIndex);
                        currentEmergentEvents.Remove(currentEvent);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Spawns emergent events on a cadence: the timer grows by frame time and, at the threshold
    /// (240 seconds by default), asks EventTriggerManager for an emergent check and restarts from
    /// zero. Turning emergentEventsActive off freezes the timer at its current value instead of
    /// resetting it.
    /// </summary>
    public void UpdateNextEmergentEventCooldown()
    {
        if (emergentEventsActive)
        {
            emergentEventCoolDownTime += Time.deltaTime;
            if (emergentEventCoolDownTime >= emergentEventCoolDownTimeThreshold)
            {
                eventTriggerManager.EmergentEventCheck();
                emergentEventCoolDownTime = 0;
            }
        }
    }

    /// <summary>
    /// The loop walks a ToList snapshot because ProcessQueue removes events from
    /// currentQueuedEvents while it runs. Events without a strand are processed every frame.
    /// </summary>
    public void UpdateQueue()
    {
        UpdateNextEmergentEventCooldown();

        //for each event in current queued events
        foreach (EventBase currentEvent in currentQueuedEvents.ToList())
        {
            if (currentEvent.parentObjectiveEventStrand)
            {
                // Events of one strand share the strand's coolDownTime. Once it exceeds the
                // threshold, the first such event resets it to 0 and is processed, and later
                // events of that strand in the same pass only add frame time. Two queued events of
                // one strand therefore advance the counter twice per frame.
                if (currentEvent.parentObjectiveEventStrand.coolDownTime > objectiveEventCoolDownTimeThreshold)
                {
                    currentEvent.parentObjectiveEventStrand.coolDownTime = 0;
                    ProcessQueue(currentEvent);
                }
                else
                {
                    currentEvent.parentObjectiveEventStrand.coolDownTime += Time.deltaTime;
                }
            }
            else
            {
                ProcessQueue(currentEvent);
            }
        }
    }

    /// <summary>
    /// Called every frame for each queued event. The first call raises its tag once, guarded by
    /// isEventTagActived. The event then stays queued until something sets isEventActive.
    /// </summary>
    public void ProcessQueue(EventBase currentEvent)
    {
        if (!currentEvent.isEventTagActived)
        {
            currentEvent.isEventTagActived = true;
            ActivateEventTag(currentEvent);
        }

        if (!currentEvent.isEventActive)
        {
            return;
        }

        //removes it from the queue
        currentQueuedEvents.Remove(currentEvent);

        //if the event is not a current active event || the event allows for multiple occurrences
        //add the current event to the active event list
        //set it to unfinished
        //activate the event (add messages, set UI, e.t.c..)
        if (currentActiveEvents.FirstOrDefault(x => x.eventID == currentEvent.eventID) == null || currentEvent.allowMultipleOccurrences)
        {
            // If another instance with the same eventID is already active and multiples are not
            // allowed, this event has already left the queue above and joins no list.
            currentActiveEvents.Add(currentEvent);
            currentEvent.isCompleted = false;
            ActivateEvent(currentEvent);
        }
    }

    /// <summary>
    /// Places the event's tag by type: objective events and unrecognised types on the central hub,
    /// emergent events on a building, POI events on their point of interest. Each tag is created
    /// with the event's uniqueID and the message type of its activation message.
    /// </summary>
    public void ActivateEventTag(EventBase currentEvent)
    {
        //add a notification to the central hub module
        //if its an objective event and its not in the buffer queue
        //set the event outcome(s)
        //if its a critical/standard event and there is only one event in the buffer queue
        //make and set the tag onto the building

        SceneReferenceController.SR.objectPlacement.soundEffectController.ObjectiveRecievedAudio.Play();

        if (currentEvent is ObjectiveEventBase)
        {
            ObjectiveEventBase objectiveEvent = (ObjectiveEventBase)currentEvent;

            SceneReferenceController.SR.buildingManager.centralHubModule.AddStatusTag(TagType.ObjectTag, currentEvent.uniqueID, 99, SubTagTypes.Objective,
                SceneReferenceController.SR.buildingManager.centralHubModule.gameObject, SceneReferenceController.SR.buildingManager.centralHubModule.transform.position, 
                (int)objectiveEvent.eventActivateMessage.messagetype, objectiveEvent.uniqueID);
        }
        else if(currentEvent is EmergentEvent)
        {
            EmergentEvent emergentEvent = (EmergentEvent)currentEvent;

            // An emergent event without a building goes to a random crew member's workplace, else
            // their living quarters, else the central hub; the workplace check runs last, so it
            // wins when both are set. Random.Range with int bounds excludes the maximum, but
            // allCrew must hold at least one member.
            if(emergentEvent.associatedBuilding == null)
            {
                Crew crew = SceneReferenceController.SR.crewManager.allCrew[UnityEngine.Random.Range(0, SceneReferenceController.SR.crewManager.allCrew.Count)];
                BuildingModule module = SceneReferenceController.SR.buildingManager.centralHubModule;
                if (crew.livingQuartersBuildingModule != null)
                {
                    module = crew.livingQuartersBuildingModule;
                }
                if (crew.workplaceBuildingModule != null)
                {
                    module = crew.workplaceBuildingModule;
                }
                emergentEvent.associatedBuilding = module;
            }

            currentEmergentEvents.Add(emergentEvent);
            // Every emergent event gets its building tag. Emergent ids are recorded here, once
            // each, rather than in AddEventToQueue, which skips them.
            emergentEvent.associatedBuilding.AddStatusTag(TagType.ObjectTag, currentEvent.uniqueID, 99, SubTagTypes.Crew,
            emergentEvent.associatedBuilding.gameObject, emergentEvent.associatedBuilding.transform.position,
            (int)emergentEvent.eventActivateMessage.messagetype, emergentEvent.uniqueID);
            if (!ocurredEventIds.Contains(emergentEvent.eventID))
            {
                ocurredEventIds.Add(emergentEvent.eventID);
            }
            SceneReferenceController.SR.gameAudioController.emergentEventAudio.Play();
        }
        else if (currentEvent is POIEvent)
        {
            POIEvent poiEvent = (POIEvent)currentEvent;

            // POI events need at least one submarine role with a crew member: FirstOrDefault
            // returns null otherwise, and reading crewMemberInRole from null throws.
            currentPOIEvents.Add(poiEvent);
            //set the crew to the first crew member assigned to a submarine role
            poiEvent.associatedCrew = poiEvent.explorationSubmarineModule.submarineRoles.FirstOrDefault(x => x.crewMemberInRole != null).crewMemberInRole;
            poiEvent.pointOfInterest.AddStatusTag(TagType.ObjectTag, currentEvent.uniqueID, 99, SubTagTypes.PointOfInterestEvent,
               poiEvent.pointOfInterest.gameObject, poiEvent.pointOfInterest.transform.position,
               (int)currentEvent.eventActivateMessage.messagetype, currentEvent.uniqueID);

            SceneReferenceController.SR.gameAudioController.emergentEventAudio.Play();
        }
        else
        {
            SceneReferenceController.SR.buildingManager.centralHubModule.AddStatusTag(TagType.ObjectTag, currentEvent.uniqueID, 99, SubTagTypes.Objective,
                SceneReferenceController.SR.buildingManager.centralHubModule.gameObject, SceneReferenceController.SR.buildingManager.centralHubModule.transform.position,
                (int)currentEvent.eventActivateMessage.messagetype, currentEvent.uniqueID);
        }
    }

    public void ActivateEvent(EventBase currentEvent)
    {
        currentEvent.ActivateEvent();
    }

    /// <summary>
    /// Registers a new event instance; the object passed in must be an EventBase or the cast
    /// throws. A fresh GUID becomes its uniqueID and is written into its activation message's
    /// eventUID, tying the message to this instance.
    /// </summary>
    public void AddEventToQueue(UnityEngine.Object eventObj)
    {
        EventBase newEvent = (EventBase)eventObj;
        newEvent.uniqueID = System.Guid.NewGuid().ToString();
        if (newEvent is EmergentEvent)
        {
            EmergentEvent emergentToCopyFrom = (EmergentEvent)newEvent;
            if (emergentToCopyFrom == null) { Debug.LogError("null event"); }
            if (emergentToCopyFrom.eventActivateMessage == null) { Debug.LogError("null message"); }

            emergentToCopyFrom.eventActivateMessage.eventUID = emergentToCopyFrom.uniqueID;
            
            newEvent = emergentToCopyFrom;
        }
        if(newEvent is ObjectiveEventBase)
        {
            ObjectiveEventBase objectiveToCopy = (ObjectiveEventBase)newEvent;

            // Each task is replaced by the result of CreateCopyScriptableObject and pointed back
            // at this objective through parentObjective.
            for (int j = 0; j < objectiveToCopy.allObjectiveTasks.Count; j++)
            {
                objectiveToCopy.allObjectiveTasks[j] = (EventTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(objectiveToCopy.allObjectiveTasks[j]);
                objectiveToCopy.allObjectiveTasks[j].parentObjective = objectiveToCopy;
            }
            objectiveToCopy.eventActivateMessage.eventUID = objectiveToCopy.uniqueID;

            newEvent = objectiveToCopy;
        }

        if (newEvent is POIEvent)
        {
            POIEvent poiToCopy = (POIEvent)newEvent;
            if (poiToCopy == null) { Debug.LogError("null POI event"); }
            if (poiToCopy.eventActivateMessage == null) { Debug.LogError("null POI message"); }

            poiToCopy.eventActivateMessage.eventUID = poiToCopy.uniqueID;

            newEvent = poiToCopy;
        }

        // Only the first instance per eventID enters coolDownQueue; while an entry with that
        // eventID is present, further instances are queued without a new cooldown entry.
        if ((coolDownQueue.FirstOrDefault(x => x.eventID == newEvent.eventID)) == null)
        {
            coolDownQueue.Add(newEvent);
        }
        if (!ocurredEventIds.Contains(newEvent.eventID) && !(newEvent is EmergentEvent)) 
        { 
            ocurredEventIds.Add(newEvent.eventID);
        }
        currentQueuedEvents.Add(newEvent);
    }

    /// <summary>
    /// Only events already in currentActiveEvents can be pinned; an unknown uniqueID does nothing.
    /// </summary>
    public void PinEvent(string eventUID)
    {
        EventBase currentEvent = currentActiveEvents.FirstOrDefault(x => x.uniqueID == eventUID);

        if (currentEvent != null)
        {
            AddPinnedEvent(currentEvent);
        }
    }

    /// <summary>
    /// Expects an ObjectiveEventBase, since any other type fails the cast. Objectives flagged
    /// autoCompleteObjective are never pinned. The Contains check stops a repeated pin from adding
    /// a second entry or refreshing the HUD again, though pinnedToHUD is still set.
    /// </summary>
    public void AddPinnedEvent(EventBase eventToPin)
    {
        if (!((ObjectiveEventBase)eventToPin).autoCompleteObjective)
        {
            eventToPin.pinnedToHUD = true;
            if (!currentPinnedUIEvents.Contains(eventToPin))
            {
                currentPinnedUIEvents.Add(eventToPin);
                SceneReferenceController.SR.menuController.menuControllerObjective.ActivateSideObjectiveText((ObjectiveEventBase)eventToPin);
                SceneReferenceController.SR.menuController.menuControllerObjective.UpdateObjectiveTrackedInfo((ObjectiveEventBase)eventToPin);
                SceneReferenceController.SR.menuController.menuControllerObjective.UpdateEventTaskUI((ObjectiveEventBase)eventToPin);
            }
        }
    }
    /// <summary>
    /// Searches currentActiveEvents, so an event must be unpinned before it leaves that list.
    /// Unknown ids and events not pinned change nothing.
    /// </summary>
    public void RemovePinnedEvent(string eventUID)
    {
        EventBase currentEvent = currentActiveEvents.FirstOrDefault(x => x.uniqueID == eventUID);

        if (currentEvent && currentEvent.pinnedToHUD)
        {
            currentNumberOfPinnedEvents--;
            currentPinnedUIEvents.Remove(currentEvent);
            currentEvent.pinnedToHUD = false;
        }
    }

    /// <summary>
    /// Resolves a player's choice on an emergent event: the index goes to ActivateOutcome, then the
    /// timed fill, object tag and emergent-list entry are cleared and EventComplete moves the event
    /// to completedEvents. The uniqueID must belong to an EmergentEvent, or the cast throws. A
    /// single-time event also has its entry with the same eventID removed from
    /// eventTriggerManager.allEmergentEvents.
    /// </summary>
    public void CompleteEmergentEvent(string uniqueID, int selectedIndex)
    {
        //find current event
        //set deicion made to true
        //activate outcome
        //activated emergent event code, deactivated active events
        EmergentEvent currentEvent = (EmergentEvent)currentActiveEvents.FirstOrDefault(x => x.uniqueID == uniqueID);

        if(currentEvent == null)
        {
            Debug.LogError("CurrentEvent not found");
        }

        currentEvent.decisionMade = true;
        currentEvent.ActivateOutcome(selectedIndex);

        //set fill to 0
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.ResetTimedFillImage(currentEvent);

        eventObjectTags.Remove(eventObjectTags.FirstOrDefault(x => x.associatedEventUID.Contains(currentEvent.uniqueID)));
        currentEmergentEvents.Remove(currentEmergentEvents.FirstOrDefault(x => x.uniqueID == currentEvent.uniqueID));
        EventComplete(currentEvent);

        if (currentEvent.isSingleTimeEvent)
        {
            eventTriggerManager.allEmergentEvents.Remove(eventTriggerManager.allEmergentEvents.FirstOrDefault(x => x.eventID == currentEvent.eventID));
        }
    }

    /// <summary>
    /// Plays the chosen POI outcome, then completes the event in the same call, passing the index
    /// on so CompletePOIEvent can test whether that decision failed.
    /// </summary>
    public void ActivatePOIEventDecision(string uniqueID, int selectedIndex)
    {
        POIEvent currentEvent = (POIEvent)currentActiveEvents.FirstOrDefault(x => x.uniqueID == uniqueID);

        if (currentEvent == null)
        {
            Debug.LogError("CurrentEvent not found");
        }

        currentEvent.decisionMade = true;
        currentEvent.ActivateOutcome(selectedIndex);

        //after outcome have played call CompletePOIEvent directly
        CompletePOIEvent(uniqueID, selectedIndex);
    }

    /// <summary>
    /// Decides what happens to the point of interest and the submarine. If any decision failed by
    /// chance or any outcome was ignored, across all decisions and not just the selected one, the
    /// point of interest is left in place. Otherwise its flags choose between destroying it,
    /// keeping it active, or marking it poiCompleted and removing it from the controller.
    /// </summary>
    public void CompletePOIEvent(string uniqueID, int selectedIndex = -1)
    {
        POIEvent currentEvent = (POIEvent)currentActiveEvents.FirstOrDefault(x => x.uniqueID == uniqueID);
        //if chance or ignore of any of the decisions then dont close the poi
        bool hasFailedPOI = false;
        for (int i = 0; i < currentEvent.decisions.Count; i++)
        {
            if (currentEvent.decisions[i].hasFailedByChance)
            {
                hasFailedPOI = true;
            }
            for (int j = 0; j < currentEvent.decisions[i].outcomes.Count; j++)
            {
                if (currentEvent.decisions[i].outcomes[j].hasPlayerIgnored)
                {
                    hasFailedPOI = true;
                }
            }
        }
        if (!hasFailedPOI)
        {
            //only turn it off if the player has succeeded in completing the POI event
            SceneReferenceController.SR.menuController.menuControllerClickableObject.CheckActivePOIUI(currentEvent.pointOfInterest);
            //trigger destroy etc
            if (currentEvent.pointOfInterest.onCompleteDestroyGameobject)
            {
                SceneReferenceController.SR.pointOfInterestController.RemovePointOfInterest(currentEvent.pointOfInterest);
                GameObject.Destroy(currentEvent.pointOfInterest.gameObject);
            }
            else
            {
                if (currentEvent.pointOfInterest.onCompleteKeepActive)
                {
                    //it stays active
                }
                else
                {
                    currentEvent.pointOfInterest.poiCompleted = true;
                    //remove it from controller
                    SceneReferenceController.SR.pointOfInterestController.RemovePointOfInterest(currentEvent.pointOfInterest);
                }
            }
        }
        // The sub is destroyed only when destroySubOnFailure is set and selectedIndex names a
        // decision that failed by chance; the default of -1 never passes the range check. For
        // example, with 3 decisions, index 2 failing by chance destroys the sub and shows the
        // alert, while a successful index 1 goes through ExpeditionCompleted.
        if (currentEvent.destroySubOnFailure && selectedIndex >= 0 && selectedIndex < currentEvent.decisions.Count && currentEvent.decisions[selectedIndex].hasFailedByChance)
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_SubDestroyedAlert", currentEvent.explorationSubmarineModule.subName), OutcomePanels.Negative);
            SceneReferenceController.SR.controllableUnitManager.DestroyControllableUnit(currentEvent.explorationSubmarineModule.controllableUnit);
        }
        else
        {
            SceneReferenceController.SR.explorationManager.ExpeditionCompleted(currentEvent.explorationSubmarineModule.controllableUnit);
        }

        //removes event tag from module when done
        if (currentEvent.hasTimeLimitToOpen)
        {
            //set fill to 0
            SceneReferenceController.SR.menuController.menuControllerMessagingSystem.ResetTimedFillImage(currentEvent);
        }
        eventObjectTags.Remove(eventObjectTags.FirstOrDefault(x => x.associatedEventUID.Contains(currentEvent.uniqueID)));
        currentPOIEvents.Remove(currentPOIEvents.FirstOrDefault(x => x.uniqueID == currentEvent.uniqueID));
        // Listeners get the point of interest before EventComplete runs, while the event is still
        // in currentActiveEvents.
        if(OnPOIEventComplete != null)
        {
            OnPOIEventComplete(this, currentEvent.pointOfInterest);
        }
        EventComplete(currentEvent);
        
    }

    public void EventComplete(EventBase currentEvent)
    {
        // The order matters: the event is unpinned while still in the active list (where
        // RemovePinnedEvent looks for it), then leaves that list before the strand checks. That
        // way unlock logic sees it as completed.
        RemovePinnedEvent(currentEvent.uniqueID);
        currentActiveEvents.Remove(currentEvent);
        completedEvents.Add(currentEvent);

        eventTriggerManager.CheckForNewEventStrandUnlocks(currentEvent);

        eventTriggerManager.CheckObjectiveEventStrands();
    }

    /// <summary>
    /// Tasks added while the coroutine runs just join the list; the flag is set before
    /// StartCoroutine so a call from inside the first tick cannot start another.
    /// </summary>
    public void AddTimerTask(TimerTaskBase newTimerTask)
    {
        timerTasks.Add(newTimerTask);
        if (!updatingTimerTasks)
        {
            updatingTimerTasks = true;
            StartCoroutine(UpdateTimerTasks());
        }
    }

    /// <summary>
    /// Ticks once per second of scaled time and counts whole seconds. StartCoroutine runs the first
    /// tick at once, so a task with targetDuration 3 added to an idle list reaches 1 immediately,
    /// then 2 after one second, and completes after two. Failed tasks are dropped without
    /// TaskComplete. When the list empties, the flag is cleared and the next AddTimerTask starts a
    /// new coroutine.
    /// </summary>
    private IEnumerator UpdateTimerTasks()
    {
        while (timerTasks.Count > 0 && updatingTimerTasks)
        {
            for (int i = timerTasks.Count - 1; i >= 0; i--)
            {
                if (!timerTasks[i].taskFailed)
                {
                    timerTasks[i].currentElapasedDuration++;
                    if (timerTasks[i].currentElapasedDuration >= timerTasks[i].targetDuration)
                    {
                        timerTasks[i].TaskComplete();
                        timerTasks.Remove(timerTasks[i]);
                    }
                }
                else
                {
                    timerTasks.Remove(timerTasks[i]);
                }
            }
            yield return new WaitForSeconds(1.0f);
        }

        updatingTimerTasks = false;
    }

    #region SaveLoad

    /// <summary>
    /// Event lists hold object so each entry can be EventBase.SavableEntityData or
    /// EmergentEvent.EmergentEventSavableEntityData, which OnLoadCheckEvent tells apart. Field
    /// names differ from the members they store: maxNumberOfEventsAtOnce holds
    /// maxNumberOfPinnedUIEvents, and eventCoolDownTime and eventCoolDownTimeThresold hold the
    /// emergent cooldown and its threshold.
    /// </summary>
    [System.Serializable]
    public struct SaveEntityData
        
    {
        public List<ObjectiveEventStrand.SavableEntityData> currentObjectiveEventStrands;
        public List<ObjectiveEventStrandTrigger.SavableEntityData> currentObjectiveEventStrandTriggers;
        public List<object> currentEvents;
        public List<object> queuedEvent;
        public List<object> coolDownQueue;
        public List<object> completedEvents;
        public object currentTimedEvent;
        public List<int> ocurredEventIds;
        public int maxNumberOfEventsAtOnce;
        public float eventCoolDownTime;
        public float eventCoolDownTimeThresold;
        public float queueCoolDownThresoldMin;
        public float queueCoolDownThresoldMax;
        public float defaultTimedEventTime;
        public float narrativeCoolDownTime;
        public float narrativeCooldownTimeThresold;
        public bool isNarrativeEventReady;
        public int currentChapterIndex;
        public bool _hasFirstMessageBeenReceived;
        public bool? hasMainObjectiveEventStrandBeenActivated;
    }
    /// <summary>
    /// Snapshots each list by calling SaveData on every entry, keeping list order. Strand and
    /// trigger data come from eventTriggerManager; triggers are saved by position, which LoadData
    /// relies on when matching them back.
    /// </summary>
    public object SaveData()
    {
        //objective strands
        List<ObjectiveEventStrand.SavableEntityData> currentObjectiveEventStrands = new List<ObjectiveEventStrand.SavableEntityData>();
        for (int i = 0; i < eventTriggerManager.currentActiveObjectiveEventStrands.Count; i++)
        {
            currentObjectiveEventStrands.Add((ObjectiveEventStrand.SavableEntityData)eventTriggerManager.currentActiveObjectiveEventStrands[i].SaveData());
        }
        List<ObjectiveEventStrandTrigger.SavableEntityData> currentObjectiveEventStrandTriggers = new List<ObjectiveEventStrandTrigger.SavableEntityData>();
        for (int i = 0; i < eventTriggerManager.objectiveEventStrandTriggers.Count; i++)
        {
            currentObjectiveEventStrandTriggers.Add((ObjectiveEventStrandTrigger.SavableEntityData)eventTriggerManager.objectiveEventStrandTriggers[i].SaveData());
        }
        //emergent and narrative strands
        List<object> currentEvents = new List<object>();
        for (int i = 0; i < currentActiveEvents.Count; i++)
        {
            currentEvents.Add(currentActiveEvents[i].SaveData());
        }
        List<object> queuedEvent = new List<object>();
        for (int i = 0; i < currentQueuedEvents.Count; i++)
        {
            queuedEvent.Add(currentQueuedEvents[i].SaveData());
        }
        List<object> coolDownQueue = new List<object>();
        for (int i = 0; i < this.coolDownQueue.Count; i++)
        {
            coolDownQueue.Add(this.coolDownQueue[i].SaveData());
        }

        //pinned events
        List<object> pinnedUIEvents = new List<object>();
        for (int i = 0; i < currentPinnedUIEvents.Count; i++)
        {
            pinnedUIEvents.Add(currentPinnedUIEvents[i].SaveData());
        }

        //completed Events
        List<object> completedEvents = new List<object>();
        for (int i = 0; i < this.completedEvents.Count; i++)
        {
            completedEvents.Add(this.completedEvents[i].SaveData());
        }

        //timed event
        EventBase emergentTimerSaveData = new EventBase();

        return new SaveEntityData
        {
            //objective Strands
            currentObjectiveEventStrands = currentObjectiveEventStrands,
            currentObjectiveEventStrandTriggers = currentObjectiveEventStrandTriggers,
            //other strands
            currentEvents = currentEvents,
            queuedEvent = queuedEvent,
            coolDownQueue = coolDownQueue,
            completedEvents = completedEvents,
            currentTimedEvent = (EventBase.SavableEntityData)emergentTimerSaveData.SaveData(),
            ocurredEventIds = ocurredEventIds,
            maxNumberOfEventsAtOnce = maxNumberOfPinnedUIEvents,
            eventCoolDownTime = emergentEventCoolDownTime,
            eventCoolDownTimeThresold = emergentEventCoolDownTimeThreshold,
            _hasFirstMessageBeenReceived = hasFirstMessageBeenReceived,
            hasMainObjectiveEventStrandBeenActivated = hasMainObjectiveEventStrandBeenActivated,
        };
    }

    /// <summary>
    /// Rebuilds state in dependency order: strands, then triggers, then events. Loaded events are
    /// appended to what the lists already hold. Active and completed events are read last to first,
    /// so they end up in reverse of saved order, while queued events keep theirs. Only active
    /// events get ActivateEvent called again.
    /// </summary>
    public void LoadData(object loadData)
    {
        SaveEntityData SaveData = (SaveEntityData)loadData;

        //load objective strands first so that they subscribe to thresholds before events are called, avoiding events being recalled
        for (int i = 0; i < SaveData.currentObjectiveEventStrands.Count; i++)
        {
            // Each saved strand is matched to its template by eventStrandUniqueID, so that id must
            // exist in allEventStrands; FirstOrDefault yields null for an unknown one.
            ObjectiveEventStrand objectiveEventStrand = eventTriggerManager.eventStrandsSCManager.allEventStrands.FirstOrDefault(x => x.eventStrandUniqueID == SaveData.currentObjectiveEventStrands[i].eventStrandUniqueID);
            objectiveEventStrand.LoadData(SaveData.currentObjectiveEventStrands[i]);
            eventTriggerManager.AddStrand(objectiveEventStrand, true);
        }
        for (int i = 0; i < SaveData.currentObjectiveEventStrandTriggers.Count; i++)
        {
            // Triggers are matched by index, so the trigger list must be in the same order as when
            // saved; surplus saved entries are only logged. Triggers loaded as complete stay
            // unsubscribed.
            if (i < eventTriggerManager.objectiveEventStrandTriggers.Count)
            {
                eventTriggerManager.objectiveEventStrandTriggers[i].LoadData(SaveData.currentObjectiveEventStrandTriggers[i]);
                if (!eventTriggerManager.objectiveEventStrandTriggers[i].isComplete)
                {
                    eventTriggerManager.objectiveEventStrandTriggers[i].SubscribeTrigger();
                }
            }
            else
            {
                Debug.Log("Game loaded in with more SaveData.currentObjectiveEventStrandTriggers than there are eventTriggerManager.objectiveEventStrandTriggers");
            }
        }
        //trigger events
        for (int i = SaveData.currentEvents.Count - 1; i >= 0; i--)
        {
            OnLoadCheckEvent(SaveData.currentEvents[i], currentActiveEvents, true);
        }
        for (int i = SaveData.completedEvents.Count - 1; i >= 0; i--)
        {
            OnLoadCheckEvent(SaveData.completedEvents[i], completedEvents, false);
        }
        for (int i = 0; i < SaveData.queuedEvent.Count; i++)
        {
            OnLoadCheckEvent(SaveData.queuedEvent[i], currentQueuedEvents, false);
        }
        ocurredEventIds = SaveData.ocurredEventIds;
        maxNumberOfPinnedUIEvents = SaveData.maxNumberOfEventsAtOnce;
        emergentEventCoolDownTime = SaveData.eventCoolDownTime;
        emergentEventCoolDownTimeThreshold = SaveData.eventCoolDownTimeThresold;
        hasFirstMessageBeenReceived = SaveData._hasFirstMessageBeenReceived;
        // Restores the first-message state in the messaging UI only when the flag was saved as
        // true.
        if (hasFirstMessageBeenReceived)
        {
            SceneReferenceController.SR.menuController.menuControllerMessagingSystem.FirstMessageReceived(false);
        }
        // A null stored value loads as true.
        hasMainObjectiveEventStrandBeenActivated = SaveData.hasMainObjectiveEventStrandBeenActivated ?? true;
    }

    /// <summary>
    /// Dispatches on the saved data's type: emergent data rebuilds an EmergentEvent, plain event
    /// data an EventBase, and any other object is ignored. The objective setup runs before
    /// ActivateEvent, so reactivated objectives start with their tasks already re-copied.
    /// </summary>
    public void OnLoadCheckEvent(object o, List<EventBase> listToBeAddedTo, bool activateEvent)
    {
        if (o is EmergentEvent.EmergentEventSavableEntityData)
        {
            EmergentEvent currentEvent = GetLoadedEmergentEvent(o);

            AddEventToList<EventBase>(currentEvent, listToBeAddedTo);
            OnLoadCheckObjectiveEventBase(currentEvent);
            if (activateEvent)
            {
                currentEvent.ActivateEvent();
            }
        }
        else if (o is EventBase.SavableEntityData)
        {
            EventBase currentEvent = GetLoadedEventBase(o);

            AddEventToList<EventBase>(currentEvent, listToBeAddedTo);
            OnLoadCheckObjectiveEventBase(currentEvent);
            if (activateEvent)
            {
                currentEvent.ActivateEvent();
            }
        }
    }

    public void AddEventToList<T>(T item, List<T> relevantList)
    {
        relevantList.Add(item);
    }

    /// <summary>
    /// Builds a live instance from save data: finds the template in eventSCManager.allEvents by
    /// eventID, makes a copy with CreateCopyScriptableObject and loads the saved state into the
    /// copy instead of the template.
    /// </summary>
    public EmergentEvent GetLoadedEmergentEvent(object o)
    {
        EmergentEvent.EmergentEventSavableEntityData currentSaveableObject = (EmergentEvent.EmergentEventSavableEntityData)o;

        //locate matching scriptable object copy
        EmergentEvent baseSC = (EmergentEvent)eventTriggerManager.eventSCManager.allEvents.FirstOrDefault(x => x.eventID == currentSaveableObject.eventBaseSavableEntityData.eventID);

        if (baseSC == null)
        {
            Debug.LogError("Couldn't find event id:" + currentSaveableObject.eventBaseSavableEntityData.eventID + " within EventSCManager");
        }

        //"copy it" to use it as a live data object
        EmergentEvent currentEvent = (EmergentEvent)eventTriggerManager.CreateCopyScriptableObject(baseSC);

        //load the live data object 
        currentEvent.LoadData(o);

        return currentEvent;
    }
    /// <summary>
    /// Same lookup, copy and load as GetLoadedEmergentEvent, for data saved as
    /// EventBase.SavableEntityData.
    /// </summary>
    public EventBase GetLoadedEventBase(object o)
    {
        EventBase.SavableEntityData currentSaveableObject = (EventBase.SavableEntityData)o;

        //locate matching scriptable object copy
        EventBase baseSC = eventTriggerManager.eventSCManager.allEvents.FirstOrDefault(x => x.eventID == currentSaveableObject.eventID);

        if (baseSC == null)
        {
            Debug.LogError("Couldn't find event id:" + currentSaveableObject.eventID + " within EventSCManager");
        }

        //"copy it" to use it as a live data object
        EventBase currentEvent = (EventBase)eventTriggerManager.CreateCopyScriptableObject(baseSC);

        //load the live data object 
        currentEvent.LoadData(o);

        return currentEvent;
    }
    /// <summary>
    /// Restores for loaded objectives what PinEvent and AddEventToQueue set up at runtime: the HUD
    /// pin, the message's eventUID link, and per-instance task copies with parentObjective pointing
    /// back. Pinning runs before the tasks are re-copied, so AddPinnedEvent's HUD refresh sees the
    /// task list as it was loaded.
    /// </summary>
    public void OnLoadCheckObjectiveEventBase(EventBase eventBase)
    {
        if (eventBase is ObjectiveEventBase)
        {
            ObjectiveEventBase currentEvent = (ObjectiveEventBase)eventBase;

            if (eventBase.pinnedToHUD)
            {
                AddPinnedEvent(eventBase);
            }

            eventBase.eventActivateMessage.eventUID = eventBase.uniqueID;

            for (int i = 0; i < currentEvent.allObjectiveTasks.Count; i++)
            {
                currentEvent.allObjectiveTasks[i] = (EventTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(currentEvent.allObjectiveTasks[i]);
                currentEvent.allObjectiveTasks[i].parentObjective = currentEvent;
            }
        }
    }

    #endregion
}
