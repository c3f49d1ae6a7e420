using Assets.SimpleLocalization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/*
This class can be found within the Win-Lose Canvas

The objective controller functions as the primary system for managing and displaying objectives within the game's user interface. 
It coordinates several key roles:

- Side Objectives and New Event Notifications: When a new event occurs in the game, be that a quest or an active event, 
the controller uses the SideObjective Panel to inform the player about these events.

- Objective Summaries and Tracking: The controller is responsible for displaying summaries of objectives and tracking 
progress towards objective goals. This includes showing timers that count down to event resolutions, allowing the player 
to monitor the status of various ongoing tasks.

- UI Updates and Notifications: As task completions are finalised in the backend, UIObjective.cs in synergy with UIObjectiveTasks.cs, 
this class will prompt updates in the User Interface, signalling the event of task completion.
*/
public class MenuControllerObjective : MonoBehaviour
{
    [Header("Localisation")]
    public bool isUpdatedLanguage = true;

    [Header("Parent")]
    public GameObject ObjectiveTextParentGameObject;

    [SerializeField] private RectTransform layoutGroup;

    [Header("UI Objective Items")]
    public UIObjective mainObjectiveUI; // set from Unity Editor
    public List<UIObjective> sideObjectivesUI;

    [Header("UI Texts")]
    // Objective UI
    public Text objectiveHeaderText;
    public Text objectiveDescriptionText;

    [Header("UI GameObjects")]
    // Win-Lose Canvas
    public GameObject objectiveCanvas;
    public GameObject winScreenBackgroundPanel;
    public GameObject loseScreenbackgroundPanel;
    public GameObject endGameButtons;
    public GameObject continueButton;

    // Win-Lose Colours - changed depending on outcome
    public Image[] fullColourImages; // full colour images - i.e. headers and the sidebar strip
    public Image[] mutedColourImages; // muted colours - i.e. outline of the window
    public Color[] winColours; // placeholder colours
    public Color[] loseColours;

    /// <summary>
    /// Only turns the canvas on; which outcome panel shows is left to ActivateWinScreen or
    /// ActivateLoseScreen.
    /// </summary>
    public void ToggleWinLoseCanvas()
    {
        objectiveCanvas.SetActive(true);
    }
    public void ActivateWinScreen()
    {
		// Both end screens open full-screen panel 6 before switching their own panels, so the win
		// and lose layouts share that one panel.
		SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.OpenFullScreenPanels((int)FullScreenMenuType.WinLose);
		////changes the header text
		loseScreenbackgroundPanel.SetActive(false);
        winScreenBackgroundPanel.SetActive(true);
        winScreenBackgroundPanel.SetActive(true);
        endGameButtons.SetActive(true);
        objectiveHeaderText.text = LocalizationManager.Localize("_ObjectiveWinTitleText");
        objectiveDescriptionText.text = LocalizationManager.Localize("_ObjectiveWinDescriptionText");
        // winColours needs at least two entries: index 0 tints the full-colour images and index 1
        // the muted ones.
        for (int i = 0; i < fullColourImages.Length; i++)
        {
            fullColourImages[i].color = winColours[0];
        }
        for (int i = 0; i < mutedColourImages.Length; i++)
        {
            mutedColourImages[i].color = winColours[1];
        }
    }
    public void ActivateLoseScreen()
    {
		SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.OpenFullScreenPanels((int)FullScreenMenuType.WinLose);
		////changes the header text
		winScreenBackgroundPanel.SetActive(false);
        loseScreenbackgroundPanel.SetActive(true);
        endGameButtons.SetActive(true);
        // The continue button is hidden only here; ActivateWinScreen never turns it back on, so it
        // stays as the last screen left it.
        continueButton.SetActive(false);
        objectiveHeaderText.text = LocalizationManager.Localize("_ObjectiveLoseTitleText");
        objectiveDescriptionText.text = LocalizationManager.Localize("_ObjectiveLoseDescriptionText");
        // loseColours follows the same layout as winColours: index 0 for full-colour images, index
        // 1 for muted ones.
        for (int i = 0; i < fullColourImages.Length; i++)
        {
            fullColourImages[i].color = loseColours[0];
        }
        for (int i = 0; i < mutedColourImages.Length; i++)
        {
            mutedColourImages[i].color = loseColours[1];
        }
    }
    /// <summary>
    /// Clears the end-screen flag and sets time speed to 1, so play resumes at normal speed
    /// whatever speed was set before.
    /// </summary>
    public void OnClickContinue()
    {
		//// Closes down the end screen. Sets End Screen Bool to False and resumes time at normal speed
		SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.CloseFullScreenPanels();
		objectiveCanvas.SetActive(false);
        SceneReferenceController.SR.objectiveController.isEndScreen = false;
        SceneReferenceController.SR.timeController.SetTime(1);
    }
    public void OnClickNewGame()
    {
        SceneReferenceController.SR.persistantController.NewGame();
    }
    public void OnClickReturnToMainMenu()
    {
        SceneReferenceController.SR.persistantController.ReturnToMainMenu();
    }
    public void OnClickLoadGame()
    {
        // The shared pause menu is opened first, so the save list and secondary menu 1 open on top
        // of it once the end screen is hidden.
        SceneReferenceController.SR.persistantController.menuControllerGameStart.ToggleSharedPauseMenu(true);
        ////player was on lose screen when pressed this button, collapsing it like this is the easiest way
        objectiveCanvas.SetActive(false);
        loseScreenbackgroundPanel.SetActive(false);
        SceneReferenceController.SR.persistantController.saveGameController.OnClickDisplayPreviousSaves(true);
        SceneReferenceController.SR.persistantController.menuControllerGameStart.OpenSecondaryMenu(1);

    }
    /////Opens the Objective UI section
    public void ActivateSideObjectiveText(ObjectiveEventBase objectiveEventBase)
    {
        ObjectiveTextParentGameObject.SetActive(true);
        // Takes the first inactive side objective slot; if every slot is active, no slot is
        // assigned and the event is not shown.
        for (int i = 0; i < sideObjectivesUI.Count; i++)
        {
            // checking if the objective text is false and then activates the text
            if (!sideObjectivesUI[i].gameObject.activeSelf)
            {
                // Reset runs before the IDs are written, so nothing from the slot's previous event
                // is left over.
                sideObjectivesUI[i].Reset();
                sideObjectivesUI[i].eventUID = objectiveEventBase.uniqueID;
                sideObjectivesUI[i].eventAssociatedID = objectiveEventBase.eventID;
                sideObjectivesUI[i].gameObject.SetActive(true);
                if (objectiveEventBase.hasTimeLimitToComplete)
                {
                    sideObjectivesUI[i].ActivateTimeRemainingText(); // Turn on object that can have countdown time
                }
                else
                {
                    sideObjectivesUI[i].DeactivateTimeRemainingText();
                }
                sideObjectivesUI[i].objectiveHeaderText.text = LocalizationManager.Localize(objectiveEventBase.trackedObjectiveInfo.objectiveHeader); // set text component of object
                // Assumes the slot has at least as many task entries as the event has tasks; more
                // tasks than entries throws.
                for (int obj = 0; obj < objectiveEventBase.allObjectiveTasks.Count; obj++)
                {
                    sideObjectivesUI[i].UIObjectiveTasks[obj].gameObject.SetActive(true);
                    sideObjectivesUI[i].UIObjectiveTasks[obj].stepText.text = LocalizationManager.Localize(objectiveEventBase.allObjectiveTasks[obj].shortDescriptionKey);
                }
                // set the obejctive assigned to this side objective ui object
                objectiveEventBase.associatedUIObjective = sideObjectivesUI[i];
                break;
            }
        }
        // The layout is rebuilt now so the new slot and its tasks have their size this frame,
        // before the tracked info is refreshed.
        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup);
        UpdateObjectiveTrackedInfo(objectiveEventBase);
    }
    public void UpdateObjectiveTrackedInfo(ObjectiveEventBase objectiveEventBase)
    {
        // Slots are matched by eventUID; an event with no slot, which includes events that found
        // no free slot, is ignored.
        UIObjective uiObjective = sideObjectivesUI.FirstOrDefault(x => x.eventUID == objectiveEventBase.uniqueID);
        if (uiObjective == null)
        {
            return;
        }
        for (int obj = 0; obj < objectiveEventBase.allObjectiveTasks.Count; obj++)
        {
            uiObjective.UIObjectiveTasks[obj].gameObject.SetActive(true); // turn on the UI element
            uiObjective.UIObjectiveTasks[obj].stepText.text = LocalizationManager.Localize(objectiveEventBase.allObjectiveTasks[obj].shortDescriptionKey); // update the text
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup);
        // Forces canvases to update so the rebuilt layout shows at once instead of on the next
        // canvas pass.
        Canvas.ForceUpdateCanvases();
    }
    public void UpdateTimeRemainingText(EventBase timedEvent)
    {
        // Hours left are the auto-open time minus the event time, e.g. 53 - 5 = 48 hours gives "02
        // days 00 hrs". The "dd" format covers whole days only up to 99 and drops the sign, so a
        // negative gap shows like a positive one.
        TimeSpan time = TimeSpan.FromHours(timedEvent.eventTimeRemainingUntilAutoOpen - timedEvent.eventTime);
        string timeText = time.ToString(@"dd") + " days " + time.ToString(@"hh") + " hrs";

        // find the tracked event UI object and set timeText. the time remaining text field should only be active for objectives with a set duration
        UIObjective objective = sideObjectivesUI.FirstOrDefault(x => x.eventUID == timedEvent.uniqueID);
        if (objective != null)
        {
            objective.SetTimeRemainingText(timeText);
        }
    }
    public void UpdateEventTaskUI(ObjectiveEventBase objectiveEventBase)
    {
        UIObjective uiObjective = sideObjectivesUI.FirstOrDefault(x => x.eventUID == objectiveEventBase.uniqueID);
        if (uiObjective == null)
        {
            return;
        }

        // Tasks match slot entries by index, so a completed task i marks entry i; tasks that are
        // not complete are left as they are.
        for (int obj = 0; obj < objectiveEventBase.allObjectiveTasks.Count; obj++)
        {
            if (objectiveEventBase.allObjectiveTasks[obj].IsTaskComplete)
            {
                uiObjective.UIObjectiveTasks[obj].CompleteTask();
            }
        }
    }
    // for all events
    public void DeactivateObjectiveText(string eventUID)
    {
        // Every slot holding this UID is completed and reset, not only the first one.
        for (int i = 0; i < sideObjectivesUI.Count; i++)
        {
            if (sideObjectivesUI[i].eventUID == eventUID)
            {
                sideObjectivesUI[i].CompleteObjective();
                sideObjectivesUI[i].Reset();
            }
        }
        // if its the main objective
        if (mainObjectiveUI.eventUID == eventUID)
        {
            mainObjectiveUI.Reset();
        }
        // remove pin
        SceneReferenceController.SR.eventManager.RemovePinnedEvent(eventUID);
    }
}
