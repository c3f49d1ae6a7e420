/*
 * Runs the game's video and audio settings menu. UI toggles, dropdowns, sliders and highlight
 * buttons are wired to setters, and each setter applies its option to one or more targets: Unity
 * quality settings, the screen, the audio mixer, HDRP camera frame settings and the scene's global
 * volume. Three SettingsConfig objects share the state: settingsConfig holds the committed values,
 * toBeSavedConfig collects each value as a setter applies it, and revertConfig is what Cancel and
 * a declined or expired resolution change return to. LoadData must run before any setter, because
 * it creates the pending and revert copies; it then applies the loaded config and pushes it into
 * the UI. A resolution change takes effect at once and starts a 15-second countdown in Update,
 * which reverts it unless ConfirmResolution(true) comes first.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class SettingsManager : MonoBehaviour, ISaveable
{
    #region Variables

    /// <summary>
    /// Supplies the shared confirmation panel and the rebind controller used by the button handlers
    /// below.
    /// </summary>
    public PersistantController persistantController;
    public MenuControllerGameStart menuControllerGameStart;
    /// <summary>
    /// Its OnClickSaveSettings is called after confirming settings and after every resolution
    /// decision; what gets stored is decided there.
    /// </summary>
    public SettingsSaveController settingsSaveController;

    /// <summary>
    /// Read only by CreateSaveData, as the template for a config that has never been saved.
    /// </summary>
    public SettingsConfig defaultSettings;
    /// <summary>
    /// Committed config. SaveData replaces it with a copy of toBeSavedConfig, and SceneChanged
    /// reads its fog and volumetric values.
    /// </summary>
    public SettingsConfig settingsConfig;
    /// <summary>
    /// Pending config. Every setter writes its value here as it applies it. It is private and not
    /// serialized, so it stays null until LoadData copies it from settingsConfig.
    /// </summary>
    private SettingsConfig toBeSavedConfig;
    /// <summary>
    /// Fallback for Cancel and for a declined or expired resolution. LoadData creates it as a
    /// separate copy, but OnClickConfirmSettingsChanged makes it the same object as settingsConfig.
    /// </summary>
    private SettingsConfig revertConfig;

    private RenderPipelineAsset renderPipelineAsset;
    /// <summary>
    /// Read lazily from QualitySettings.renderPipeline, the override for the current quality level.
    /// A null result is not cached, so the next access reads it again.
    /// </summary>
    public RenderPipelineAsset RenderPipelineAsset
    {
        get
        {
            if (renderPipelineAsset == null)
            {
                renderPipelineAsset = QualitySettings.renderPipeline;
                return renderPipelineAsset;
            }
            return renderPipelineAsset;
        }
    }
    /// <summary>
    /// A null asset casts to null; an asset of another pipeline type makes the cast throw.
    /// </summary>
    private HDRenderPipelineAsset HDRenderPipelineAsset
    {
        get
        {
            return (HDRenderPipelineAsset) RenderPipelineAsset;
        }
    }
    private HDAdditionalCameraData[] allCameras;
    /// <summary>
    /// The cache is rebuilt when it is empty or its first entry compares equal to null, which for
    /// Unity objects includes cameras destroyed by a scene unload. A lookup that finds no
    /// SceneCameras returns a new empty array and leaves the cache as it was, so loops over the
    /// result do not run.
    /// </summary>
    public HDAdditionalCameraData[] AllCameras
    {
        get
        {
            if (allCameras == null || allCameras.Length == 0 || allCameras[0] == null)
            {
                // Without a scene reference controller the whole scene is searched; otherwise
                // SceneCameras is taken from the camera controller's own object.
                if (SceneReferenceController.SR == null)
                {
                    SceneCameras sceneCameras = (SceneCameras) FindObjectOfType(typeof(SceneCameras));
                    if (sceneCameras != null)
                    {
                        allCameras = sceneCameras.allCameras;
                        return allCameras;
                    }
                }
                else
                {
                    SceneCameras sceneCameras = SceneReferenceController.SR.cameraController.gameObject.GetComponent<SceneCameras>();
                    if (sceneCameras != null)
                    {
                        allCameras = sceneCameras.allCameras;
                        return allCameras;
                    }
                }
                return new HDAdditionalCameraData[0];
            }
            return allCameras;
        }
    }

    private Camera[] allCameraComps;
    /// <summary>
    /// Follows the same rebuild and lookup rules as AllCameras, but returns the Camera components
    /// whose fieldOfView SetFoV writes.
    /// </summary>
    public Camera[] AllCameraComps
    {
        get
        {
            if (allCameraComps == null || allCameraComps.Length == 0 || allCameraComps[0] == null)
            {
                if (SceneReferenceController.SR == null)
                {
                    SceneCameras sceneCameras = (SceneCameras) FindObjectOfType(typeof(SceneCameras));
                    if (sceneCameras != null)
                    {
                        allCameraComps = sceneCameras.allCameraComps;
                        return allCameraComps;
                    }
                }
                else
                {
                    SceneCameras sceneCameras = SceneReferenceController.SR.cameraController.gameObject.GetComponent<SceneCameras>();
                    if (sceneCameras != null)
                    {
                        allCameraComps = sceneCameras.allCameraComps;
                        return allCameraComps;
                    }
                }
                return new Camera[0];
            }
            return allCameraComps;
        }
    }

    #region Volume

    private Volume v;
    /// <summary>
    /// Resolved lazily. Unity's null comparison treats a destroyed volume as null, so after a scene
    /// change the next access looks up the new scene's volume.
    /// </summary>
    private Volume Volume
    {
        get
        {
            if (v == null)
            {
                // Prefers the scene reference controller's global volume; without that controller
                // the first Volume found in the scene is taken.
                if (SceneReferenceController.SR == null)
                {
                    v = (Volume) FindObjectOfType(typeof(Volume));
                }
                else
                {
                    v = SceneReferenceController.SR.globalVolume;
                }
            }
            return v;
        }
        // Lets other code replace the cached volume; a null value makes the next read look it up
        // again.
        set => v = value;
    }

    #endregion

    #region Panels

    [Header("Panels")]
    public GameObject videoSettingsPanel;
    public GameObject audioSettingsPanel;

    #endregion

    #region Panel Selection Buttons

    [Header("Panel Selection Buttons")]
    public SharedButtonBehaviour videoSettingsButton;
    public SharedButtonBehaviour audioSettingsButton;

    #endregion

    #region Resolution Settings

    [Header("Resolution")]

    public Toggle isFullScreenToggle;
    /// <summary>
    /// Entry 0 is highlighted for full screen and entry 1 for windowed, as used by SetFullScreen
    /// and UpdateSettingsUI.
    /// </summary>
    [SerializeField] private List<SharedButtonBehaviour> fullScreenModeButtons;
    public Dropdown supportedResoluationsDropdown;
    /// <summary>
    /// Filled by FetchSupportedResolutions. Dropdown option i stands for entry i, so the resolution
    /// listener and ConfirmResolution index this array with the dropdown's value.
    /// </summary>
    public Resolution[] supportedResolutions;

    #endregion

    #region Graphic Settings

    [Header("Texture Quality")]

    public Toggle textureLowToggle;
    public Toggle textureMediumToggle;
    public Toggle textureHighToggle;
    public Toggle textureUltraToggle;
    public Dropdown textureQualityDropdown;
    /// <summary>
    /// Indexed by the masterTextureLimit value: entry 0 is full resolution and entry 3 is the
    /// lowest.
    /// </summary>
    [SerializeField] private List<SharedButtonBehaviour> textureQualityButtons;
    [SerializeField] private List<SharedButtonBehaviour> volumetricFogQualityButtons;

    [Header("FPS")]
    [SerializeField] private List<SharedButtonBehaviour> framesPerSecondButtons = new List<SharedButtonBehaviour>(0);

    [Header("Post-Processing")]

    public Toggle isDepthOfFieldToggle;
    public Dropdown depthOfFieldDropdown;
    /// <summary>
    /// Entries 0 to 2 mark a quality level and entry 3 is highlighted when the effect is off. The
    /// bloom, shadow and ambient occlusion button lists follow the same layout.
    /// </summary>
    [SerializeField] private List<SharedButtonBehaviour> depthOfFieldQualityButtons;

    public Toggle isBloomToggle;
    public Dropdown bloomDropdown;
    [SerializeField] private List<SharedButtonBehaviour> bloomQualityButtons;

    public Toggle isMotionBlurToggle;
    public Dropdown motionBlurDropdown;
    [SerializeField] private List<SharedButtonBehaviour> motionBlurQualityButtons;

    public Slider fieldOfViewSlider;

    [Header("Anti-Aliasing")]
    public Dropdown antiAliasingDropdown;

    [Header("Vsync")]
    public Dropdown vsyncDropdown;
    [SerializeField] private List<SharedButtonBehaviour> vSyncSettingButtons;

    [Header("Shadows")]
    public Dropdown shadowLevelDropdown;
    public Toggle shadowsToggle;
    [SerializeField] private List<SharedButtonBehaviour> shadowLevelButtons;

    #endregion

    #region Confirmation Panel

    [Header("Confirmation Panel")]
    public Text remainingTimeText;
    /// <summary>
    /// Seconds left on the resolution countdown. Update lowers it while waiting, and
    /// ResolutionConfirmationPanel resets it to 15 whatever the inspector holds.
    /// </summary>
    public float confirmationTime = 15f;
    /// <summary>
    /// While true, Update runs the countdown and refreshes its text.
    /// </summary>
    public bool isWaitingConfirmation = false;

    #endregion

    #region Audio Settings

    [Header("Audio")]
    public UnityEngine.Audio.AudioMixerGroup audioMixerGroup;

    public Slider masterVolumeSlider;
    public PersistentAudioController audioController;
    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;

    #endregion

    #region LOD Settings

    [Header("LOD")]

    public Dropdown lodBiasDropdown;

    #endregion

    #region Lighting Settings

    [Header("Lighting")]
    public Dropdown volumetricFogQualityDropdown;
    public Toggle affectsVolumetricToggle;

    public Toggle ambientOcclusionToggle;
    public Dropdown ambientOcclusionQuality;
    [SerializeField] private List<SharedButtonBehaviour> ambientOcclusionQualityButtons;

    #endregion

    #region Quality Level Settings

    [Header("Quality")]
    public Dropdown qualityLevelDropdown;
    [SerializeField] private List<SharedButtonBehaviour> qualityLevelButtons;

    #endregion

    public GameObject SavedNotifacationText;
    /// <summary>
    /// Set from outside through SetSettingsModfied. It decides whether closing the window or
    /// switching tabs raises the confirmation prompt.
    /// </summary>
    private bool settingsModified;
    /// <summary>
    /// Same role as settingsModified, but for key bindings, and it raises the key-bindings prompt.
    /// </summary>
    private bool keybindingsModified;

    #endregion

    #region Mono

    public void Awake()
    {
        // SceneChanged re-applies the scene-bound fog and volumetric settings to each newly
        // activated scene.
        SceneManager.activeSceneChanged += SceneChanged;

        #region TextureQuality

        // RemoveAllListeners removes only listeners added from script, not persistent ones set in
        // the inspector, so running this again does not stack duplicate handlers.
        textureLowToggle.onValueChanged.RemoveAllListeners();
        textureMediumToggle.onValueChanged.RemoveAllListeners();
        textureHighToggle.onValueChanged.RemoveAllListeners();
        textureUltraToggle.onValueChanged.RemoveAllListeners();

        // Only the toggle that turns on acts; a toggle turning off is ignored. Low maps to 3,
        // medium to 2, high to 1 and ultra to 0, matching masterTextureLimit, where a larger value
        // means lower texture resolution.
        textureLowToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                SetTextureQuality(3);
            }
        });
        textureMediumToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                SetTextureQuality(2);
            }
        });
        textureHighToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                SetTextureQuality(1);
            }
        });
        textureUltraToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                SetTextureQuality(0);
            }
        });

        textureQualityDropdown.onValueChanged.RemoveAllListeners();
        // The option index goes straight to SetTextureQuality, so the dropdown's options must run
        // from Ultra at 0 to Low at 3.
        textureQualityDropdown.onValueChanged.AddListener((value) =>
        {
            SetTextureQuality(value);
        });
        #endregion

        #region Resolution Settings
        isFullScreenToggle.onValueChanged.RemoveAllListeners();
        isFullScreenToggle.onValueChanged.AddListener((value) =>
        {
            SetFullScreen(value);
        });
        supportedResoluationsDropdown.onValueChanged.RemoveAllListeners();
        // Applies the chosen resolution at once with the pending full-screen flag, raises the
        // resolution prompt and starts the countdown. The configs are only changed when
        // ConfirmResolution(true) runs.
        supportedResoluationsDropdown.onValueChanged.AddListener((value) =>
        {
            SetScreenResolution(supportedResolutions[supportedResoluationsDropdown.value], toBeSavedConfig.isFullScreen);
            persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.ResolutionChange);
            ResolutionConfirmationPanel(true);
        });
        #endregion Resolution Settings
        #region Vsync
        vsyncDropdown.onValueChanged.RemoveAllListeners();
        // The option index is used unchanged as QualitySettings.vSyncCount.
        vsyncDropdown.onValueChanged.AddListener((value) =>
        {
            SetVSyncCount(value);
        });
        #endregion

        #region AntiAliasing
        antiAliasingDropdown.onValueChanged.RemoveAllListeners();
        // The option index is used unchanged as QualitySettings.antiAliasing.
        antiAliasingDropdown.onValueChanged.AddListener((value) =>
        {
            SetMSAACount(value);
        });
        #endregion

        #region SettingsPanel Lighting


        shadowsToggle.onValueChanged.RemoveAllListeners();
        shadowsToggle.onValueChanged.AddListener((value) =>
        {
            SetShadowToggle(value);
        });

        shadowLevelDropdown.onValueChanged.RemoveAllListeners();
        shadowLevelDropdown.onValueChanged.AddListener((value) =>
        {
            SetShadowSetting(value);
        });

        volumetricFogQualityDropdown.onValueChanged.RemoveAllListeners();
        // SetFogLevel updates the fog and the pending config but not the highlight buttons;
        // SetVolumetricFogQuality does all three.
        volumetricFogQualityDropdown.onValueChanged.AddListener((value) =>
        {
            SetFogLevel(value);
        });

        affectsVolumetricToggle.onValueChanged.RemoveAllListeners();
        affectsVolumetricToggle.onValueChanged.AddListener((value) =>
        {
            SetVolumetricLights(value);
        });

        ambientOcclusionToggle.onValueChanged.RemoveAllListeners();
        ambientOcclusionToggle.onValueChanged.AddListener((value) =>
        {
            SetAmbientOcclusionToggle(value);
        });

        ambientOcclusionQuality.onValueChanged.RemoveAllListeners();
        ambientOcclusionQuality.onValueChanged.AddListener((value) =>
        {
            SetAmbientOcclusionLevel(value);
        });

        #endregion Lighting

        #region AudioSettings

        masterVolumeSlider.onValueChanged.RemoveAllListeners();
        masterVolumeSlider.onValueChanged.AddListener((value) =>
        {
            SetMasterVolume(value);
        });
        musicVolumeSlider.onValueChanged.RemoveAllListeners();
        musicVolumeSlider.onValueChanged.AddListener((value) =>
        {
            SetMusicVolume(value);
        });

        sfxVolumeSlider.onValueChanged.RemoveAllListeners();
        sfxVolumeSlider.onValueChanged.AddListener((value) =>
        {
            SetSFXVolume(value);
        });

        #endregion

        #region Quality Level

        qualityLevelDropdown.onValueChanged.RemoveAllListeners();
        qualityLevelDropdown.onValueChanged.AddListener((value) =>
        {
            SetQualityLevel(value);
        });

        #endregion

        #region LOD Settings
        lodBiasDropdown.onValueChanged.RemoveAllListeners();
        // The option index becomes the HDRP LOD bias quality level on every camera with custom
        // frame settings.
        lodBiasDropdown.onValueChanged.AddListener((value) =>
        {
            SetLODBias(value);
        });

        fieldOfViewSlider.onValueChanged.RemoveAllListeners();
        fieldOfViewSlider.onValueChanged.AddListener((value) =>
        {
            SetFoV(value);
        });

        #endregion

        #region Post-Processing

        isDepthOfFieldToggle.onValueChanged.RemoveAllListeners();
        isDepthOfFieldToggle.onValueChanged.AddListener((value) =>
        {
            SetIsDepthOfFieldToggle(value);
        });

        depthOfFieldDropdown.onValueChanged.RemoveAllListeners();
        depthOfFieldDropdown.onValueChanged.AddListener((value) =>
        {
            SetDepthOfFieldQuality(value);
        });

        isBloomToggle.onValueChanged.RemoveAllListeners();
        isBloomToggle.onValueChanged.AddListener((value) =>
        {
            SetBloomToggle(value);
        });

        bloomDropdown.onValueChanged.RemoveAllListeners();
        bloomDropdown.onValueChanged.AddListener((value) =>
        {
            SetBloomQuality(value);
        });

        isMotionBlurToggle.onValueChanged.RemoveAllListeners();
        isMotionBlurToggle.onValueChanged.AddListener((value) =>
        {
            SetMotionBlurToggle(value);
        });

        motionBlurDropdown.onValueChanged.RemoveAllListeners();
        motionBlurDropdown.onValueChanged.AddListener((value) =>
        {
            SetMotionBlurQuality(value);
        });

        #endregion

        // Awake runs before OnEnable, so on first activation the UI is filled from settingsConfig
        // twice.
        UpdateSettingsUI(settingsConfig);
    }
    private void OnEnable()
    {
        UpdateSettingsUI(settingsConfig);
    }

    public void Update()
    {
        if (isWaitingConfirmation)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0. For example, at
            // 60 frames per second it drops by about 0.0167 per frame, so the revert comes after
            // roughly 900 frames.
            confirmationTime -= Time.unscaledDeltaTime;
            UpdateConfirmationPanelTimer();
        }

        // This check sits outside the waiting flag. It fires only once per expiry because
        // ResolutionConfirmationPanel sets the time back to 15.
        if (confirmationTime <= 0)
        {
            // ConfirmResolution(false) restores the revert resolution and saves; it already calls
            // ResolutionConfirmationPanel(false), so the next line repeats that reset.
            ConfirmResolution(false);
            ResolutionConfirmationPanel(false);
        }
    }

    public void SetSettingsModfied(bool b)
    {
        settingsModified = b;
    }
    public bool GetSettingsModified()
    {

        return settingsModified;
    }
    public void SetKeyBindingsModified(bool b)
    {
        keybindingsModified = b;
    }
    public bool GetKeyBindingsModified()
    {

        return keybindingsModified;
    }
    #endregion


    #region Buttons

    /// <summary>
    /// Both prompts can be raised in the same call, and the secondary menus close either way; any
    /// further handling belongs to the confirmation panel.
    /// </summary>
    public void OnClickCloseSettingsWindow()
    {
        if (settingsModified)
        {
            persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.ChangedSettingsConfirmation);
        }

        if (keybindingsModified)
        {
            persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.KeyBindingsConfirmation);
        }

        this.menuControllerGameStart.CloseSecondaryMenus();
    }
    public void OnClickConfirmSettingsChanged()
    {
        settingsSaveController.OnClickSaveSettings();
        // This assigns a reference, so from here revertConfig and settingsConfig are one object
        // and a change through either shows in both.
        revertConfig = settingsConfig;
        UpdateSettingsUI(settingsConfig);
        SetSettingsModfied(false);
    }

    public void OnClickCancelSettingsChanged()
    {
        // ApplySettingsConfig works from its own copy, so revertConfig keeps its values. The
        // setters it calls overwrite toBeSavedConfig, which drops the pending changes.
        ApplySettingsConfig(revertConfig);
        UpdateSettingsUI(revertConfig);
        SetSettingsModfied(false);
    }

    /// <summary>
    /// Only raises prompts for unsaved changes; the tab itself is switched by the tab handlers
    /// below.
    /// </summary>
    public void OnClickChangeSettingsTab()
    {
        if (settingsModified)
        {
            persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.ChangedSettingsConfirmation);
        }

        if (keybindingsModified)
        {
            persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.KeyBindingsConfirmation);
        }
    }

    /// <summary>
    /// SetMenuToOpen(0) refreshes the UI again. Clearing the flag here leaves any pending values in
    /// toBeSavedConfig in place.
    /// </summary>
    public void OnClickVideoSettingsTab(int index = 0)
    {
        UpdateSettingsUI(settingsConfig);
        SetMenuToOpen(index);
        SetSettingsModfied(false);
    }

    public void OnClickAudioSettingsTab(int index = 1)
    {
        SetMenuToOpen(index);
        SetSettingsModfied(false);
    }

    public void OnClickKeyBindingsTab(int index = 2)
    {
        SetMenuToOpen(index);
        SetSettingsModfied(false);
    }

    public void OnClickConfirmRebindingsChanged()
    {
        // Stores the current binding overrides through the rebind controller, then clears the
        // key-bindings flag.
        persistantController.rebindController.SaveBindingOverride();
        SetKeyBindingsModified(false);
    }
    public void OnClickCancelRebindingsChanged()
    {
        // Resets every binding through the rebind controller, then clears the key-bindings flag.
        persistantController.rebindController.ResetAllBindings();
        SetKeyBindingsModified(false);
    }

    #endregion

    public void UpdateConfirmationPanelTimer()
    {
        // The format "0" rounds to a whole second: 14.6 shows as 15 and 14.4 as 14. The localized
        // "_RemainingTime" entry receives that text as its argument.
        remainingTimeText.text =
            LocalizationManager.Localize("_RemainingTime", confirmationTime.ToString("0"));
    }

    public void FetchSupportedResolutions()
    {
        // Screen.resolutions lists the modes the platform reports. Options are appended to the
        // dropdown, so option i matches entry i only when the dropdown starts empty.
        supportedResolutions = Screen.resolutions;

        for (int i = 0; i < supportedResolutions.Length; i++)
        {
            Dropdown.OptionData data = new Dropdown.OptionData();
            data.image = null;
            data.text = supportedResolutions[i].ToString();
            supportedResoluationsDropdown.options.Add(data);
        }
    }

    public void ApplySettings()
    {
        // Both configs exist only after LoadData, so an earlier call just logs an error.
        if (settingsConfig == null || toBeSavedConfig == null)
        {
            Debug.LogError("Configs are null");
            return;
        }
        ApplySettingsConfig(settingsConfig);
    }

    public void ResolutionConfirmationPanel(bool activation)
    {
        isWaitingConfirmation = activation;
        // Resets to 15 whether the countdown is starting or stopping, and makes sure the
        // resolution dropdown is enabled.
        confirmationTime = 15f;
        supportedResoluationsDropdown.enabled = true;
    }
    public void ConfirmResolution(bool decision)
    {
        // On accept, the dropdown's resolution goes into both the pending and the revert config,
        // so a later cancel keeps it. On decline or timeout, the revert resolution and full-screen
        // flag come back. Both paths save and stop the countdown.
        if (decision)
        {
            toBeSavedConfig.SetResolution(supportedResolutions[supportedResoluationsDropdown.value]);
            revertConfig.SetResolution(toBeSavedConfig.GetSelectedResolution());

            SetScreenResolution(toBeSavedConfig.GetSelectedResolution(), toBeSavedConfig.isFullScreen);
            UpdateSettingsUI(toBeSavedConfig);
        }
        else
        {
            SetScreenResolution(revertConfig.GetSelectedResolution(), revertConfig.isFullScreen);
            UpdateSettingsUI(revertConfig);
        }
        settingsSaveController.OnClickSaveSettings();
        ResolutionConfirmationPanel(false);
    }
    public void ConfirmSettings(bool decision)
    {
        // True applies the pending config; false re-applies the committed one. Either way the
        // setters rewrite toBeSavedConfig to match what was applied.
        if (decision)
        {
            ApplySettingsConfig(toBeSavedConfig);
        }
        else
        {
            ApplySettingsConfig(settingsConfig);
        }
    }

    public void SetScreenResolution(Resolution resolution, bool fullScreen)
    {
        // Applies width, height, full-screen mode and refresh rate in one call and writes nothing
        // to any config.
        Screen.SetResolution(resolution.width, resolution.height, fullScreen, resolution.refreshRate);
    }
    /// <summary>
    /// Only the full-screen flag changes here; the resolution stays as it is.
    /// </summary>
    public void SetFullScreen(bool b)
    {
        if (b)
        {
            fullScreenModeButtons[1].DeactivateAndUnlockHighlight();
            fullScreenModeButtons[0].ActivateAndLockHighlight();
        }
        else
        {
            fullScreenModeButtons[0].DeactivateAndUnlockHighlight();
            fullScreenModeButtons[1].ActivateAndLockHighlight();
        }
        toBeSavedConfig.isFullScreen = b;
        Screen.fullScreen = b;
    }
    /// <summary>
    /// textureQuality must be a valid index into textureQualityButtons. For masterTextureLimit, 0
    /// means full-size textures, 1 half, 2 quarter and 3 eighth.
    /// </summary>
    public void SetTextureQuality(int textureQuality)
    {
        for (int i = 0; i < textureQualityButtons.Count; i++)
        {
            textureQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        textureQualityButtons[textureQuality].ActivateAndLockHighlight();
        toBeSavedConfig.selectedTextureQuality = textureQuality;
        QualitySettings.masterTextureLimit = textureQuality;
    }

    #region Audio Settings

    /// <summary>
    /// The linear slider value is converted to decibels as 20·log10(value): 1 gives 0 dB, 0.5 about
    /// -6 dB and 0.1 gives -20 dB. A value of 0 gives negative infinity.
    /// </summary>
    public void SetMasterVolume(float value)
    {
        toBeSavedConfig.masterVolumeFloat = value;
        audioMixerGroup.audioMixer.SetFloat("MasterVolume", Mathf.Log10(value) * 20);
    }

    public void SetMusicVolume(float value)
    {
        toBeSavedConfig.musicVolumeFloat = value;
        audioMixerGroup.audioMixer.SetFloat("MusicVolume", Mathf.Log10(value) * 20);
    }

    public void SetSFXVolume(float value)
    {
        toBeSavedConfig.sfxVolumeFloat = value;
        audioMixerGroup.audioMixer.SetFloat("SFXVolume", Mathf.Log10(value) * 20);
    }

    #endregion

    #region LOD Settings

    /// <summary>
    /// Cameras without custom rendering settings are skipped. The loop bound goes through
    /// AllCameras, which refreshes the cache, and the body then indexes that same cached field.
    /// </summary>
    public void SetLODBias(int n)
    {
        toBeSavedConfig.lodBiasIndex = n;
        for (int i = 0; i < AllCameras.Length; i++)
        {
            if (allCameras[i].customRenderingSettings)
            {
                // FrameSettings is a struct, so this edit lands on a copy that takes effect only
                // once it is passed back through SetFrameSettings.
                FrameSettings settings = allCameras[i].renderingPathCustomFrameSettings;
                settings.lodBiasQualityLevel = n;
                SetFrameSettings(allCameras[i], settings);
            }
        }
    }

    #endregion

    #region Set Lighting Settings

    /// <summary>
    /// Sets the quality of the volume profile's Fog override. The volume is the current scene's,
    /// which is why SceneChanged calls this again for each new scene.
    /// </summary>
    public void SetFogLevel(int n)
    {
        toBeSavedConfig.volumetricFogQualityIndex = n;
        Fog fog;
        Volume.profile.TryGet(out fog);
        fog.quality.value = n;
    }

    /// <summary>
    /// Does the same as SetFogLevel and also moves the highlight to the chosen button; value must
    /// be a valid button index.
    /// </summary>
    public void SetVolumetricFogQuality(int value)
    {
        for (int i = 0; i < volumetricFogQualityButtons.Count; i++)
        {
            volumetricFogQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        volumetricFogQualityButtons[value].ActivateAndLockHighlight();
        toBeSavedConfig.volumetricFogQualityIndex = value;
        Fog fog;
        Volume.profile.TryGet(out fog);
        fog.quality.value = value;
    }
    #endregion

    #region VSync
    /// <summary>
    /// vSyncCount 0 turns vsync off, 1 syncs to every vertical blank and 2 to every second one; n
    /// must also be a valid button index.
    /// </summary>
    public void SetVSyncCount(int n)
    {
        for (int i = 0; i < vSyncSettingButtons.Count; i++)
        {
            vSyncSettingButtons[i].DeactivateAndUnlockHighlight();
        }
        vSyncSettingButtons[n].ActivateAndLockHighlight();
        toBeSavedConfig.vSyncCount = n;
        QualitySettings.vSyncCount = n;

    }
    /// <summary>
    /// target is an index, not a rate, and is stored as that index. It must be a valid button index
    /// before the mapping runs. On desktop platforms Unity ignores targetFrameRate while vSyncCount
    /// is not 0.
    /// </summary>
    public void SetTargetFramerate(int target)
    {
        for (int i = 0; i < framesPerSecondButtons.Count; i++)
        {
            framesPerSecondButtons[i].DeactivateAndUnlockHighlight();
        }
        framesPerSecondButtons[target].ActivateAndLockHighlight();
        toBeSavedConfig.targetFrameRate = target;
        int newTarget;
        // Choice 0 gives -1, Unity's platform default with no explicit cap. Choices 1 to 4 give
        // 30, 60, 90 and 120, and any other value falls back to 60.
        switch (target)
        {
            case 0:
                newTarget = -1;
                break;
            case 1:
                newTarget = 30;
                break;
            case 2:
                newTarget = 60;
                break;
            case 3:
                newTarget = 90;
                break;
            case 4:
                newTarget = 120;
                break;
            default:
                newTarget = 60;
                break;
        }
        Application.targetFrameRate = newTarget;
    }

    #endregion

    #region AntiAliasing

    /// <summary>
    /// The index is stored and handed to QualitySettings.antiAliasing without conversion.
    /// </summary>
    public void SetMSAACount(int n)
    {
        toBeSavedConfig.multiSampleAntiAliasing = n;
        QualitySettings.antiAliasing = n;
    }

    #endregion

    #region Shadow Settings

    /// <summary>
    /// The fourth button is highlighted whatever b is; SetShadowSetting calls this with true and
    /// then moves the highlight to the chosen level. Shadow maps are switched in the frame settings
    /// of cameras with custom rendering settings.
    /// </summary>
    public void SetShadowToggle(bool b)
    {
        for (int i = 0; i < shadowLevelButtons.Count; i++)
        {
            shadowLevelButtons[i].DeactivateAndUnlockHighlight();
        }
        shadowLevelButtons[3].ActivateAndLockHighlight();
        toBeSavedConfig.shadowToggle = b;
        for (int i = 0; i < AllCameras.Length; i++)
        {
            if (allCameras[i].customRenderingSettings)
            {
                FrameSettings settings = allCameras[i].renderingPathCustomFrameSettings;
                settings.SetEnabled(FrameSettingsField.ShadowMaps, b);
                SetFrameSettings(allCameras[i], settings);
            }
        }
        // Area-light shadows are switched only when a scene reference controller and its area
        // light manager exist.
        if (SceneReferenceController.SR != null && SceneReferenceController.SR.areaLightManager != null)
        {
            for (int i = 0; i < SceneReferenceController.SR.areaLightManager.areaLightBuildingModules.Count; i++)
            {

                SceneReferenceController.SR.areaLightManager.areaLightBuildingModules[i].lightModule.currentLightHD.EnableShadows(b);
            }
        }
    }

    /// <summary>
    /// Picking a shadow level switches shadows on first, and that call clears the highlights, which
    /// is why they are cleared again here. The level is then passed to every area light's shadow
    /// resolution.
    /// </summary>
    public void SetShadowSetting(int n)
    {
        SetShadowToggle(true);
        for (int i = 0; i < shadowLevelButtons.Count; i++)
        {
            shadowLevelButtons[i].DeactivateAndUnlockHighlight();
        }
        shadowLevelButtons[n].ActivateAndLockHighlight();
        toBeSavedConfig.shadowSetting = n;
        if (SceneReferenceController.SR != null && SceneReferenceController.SR.areaLightManager != null)
        {
            for (int i = 0; i < SceneReferenceController.SR.areaLightManager.areaLightBuildingModules.Count; i++)
            {
                SceneReferenceController.SR.areaLightManager.areaLightBuildingModules[i].lightModule.currentLightHD.SetShadowResolutionLevel(n);
            }
        }
    }

    #endregion

    #region VolumetricLights
    /// <summary>
    /// Turns the Volumetrics frame setting on or off for each camera with custom rendering
    /// settings; SceneChanged re-applies it for the new scene's cameras.
    /// </summary>
    public void SetVolumetricLights(bool value)
    {
        toBeSavedConfig.affectsVolumetric = value;
        for (int i = 0; i < AllCameras.Length; i++)
        {
            if (allCameras[i].customRenderingSettings)
            {
                FrameSettings settings = allCameras[i].renderingPathCustomFrameSettings;
                settings.SetEnabled(FrameSettingsField.Volumetrics, value);
                SetFrameSettings(allCameras[i], settings);
            }
        }
    }
    #endregion

    #region QualityLevel
    /// <summary>
    /// Passing true as the second argument applies expensive changes such as anti-aliasing right
    /// away. The quality level can reset other quality settings, which is why ApplySettingsConfig
    /// sets it first.
    /// </summary>
    public void SetQualityLevel(int value)
    {
        for (int i = 0; i < qualityLevelButtons.Count; i++)
        {
            qualityLevelButtons[i].DeactivateAndUnlockHighlight();
        }
        qualityLevelButtons[value].ActivateAndLockHighlight();
        toBeSavedConfig.qualitySettingsLevel = value;
        QualitySettings.SetQualityLevel(value, true);
    }
    #endregion
    #region Post-Processing

    #region SetBloom

    /// <summary>
    /// Bloom is switched in two places: the Bloom frame setting on custom-rendering cameras and the
    /// active flag of the volume profile's Bloom override.
    /// </summary>
    public void SetBloomToggle(bool value)
    {
        toBeSavedConfig.isBloom = value;
        for (int i = 0; i < bloomQualityButtons.Count; i++)
        {
            bloomQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        bloomQualityButtons[3].ActivateAndLockHighlight();

        for (int i = 0; i < AllCameras.Length; i++)
        {
            if (allCameras[i].customRenderingSettings)
            {
                FrameSettings settings = allCameras[i].renderingPathCustomFrameSettings;
                settings.SetEnabled(FrameSettingsField.Bloom, value);
                SetFrameSettings(allCameras[i], settings);
            }
        }
        Bloom bloom;
        Volume.profile.TryGet(out bloom);
        bloom.active = value;
    }

    /// <summary>
    /// Choosing a bloom level turns bloom on first. That call highlights the off button, which is
    /// why the highlights are cleared again before the chosen level is marked.
    /// </summary>
    public void SetBloomQuality(int value)
    {
        SetBloomToggle(true);
        for (int i = 0; i < bloomQualityButtons.Count; i++)
        {
            bloomQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        bloomQualityButtons[value].ActivateAndLockHighlight();
        toBeSavedConfig.bloomQuality = value;
        Bloom bloom;
        Volume.profile.TryGet(out bloom);
        bloom.quality.value = value;

    }
    #endregion

    #region SetDepthOfField
    /// <summary>
    /// Like bloom, depth of field is switched in both the camera frame settings and the volume
    /// profile's DepthOfField override.
    /// </summary>
    public void SetIsDepthOfFieldToggle(bool value)
    {
        toBeSavedConfig.isDepthOfField = value;
        for (int i = 0; i < depthOfFieldQualityButtons.Count; i++)
        {
            depthOfFieldQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        depthOfFieldQualityButtons[3].ActivateAndLockHighlight();

        for (int i = 0; i < AllCameras.Length; i++)
        {
            if (allCameras[i].customRenderingSettings)
            {
                FrameSettings settings = allCameras[i].renderingPathCustomFrameSettings;
                settings.SetEnabled(FrameSettingsField.DepthOfField, value);
                SetFrameSettings(allCameras[i], settings);
            }
        }
        DepthOfField depthOfField;
        Volume.profile.TryGet(out depthOfField);
        depthOfField.active = value;

    }

    /// <summary>
    /// Choosing a depth-of-field level turns the effect on first, then moves the highlight from the
    /// off button to the chosen level.
    /// </summary>
    public void SetDepthOfFieldQuality(int value)
    {
        SetIsDepthOfFieldToggle(true);
        for (int i = 0; i < depthOfFieldQualityButtons.Count; i++)
        {
            depthOfFieldQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        depthOfFieldQualityButtons[value].ActivateAndLockHighlight();
        toBeSavedConfig.depthOfFieldLevel = value;
        DepthOfField depthOfField;
        Volume.profile.TryGet(out depthOfField);
        depthOfField.quality.value = value;
    }
    #endregion

    #region AmbientOcclusion
    /// <summary>
    /// Unlike bloom and depth of field, ambient occlusion is switched only through the volume
    /// profile override, not through camera frame settings.
    /// </summary>
    public void SetAmbientOcclusionToggle(bool value)
    {
        for (int i = 0; i < ambientOcclusionQualityButtons.Count; i++)
        {
            ambientOcclusionQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        ambientOcclusionQualityButtons[3].ActivateAndLockHighlight();
        toBeSavedConfig.ambientOcclusionToggle = value;
        AmbientOcclusion ambientOcclusion;
        Volume.profile.TryGet(out ambientOcclusion);
        ambientOcclusion.active = value;
    }
    /// <summary>
    /// Choosing an ambient occlusion level turns the effect on first, then moves the highlight to
    /// the chosen level.
    /// </summary>
    public void SetAmbientOcclusionLevel(int value)
    {
        SetAmbientOcclusionToggle(true);
        for (int i = 0; i < ambientOcclusionQualityButtons.Count; i++)
        {
            ambientOcclusionQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        ambientOcclusionQualityButtons[value].ActivateAndLockHighlight();
        toBeSavedConfig.ambientOcclusionLevel = value;
        AmbientOcclusion ambientOcclusion;
        Volume.profile.TryGet(out ambientOcclusion);
        ambientOcclusion.quality.value = value;
    }
    #endregion

    #region SetMotionBlur

    /// <summary>
    /// Motion vectors and motion blur are enabled together in each custom-rendering camera's frame
    /// settings. The volume override's active flag is left as it is.
    /// </summary>
    public void SetMotionBlurToggle(bool value)
    {
        toBeSavedConfig.isMotionBlur = value;
        for (int i = 0; i < AllCameras.Length; i++)
        {
            if (allCameras[i].customRenderingSettings)
            {
                FrameSettings settings = allCameras[i].renderingPathCustomFrameSettings;
                settings.SetEnabled(FrameSettingsField.MotionVectors, value);
                settings.SetEnabled(FrameSettingsField.MotionBlur, value);
                SetFrameSettings(allCameras[i], settings);
            }
        }
    }

    /// <summary>
    /// Sets only the quality of the volume profile's MotionBlur override, without switching motion
    /// blur on, so the order of toggle and quality calls does not matter.
    /// </summary>
    public void SetMotionBlurQuality(int value)
    {
        toBeSavedConfig.motionBlurQuality = value;
        MotionBlur motionBlur;
        Volume.profile.TryGet(out motionBlur);
        motionBlur.quality.value = value;
    }
    #endregion
    #endregion

    #region FieldOfView

    public void SetFoV(float value)
    {
        // Any value of 3 or less is replaced by 60. A saved field of view of 0, for example, is
        // applied and stored as 60.
        if (value <= 3)
        {
            value = 60;
        }
        toBeSavedConfig.fieldOfView = value;
        for (int i = 0; i < AllCameraComps.Length; i++)
        {
            AllCameraComps[i].fieldOfView = value;
        }
    }


    #endregion

    #region Utils
    /// <summary>
    /// Each new scene brings its own cameras and volume, so volumetric lights and fog level are
    /// applied again from the committed config. The setters also write these two committed values
    /// into the pending config.
    /// </summary>
    private void SceneChanged(Scene from, Scene to)
    {
        SetVolumetricLights(settingsConfig.affectsVolumetric);
        SetFogLevel(settingsConfig.volumetricFogQualityIndex);
    }
    #endregion

    #region ISaveable
    public object CreateSaveData()
    {
        // A first save starts from defaultSettings, with the resolution taken from
        // Screen.currentResolution.
        return new SettingsConfig(defaultSettings, Screen.currentResolution);
    }
    public object SaveData()
    {
        // Saving commits the pending values: settingsConfig becomes a fresh copy of
        // toBeSavedConfig, so later edits to the pending config do not change what was saved.
        this.settingsConfig = new SettingsConfig(toBeSavedConfig);
        return settingsConfig;
    }

    public void LoadData(object loadData)
    {
        SettingsConfig loadConfig = (SettingsConfig) loadData;

        // Resolutions are fetched before the config is applied, so the dropdown has options when
        // UpdateSettingsUI picks one.
        FetchSupportedResolutions();

        settingsConfig = loadConfig;
        // A width, height or refresh rate of 0 means no resolution was saved, so the current
        // screen resolution is used. For example, a config created with zero width takes the
        // current resolution.
        if (settingsConfig.width == 0 || settingsConfig.height == 0 || settingsConfig.refreshRate == 0)
        {
            settingsConfig.SetResolution(Screen.currentResolution);
        }
        // Separate copies keep changes to the pending or revert config from touching the committed
        // one.
        toBeSavedConfig = new SettingsConfig(settingsConfig);
        revertConfig = new SettingsConfig(settingsConfig);
        ApplySettingsConfig(settingsConfig);
        UpdateSettingsUI(settingsConfig);
    }

    /// <summary>
    /// Sliders and dropdowns are set with SetValueWithoutNotify so their setters do not run.
    /// Assigning a toggle's isOn fires its listener when the value changes, and the texture toggles
    /// are invoked outright, so parts of this refresh also apply settings and write
    /// toBeSavedConfig.
    /// </summary>
    public void UpdateSettingsUI(SettingsConfig config)
    {
        // Resolution

        isFullScreenToggle.isOn = config.isFullScreen;
        // The full-screen toggle assignment above runs SetFullScreen when its value changes; the
        // highlight is then redrawn from the toggle's state.
        for (int i = 0; i < this.fullScreenModeButtons.Count; i++)
        {
            fullScreenModeButtons[i].DeactivateAndUnlockHighlight();
        }
        if (isFullScreenToggle.isOn)
        {
            fullScreenModeButtons[0].ActivateAndLockHighlight();
            fullScreenModeButtons[1].DeactivateAndUnlockHighlight();
        }
        else
        {
            fullScreenModeButtons[1].ActivateAndLockHighlight();
            fullScreenModeButtons[0].DeactivateAndUnlockHighlight();
        }

        masterVolumeSlider.SetValueWithoutNotify(config.masterVolumeFloat);
        musicVolumeSlider.SetValueWithoutNotify(config.musicVolumeFloat);
        sfxVolumeSlider.SetValueWithoutNotify(config.sfxVolumeFloat);

        if (this.supportedResolutions != null)
        {
            for (int i = 0; i < supportedResolutions.Length; i++)
            {
                // Resolutions are compared by their Resolution.ToString text, so width, height and
                // refresh rate must all match. With no match, the dropdown keeps its old value.
                if (config.GetSelectedResolution().ToString() == supportedResolutions[i].ToString())
                {
                    supportedResoluationsDropdown.SetValueWithoutNotify(i);
                    break;
                }
            }
        }

        // GraphicalSettings
        for (int i = 0; i < textureQualityButtons.Count; i++)
        {
            textureQualityButtons[i].DeactivateAndUnlockHighlight();
        }

        // The listener is invoked directly because assigning isOn fires only on a change. For
        // values 0 to 3, SetTextureQuality therefore always runs; any other value leaves every
        // texture button unhighlighted.
        switch (config.selectedTextureQuality)
        {
            case 0:
                textureQualityButtons[0].ActivateAndLockHighlight();
                textureUltraToggle.isOn = true;
                textureUltraToggle.onValueChanged.Invoke(true);
                break;
            case 1:
                textureQualityButtons[1].ActivateAndLockHighlight();
                textureHighToggle.isOn = true;
                textureHighToggle.onValueChanged.Invoke(true);
                break;
            case 2:
                textureQualityButtons[2].ActivateAndLockHighlight();
                textureMediumToggle.isOn = true;
                textureMediumToggle.onValueChanged.Invoke(true);
                break;
            case 3:
                textureQualityButtons[3].ActivateAndLockHighlight();
                textureLowToggle.isOn = true;
                textureLowToggle.onValueChanged.Invoke(true);
                break;
            default:
                break;
        }

        textureQualityDropdown.SetValueWithoutNotify(config.selectedTextureQuality);

        // Shadow highlights follow the shared layout: entries 0 to 2 for a level and entry 3 while
        // the shadows toggle is off.
        for (int i = 0; i < shadowLevelButtons.Count; i++)
        {
            shadowLevelButtons[i].DeactivateAndUnlockHighlight();
        }

        if (shadowsToggle.isOn)
        {
            switch (config.shadowSetting)
            {
                case 0:
                    shadowLevelButtons[0].ActivateAndLockHighlight();
                    break;
                case 1:
                    shadowLevelButtons[1].ActivateAndLockHighlight();
                    break;
                case 2:
                    shadowLevelButtons[2].ActivateAndLockHighlight();
                    break;
                default:
                    break;
            }
        }
        else
        {
            shadowLevelButtons[3].ActivateAndLockHighlight();
        }
        shadowLevelDropdown.SetValueWithoutNotify(config.shadowSetting);
        // When the value changes, this assignment runs SetShadowToggle through the toggle's
        // listener.
        shadowsToggle.isOn = config.shadowToggle;

        lodBiasDropdown.SetValueWithoutNotify(config.lodBiasIndex);
        affectsVolumetricToggle.isOn = config.affectsVolumetric;

        for (int i = 0; i < ambientOcclusionQualityButtons.Count; i++)
        {
            ambientOcclusionQualityButtons[i].DeactivateAndUnlockHighlight();
        }

        if (ambientOcclusionToggle.isOn)
        {
            switch (config.ambientOcclusionLevel)
            {
                case 0:
                    ambientOcclusionQualityButtons[0].ActivateAndLockHighlight();
                    break;
                case 1:
                    ambientOcclusionQualityButtons[1].ActivateAndLockHighlight();
                    break;
                case 2:
                    ambientOcclusionQualityButtons[2].ActivateAndLockHighlight();
                    break;
                default:
                    break;
            }
        }
        else
        {
            ambientOcclusionQualityButtons[3].ActivateAndLockHighlight();
        }
        ambientOcclusionToggle.isOn = config.ambientOcclusionToggle;
        ambientOcclusionQuality.SetValueWithoutNotify(config.ambientOcclusionLevel);

        for (int i = 0; i < vSyncSettingButtons.Count; i++)
        {
            vSyncSettingButtons[i].DeactivateAndUnlockHighlight();
        }
        // vsync counts outside 0 to 2 leave every vsync button unhighlighted.
        switch (config.vSyncCount)
        {
            case 0:
                vSyncSettingButtons[0].ActivateAndLockHighlight();
                break;
            case 1:
                vSyncSettingButtons[1].ActivateAndLockHighlight();
                break;
            case 2:
                vSyncSettingButtons[2].ActivateAndLockHighlight();
                break;
            default:
                break;
        }

        vsyncDropdown.SetValueWithoutNotify(config.vSyncCount);

        for (int i = 0; i < framesPerSecondButtons.Count; i++)
        {
            framesPerSecondButtons[i].DeactivateAndUnlockHighlight();
        }

        // Any value outside 0 to 4 highlights the first button, matching no explicit cap.
        switch (config.targetFrameRate)
        {
            case 0:
                framesPerSecondButtons[0].ActivateAndLockHighlight();
                break;
            case 1:
                framesPerSecondButtons[1].ActivateAndLockHighlight();
                break;
            case 2:
                framesPerSecondButtons[2].ActivateAndLockHighlight();
                break;
            case 3:
                framesPerSecondButtons[3].ActivateAndLockHighlight();
                break;
            case 4:
                framesPerSecondButtons[4].ActivateAndLockHighlight();
                break;
            default:
                framesPerSecondButtons[0].ActivateAndLockHighlight();
                break;
        }

        antiAliasingDropdown.SetValueWithoutNotify(config.multiSampleAntiAliasing);

        for (int i = 0; i < qualityLevelButtons.Count; i++)
        {
            qualityLevelButtons[i].DeactivateAndUnlockHighlight();
        }

        switch (config.qualitySettingsLevel)
        {
            case 0:
                qualityLevelButtons[0].ActivateAndLockHighlight();
                break;
            case 1:
                qualityLevelButtons[1].ActivateAndLockHighlight();
                break;
            case 2:
                qualityLevelButtons[2].ActivateAndLockHighlight();
                break;
            case 3:
                qualityLevelButtons[3].ActivateAndLockHighlight();
                break;
            default:
                break;
        }
        qualityLevelDropdown.SetValueWithoutNotify(config.qualitySettingsLevel);

        for (int i = 0; i < volumetricFogQualityButtons.Count; i++)
        {
            volumetricFogQualityButtons[i].DeactivateAndUnlockHighlight();
        }
        // With no default case, a fog index above 2 leaves every fog button unhighlighted.
        switch (config.volumetricFogQualityIndex)
        {
            case 0:
                volumetricFogQualityButtons[0].ActivateAndLockHighlight();
                break;
            case 1:
                volumetricFogQualityButtons[1].ActivateAndLockHighlight();
                break;
            case 2:
                volumetricFogQualityButtons[2].ActivateAndLockHighlight();
                break;
        }

        volumetricFogQualityDropdown.SetValueWithoutNotify(config.volumetricFogQualityIndex);
        // Set without notify, so SetFoV does not run and the cameras keep their current field of
        // view.
        fieldOfViewSlider.SetValueWithoutNotify(config.fieldOfView);

        affectsVolumetricToggle.isOn = config.affectsVolumetric;

        if (isDepthOfFieldToggle.isOn)
        {
            for (int i = 0; i < depthOfFieldQualityButtons.Count; i++)
            {
                depthOfFieldQualityButtons[i].DeactivateAndUnlockHighlight();
            }
            switch (config.depthOfFieldLevel)
            {
                case 0:
                    depthOfFieldQualityButtons[0].ActivateAndLockHighlight();
                    break;
                case 1:
                    depthOfFieldQualityButtons[1].ActivateAndLockHighlight();
                    break;
                case 2:
                    depthOfFieldQualityButtons[2].ActivateAndLockHighlight();
                    break;
                default:
                    break;
            }
        }
        else
        {
            depthOfFieldQualityButtons[3].ActivateAndLockHighlight();
        }
        // These toggle assignments run the depth-of-field, bloom and motion blur setters only when
        // the value actually changes.
        isDepthOfFieldToggle.isOn = config.isDepthOfField;
        depthOfFieldDropdown.SetValueWithoutNotify(config.depthOfFieldLevel);

        if (isBloomToggle.isOn)
        {
            for (int i = 0; i < bloomQualityButtons.Count; i++)
            {
                bloomQualityButtons[i].DeactivateAndUnlockHighlight();
            }
            switch (config.bloomQuality)
            {
                case 0:
                    bloomQualityButtons[0].ActivateAndLockHighlight();
                    break;
                case 1:
                    bloomQualityButtons[1].ActivateAndLockHighlight();
                    break;
                case 2:
                    bloomQualityButtons[2].ActivateAndLockHighlight();
                    break;
                default:
                    break;
            }
        }
        else
        {
            bloomQualityButtons[3].ActivateAndLockHighlight();
        }
        isBloomToggle.isOn = config.isBloom;
        bloomDropdown.SetValueWithoutNotify(config.bloomQuality);

        isMotionBlurToggle.isOn = config.isMotionBlur;
        motionBlurDropdown.SetValueWithoutNotify(config.motionBlurQuality);
    }
    #endregion
    /// <summary>
    /// Each setter writes into toBeSavedConfig as well as applying the value, so after this call
    /// the pending config mirrors config. Level setters switch their features on, so a feature
    /// that is off is switched off again after its level.
    /// </summary>
    public void ApplySettingsConfig(SettingsConfig config)
    {
        if (config == null)
        {
            Debug.LogError("Config to apply is null");
            return;
        }

        // The setters write into toBeSavedConfig, which may be config itself, so the values are
        // read from a copy.
        config = new SettingsConfig(config);
        // The quality level comes first, with expensive changes allowed, since it resets vsync,
        // anti-aliasing and texture quality that the settings below then set.
        SetQualityLevel(config.qualitySettingsLevel);
        SetFullScreen(config.isFullScreen);
        SetMasterVolume(config.masterVolumeFloat);
        SetMusicVolume(config.musicVolumeFloat);
        SetSFXVolume(config.sfxVolumeFloat);
        // SetScreenResolution writes nothing to toBeSavedConfig, so the pending resolution fields
        // keep their earlier values; only ConfirmResolution and LoadData change them.
        SetScreenResolution(config.GetSelectedResolution(), config.isFullScreen);
        SetTextureQuality(config.selectedTextureQuality);
        SetShadowSetting(config.shadowSetting);
        if (!config.shadowToggle)
        {
            SetShadowToggle(false);
        }
        // The LOD bias, fog and volumetric settings reach only the cameras and volume that exist
        // in the current scene.
        SetLODBias(config.lodBiasIndex);
        SetFogLevel(config.volumetricFogQualityIndex);
        SetVolumetricLights(config.affectsVolumetric);
        SetAmbientOcclusionLevel(config.ambientOcclusionLevel);
        if (!config.ambientOcclusionToggle)
        {
            SetAmbientOcclusionToggle(false);
        }
        SetVSyncCount(config.vSyncCount);
        // Both the vsync count and the frame-rate choice must be valid indexes into their button
        // lists, or these calls throw before the settings below are applied.
        SetTargetFramerate(config.targetFrameRate);
        SetMSAACount(config.multiSampleAntiAliasing);
        SetFoV(config.fieldOfView);
        SetBloomQuality(config.bloomQuality);
        if (!config.isBloom)
        {
            SetBloomToggle(false);
        }
        SetDepthOfFieldQuality(config.depthOfFieldLevel);
        if (!config.isDepthOfField)
        {
            SetIsDepthOfFieldToggle(false);
        }
        // Motion blur has no level that switches it on, so the toggle and the quality can be
        // applied in this order without a correction.
        SetMotionBlurToggle(config.isMotionBlur);
        SetMotionBlurQuality(config.motionBlurQuality);
    }

    #region Settings Managers

    /// <summary>
    /// The menus and their tab buttons are parallel arrays: entry i of each belongs to the same
    /// tab, and the button array must be at least as long as the menu array.
    /// </summary>
    public GameObject[] fullscreenSettingsMenus;
    public SharedButtonBehaviour[] fullscreenSettingsMenuButtons;
    /// <summary>
    /// Hides every menu and clears every tab highlight, then shows and highlights only the one at
    /// index. Index 0 also refreshes the settings UI from settingsConfig.
    /// </summary>
    public void SetMenuToOpen(int index)
    {
        for (int i = 0; i < fullscreenSettingsMenus.Length; i++)
        {
            fullscreenSettingsMenus[i].SetActive(false);
            fullscreenSettingsMenuButtons[i].DeactivateAndUnlockHighlight();
        }
        fullscreenSettingsMenus[index].SetActive(true);
        fullscreenSettingsMenuButtons[index].ActivateAndLockHighlight();

        if (index == 0)
        {
            UpdateSettingsUI(settingsConfig);
        }
    }



    #endregion

    #region Config

    /// <summary>
    /// Marked Serializable and holds plain fields, so a whole config can be stored and copied. The
    /// field initializers give the values of a config that has never been edited.
    /// </summary>
    [Serializable]
    public class SettingsConfig
    {

        #region Audio Settings
        /// <summary>
        /// The default of 0.5 on each channel gives about -6 dB once passed through the setters'
        /// decibel conversion.
        /// </summary>
        public float masterVolumeFloat = 0.5f;
        public float musicVolumeFloat = 0.5f;
        public float sfxVolumeFloat = 0.5f;


        #endregion Audio Settings

        #region Resolution Settings
        public bool isFullScreen = true;
        /// <summary>
        /// A value of 0 in width, height or refreshRate counts as no saved resolution in LoadData.
        /// </summary>
        public int width;
        public int height;
        public int refreshRate;
        #endregion Resolution Settings


        #region Graphic Settings

        #region Textures
        /// <summary>
        /// The default of 2 selects the medium toggle and a masterTextureLimit of 2.
        /// </summary>
        public int selectedTextureQuality = 2;
        #endregion
        #region PositionProcessing
        public bool isMotionBlur = false, isDepthOfField = true;
        /// <summary>
        /// The quality fields are indexes into the matching button lists and volume quality values.
        /// </summary>
        public int motionBlurQuality = 0, depthOfFieldLevel = 1, bloomQuality = 1;
        public bool isBloom = true;
        public float fieldOfView = 60;
        #endregion

        #region AntiAliasing
        /// <summary>
        /// The default of 0 goes unchanged to QualitySettings.antiAliasing.
        /// </summary>
        public int multiSampleAntiAliasing;
        #endregion

        #region VSync

        /// <summary>
        /// The default of 1 syncs to every vertical blank.
        /// </summary>
        public int vSyncCount = 1;
        #endregion
        #region FPS
        /// <summary>
        /// Holds the choice index, not a rate: the default of 2 maps to 60 frames per second in
        /// SetTargetFramerate.
        /// </summary>
        public int targetFrameRate = 2;
        #endregion

        #region Shadows
        /// <summary>
        /// The default level 1 has shadows on; shadowToggle decides whether ApplySettingsConfig
        /// switches them off again.
        /// </summary>
        public int shadowSetting = 1;
        public bool shadowToggle = true;
        #endregion

        #region LOD
        public int lodBiasIndex;
        #endregion

        #region Volumetrics

        /// <summary>
        /// The default fog index of 2 highlights the third fog button.
        /// </summary>
        public int volumetricFogQualityIndex = 2;
        public bool affectsVolumetric = true;
        #endregion

        #region QualityLevel
        /// <summary>
        /// The default of 1 is passed to QualitySettings.SetQualityLevel as a quality level index.
        /// </summary>
        public int qualitySettingsLevel = 1;
        #endregion

        #region Ambient Occlusion

        public bool ambientOcclusionToggle = true;
        public int ambientOcclusionLevel = 1;

        #endregion

        #endregion
        #region Constructors Getter Setter

        /// <summary>
        /// Copies every field, so the new config shares nothing with config. Because this class
        /// declares constructors, C# gives it no parameterless one, and configs made in code come
        /// from copying another.
        /// </summary>
        public SettingsConfig(SettingsConfig config)
        {
            this.masterVolumeFloat = config.masterVolumeFloat;
            this.musicVolumeFloat = config.musicVolumeFloat;
            this.sfxVolumeFloat = config.sfxVolumeFloat;
            this.isFullScreen = config.isFullScreen;
            this.width = config.width;
            this.height = config.height;
            this.refreshRate = config.refreshRate;
            this.selectedTextureQuality = config.selectedTextureQuality;
            this.isDepthOfField = config.isDepthOfField;
            this.depthOfFieldLevel = config.depthOfFieldLevel;
            this.isBloom = config.isBloom;
            this.bloomQuality = config.bloomQuality;
            this.isMotionBlur = config.isMotionBlur;
            this.motionBlurQuality = config.motionBlurQuality;
            this.fieldOfView = config.fieldOfView;
            this.multiSampleAntiAliasing = config.multiSampleAntiAliasing;
            this.vSyncCount = config.vSyncCount;
            this.targetFrameRate = config.targetFrameRate;
            this.shadowSetting = config.shadowSetting;
            this.shadowToggle = config.shadowToggle;
            this.lodBiasIndex = config.lodBiasIndex;
            this.volumetricFogQualityIndex = config.volumetricFogQualityIndex;
            this.affectsVolumetric = config.affectsVolumetric;
            this.qualitySettingsLevel = config.qualitySettingsLevel;
            this.ambientOcclusionToggle = config.ambientOcclusionToggle;
            this.ambientOcclusionLevel = config.ambientOcclusionLevel;
        }
        /// <summary>
        /// Copies config and then replaces its resolution; CreateSaveData uses this to pair the
        /// defaults with the current screen resolution.
        /// </summary>
        public SettingsConfig(SettingsConfig config, Resolution resolution) : this(config)
        {
            SetResolution(resolution);
        }

        /// <summary>
        /// Builds a new Resolution from the three stored fields; a config with no saved resolution
        /// yields zeros.
        /// </summary>
        public Resolution GetSelectedResolution()
        {
            Resolution resolution = new Resolution();
            resolution.width = this.width;
            resolution.height = this.height;
            resolution.refreshRate = this.refreshRate;
            return resolution;
        }

        /// <summary>
        /// Stores only width, height and refresh rate; the full-screen flag is kept separately in
        /// isFullScreen.
        /// </summary>
        public void SetResolution(Resolution resolution)
        {
            this.width = resolution.width;
            this.height = resolution.height;
            this.refreshRate = resolution.refreshRate;
        }
        #endregion
    }
    #endregion
}
