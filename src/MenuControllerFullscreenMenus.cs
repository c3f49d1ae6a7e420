/*
 * Switches the game between its normal HUD view and one of seven fullscreen panels chosen by a
 * category index, and back again. OpenFullScreenPanels first closes whatever panel is open through
 * CloseFullScreenPanels and opens the chosen panel through the matching sub-controller on
 * menuController. It then hides the HUD, lenses and clickable-object panels and moves input to the
 * UI action map. CloseFullScreenPanels reverses this: it restores the HUD and the player action
 * map and, for panels that paused, the previous time speed. fullScreenPanelOpen and
 * currentSelectedCategory carry state between calls, and the hover handlers use
 * currentSelectedCategory and the same localisationKeys list to set the header text.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization;

public class MenuControllerFullscreenMenus : MonoBehaviour
{
    /// <summary>
    /// Source of the per-feature sub-controllers (cloning, tech tree, messaging, exploration,
    /// lenses and others) and of the HUD canvases that are toggled here.
    /// </summary>
    [SerializeField]
    MenuController menuController;
    /// <summary>
    /// Set true only at the end of a successful open and false by every close, so a refused cloning
    /// open leaves it unchanged.
    /// </summary>
    public bool fullScreenPanelOpen;
    /// <summary>
    /// Written through the ref parameter of CheckCloningFunctionality on each open; holds the
    /// latest CanAccessCloningLab result.
    /// </summary>
    public bool isCloningFunctional;

    /// <summary>
    /// Shown while the cloning lab cannot be accessed and hidden otherwise.
    /// </summary>
    public GameObject cloningButtonOff;

    /// <summary>
    /// Hidden by every close and shown again on open, except for the tutorial log (4) and
    /// objectives (6).
    /// </summary>
    public GameObject topBarObject;



    public Text headerText;

    //Localisation keys of headers
    public List<string> localisationKeys;

    //Full screen index of current selected category
    public int currentSelectedCategory;

    /// <summary>
    /// Indexed by category like localisationKeys, so both lists need an entry for each index passed
    /// in; categories 4 and 6 never light an entry.
    /// </summary>
    [SerializeField]
    List<GameObject> fullscreenButtonHighlights;

    /// <summary>
    /// Fetched again from the mission rewards controller on every open and close, just before its
    /// DestroyNotification is scheduled to run one second later.
    /// </summary>
    private MissionRewardUiItem _missionRewardUiItem;
    

    ////Category 0 - Cloning Lab, Category 1 - Tech Tree, Category 2 - Exploration, Category 3 - Message Log, Category 4 - Tutorial Log, Category 5 - Crew managment, Category 6 - Objective
    public void OpenFullScreenPanels(int category)
    {
        _missionRewardUiItem = SceneReferenceController.SR.menuController.menuControllerMissionRewards.missionRewardUiItem;

        Invoker.InvokeDelayed(_missionRewardUiItem.DestroyNotification, 1f);
        // Clears the current world selection before any panel opens.
        SceneReferenceController.SR.clickController.DeselectClickedObject();

        //Set Current category index from input
        currentSelectedCategory = category;

        //Check Cloning Functionality
        CheckCloningFunctionality(ref isCloningFunctional);

        //Disable visibility of widescreen stats when moving panels
        bool showTopBar = true;

        // Every highlight is cleared first so that only the chosen category ends up lit; this
        // happens before the cloning check, so a refused cloning open leaves nothing lit.
        for (int i = 0; i < fullscreenButtonHighlights.Count; i++)
        {
            fullscreenButtonHighlights[i].SetActive(false);
        }

        //Open Cloning Lab
        if (category == 0)
        {
            // Opening is gated by CanUseCloning, which is a separate check from
            // CanAccessCloningLab used for the button state. On failure the method returns before
            // any panel is closed or the HUD is hidden, with currentSelectedCategory already set
            // to 0.
            if (SceneReferenceController.SR.cloningManager.CanUseCloning())
            {
                // Each branch closes the previous panel first; CloseFullScreenPanels restores the
                // HUD and player input, and the shared steps below then undo that for the new
                // panel.
                CloseFullScreenPanels();
                menuController.menuControllerCloning.ToggleClonePanel();
                fullscreenButtonHighlights[category].SetActive(true);
                headerText.text = LocalizationManager.Localize(localisationKeys[category]).ToUpper();
            }
            else
            {
                return;
            }
        }
        else if (category == 1)//Open Tech Tree
        {
           
            CloseFullScreenPanels();
            menuController.menuControllerTechTree.ToggleTechTreeCanvas();
            // Time is set to 0 for categories 1, 3, 4, 5 and 6. CloseFullScreenPanels restores
            // previousTimeSpeed for those panels, while cloning and exploration leave time
            // running.
            SceneReferenceController.SR.timeController.SetTime(0);
            fullscreenButtonHighlights[category].SetActive(true);
            headerText.text = LocalizationManager.Localize(localisationKeys[category]);
        }
        else if (category == 2)//Open Exploration Tree
        {
          
            CloseFullScreenPanels();
           menuController.menuControllerExploration.OpenExplorationCanvas();
            fullscreenButtonHighlights[category].SetActive(true);
            headerText.text = LocalizationManager.Localize(localisationKeys[category]);
        }
        else if (category == 3) //Open Message Log
        {
        
            CloseFullScreenPanels();
            menuController.menuControllerMessagingSystem.ToggleMessagingCanvas();
            SceneReferenceController.SR.timeController.SetTime(0);
            fullscreenButtonHighlights[category].SetActive(true);
            headerText.text = LocalizationManager.Localize(localisationKeys[category]);
        }
        else if (category == 4) //Open Tutorial Prompts
        {
            // The tutorial log and objectives keep the top bar hidden and set neither a highlight
            // nor the header text.
            showTopBar = false;
            CloseFullScreenPanels();
            menuController.menuControllerTutorialPrompt.OpenTutorialLogScreen();
            SceneReferenceController.SR.timeController.SetTime(0);

        }
        else if (category == 5) //Open Crew Management
        {
            CloseFullScreenPanels();
            menuController.menuControllerCrewManagement.ToggleCrewManagementPanel();
            SceneReferenceController.SR.timeController.SetTime(0);
            fullscreenButtonHighlights[category].SetActive(true);
            headerText.text = LocalizationManager.Localize(localisationKeys[category]);

        }
        else if (category == 6) //Open Objectives
        {
            showTopBar = false;
            CloseFullScreenPanels();
            menuController.menuControllerObjective.ToggleWinLoseCanvas();
            SceneReferenceController.SR.timeController.SetTime(0);
        }

        // These steps run for every category that gets this far, including categories outside 0 to 6.
        SceneReferenceController.SR.visualEffectsController.SetHighlight(false);
        // Passing false forces each lens off whatever its current state.
        menuController.menuControllerLenses.ToggleO2Lens(false);
        menuController.menuControllerLenses.TogglePowerLens(false);
        menuController.menuControllerLenses.ToggleResourceLens(false);
        menuController.menuControllerLenses.ToggleCrewLens(false);

        //Close all panels on open fullscreen menus
        menuController.menuControllerClickableObject.CloseAllPanels();
        // The UI action map replaces player controls while the panel is up; CloseFullScreenPanels
        // switches back to PlayerControls.
        SceneReferenceController.SR.inputController.SetCurrentActionMap(SceneReferenceController.SR.inputController.inputManager.UIEvents);


        // OpenCloseBuildingSelectionMenu toggles, so it is called only while the menu is open,
        // which closes it.
        if (SceneReferenceController.SR.menuController.menuControllerBuilding.buildingSelectionMenuOpen)
        {
            SceneReferenceController.SR.menuController.menuControllerBuilding.OpenCloseBuildingSelectionMenu();
        }

        menuController.HUDCanvas.SetActive(false);
        menuController.HUDStatCanvas.SetActive(false);


        if (showTopBar)
        {
            topBarObject.SetActive(true);
        }
      

        fullScreenPanelOpen = true;

      

    }





    //Category 0 - Cloning Lab, Category 1 - Tech Tree, Category 2 - Exploration, Category 3 - Message Log, Category 4 - Tutorial Log, Category 5 - Crew managment, Category 6 - Objective
    public void OpenMessageLogFromPinnedObjective(int category)
    {
        // Opens the message log through its pinned-objective entry point, closing the previous
        // panel first as OpenFullScreenPanels does. It skips the highlight reset, visual
        // highlight, lens, clickable-panel and building-menu steps. category indexes both the
        // highlight list and localisationKeys.
        CloseFullScreenPanels();
        currentSelectedCategory = category;
        CheckCloningFunctionality(ref isCloningFunctional);
        menuController.menuControllerMessagingSystem.ToggleMessageCanvasFromPinnedObjective();
        SceneReferenceController.SR.timeController.SetTime(0);
        fullscreenButtonHighlights[category].SetActive(true);
        headerText.text = LocalizationManager.Localize(localisationKeys[category]);
        topBarObject.SetActive(true);
        menuController.HUDCanvas.SetActive(false);
        menuController.HUDStatCanvas.SetActive(false);
        SceneReferenceController.SR.inputController.SetCurrentActionMap(SceneReferenceController.SR.inputController.inputManager.UIEvents);
        fullScreenPanelOpen = true;

    }

    /// <summary>
    /// Writes through ref into the variable passed in; both callers pass the isCloningFunctional
    /// field itself, so that field and cloningButtonOff stay in step.
    /// </summary>
    public void CheckCloningFunctionality(ref bool isCloningFunctional)
    {
        isCloningFunctional = SceneReferenceController.SR.cloningManager.CanAccessCloningLab();
        if (isCloningFunctional)
        {
            cloningButtonOff.gameObject.SetActive(false);
        }
        else
        {
            cloningButtonOff.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Closes only the first active panel found, checked in the order cloning, tech tree, messages,
    /// exploration, tutorial, crew, objectives, and then always resets input, HUD and the open
    /// flag. With nothing open, only that shared reset runs.
    /// </summary>
    public void CloseFullScreenPanels()
    {
        _missionRewardUiItem = SceneReferenceController.SR.menuController.menuControllerMissionRewards.missionRewardUiItem;

        Invoker.InvokeDelayed(_missionRewardUiItem.DestroyNotification, 1f);
        // Turns the visual highlight back on, reversing SetHighlight(false) in
        // OpenFullScreenPanels.
        SceneReferenceController.SR.visualEffectsController.SetHighlight(true);

        topBarObject.SetActive(false);

        //Check panel and close it
        if (menuController.menuControllerCloning.cloningLabPanel.activeSelf)
        {
            menuController.menuControllerCloning.cloningLabPanel.SetActive(false);

            // Cloning and exploration did not pause time, so instead of restoring speed they allow
            // emergent events to pop up again.
            SceneReferenceController.SR.eventManager.emergentEventIsAllowedToPopUp = true;
        }
        else if (menuController.menuControllerTechTree.techTreeCanvas.activeSelf)
        {
            menuController.menuControllerTechTree.techTreeCanvas.SetActive(false);
            // previousTimeSpeed is restored for each panel that OpenFullScreenPanels set to time
            // 0.
            SceneReferenceController.SR.timeController.SetTime(SceneReferenceController.SR.timeController.previousTimeSpeed);

        }
        else if (menuController.menuControllerMessagingSystem.messagingSystemCanvasGameObject.activeSelf)
        {
            menuController.menuControllerMessagingSystem.messagingSystemCanvasGameObject.SetActive(false);
            // Besides deactivating the canvas object, CloseMessagingCanvas is also called on the
            // messaging controller.
            menuController.menuControllerMessagingSystem.CloseMessagingCanvas();
            SceneReferenceController.SR.timeController.SetTime(SceneReferenceController.SR.timeController.previousTimeSpeed);
        }
        else if (menuController.menuControllerExploration.subCommandCanvas.activeSelf)
        {
            menuController.menuControllerExploration.CloseExplorationCanvas();
            menuController.menuControllerExploration.subCommandCanvas.SetActive(false);

            SceneReferenceController.SR.eventManager.emergentEventIsAllowedToPopUp = true;

        }
        else if (menuController.menuControllerTutorialPrompt.tutorialPromptCanvas.gameObject.activeSelf)
        {
            menuController.menuControllerTutorialPrompt.tutorialPromptCanvas.gameObject.SetActive(false);
            SceneReferenceController.SR.timeController.SetTime(SceneReferenceController.SR.timeController.previousTimeSpeed);
        }
        else if (menuController.menuControllerCrewManagement.crewManagementCanvas.enabled)
        {
            // The crew panel is tracked by its Canvas component's enabled flag rather than by the
            // GameObject's active state.
            menuController.menuControllerCrewManagement.crewManagementCanvas.enabled = false;
            SceneReferenceController.SR.timeController.SetTime(SceneReferenceController.SR.timeController.previousTimeSpeed);
        }
        else if (menuController.menuControllerObjective.objectiveCanvas.activeSelf)
        {
            menuController.menuControllerObjective.objectiveCanvas.SetActive(false);
            SceneReferenceController.SR.timeController.SetTime(SceneReferenceController.SR.timeController.previousTimeSpeed);

        }


        //Reset input manager
        SceneReferenceController.SR.inputController.SetCurrentActionMap(SceneReferenceController.SR.inputController.inputManager.PlayerControls);
        // The input manager is re-enabled after the action map switch.
        SceneReferenceController.SR.inputController.EnableInputManager();

        //Remove mission reward
        SceneReferenceController.SR.menuController.menuControllerAlerts.notificationPool?.ReturnObjectToPool("MissionReward", gameObject);

        //Enable visibility of widescreen stats
        menuController.HUDCanvas.SetActive(true);
        menuController.HUDStatCanvas.SetActive(true);
        // pauseGameButton is made interactable again on every close.
        menuController.pauseGameButton.interactable = true;
        fullScreenPanelOpen = false;
    }


    public void OnHoverEnterCategory(int category)
    {
        // Only category 0 changes while the lab is locked: the localized locked message is
        // appended to the uppercased name. Any other category, or an accessible lab, shows just
        // the uppercased name.
        if (!SceneReferenceController.SR.cloningManager.CanAccessCloningLab())
        {
            if (category == 0)
            {
                headerText.text = LocalizationManager.Localize(localisationKeys[category]).ToUpper() + LocalizationManager.Localize("_CloningLabNotUnlockedFullScreen").ToUpper();
                return;
            }
        }
        headerText.text = LocalizationManager.Localize(localisationKeys[category]).ToUpper();

    }
    public void OnHoverExitCategory()
    {

        // Restores the header for the category stored by the last open call, so moving off a
        // button shows the selected panel's name again.
        headerText.text = $"{LocalizationManager.Localize(localisationKeys[currentSelectedCategory]).ToUpper()}";



    }


}
