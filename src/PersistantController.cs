/*
 * Keeps the game's global controllers on one object that survives scene loads, and provides the
 * main menu's button handlers. Awake destroys the object when more than one MainController-tagged
 * object exists, and shows the continue button only when save files are listed. Menu actions close
 * open panels, clear or load game state and switch scenes through the scene controller: build
 * index 0 is the main menu, 2 is a new game and 4 is the mod editor.
 */
using Scripts.Developer.DeveloperConsole;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pathfinding;

public class PersistantController : MonoBehaviour
{
    public PersistentAudioController audioController;
    public SceneController sceneController;
    public UnityEngine.EventSystems.EventSystem eventSystem;
    public EventSystemPersistentController persistentEventSystem;
    public MenuControllerGameStart menuControllerGameStart;
    public TimeController timeController;
    public DeveloperConsoleBehaviour developerConsoleBehaviour;
    public ModLoader modLoader;

    public SaveGameController saveGameController;
    public SettingsManager settingsManager;
    public ScenarioManager scenarioManager;

    public GlobalConfirmationPanel globalConfirmationPanel;
    public UIStyle uIStyle;
    public UserReportingScript userReportingScript;
    public PersistentInputSystem persistentInputSystem;
    public RebindController rebindController;

    [HideInInspector]
    public GameController gameController;
    [HideInInspector]
    public bool isLoadedGame;

    [HideInInspector]
    public string selectedLanguage;

    // Used to check if the customer's purchased advisors have new summaries and update them to the player's selected language
    public bool advisorLanguageUpdated;

    public bool geneticsLanguageUpdated;

    [Header("Tutorial Selection")]
    public bool isTutorialSelected;
    [SerializeField]
    Toggle tutorialSelection;

    private void Awake()
    {
        // Make a copy of the UIStyle scriptable object file so setting changes will not be applied to the original file
        SYLALIAUtilities.CreateCopyScriptableObject(uIStyle);

        //If there are multiple persistant controllers, destroy all but the first one created
        if (GameObject.FindGameObjectsWithTag("MainController").Length > 1)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        // When saveFileInfo is null the continue button is left untouched.
        if(saveGameController.saveFileInfo != null)
        {
            if (saveGameController.saveFileInfo.Length > 0)
            {
                menuControllerGameStart.continueButton.SetActive(true);
            }
            else
            {
                menuControllerGameStart.continueButton.SetActive(false);
            }
        }
    }

    public void LoadScene(int sceneToLoad)
    {
        sceneController.LoadScene(sceneToLoad);

        if(selectedLanguage == "")
        {
            selectedLanguage = "English";
        }
    }

    /// <summary>
    /// Any call, with true or false, stores the flag and then starts a new game at once.
    /// </summary>
    public void ToggleTutorial(bool active)
    {
        isTutorialSelected = active;
        NewGame();
    }

    public void ToggleCustomScenarioPanel()
    {
        // Flips the custom scenario panel between shown and hidden based on its current
        // activeSelf.
        menuControllerGameStart.customScenarioPanel.SetActive(!menuControllerGameStart.customScenarioPanel.activeSelf);
    }
    public void Continue()
    {
        // Returns early when no save is listed; otherwise the entry at index 0 is loaded by its
        // full path.
        if (saveGameController.saveFileInfo.Length <= 0)
        {
            return;
        }

        menuControllerGameStart.CloseSecondaryMenus();

        saveGameController.LoadGame(saveGameController.saveFileInfo[0].FullName);
    }

    public void NewGame()
    {
        menuControllerGameStart.CloseSecondaryMenus();

        //Delete old game object
        Game.current = null;

        LoadScene(2);
    }

    public int GetLatestSaveVersion()
    {
        return saveGameController.latestSaveVersion;
    }

    public void OpenModEditorScene()
    {
        LoadScene(4);
    }

    public void OpenNewGameSettings()
    {
        menuControllerGameStart.OpenSecondaryMenu((int)MainMenuPanelSelectionEnums.Beginning);
        persistentEventSystem.SetSelectedUIElement(menuControllerGameStart.selectTutorialStartingButton); // Set tutorial button as default selected
    }



    public void ReturnToMainMenu()
    {
        // Reset so the flag does not carry over from the session being left.
        isLoadedGame = false;
        LoadScene(0);
    }

    public void ReturnToGame()
    {
        SceneReferenceController.SR.inputController.ResumeGame();
    }

    public void OnClickReturnToMainMenu()
    {
        // Only opens the confirmation panel for leaving to the menu, passing an empty string and
        // null; no scene change happens here.
        globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.ReturnToMainMenuConfirmation, string.Empty, null);
    }

    /// <summary>
    /// Likewise only opens the exit confirmation; quitting happens in ExitGame.
    /// </summary>
    public void OnClickExitGame()
    {
        globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.ConfirmExitGame, string.Empty, null);
    }

    public void ExitGame()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    public void OnClickOpenCustomiseScenarioPanel()
    {
        // Opens the same Beginning panel as OpenNewGameSettings but leaves the selected UI element
        // unchanged.
        menuControllerGameStart.OpenSecondaryMenu((int)MainMenuPanelSelectionEnums.Beginning);
    }

    public void OnClickCloseCustomiseScenarioPanel()
    {
    }

    public void OnClickSaveScenarioSettingsAndStartNewGame()
    {
        // NewGame clears Game.current and the scene loads on the next frame, so the settings are
        // saved after it and the new game is started with them.
        scenarioManager.SetScenario();
        NewGame();
        scenarioManager.SaveScenarioSettings();
    }

    /// <summary>
    /// The link handlers each hand a fixed address to Application.OpenURL, which opens it in the
    /// system's default handler.
    /// </summary>
    public void OnClickDiscord()
    {
        Application.OpenURL("https://discord.gg/example");
    }

    public void OnClickFeedbackSite()
    {
        Application.OpenURL("https://discord.com/");
    }

    public void OnClickWiki()
    {
        Application.OpenURL("https://discord.com/");
    }

    public void OnClickCredits()
    {
        Application.OpenURL("https://discord.com/");
    }
}
