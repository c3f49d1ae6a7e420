/*
 * Drives the crew relations gauge and the modal event prompt. SetCrewRelationsUI moves the slider
 * and plays a warning or default animation, depending on the relations manager's low threshold.
 * ActivatePromptTextCanvas sets time to zero, switches input to the UI map and fills the prompt
 * from a message and its event. OnClickDecision passes the choice to the messaging system, then
 * either shows the event's outcome message in the same canvas or closes it through
 * DeactivatePromptTextCanvas, which restores HUD, input, time and audio and clears the selected
 * event. The hover methods read that shared selectedEvent to preview a decision's effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using System.Linq;
using TMPro;
using UnityEngine.UI;
using System;

public class MenuControllerCrewRelations : MonoBehaviour, IInitialise
{
    public MenuController menuController;
    public UIPromptStyle UIPromptStyle;
    public Slider crewRelationsSlider;
    [SerializeField]
    private TextMeshProUGUI crewRelationsPercentage;
    public Text crewRelationHeaderText;

    public Animator warningAnimator;

    [Header("Hash Keys")]
    public static int playWarningAnimHashKey;
    public static int playDefaultAnimHashKey;

    [Header("Promp Text Canvas")]
    public GameObject promptTextCanvas;
    //Holds the small image of the event
    public Image promptTextCanvasEventImage;
    public Text promptHeaderText;
    public Text promptDescriptionText;
    public TextMeshProUGUI promptDescriptionTMP;

    public Text crewNameText;
    public Text crewTypeText;
    public Text crewJobRoleText;

    public List<Sprite> emergentEventTagImages;

    /// <summary>
    /// uIPromptSelections and eventSelectionPrompts are walked with the same index, so
    /// eventSelectionPrompts needs at least as many entries.
    /// </summary>
    public List<UIPromptSelection> uIPromptSelections = new List<UIPromptSelection>();
    /// <summary>
    /// Indexed by decision number when styles are reset, so it needs one entry per decision of the
    /// event being shown.
    /// </summary>
    public List<InventoryItem> UIPromptInventoryItems = new List<InventoryItem>(0);
    public List<GameObject> eventSelectionPrompts = new List<GameObject>(0);

    public Animator promptTextBackgroundAnimator;

    public GameObject decisionHoverPanel;
    /// <summary>
    /// Parallel to decisionEffectGameobjects and decisionEffectImages: entry i of each belongs to
    /// effect i of the hovered decision.
    /// </summary>
    public List<Text> decisionEffectStrings;
    public Text availabilityTextForDecisions;
    public List<GameObject> decisionEffectGameobjects;
    public List<Image> decisionEffectImages;
    public Color decisionEffectNeturalColor;
    public Color decisionEffectPositiveColor;
    public Color decisionEffectNegativeColor;

    public Text decisionHeaderText;

    //This is the background for the hover panel. It determines the size based on whats inside it.
    public RectTransform hoverPanelHudBackground;
    //This is the main window that holds the resource panel and decision panel.
    public RectTransform rewardsPanelHudUpdate;
    // This is where the actual decision information is stored, the refresh function resizes the window to fit the content
    public RectTransform selectionDecisionUpdate;

    public VerticalLayoutGroup refreshLayoutGroup;

    [Header("Key Word ref")]
    public SpecialWordsManager specialWordsManager;
    public void Initialise(bool isLoaded)
    {
        playWarningAnimHashKey = Animator.StringToHash("PlayWarning");
        playDefaultAnimHashKey = Animator.StringToHash("PlayDefault");
    }

    public void SetCrewRelationsUI(float crewRelationsDisplayValue, float crewRelationsValue)
    {
        crewRelationsSlider.value = crewRelationsDisplayValue;
        // The percent text is read back from the slider after assignment, so it shows the value
        // clamped to the slider's range rather than the raw argument.
        crewRelationsPercentage.text = crewRelationsSlider.value.ToString()+ "%";

        // The threshold is checked against the actual relations value, not the displayed one, so
        // the warning follows the real state even while the two differ.
        if(crewRelationsValue <= SceneReferenceController.SR.crewRelationsManager.lowThresold)
        {
            warningAnimator.SetTrigger(playWarningAnimHashKey);
        }
        else
        {
            warningAnimator.SetTrigger(playDefaultAnimHashKey);
        }
        UpdateLocalisedText();
    }

    public void UpdateLocalisedText()
    {
        crewRelationHeaderText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_CrewRelationsText");
    }

    public void ActivatePromptTextCanvasSharedFunctionality()
    {
        // Time is set to zero only when the canvas opens from closed. A prompt reopened over
        // itself, as when an outcome message follows a decision, skips this call.
        if(promptTextCanvas.activeSelf == false)
        {
            SceneReferenceController.SR.timeController.SetTime(0);
        }
        promptTextCanvas.SetActive(true);
        SceneReferenceController.SR.persistantController.menuControllerGameStart.SetScanlines(8);
        // DeactivatePromptTextCanvas switches back to the PlayerControls map when the prompt
        // closes.
        SceneReferenceController.SR.inputController.SetCurrentActionMap(SceneReferenceController.SR.inputController.inputManager.UIEvents);
        ExtensionMethods.SetBoolParam(promptTextBackgroundAnimator, "Active", true);
    }

    public void ActivatePromptTextCanvas(MessageObject message, System.Object _currentEvent = null)
    {
        // Any exception raised while filling the prompt is caught below and only logged. The
        // canvas has already been opened by then, and the exception does not reach the caller.
        try
        {
            ActivatePromptTextCanvasSharedFunctionality();

            // An argument that is not an EventBase becomes null here and falls through to the
            // lookup by the message's event id.
            EventBase currentEvent = _currentEvent as EventBase;

            //Refresh the prompt UI
            promptHeaderText.text = Assets.SimpleLocalization.LocalizationManager.Localize(message.messageHeaderTextKey, message.messageHeaderTextValuesForInjection);
            // The body may be text already localized (the last-ditch event writes its demands there).
            promptDescriptionText.text = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(message.messageBodyTextKey, message.messageBodyTextValuesForInjection);
            // The body goes to both a Text field and a TMP field; only the TMP copy then receives
            // the special word styling.
            promptDescriptionTMP.text = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(message.messageBodyTextKey, message.messageBodyTextValuesForInjection);

            promptDescriptionTMP.text = specialWordsManager.SetCustomStyle(promptDescriptionTMP.text);
  
            //Over ride for getting event base (for use of direct injection)
            if(currentEvent == null)
            {
                // Finds the active event whose uniqueID matches the message. A message with no
                // live event leaves currentEvent null, so the sprite, decision count and style
                // reset steps below are skipped.
                currentEvent = SceneReferenceController.SR.eventManager.currentActiveEvents.FirstOrDefault(x => x.uniqueID == message.eventUID);
            }

            if (currentEvent != null && currentEvent.eventSprite != null)
            {
                promptTextCanvasEventImage.sprite = currentEvent.eventSprite;
            }

            if (currentEvent != null && currentEvent.decisions.Count > uIPromptSelections.Count)
            {
                // This only logs; the button loop below still uses the message's choice count, and
                // an index past the buttons ends up in the catch.
                Debug.LogError(currentEvent.eventBaseName + " has " + currentEvent.decisions.Count.ToString() + " decisions. " + uIPromptSelections.Count.ToString() + " UI buttons available.");
            }

            //Deactivate all of the selection prompts
            for (int i = 0; i < uIPromptSelections.Count; i++)
            {
                // Every button is hidden, marked available and given the default colour before any
                // is shown, so nothing carries over from the previous prompt.
                uIPromptSelections[i].gameObject.SetActive(false);
                eventSelectionPrompts[i].gameObject.SetActive(false);

                uIPromptSelections[i].IsSelectionAvailable = true;

                uIPromptSelections[i].selectionButton.image.color = SceneReferenceController.SR.persistantController.uIStyle.GetColour(UIColours.DAFFEA);
            }

            if (message.choiceTextList.Count > 0)
            {
                //Activate only as many as needed
                for (int i = 0; i < message.choiceTextList.Count; i++)
                {
                    uIPromptSelections[i].gameObject.SetActive(true);
                    uIPromptSelections[i].selectionText.text = Assets.SimpleLocalization.LocalizationManager.Localize(message.choiceTextList[i]);
                    uIPromptSelections[i].highlightSelectionText.text = Assets.SimpleLocalization.LocalizationManager.Localize(message.choiceTextList[i]);
                    eventSelectionPrompts[i].gameObject.SetActive(true);

                    if (currentEvent != null && currentEvent.decisions.Any())
                    {
                        for (int j = 0; j < currentEvent.decisions.Count; j++)
                        {
                            // Resets one inventory item per decision of the event. Because it sits
                            // inside the choice loop, the same items are reset once for each
                            // choice.
                            UIPromptStyle.SetToDefaultStyle(UIPromptInventoryItems[j]);
                        }
                    }
                }
                // Option availability is applied through the messaging system's selectedEvent,
                // after all needed buttons are active and default styled.
                SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent.SetAvailableOptions();
            }
            else
            {
                //Activate only as many as needed
                uIPromptSelections[0].gameObject.SetActive(true);
                // A message with no choices shows a single acknowledge button in slot 0.
                uIPromptSelections[0].selectionText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_AcknowledgeMessageText");
                uIPromptSelections[0].highlightSelectionText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_AcknowledgeMessageText");
                eventSelectionPrompts[0].gameObject.SetActive(true);
            }

            SceneReferenceController.SR.gameAudioController.DropMusicAudio();
            // The main HUD is hidden while the stat HUD stays visible, and the pause button is
            // disabled until DeactivatePromptTextCanvas re-enables it.
            menuController.HUDCanvas.SetActive(false);
            menuController.HUDStatCanvas.SetActive(true);
            menuController.pauseGameButton.interactable = false;
        }
        catch
        {
            // The catch looks the event up again from the message id, so it can name the event
            // even if the failure came before currentEvent was set. The counts logged afterwards
            // help match the message's choices against the available buttons.
            EventBase eventObj = SceneReferenceController.SR.eventManager.currentActiveEvents.FirstOrDefault(x => x.uniqueID == message.eventUID);

            if (eventObj != null)
            {
                Debug.LogError("Failure activating prompt text canvas for objective: " + eventObj.eventBaseName);
            }
            else
            {
                Debug.LogError("Failure activating prompt text, no associated event found: " + message.eventID.ToString());
            }

            Debug.LogError("uIPromptSelections count: " + uIPromptSelections.Count.ToString());
            Debug.LogError("eventSelectionPrompts count: " + eventSelectionPrompts.Count.ToString());
            Debug.LogError(" message.choiceTextList count: " + message.choiceTextList.Count.ToString());
        }
    }

    public void DeactivatePromptTextCanvas()
    {
        // Undoes the opening steps: both HUDs shown, pause re-enabled, scanlines back to 0, player
        // action map restored and time set to the timeController's previousTimeSpeed.
        menuController.HUDCanvas.SetActive(true);
        menuController.HUDStatCanvas.SetActive(true);
        menuController.pauseGameButton.interactable = true;
        SceneReferenceController.SR.persistantController.menuControllerGameStart.SetScanlines(0);
        promptTextCanvas.SetActive(false);
        SceneReferenceController.SR.inputController.SetCurrentActionMap(SceneReferenceController.SR.inputController.inputManager.PlayerControls);
        SceneReferenceController.SR.timeController.SetTime(SceneReferenceController.SR.timeController.previousTimeSpeed);

        // A selected status tag is removed from the object that carries it, always keyed by the
        // event's uniqueID. That object is the building of an emergent event, the point of
        // interest of a POI event, or otherwise the central hub module.
        if (SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedObjectTag != null)
        {
            if(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent is EmergentEvent)
            {
                EmergentEvent associatedEvent = (EmergentEvent)SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent;
                if (associatedEvent.associatedBuilding != null)
                {
                    associatedEvent.associatedBuilding.RemoveObjectStatusTag(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent.uniqueID);
                }
                else
                {
                    Debug.LogError("associatedBuilding of this event is null. Event:" + associatedEvent.eventBaseName);
                }
            }
            else if (SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent is POIEvent)
            {
                POIEvent associatedEvent = (POIEvent)SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent;

                if (associatedEvent.pointOfInterest != null)
                {
                    associatedEvent.pointOfInterest.RemoveObjectStatusTag(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent.uniqueID);
                }
                else
                {
                    Debug.LogError("pointOfInterest of this event is null. Event:" + associatedEvent.eventBaseName);
                }
            }
            else
            {
                SceneReferenceController.SR.buildingManager.centralHubModule.RemoveObjectStatusTag(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent.uniqueID);
            }

            SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedObjectTag = null;
        }

        decisionHoverPanel.SetActive(false);
        // selectedEvent is cleared only after the tag removal, which still needs its uniqueID.
        // Afterwards OnHoverEnterDecision returns early, and OnClickDecision only forwards the
        // option and closes the canvas.
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent = null;

        SceneReferenceController.SR.gameAudioController.RestoreMusicAudio();
    }

    public void OnClickDecision(int value)
    {
        EventBase currentEvent = SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent;

        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.SelectOption(value);

        // With no selected event, the option has already gone to the messaging system, so only the
        // canvas is closed.
        if (currentEvent == null)
        {
            DeactivatePromptTextCanvas();
            return;
        }

        if (currentEvent.hasOutcomeMessage == true && currentEvent.outcomeMessageDisplayed == false)
        {
            try
            {
                // The flag is set before the outcome is shown. The click on the outcome prompt
                // then takes the else branch and closes the canvas, and hovering a decision hides
                // the effect panel.
                currentEvent.outcomeMessageDisplayed = true;

                // value indexes outcomeMessages directly; an index outside the list throws here
                // and the catch closes the canvas instead. Exceptions inside
                // ActivatePromptTextCanvas are handled there and do not reach this catch.
                ActivatePromptTextCanvas(currentEvent.outcomeMessages[value], currentEvent);
            }
            catch
            {
                Debug.LogError("Chosen decision did not have an outcome message");
                DeactivatePromptTextCanvas();
            }
        }
        else
        {
            DeactivatePromptTextCanvas();
        }

        // Forces rebuild layout each time a decision is made, Otherwise decision hover panel doesn't refresh in time before the next joystick movement
        LayoutRebuilder.ForceRebuildLayoutImmediate(SceneReferenceController.SR.menuController.menuControllerMissionRewards.notificationContentParentRect);
    }

    public void OnHoverEnterDecision(int value)
    {
        // Only emergent events carry decisionEffects. For any other event, or when nothing is
        // selected, the hover does nothing.
        if(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent is EmergentEvent == false)
        {
            return;
        }

        EmergentEvent currentEvent = (EmergentEvent)SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent;

        // With no effects the panel is left in whatever state it was already in.
        if (currentEvent.decisionEffects.Count <= 0)
        {
            return;
        }

        if (currentEvent.hasOutcomeMessage && currentEvent.outcomeMessageDisplayed)
        {
            decisionHoverPanel.gameObject.SetActive(false);
            return;
        }

        // The header takes the choice text from the event's activation message, not from the
        // message currently on screen.
        decisionHeaderText.text = Assets.SimpleLocalization.LocalizationManager.Localize(currentEvent.eventActivateMessage.choiceTextList[value]);

        //Disable all strings, then enable those that will be used.
        for(int i = 0; i < decisionEffectStrings.Count; i++)
        {
            decisionEffectStrings[i].gameObject.SetActive(false);

            // The game objects are hidden only when the two lists match in length; otherwise only
            // the strings are hidden.
            if(decisionEffectStrings.Count == decisionEffectGameobjects.Count)
            {
                decisionEffectGameobjects[i].gameObject.SetActive(false);
            }
        }

        for(int i = 0; i < currentEvent.decisionEffects[value].decisionEffects.Count; i++)
        {
            decisionEffectStrings[i].gameObject.SetActive(true);
            decisionEffectGameobjects[i].gameObject.SetActive(true);

            // The key is built from the resource name, so resource R gives
            // "_DecisionRAmountEffect", with the effect's injected value passed for substitution.
            // Every effect is drawn in the neutral colour.
            decisionEffectStrings[i].text = Assets.SimpleLocalization.LocalizationManager.Localize("_Decision" + currentEvent.decisionEffects[value].decisionEffects[i].resourceAffected.ToString() + "AmountEffect", currentEvent.decisionEffects[value].decisionEffects[i].decisionEffectsInjectedValue);
            decisionEffectStrings[i].color = decisionEffectNeturalColor;
            decisionEffectImages[i].color = decisionEffectNeturalColor;
        }

        // Values 0 to 2 run the same logic. With no outcomes the generic selectable text is shown;
        // otherwise each outcome's availability text is written in turn until one with failed
        // requirements stops the loop. Example: outcomes [passes A, fails B, fails C] show B's
        // text, and [passes A, passes B] also show B's. Any other value gets the generic text.
        switch (value)
        {
            case(0):

                if (currentEvent.decisions[value].outcomes.Count <= 0)
                {
                    availabilityTextForDecisions.text = Assets.SimpleLocalization.LocalizationManager.Localize("_IsSelectableOutcomes");
                }
                else
                {
                    for (int i = 0; i < currentEvent.decisions[value].outcomes.Count; i++)
                    {
                        if (currentEvent.decisions[value].outcomes[i].hasFailedRequirements)
                        {
                            availabilityTextForDecisions.text = currentEvent.decisions[value].outcomes[i].optionAvailabilityText;
                            break;
                        }
                        else
                        {
                            availabilityTextForDecisions.text = currentEvent.decisions[value].outcomes[i].optionAvailabilityText;
                        }
                    }
                }
                break;

            case (1):

                if (currentEvent.decisions[value].outcomes.Count <= 0)
                {
                    availabilityTextForDecisions.text = Assets.SimpleLocalization.LocalizationManager.Localize("_IsSelectableOutcomes");
                }
                else
                {
                    for (int i = 0; i < currentEvent.decisions[value].outcomes.Count; i++)
                    {
                        if (currentEvent.decisions[value].outcomes[i].hasFailedRequirements)
                        {
                            availabilityTextForDecisions.text = currentEvent.decisions[value].outcomes[i].optionAvailabilityText;
                            break;
                        }
                        else
                        {
                            availabilityTextForDecisions.text = currentEvent.decisions[value].outcomes[i].optionAvailabilityText;
                        }
                    }
                }

                break;
            case (2):

                if (currentEvent.decisions[value].outcomes.Count <= 0)
                {
                    availabilityTextForDecisions.text = Assets.SimpleLocalization.LocalizationManager.Localize("_IsSelectableOutcomes");
                }
                else
                {
                    for (int i = 0; i < currentEvent.decisions[value].outcomes.Count; i++)
                    {
                        if (currentEvent.decisions[value].outcomes[i].hasFailedRequirements)
                        {
                            availabilityTextForDecisions.text = currentEvent.decisions[value].outcomes[i].optionAvailabilityText;
                            break;
                        }
                        else
                        {
                            availabilityTextForDecisions.text = currentEvent.decisions[value].outcomes[i].optionAvailabilityText;
                        }
                    }
                }

                break;
            default:
                availabilityTextForDecisions.text = Assets.SimpleLocalization.LocalizationManager.Localize("_IsSelectableOutcomes");
                break;
        }

        decisionHoverPanel.gameObject.SetActive(true);
        // Layouts are rebuilt from the innermost content out to the background, so each parent
        // sizes itself from children that are already updated.
        LayoutRebuilder.ForceRebuildLayoutImmediate(selectionDecisionUpdate);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rewardsPanelHudUpdate);
        LayoutRebuilder.ForceRebuildLayoutImmediate(hoverPanelHudBackground);
    }

    public void OnHoverExitDecision()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(hoverPanelHudBackground);
        decisionHoverPanel.gameObject.SetActive(false);
    }

    //Deactivates the prompt after a second
    public IEnumerator Delay()
    {
        // WaitForSecondsRealtime counts unscaled time, so the second still passes when the time
        // scale is zero.
        yield return new WaitForSecondsRealtime(1);
        DeactivatePromptTextCanvas();
    }
}
