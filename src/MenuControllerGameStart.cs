/*
 * Sets up the shared pause/main menu for each scene index and drives its second-level menus and
 * the scanline post-process effect. SetGameUI chooses which menuButtons entries, the continue
 * button and eaPopupPanel are visible, and it plays or fades the main menu audio. It calls
 * ToggleSharedPauseMenu, which sets scanline intensity from the menu's visibility. The Scanlines
 * override is read from a Volume that the Volume property finds lazily. OpenSecondaryMenu and
 * CloseSecondaryMenus swap between the top-level menu object and a single second-level menu.
 */
using System.Collections.Generic;
using PowerTools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using IE.RichFX;
using UnityEngine.InputSystem;

public class MenuControllerGameStart : MonoBehaviour
{

    [HideInInspector] public MenuController menuController;
    public PersistantController persistantController;

    public PersistentAudioController audioController;

    [Header("Game Menu to be used between scenes")]
    public GameObject sharedMenu;

    [Header("Button Text to change between scenes")]
    public Text ChangeSceneButtonText;

    [Header("Buttons")]
    public GameObject returnToGameButton;
    public GameObject continueButton;
    public GameObject newGameButton;
    public GameObject userReportButton;
    public GameObject openSaveMenuButton;
    public GameObject exitToMenuButton;
    public GameObject openModSceneButton;
    public GameObject selectTutorialStartingButton;
    public GameObject selectCustomiseScenarioButton;
    public GameObject[] menuButtons;
    public GameObject SavedText;

    [Header("Button Text for Save/Load")]
    [SerializeField] public GameObject saveGameButton;

    public bool gamePaused;

    [HideInInspector] public GameController gameController;

    [SerializeField] private GameObject topLevelMenuObject;
    [SerializeField] 
    public GameObject secondLevelMenuSharedObject; 
    [SerializeField]
    public List<GameObject> secondLevelMenuObjects;
    public GameObject customScenarioPanel;
    public GameObject eaPopupPanel;
    public Text scenarioStartingCrewText;
    public Text playTimeText;
    Volume v;
    Scanlines scanlines;
    /// <summary>
    /// Cached after the first lookup: it uses SceneReferenceController.SR.globalVolume when SR
    /// exists and otherwise the first Volume found in the scene. A null result is looked up again
    /// on the next access.
    /// </summary>
    Volume Volume
    {
        get
        {
            if (v == null)
            {
                if (SceneReferenceController.SR == null)
                {
                    v = (Volume)FindObjectOfType(typeof(Volume));
                }
                else
                {
                    v = SceneReferenceController.SR.globalVolume;
                }
            }
            return v;
        }

        set
        {
            v = value;
        }
    }

    void Awake()
    {
        // TryGet leaves tmp null when the profile has no Scanlines override.
        Volume.profile.TryGet(out Scanlines tmp);
        scanlines = tmp;
    }  

    /// <summary>
    /// Scene indices 0, 1, 2 and 4 are handled and any other value changes nothing. The ifs are
    /// separate, but their values exclude each other, so at most one branch runs.
    /// </summary>
    public void SetGameUI(int sceneToLoad)
    {
        //Set UI for Main Menu
        if (sceneToLoad == 0)
        {

            ToggleSharedPauseMenu(true);
            menuButtons[0].SetActive(false);
            menuButtons[3].SetActive(false);
            menuButtons[2].SetActive(true);

            menuButtons[5].SetActive(false);
            menuButtons[1].SetActive(true);
            menuButtons[6].SetActive(false);
            eaPopupPanel.gameObject.SetActive(true);
            continueButton.SetActive(true);
            audioController.PlayMainMenuAudio();
            
        }
        //Tutorial or Basegame Start
        if (sceneToLoad == 1)
        {
            // Index 1 only hides the shared menu and leaves button visibility as it was.
            ToggleSharedPauseMenu(false);

        }

        //Game Start
        if (sceneToLoad == 2)
        {
            ToggleSharedPauseMenu(false);
            menuButtons[4].SetActive(false);
            menuButtons[1].SetActive(false);
            menuButtons[2].SetActive(true);

            menuButtons[5].SetActive(true);
            menuButtons[0].SetActive(true);
            menuButtons[3].SetActive(true);
            menuButtons[6].SetActive(true);
            eaPopupPanel.gameObject.SetActive(false);
            continueButton.SetActive(false);

            // Runs the persistent audio controller's StartFade on mainMenuAudio as a coroutine
            // owned by this component.
            StartCoroutine(persistantController.audioController.StartFade(audioController.mainMenuAudio, 4f, 0f, 3f));
        }

        //Mods Scene
        if (sceneToLoad == 4)
        { 
            ToggleSharedPauseMenu(false);
            menuButtons[0].SetActive(false);
            menuButtons[4].SetActive(false);
            menuButtons[1].SetActive(false);
            menuButtons[2].SetActive(false);
            menuButtons[3].SetActive(true);
        }

    }




    /// <summary>
    /// Because activeSelf is read right after SetActive, scanlines follow the argument: intensity 8
    /// when shown and 0 when hidden. playTimeText is visible only in developer mode.
    /// </summary>
    public void ToggleSharedPauseMenu(bool active)
    {
        sharedMenu.SetActive(active);
        playTimeText.gameObject.SetActive(DeveloperMode.DM.isDevMode);
        if (sharedMenu.activeSelf)
        {
            SetScanlines(8);
        }
        else
        {
            SetScanlines(0);
        }

    }
    /// <summary>
    /// Looks the override up again on every call; if the profile has none, nothing is set.
    /// </summary>
    public void SetScanlines(int value)
    {
        Volume.profile.TryGet(out Scanlines tmp);
        scanlines = tmp;
        if (scanlines != null)
        {
            scanlines.intensity.value = value;
        }
    }
    
    /// <summary>
    /// Returns to the top-level menu by hiding the second-level container, SavedText and every
    /// second-level menu.
    /// </summary>
    public void CloseSecondaryMenus()
    {
        //Close all menus
        secondLevelMenuSharedObject.SetActive(false);
        SavedText.SetActive(false);
        topLevelMenuObject.SetActive(true);

        for (int i = 0; i < secondLevelMenuObjects.Count; i++)
        {
            secondLevelMenuObjects[i].SetActive(false);
        }
    }
    //0=load, 1=save,2 = settings
    public void OpenSecondaryMenu(int menuIndex)
    {
        //Close all menus
        secondLevelMenuSharedObject.SetActive(true);
        SavedText.SetActive(false);
        topLevelMenuObject.SetActive(false);

        // All second-level menus are hidden before the chosen one is shown, so only one ends up
        // active; menuIndex must be within secondLevelMenuObjects.
        for (int i = 0; i < secondLevelMenuObjects.Count; i++)
        {
            secondLevelMenuObjects[i].SetActive(false);
        }

        //Close previous menu and open selected menu
        secondLevelMenuObjects[menuIndex].SetActive(true);

        if (menuIndex == 2)
        {
            // The settings menu always opens on video settings tab 0.
            persistantController.settingsManager.OnClickVideoSettingsTab(0);
        }


    }


    /// <summary>
    /// Sets the localisation language, stores it on persistantController, hides second-level menu 2
    /// and shows sharedMenu.
    /// </summary>
    public void LanguageSelected(string language)
    {
        Assets.SimpleLocalization.LocalizationManager.Language = language;
        persistantController.selectedLanguage = language;
        secondLevelMenuObjects[2].SetActive(false);
        sharedMenu.SetActive(true);
    }

    public void SetStartingCrewText(int amount)
    {
        scenarioStartingCrewText.text = amount.ToString();
    }








}
