using System.Linq;
using UnityEngine;
using System.Collections.Generic;

/// <summary> [ScriptableObject] Is the base scriptable object for all dive site events (eg. patrol events, boss events, special events).
/// </summary>
public class EventBase : ScriptableObject, ISaveable
{
    [Header("Event Base Properties")]
    /// <summary>
    /// The name of the event - can also be included in a UI Narrative.
    /// </summary>
    public string eventBaseName;

    /// <summary>
    /// The parent objective event strand for this event.
    /// </summary>
    [HideInInspector] public ObjectiveEventStrand parentObjectiveEventStrand;


    [Header("Event Base Properties")]
    /// <summary>
    /// Indicates during what game time state should this event be able to occur.
    /// </summary>
    public GameTimeState gameTimeState;

    /// <summary>
    /// Used to lookup event during save/load. Set via the EventSCManager scriptable object.
    /// </summary>
    [Tooltip("Set via the EventSCManager scriptable object.")]
    public int eventID;

    /// <summary>
    /// A list that contains a single or list of objective IDs counterparts.
    /// </summary>
    public List<int> linkedObjectivesIDs;

    /// <summary>
    /// If true, set the event isCompleted to true to ensure it is never processed by the game. Exclusively applies to non-repeatable events.
    /// </summary>
    [Tooltip("Should the event happen a single time.")]
    public bool isSingleTimeEvent;

    /// <summary>
    /// Should multiple occurrences of this event run simultaneously.
    /// </summary>
    [Tooltip("Should multiple occurrences of this event run simultaneously.")]
    public bool allowMultipleOccurrences;

    /// <summary>
    /// The priority of an event determines if the event should interupt any current narrative sequence.
    /// </summary>
    public Priority priority;

    /// <summary>
    /// Indicates if an event should be repeatable - the cooldown time determines how frequently.
    /// </summary>
    [Tooltip("The time before this event can reoccur.")]
    public float coolDownTimeInDays = 10;

    /// <summary>
    /// The current time remaining on the event, counting down.
    /// </summary>
    [Tooltip("The time remaining before the event auto opens")]
    public float eventTimeRemainingUntilAutoOpen = 350;

    /// <summary>
    /// The current time remaining on the event to complete tasks for objective, counting down.
    /// </summary>
    [Tooltip("The time remaining before the event auto completes")]
    public float eventTimeRemainingToCompleteTasks = 350;


    [HideInInspector] public float coolDownTimeThresold = 1200;

    /// <summary>
    /// Indicates if an event should come with a time limit - so the event will auto open after a given amount of time. 
    /// </summary>
    [Tooltip("Does this event have a timer until auto open?")]
    public bool hasTimeLimitToOpen;

    /// <summary>
    /// Indicates if an event should come with a time limit - so the event has limited time to complete. 
    /// </summary>
    [Tooltip("Does this event have limited time to complete objective tasks?")]
    public bool hasTimeLimitToComplete;

    /// <summary>
    /// Updated by the event trigger manager. Determines if event should be in the CurrentActiveEvents list.
    /// </summary>
    [Tooltip("Determines if event should be in the CurrentActiveEvents list")]
    public bool isEventActive;

    /// <summary>
    /// Updated by the event trigger manager. Determines if event tag has been activated.
    /// </summary>
    [Tooltip("Determines if event tag has been activated")]
    public bool isEventTagActived;

    /// <summary>
    /// The event sprite (umbrella icon) to use on the HUD Events window.
    /// </summary>
    public Sprite eventSprite;

    /// <summary>
    /// The message object to display when the event activates (eg. narrative).
    /// </summary>
    public MessageObject eventActivateMessage;

    [HeaderAttribute("Outcome Messages")]
    /// <summary>
    /// The message(s) to display after a given outcome of the event.
    /// </summary>
    public List<MessageObject> outcomeMessages = new List<MessageObject>();

    /// <summary>
    /// The UIObjective that can be associated / linked with this mission event.
    /// </summary>
    [HideInInspector] public UIObjective associatedUIObjective;

    /// <summary>
    /// Unique ID
    /// </summary>
    [HideInInspector] public string uniqueID;

    /// <summary>
    /// Has the event value been completed / activated
    /// </summary>
    [HideInInspector] public bool isCompleted;

    /// <summary>
    /// The current cooldown time.
    /// </summary>
    [HideInInspector] public float coolDownTime;

    /// <summary>
    /// Time remaining before the event auto opens, as defined by user.
    /// </summary>
    [HideInInspector] public float eventTime;

    /// <summary>
    /// Has the user made a decision on the event.
    /// </summary>
    [HideInInspector] public bool decisionMade;

    /// <summary>
    /// Has the user pinned the event to the HUD.
    /// </summary>
    public bool pinnedToHUD;

    /// <summary>
    /// Does this event have an outcome message
    /// </summary>
    public bool hasOutcomeMessage;

    /// <summary>
    /// Does the outcome message get activated
    /// </summary>
    [HideInInspector] public bool outcomeMessageDisplayed;

    /// <summary>
    /// The point of interest to target.
    /// </summary>
    [HideInInspector] public PointOfInterest pointOfInterest;

    /// <summary>
    /// The explore submarine module (target).
    /// </summary>
    [HideInInspector] public ExplorationSubmarineModule explorationSubmarineModule;

    /// <summary>
    /// The length of time spent exploring the point of interest.
    /// </summary>
    protected int currentExploreTime;

    /// <summary>
    /// Has the player completed the event successfully.
    /// </summary>
    [HideInInspector] public bool isSuccessful;

    /// <summary>
    /// Holds the narrative decisions associated with this event.
    /// </summary>
    [HeaderAttribute("Decisions")]
    public List<Decision> decisions;

    /// <summary>
    /// Is used for initialising values.
    /// </summary>
    public void Awake()
    {
        // Resets the flag each time the object awakes, so an outcome message can be shown again.
        // LoadData later restores the saved value.
        outcomeMessageDisplayed = false;
    }

    /// <summary>
    /// [Virtual Method] Is used to activate the given event. If an objective event, this will initiate each of the tasks within the objective.
    /// </summary>
    public virtual void ActivateEvent() { }

    /// <summary>
    /// [Virtual Method] Check event specific conditions are met before activating. Can be overridden or added to for Narratives and Objective Events.
    /// </summary>
    public virtual bool EventSpecificConditionsMet() { return true; }

    /// <summary>
    /// [Virtual Method] Is used to activate an event outcome (eg. Patrol Event - complete = success).
    /// </summary>
    public virtual void ActivateOutcome()
    {
        EventComplete();
    }

    /// <summary>
    /// [Virtual Method] Is used to activate an event outcome (eg. Patrol Event - complete = success).
    /// </summary>
    public virtual void ActivateOutcome(bool isSucessfulEvent)
    {
        EventComplete();
    }

    /// <summary>
    /// Is used to activate an event outcome based on a user selection that has been made (eg. How to approach the vessel).
    /// </summary>
    public void ActivateOutcome(int selectedDecision)
    {
        // selectedDecision is not range-checked. It must be a valid index into decisions, or the
        // indexer throws.
        if (decisions.Any())
        {
            for (int j = 0; j < decisions[selectedDecision].outcomes.Count; j++)
            {
                // The first outcome flagged hasPlayerIgnored ends the whole method. Outcomes after
                // it are not triggered, even if outcomes before it already were.
                if (decisions[selectedDecision].outcomes[j].hasPlayerIgnored)
                {
                    SceneReferenceController.SR.menuController.menuControllerMissionRewards.MissionRewardAlert(true);
                    return;
                }
                else
                {
                    // A new roll is made for every outcome in the loop. Outcomes of the same
                    // decision can therefore succeed or fail independently, and each roll may set
                    // hasFailedByChance.
                    if (CheckSuccessful(decisions[selectedDecision]))
                    {
                        // Requires eventActivateMessage to be set whenever an outcome succeeds.
                        decisions[selectedDecision].outcomes[j].TriggerOutcome(eventActivateMessage.messageHeaderTextKey);
                        // The reward alert fires only while handling the last outcome, and only if
                        // that outcome's own roll succeeded. If the last roll fails, no alert is
                        // raised even when earlier outcomes triggered.
                        if (decisions[selectedDecision].outcomes.Count > 0 && j == decisions[selectedDecision].outcomes.Count - 1)
                        {
                            SceneReferenceController.SR.menuController.menuControllerMissionRewards.MissionRewardAlert(this, 6, false, decisions[selectedDecision].outcomes);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Determines if the player has successfully completed the given task (based on the chance of success).
    /// </summary>
    public bool CheckSuccessful(Decision selectedDecision)
    {
        // Random.Range with int arguments excludes the upper bound, so the roll is 0 to 99
        // inclusive and a chance of N succeeds N times in 100.
        if (Random.Range(0, 100) < selectedDecision.chanceOfSuccess) //return true if rand value < chance of sucess
        {
            return true;
        }

        // The failure flag is set on the Decision passed in and is never reset here, so one failed
        // roll stays recorded on that decision.
        selectedDecision.hasFailedByChance = true;
        return false;
    }

    /// <summary>
    /// [Virtual Method] Is used to skipping the active event.
    /// </summary>
    public virtual void SkipEvent()
    {
        EventComplete();
    }

    /// <summary>
    /// Is used to mark an event as 'Complete' and perform various 'post event' actions.
    /// </summary>
    public void EventComplete()
    {
        // isCompleted is set first, so the event manager calls below already see this event as
        // complete.
        isCompleted = true;

        if (parentObjectiveEventStrand)
        {
            parentObjectiveEventStrand.currentEventStepComplete = true;
        }

        // Clear objective notification in HUD
        SceneReferenceController.SR.menuController.menuControllerObjective.DeactivateObjectiveText(uniqueID);

        // Continue on with any queued events on the event manager
        SceneReferenceController.SR.eventManager.EventComplete(this);

        // FirstOrDefault returns null when nothing matches, and null counts as false here. The
        // objective text is hidden only for narrative objective events, and only once no queued
        // events remain.
        if (SceneReferenceController.SR.eventTriggerManager.narrativeObjectiveEvents.FirstOrDefault(x => x.eventID == this.eventID))
        {
            if (SceneReferenceController.SR.eventManager.currentQueuedEvents.Count <= 0)
            {
                SceneReferenceController.SR.menuController.menuControllerObjective.ObjectiveTextParentGameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// The field set must stay in step with both SaveData and LoadData. Some fields, such as
    /// eventTime and coolDownTimeThresold, are only round-tripped here.
    /// </summary>
    [System.Serializable]
    public struct SavableEntityData
    {
        public string eventBaseName;
        public int eventID;
        public string uniqueID;
        public List<int> linkedObjectivesIDs;
        public float eventTimeRemaining;
        public float coolDownTime;
        public string associatedUIObjectiveUID;
        public int associatedParentEventStrandID;
        public bool isCompleted;
        public bool isSingleTimeEvent;
        public bool allowMultipleOccurrences;
        public Priority priority;
        public float coolDownTimeInDays;
        public float coolDownTimeThresold;
        public bool isTimedEvent;
        public float eventTime;
        public float eventTimeRemainingThresold;
        public bool isEventActive;
        public bool isEventTagActived;
        public bool decisionMade;
        public bool pinnedToHUD;
        public string pointOfInterestUID;
        public string explorationSubmarineUID;
        public int currentExploreTime;
        public bool isSuccessful;
        public List<EventTaskBase.SaveEntityData> taskSaveDataList; //only need event task since the event menu window handles the main logic behind narratives
        public bool outcomeMessageDisplayed;
        public bool isTimedToComplete;
        public float eventTimeRemainingToCompleteTasks;
    }

    /// <summary>
    /// Is used to set the state of the available options on the narrative event. Narratives can have a 
    /// number of different requirements that dictate if an option is available. 
    /// </summary>
    public void SetAvailableOptions()
    {
        for (int i = 0; i < decisions.Count; i++)
        {
            bool areRequirementsMet = true;
            for (int j = 0; j < decisions[i].outcomes.Count; j++)
            {
                if (decisions[i].outcomes[j].IsRequirementsMet() == false)
                {
                    areRequirementsMet = false;
                }
            }

            if (areRequirementsMet == true)
            {
                // Selections are matched to decisions by index, so uIPromptSelections needs at
                // least as many entries as decisions. A decision is available only when every one
                // of its outcomes meets its requirements, and a decision with no outcomes is
                // always available.
                SceneReferenceController.SR.menuController.menuControllerCrewRelations.uIPromptSelections[i].IsSelectionAvailable = true;
                SceneReferenceController.SR.menuController.menuControllerCrewRelations.uIPromptSelections[i].selectionButton.image.color = SceneReferenceController.SR.persistantController.uIStyle.GetColour(UIColours.DAFFEA);
            }
            else
            {
                SceneReferenceController.SR.menuController.menuControllerCrewRelations.uIPromptSelections[i].IsSelectionAvailable = false;
                SceneReferenceController.SR.menuController.menuControllerCrewRelations.uIPromptSelections[i].selectionButton.image.color = SceneReferenceController.SR.persistantController.uIStyle.GetColour(UIColours.Red);
            }
        }
    }

    /// <summary>
    /// Is used to load saved data from a save file.
    /// </summary>
    public virtual void LoadData(object loadData)
    {
        SavableEntityData SaveData = (SavableEntityData)loadData;

        eventBaseName = SaveData.eventBaseName;
        eventID = SaveData.eventID;
        uniqueID = SaveData.uniqueID;
        linkedObjectivesIDs = SaveData.linkedObjectivesIDs;
        eventTimeRemainingUntilAutoOpen = SaveData.eventTimeRemaining;
        isEventActive = SaveData.isEventActive;
        isEventTagActived = SaveData.isEventTagActived;
        coolDownTime = SaveData.coolDownTime;

        // Point of interest
        if (SaveData.pointOfInterestUID != null && SaveData.pointOfInterestUID != "-1")
        {
            pointOfInterest = SceneReferenceController.SR.prefabManager.GetUniquePointOfInterest(SaveData.pointOfInterestUID);
        }

        // Exploration submarine
        if (SaveData.explorationSubmarineUID != null && SaveData.explorationSubmarineUID != "-1")
        {
            explorationSubmarineModule = SceneReferenceController.SR.prefabManager.GetControllableUnit(SaveData.explorationSubmarineUID).explorationSubmarineModule;
        }


        // If it is an objective event, instantiate / view the attached tasks
        if (this is ObjectiveEventBase)
        {
            ObjectiveEventBase obej = (ObjectiveEventBase)this;

            // Find and assign the objective event strand that belong to this objective event
            obej.parentObjectiveEventStrand = SceneReferenceController.SR.eventManager.eventTriggerManager.currentActiveObjectiveEventStrands.FirstOrDefault(x => x.eventStrandUniqueID == SaveData.associatedParentEventStrandID);

            // Task save data is matched to tasks by list index, so allObjectiveTasks must keep the
            // same count and order it had when saved. If the asset now holds more tasks than were
            // saved, taskSaveDataList[i] throws.
            for (int i = 0; i < obej.allObjectiveTasks.Count; i++)
            {
                //Create a new copy of task to avoid memory leaking into the assets
                obej.allObjectiveTasks[i] = (EventTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(obej.allObjectiveTasks[i]);

                //Associate objective with task
                obej.allObjectiveTasks[i].parentObjective = obej;

                //Load task saved data into the copy
                obej.allObjectiveTasks[i].LoadData(SaveData.taskSaveDataList[i]);
            }
        }

        isCompleted = SaveData.isCompleted;
        isSingleTimeEvent = SaveData.isSingleTimeEvent;
        allowMultipleOccurrences = SaveData.allowMultipleOccurrences;
        priority = SaveData.priority;
        coolDownTimeInDays = SaveData.coolDownTimeInDays;
        coolDownTimeThresold = SaveData.coolDownTimeThresold;
        hasTimeLimitToOpen = SaveData.isTimedEvent;
        eventTime = SaveData.eventTime;
        // Overwrites the value assigned from eventTimeRemaining a few lines above. SaveData writes
        // eventTimeRemainingUntilAutoOpen into both fields, so the two always hold the same number
        // when this data came from SaveData.
        eventTimeRemainingUntilAutoOpen = SaveData.eventTimeRemainingThresold;
        decisionMade = SaveData.decisionMade;
        pinnedToHUD = SaveData.pinnedToHUD;
        currentExploreTime = SaveData.currentExploreTime;
        isSuccessful = SaveData.isSuccessful;
        outcomeMessageDisplayed = SaveData.outcomeMessageDisplayed;
        // Restored after the timer fields above, so the saved isTimedToComplete value is the one
        // in force once LoadData returns.
        hasTimeLimitToComplete = SaveData.isTimedToComplete;
        eventTimeRemainingToCompleteTasks = SaveData.eventTimeRemainingToCompleteTasks;
    }

    /// <summary>
    /// Is used to save data to the open save file.
    /// </summary>
    public virtual object SaveData()
    {

        #region UID Entity Saving Data
        // "-1" marks a missing reference, and LoadData skips the lookup when it reads this value.
        string uid = "-1";
        string pointofinterestUID = "-1";
        string explorationSubmarineUID = "-1";


        if (associatedUIObjective != null)
        {
            // associatedUIObjectiveUID is written here, but LoadData never reads it back.
            uid = associatedUIObjective.eventUID;
        }

        // Point of interest
        if (pointOfInterest != null)
        {
            pointofinterestUID = pointOfInterest.savableEntity.uniqueId;
        }

        // Exploration submarine
        if (explorationSubmarineModule != null)
        {
            explorationSubmarineUID = explorationSubmarineModule.controllableUnit.savableEntity.uniqueId;
        }
        #endregion UID Saving Data

        #region Objective Event Logic
        // -1 marks "no parent strand" on load. Events that are not objective events always save -1
        // and an empty task list.
        int associatedParentEventStrandID = -1; //-1 is considered a null.
        List<EventTaskBase.SaveEntityData> eventTaskSaveDataList = new List<EventTaskBase.SaveEntityData>();
        if (this is ObjectiveEventBase)
        {
            ObjectiveEventBase eventBase = (ObjectiveEventBase)this;

            // With no parent strand the save goes ahead anyway, with -1 as the strand ID.
            if (eventBase.parentObjectiveEventStrand == null)
            {
                Debug.LogError("Parent Event Strand is Null. Event: " + eventBase.eventBaseName);
            }
            else 
            {
                associatedParentEventStrandID = eventBase.parentObjectiveEventStrand.eventStrandUniqueID;
            }

            for (int i = 0; i < eventBase.allObjectiveTasks.Count; i++)
            {
                eventTaskSaveDataList.Add((EventTaskBase.SaveEntityData)eventBase.allObjectiveTasks[i].SaveData());
            }
        }
        #endregion Objective Event Logic

        return new SavableEntityData
        {
            eventBaseName = eventBaseName,
            eventID = eventID,
            uniqueID = uniqueID,
            linkedObjectivesIDs = linkedObjectivesIDs,
            eventTimeRemaining = eventTimeRemainingUntilAutoOpen,
            isEventActive = isEventActive,
            isEventTagActived = isEventTagActived,
            coolDownTime = coolDownTime,
            associatedUIObjectiveUID = uid,
            isCompleted = isCompleted,
            isSingleTimeEvent = isSingleTimeEvent,
            allowMultipleOccurrences = allowMultipleOccurrences,
            priority = priority,
            coolDownTimeInDays = coolDownTimeInDays,
            coolDownTimeThresold = coolDownTimeThresold,
            isTimedEvent = hasTimeLimitToOpen,
            eventTime = eventTime,
            eventTimeRemainingThresold = eventTimeRemainingUntilAutoOpen,
            decisionMade = decisionMade,
            pinnedToHUD = pinnedToHUD,
            pointOfInterestUID = pointofinterestUID,
            explorationSubmarineUID = explorationSubmarineUID,
            currentExploreTime = currentExploreTime,
            isSuccessful = isSuccessful,
            taskSaveDataList = eventTaskSaveDataList,
            outcomeMessageDisplayed = outcomeMessageDisplayed,
            associatedParentEventStrandID = associatedParentEventStrandID,
            eventTimeRemainingToCompleteTasks = eventTimeRemainingToCompleteTasks,
            isTimedToComplete = hasTimeLimitToComplete,
        };
    }
}
