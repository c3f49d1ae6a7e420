/*
 * Runs the in-game messaging and mission-log panel. Incoming messages are copied, stamped with the
 * in-game time and day, and handed to the message manager. Each new message is announced through
 * an alert panel and a highlighted icon. PopulateInbox picks an objective strand, either the
 * pinned one or the first active one, and writes its name and step count.
 * GetAllMessagesInEventStrand then fills the message and task lists from the event manager's
 * completed and active events. DisplayMessage shows one message and resolves its parent event by
 * unique ID for the description, objective and next-objective text. Option buttons send a choice
 * to the event manager according to the event type.
 */
using Assets.SimpleLocalization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuControllerMessagingSystem : MonoBehaviour, IInitialise
{
    //-------------------------------------------------------------------------
    // Icon
    [SerializeField] private Image messagingSystemIcon;
    /// <summary>
    /// Applied to messagingSystemIcon whenever a message is received. CloseMessageAlert swaps
    /// defaultUIMaterial back in.
    /// </summary>
    [SerializeField] private Material highlightMaterial;
    [SerializeField] private Material defaultUIMaterial;

    // Mission Description
    [Header("Mission Description")]
    [SerializeField] public TMPro.TextMeshProUGUI objectiveStrandDescriptionTMP;
    [SerializeField] private Image messagingSystemCurrentEventImage;
    [SerializeField] public TMPro.TextMeshProUGUI objectTaskCountTMP;
    [SerializeField] public TMPro.TextMeshProUGUI nextObjectiveTMP;

    // Related Objectives list/inventory fields
    [Header("Related Objectives Text")]
    [SerializeField] private TMPro.TextMeshProUGUI objectiveCompleteCountTMP;
    [SerializeField] private TMPro.TextMeshProUGUI objectiveStrandNameTMP;
    [SerializeField] private TMPro.TextMeshProUGUI objectiveNameTMP;

    // External References
    [Header("External References")]
    [SerializeField] private MenuController menuController;
    [SerializeField] private MessagesInventory messagesInventory;
    [SerializeField] private StrandsInventory strandInventory;
    [SerializeField] public ObjectiveTasksInventory objectiveTasksInventory;
    /// <summary>
    /// The strand whose messages and tasks are listed. It is set by PopulateInbox and
    /// DisplaySelectedEventStrand. GetAllMessagesInEventStrand reads it without a null check, so it
    /// must be assigned before that method runs.
    /// </summary>
    public ObjectiveEventStrand currentlySelectedObjectiveEventStrand;
    public ObjectiveEventBase currentlySelectedObjectiveEventBase;
    /// <summary>
    /// Assigned in RecieveMessage only when the received message comes with an objective event.
    /// </summary>
    public ObjectiveEventBase objectiveEventBase;

    // Main Components
    [Header("Main Components")]
    public GameObject messagingSystemCanvasGameObject;
    [SerializeField] private TMPro.TextMeshProUGUI mainMessageText;
    [SerializeField] private Text recievedTimeText;
    [SerializeField] private Text senderNameText;
    [SerializeField] private Text messageSubject;

    // Inbox Alert
    [Header("Message Alert")]
    [SerializeField] private GameObject messageAlertPanel;
    [SerializeField] private Text messageAlertText;
    [SerializeField] Image messageTimeFillImage;

    int unreadMessageCount;

    //--------------------------------------------------------------------------
    // Option Button Index
    [Header("Option Buttons")]
    public int hoveredOptionButtonIndex = 0;

    [Header("Camera Feed")]
    [SerializeField] GameObject cameraRenderPanel;
    [SerializeField] GameObject cameraFeedRenderTextureObject;
    [SerializeField] GameObject cameraFeedSignalLostObject;

    ControllableUnit currentControllableUnit;
    [HideInInspector]
    public MessageObject currentMessage;
    [HideInInspector]
    public EventBase selectedEvent;
    [HideInInspector]
    public ObjectTag selectedObjectTag;

    /// <summary>
    /// Set together with objectiveEventBase in RecieveMessage, for messages tied to an objective
    /// event.
    /// </summary>
    private MessageObject mostRecentObjectiveMessage;
    private MessageObject mostRecentEmergentEventMessage;

    /// <summary>
    /// FirstMessageReceived does not shrink these rects. RebuildLayouts forces each one to rebuild.
    /// </summary>
    [Header("Layout Rebuild")]
    [SerializeField] RectTransform[] rebuildRects;

    /// <summary>
    /// FirstMessageReceived splits this array by index. Elements 0 to 2 get one active state and
    /// the rest get the opposite, so the order in the inspector matters.
    /// </summary>
    [Header("No Messages Section")]
    [SerializeField] GameObject[] noObjectGameObjects;

    /// <summary>
    /// PopulateInbox(true) reads pinnedObjectiveEventBase. Its parent strand becomes both the
    /// pinned strand and the selected strand.
    /// </summary>
    [Header("Clicked Pinned Objective")]
    public ObjectiveEventStrand pinnedObjectiveEventStrand;
    public ObjectiveEventBase pinnedObjectiveEventBase;

    public void Initialise (bool isLoaded)
    {
        // Opens on the first active strand, ignoring any pinned objective. It then passes true,
        // which shows elements 0 to 2 of noObjectGameObjects and hides the rest.
        PopulateInbox(false); 
        FirstMessageReceived(true);
    }

    //---------------------------------------------------------------------------

    public void FirstMessageReceived(bool activeStatus = false)
    {
        // With five objects and activeStatus false, indices 0, 1 and 2 are deactivated and indices
        // 3 and 4 are activated. RecieveMessage calls it this way.
        for (int i = 0; i < noObjectGameObjects.Length; i++)
        {
            if (i >= 3) // 0 - 2 remain active for no messages, i3 onwards are de/reactivated.
            {
                noObjectGameObjects[i].SetActive(!activeStatus);
            }
            else
            {
                noObjectGameObjects[i].SetActive(activeStatus);
            }
        }
    }

    //---------------------------------------------------------------------------
    // Activating/Deactivating and rebuilding
    public void ToggleMessagingCanvas()
    {
        // Goes through menuController's reference to the messaging system rather than this
        // component's own field. It then rebuilds the inbox with the first active strand selected.
        menuController.menuControllerMessagingSystem.messagingSystemCanvasGameObject.SetActive(true);
        PopulateInbox();
    }

    /// <summary>
    /// Differs from ToggleMessagingCanvas only by passing true. If pinnedObjectiveEventBase is set,
    /// its strand is selected instead of the first active one.
    /// </summary>
    public void ToggleMessageCanvasFromPinnedObjective()
    {
        menuController.menuControllerMessagingSystem.messagingSystemCanvasGameObject.SetActive(true);
        PopulateInbox(true);
    }

    /// <summary>
    /// Does not deactivate the canvas. It only hides the alert, restores the icon material and
    /// forces the layouts to rebuild.
    /// </summary>
    public void CloseMessagingCanvas()
    {
        CloseMessageAlert();
        RebuildLayouts();
    }

    //---------------------------------------------------------------------------

    // Recieve messages, create duplicate copy of Message Object, send to message manager and create alert
    public void RecieveMessage(MessageObject recievedMessage, ObjectiveEventBase _objectiveEventBase = null)
    {
        // Every change made below (injection values, unread flag, timestamp) is written to this
        // copy, not to the passed-in recievedMessage.
        MessageObject _recievedMessage = (MessageObject)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(recievedMessage);

        // Each injection array is assigned from the source only when the source has one. A null
        // array on the source leaves whatever the copy already holds.
        if (recievedMessage.messageSenderTextValuesForInjection != null)
        {
            _recievedMessage.messageSenderTextValuesForInjection = recievedMessage.messageSenderTextValuesForInjection;
        }
        if (recievedMessage.messageHeaderTextValuesForInjection != null)
        {
            _recievedMessage.messageHeaderTextValuesForInjection = recievedMessage.messageHeaderTextValuesForInjection;
        }

        if (recievedMessage.messageBodyTextValuesForInjection != null)
        {
            _recievedMessage.messageBodyTextValuesForInjection = recievedMessage.messageBodyTextValuesForInjection;
        }

        // The alert header uses injected values only when the copy has a header array. Otherwise
        // the key is localized on its own.
        if (_recievedMessage.messageHeaderTextValuesForInjection == null)
        {
            messageAlertText.text = LocalizationManager.Localize(_recievedMessage.messageHeaderTextKey);
        }
        else
        {
            messageAlertText.text = LocalizationManager.Localize(_recievedMessage.messageHeaderTextKey, _recievedMessage.messageHeaderTextValuesForInjection);
        }

        messageAlertPanel.SetActive(true);

        _recievedMessage.messageUnread = true;

        messagingSystemIcon.material = highlightMaterial;

        // If currentTimeString is "08:30" and CurrentNumberedDay is 3, the stamp is "08:30", a
        // space, the localized day text, a space, then "3".
        _recievedMessage.messageReceivedTimeStamp = SceneReferenceController.SR.dayCycleController.currentTimeString + " " + LocalizationManager.Localize("_TimestampOnDayText") + " " + SceneReferenceController.SR.dayCycleController.CurrentNumberedDay;

        SceneReferenceController.SR.messageManager.AddMessage(_recievedMessage);

        SceneReferenceController.SR.eventManager.hasFirstMessageBeenReceived = true;

        // Only messages sent with an objective event update the objective fields. Other messages
        // leave the previous values in place.
        if (_objectiveEventBase != null)
        {
            objectiveEventBase = _objectiveEventBase;
            mostRecentObjectiveMessage = _recievedMessage;
        }        

        // Called with the default false, which hides elements 0 to 2 of noObjectGameObjects and
        // shows the rest. The inbox is then rebuilt on the first active strand.
        FirstMessageReceived();
        PopulateInbox();
    }

    //----------------------------------------------------------------------------
    // From toggle etc - populate all displays
    public void PopulateInbox(bool isToggledFromPinnedObjective = false)
    {
        // The strand list is cleared on every call. If there is no active strand and no pinned
        // case applies, it stays empty, while the message and task lists keep their previous
        // contents.
        strandInventory.inventoryBase.ClearInventory();

        // Both the flag and a non-null pinned event are needed for the pinned path. Otherwise
        // control falls through to the first active strand.
        if(isToggledFromPinnedObjective && pinnedObjectiveEventBase != null)
        {
            pinnedObjectiveEventStrand = pinnedObjectiveEventBase.parentObjectiveEventStrand;
            currentlySelectedObjectiveEventStrand = pinnedObjectiveEventStrand;
            SetEventTextElements(currentlySelectedObjectiveEventStrand);
            GetAllMessagesInEventStrand();
            strandInventory.CreateInventory(SceneReferenceController.SR.eventTriggerManager.currentActiveObjectiveEventStrands);
        }
        else
        { 
            if (SceneReferenceController.SR.eventTriggerManager.currentActiveObjectiveEventStrands.Count > 0)
            {
                currentlySelectedObjectiveEventStrand = SceneReferenceController.SR.eventTriggerManager.currentActiveObjectiveEventStrands[0];
                SetEventTextElements(currentlySelectedObjectiveEventStrand);
                GetAllMessagesInEventStrand();
                strandInventory.CreateInventory(SceneReferenceController.SR.eventTriggerManager.currentActiveObjectiveEventStrands);
            }
        }
    }

    //----------------------------------------------------------------------------


    // Use Objective Text to search for most up to date version of Event - Get LATEST MESSAGES from current and completed

    void GetAllMessagesInEventStrand()
    {
        // Clears the message list up front. If no strand event is found below, the list is left
        // empty.
        messagesInventory.inventoryBase.ClearInventory();

        List<EventBase> newlist = new();

        EventBase firstEventInObjective = null;

        // Walks the strand in order and stops looking once a match is found. For each event it
        // checks completed events before active ones. For a strand A, B, C where A has not started
        // and B is completed, the result is the completed copy of B.
        for (int n = 0; n < currentlySelectedObjectiveEventStrand.objectiveEvents.Count; n++)
        {
            if (firstEventInObjective == null)
            {
                firstEventInObjective = SceneReferenceController.SR.eventManager.completedEvents.Where(x => x.eventID == currentlySelectedObjectiveEventStrand.objectiveEvents[n].eventID).FirstOrDefault();               
            }

            if(firstEventInObjective == null)
            {
                firstEventInObjective = SceneReferenceController.SR.eventManager.currentActiveEvents.Where(x => x.eventID == currentlySelectedObjectiveEventStrand.objectiveEvents[n].eventID).FirstOrDefault();               
            }
        }

        // Adds exactly one entry per strand event. The completed version is preferred; otherwise
        // the strand's own definition is used. Active versions are never placed in this list.
        for (int i = 0; i < currentlySelectedObjectiveEventStrand.objectiveEvents.Count; i++)
        {
            var evCompleted = SceneReferenceController.SR.eventManager.completedEvents.Where(x => x.eventID == currentlySelectedObjectiveEventStrand.objectiveEvents[i].eventID).FirstOrDefault();
            if (evCompleted == null)
            {
                evCompleted = currentlySelectedObjectiveEventStrand.objectiveEvents[i];
            }
            newlist.Add(evCompleted);
        }

        //Set strand description and name
        if (firstEventInObjective != null)
        {
            objectiveStrandDescriptionTMP.text = LocalizationManager.Localize(firstEventInObjective.parentObjectiveEventStrand.eventStrandDescriptionKey);
            objectiveNameTMP.text = LocalizationManager.Localize(firstEventInObjective.eventActivateMessage.messageHeaderTextKey);

            // get all objective tasks in this event
            GetAllObjectiveTasksInEvent(firstEventInObjective);

            messagesInventory.CreateInventory(newlist);
        }
    }



    /// <summary>
    /// The event must be an ObjectiveEventBase, or the cast throws. An empty task list leaves the
    /// task inventory cleared.
    /// </summary>
    public void GetAllObjectiveTasksInEvent(EventBase _selectedEvent)
    {
        objectiveTasksInventory.inventoryBase.ClearInventory();

        List<EventTaskBase> newTaskList = ((ObjectiveEventBase)_selectedEvent).allObjectiveTasks;

        if (newTaskList.Count > 0) objectiveTasksInventory.CreateInventory(newTaskList);

    }

    /// <summary>
    /// Returns e itself when no ID matches. Active events are scanned after completed ones, so an
    /// active match overrides a completed match. Within each list, the last matching entry wins.
    /// </summary>
    public EventBase GetMostRecentVersionOfEvent(EventBase e)
    {
        EventBase _e = e;

        for (int i = 0; i < SceneReferenceController.SR.eventManager.completedEvents.Count; i++)
        {
            if (_e.eventID == SceneReferenceController.SR.eventManager.completedEvents[i].eventID)
            {
                _e = SceneReferenceController.SR.eventManager.completedEvents[i];
            }
        }

        for (int i = 0; i < SceneReferenceController.SR.eventManager.currentActiveEvents.Count; i++)
        {
            if (_e.eventID == SceneReferenceController.SR.eventManager.currentActiveEvents[i].eventID)
            {
                _e = SceneReferenceController.SR.eventManager.currentActiveEvents[i];
            }
        }

        return _e;
    }

    //---------------------------------------------------------------------------

    // PIN MESSAGE

    public void PinMessage()
    {
        // Relies on currentMessage, which DisplayMessage sets. It is null until a message has been
        // displayed.
        currentMessage.PinMessage();
    }

    //---------------------------------------------------------------------------

    // Display selected messages, and their parent event - first check if event is current, then if completed or null passed.

    public void DisplayMessage(MessageObject messageToShow, EventBase eventBase = null)
    {
        currentMessage = messageToShow;
        // Opens the alert panel as well. CloseMessageAlert is the method that hides it again.
        messageAlertPanel.SetActive(true);
        // Finds the message's parent event by unique ID: first among active events, then completed
        // ones, then queued ones, then the passed fallback.
        EventBase _parentEvent = SceneReferenceController.SR.eventManager.currentActiveEvents.FirstOrDefault(x => x.uniqueID == messageToShow.eventUID);

        if(_parentEvent == null)
        {
            _parentEvent = SceneReferenceController.SR.eventManager.completedEvents.FirstOrDefault(x => x.uniqueID == messageToShow.eventUID) ?? SceneReferenceController.SR.eventManager.currentQueuedEvents.FirstOrDefault(x => x.uniqueID == messageToShow.eventUID);
            if(_parentEvent == null)
            {
                if(eventBase != null)
                {
                    _parentEvent = eventBase;
                }
            }
        }

        // The event image and strand description change only when the parent event has a sprite.
        // An empty description key logs a warning and keeps the previous text.
        if(_parentEvent != null)
        {
            if(_parentEvent.eventSprite != null)
            {
                messagingSystemCurrentEventImage.sprite= _parentEvent.eventSprite; 

                if(_parentEvent.parentObjectiveEventStrand.eventStrandDescriptionKey != "")
                {
                    objectiveStrandDescriptionTMP.text = LocalizationManager.Localize(_parentEvent.parentObjectiveEventStrand.eventStrandDescriptionKey);
                }
                else
                {
                    Debug.LogWarning("Missing String in Parent Objective Strand: " + _parentEvent.parentObjectiveEventStrand);
                }
            }
        }
        else
        {
            Debug.LogError("Cannot find event from message eventUID: " + messageToShow.eventUID);
        }

        //Injectable text for messages
        mainMessageText.text = LocalizationHelper.TryToLocalize(messageToShow.messageBodyTextKey, messageToShow.messageBodyTextValuesForInjection);

        // Without a parent event, the objective name and next-objective text keep their previous
        // values.
        if (_parentEvent != null)
        {
            objectiveNameTMP.text = LocalizationManager.Localize(_parentEvent.eventActivateMessage.messageHeaderTextKey);

            SetNextObjectiveText(_parentEvent);
        }

        // Marked as read only after everything above has run.
        messageToShow.messageUnread = false;
    }

    //---------------------------------------------------------------------------

    private void SetNextObjectiveText(EventBase e)
    {
        ObjectiveEventStrand evStrand = e.parentObjectiveEventStrand;

        int index = 0;

        for (int i = 0; i < evStrand.objectiveEvents.Count; i++)
        {
            if (e.eventID == evStrand.objectiveEvents[i].eventID)
            {
                index = i;
            }
        }

        if ((index + 1) >= evStrand.objectiveEvents.Count)
        {
            nextObjectiveTMP.text = LocalizationManager.Localize("_NoFurtherObjectivesMIssionLog");
        }
        else
        {
            nextObjectiveTMP.text = LocalizationManager.Localize(evStrand.objectiveEvents[index+1].eventActivateMessage.messageHeaderTextKey);
        }

    }

    //---------------------------------------------------------------------------

    // Display selected message strand list

    private void SetEventTextElements(ObjectiveEventStrand eventStrandToShow)
    {
        objectiveStrandNameTMP.text = LocalizationManager.Localize(eventStrandToShow.eventStrandNameKey);
        // A strand at step 2 of 5 events shows "2/5".
        objectiveCompleteCountTMP.text = string.Format("{0}/{1}", eventStrandToShow.currentStepInObjectiveStrand, eventStrandToShow.objectiveEvents.Count);
    }

    //---------------------------------------------------------------------------

    //Display selected event strand and create inventory of objectives

    public void DisplaySelectedEventStrand(ObjectiveEventStrand eventStrandToShow)
    {
        currentlySelectedObjectiveEventStrand = eventStrandToShow;
        SetEventTextElements(eventStrandToShow);        
        GetAllMessagesInEventStrand();
    }

    //---------------------------------------------------------------------------

    public void ShowNoMessages()
    {
        // Fills the panel with localized placeholder texts and blanks the timestamp.
        mainMessageText.text = LocalizationManager.Localize("_NoMessageSenderText");
        senderNameText.text = LocalizationManager.Localize("_NoMessageSenderHeaderText");
        messageSubject.text = LocalizationManager.Localize("_NoMessageBodyText");
        recievedTimeText.text = "";
    }

    //---------------------------------------------------------------------------

    // Option Input
    public void SelectOption(int i)
    {
        // Does nothing when no event is selected.
        if (selectedEvent != null)
        {
            SelectedOption(selectedEvent.uniqueID, i);
        }
    }

    public void SelectOption(string eventUID, int i)
    {
        SelectedOption(eventUID, i);
    }

    /// <summary>
    /// Looks only among currently active events. If the ID is not found, the error is logged and no
    /// event-manager call is made, but the focus reset and alert rebuild below still run.
    /// </summary>
    public void SelectedOption(string eventUID, int selectedIndex)
    {
        EventBase thisEvent = SceneReferenceController.SR.eventManager.currentActiveEvents.Where(x => x.uniqueID == eventUID).FirstOrDefault();

        if (thisEvent == null)
        {
            Debug.LogError("Couldn't find event in CurrentEvents List: eventUID: " + eventUID);
        }

        // Emergent events complete straight away. A POI event first activates its decision and
        // completes on a later choice, once decisionMade is true. Other event types get no
        // event-manager call.
        if (thisEvent is EmergentEvent)
        {
            SceneReferenceController.SR.eventManager.CompleteEmergentEvent(eventUID, selectedIndex);
        }
        else if (thisEvent is POIEvent)
        {
            if ((thisEvent as POIEvent).decisionMade == true)
            {
                SceneReferenceController.SR.eventManager.CompletePOIEvent(eventUID, selectedIndex);
            }
            else if ((thisEvent as POIEvent).decisionMade == false)
            {
                SceneReferenceController.SR.eventManager.ActivatePOIEventDecision(eventUID, selectedIndex);
            }
        }

        // Moves UI focus back to the console's messaging button before the alert layout is
        // rebuilt.
        SceneReferenceController.SR.persistantController.persistentEventSystem.SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.messagingSystemStartingButton);
        SceneReferenceController.SR.menuController.menuControllerAlerts.RebuildUI();
    }

    //---------------------------------------------------------------------------

    public void CloseMessageAlert()
    {
        // Undoes the alert panel and icon highlight set by RecieveMessage.
        messageAlertPanel.SetActive(false);
        messagingSystemIcon.material = defaultUIMaterial;
    }

    //---------------------------------------------------------------------------

    // Manned Cameras - controlled by Camera Feed Controller Script

    public void ToggleCameraFeed(bool gameObjectActive, bool feedLost)
    {
        // The signal-lost object and the render-texture object are always set opposite to each
        // other, even when the panel itself is being hidden.
        cameraRenderPanel.SetActive(gameObjectActive);

        if (feedLost)
        {
            cameraFeedSignalLostObject.SetActive(true);
            cameraFeedRenderTextureObject.SetActive(false);
        }
        else
        {
            cameraFeedSignalLostObject.SetActive(false);
            cameraFeedRenderTextureObject.SetActive(true);
        }
    }

    //---------------------------------------------------------------------------

    //Update time fill image
    public void UpdateTimedFillImage()
    {
        // Loop counter n indexes both the queued events' count and eventObjectTags. Tag n is
        // filled from the first queued event whose uniqueID its associatedEventUID contains. The
        // fill is 1 minus eventTime divided by eventTimeRemainingUntilAutoOpen.
        for (int n = 0; n < SceneReferenceController.SR.eventManager.currentQueuedEvents.Count; n++)
        {
            //Ensure Eventmanager has spform data for the current event
            if(SceneReferenceController.SR.eventManager.eventObjectTags.Count > n)
            {
                EventBase currentEventBase = SceneReferenceController.SR.eventManager.currentQueuedEvents.Where(x => SceneReferenceController.SR.eventManager.eventObjectTags[n].associatedEventUID.Contains(x.uniqueID)).FirstOrDefault();
                if (currentEventBase != null)
                {
                    if(SceneReferenceController.SR.eventManager.eventObjectTags.Count == 0) { Debug.LogWarning("Trying to update tag which doesn't exist");}
                    else 
                    {
                        SceneReferenceController.SR.eventManager.eventObjectTags[n].timerImage.fillAmount = 1 - (currentEventBase.eventTime / currentEventBase.eventTimeRemainingUntilAutoOpen);
                    }
                }
                else
                {
                    Debug.LogWarning("Trying to update tag with a null event");
                }
            }
        }
    }

    /// <summary>
    /// Empties the message panel's fill and fills the matching tag's timer image completely.
    /// </summary>
    public void ResetTimedFillImage(EventBase eventBase)
    {
        if (eventBase == null)
        {
            Debug.LogWarning("Trying to update a tag with a null event");
        }
        else if (SceneReferenceController.SR.eventManager.eventObjectTags.Count == 0) 
        {
            Debug.LogWarning("Trying to update a tag that doesn't exist");
        }
        else
        {
            messageTimeFillImage.fillAmount = 0;

            // FirstOrDefault returns null when no tag matches, so setting timerImage throws and
            // control moves to the catch block.
            try
            {

                SceneReferenceController.SR.eventManager.eventObjectTags.Where(x => x.associatedEventUID.Contains(eventBase.uniqueID)).FirstOrDefault().timerImage.fillAmount = 1;
            }

            catch
            {
                Debug.LogWarning("No ID");

                // Iterates backwards so that RemoveAt does not shift entries that have not yet
                // been checked. Only tags whose associatedEventUID is null are dropped.
                for (int i = SceneReferenceController.SR.eventManager.eventObjectTags.Count - 1; i >= 0; i--)
                {
                    if (SceneReferenceController.SR.eventManager.eventObjectTags[i].associatedEventUID == null)
                    {
                        SceneReferenceController.SR.eventManager.eventObjectTags.RemoveAt(i);
                    }
                }
            }
        }
    }

    //---------------------------------------------------------------------------

    // Hovered Button Index (For Controller purposes)
    public void SetHoveredButtonVariable(int i)
    {
        hoveredOptionButtonIndex = i;
    }

    //---------------------------------------------------------------------------

    // Force Layout Rebuild
    public void RebuildLayouts()
    {
        // Rebuilds each rect immediately in array order, so their sizes are correct within the
        // same frame.
        for (int i = 0; i < rebuildRects.Length; i++)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rebuildRects[i]);
        }
    }

    //---------------------------------------------------------------------------
}
