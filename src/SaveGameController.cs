/*
 * Manages the save files kept in the Saves folder under the persistent data path. RefreshSaveFiles
 * rebuilds the shared saveFileInfo array, newest first, and the display, delete-all and button
 * code read it, so it must be refreshed before each use. The list view builds one
 * SavedGameButtonBehaviour per file inside the scroll view picked by InitialiseSaveLoadMenu. Load,
 * write, overwrite and delete requests usually pass through the global confirmation panel before
 * they reach SaveLoadGame. An unscaled countdown in Update starts timestamped auto-saves when
 * IsAutoSaveAllowed passes, and SavableEntity state is gathered into and restored from
 * Game.current, with restoring split by SavableType so callers can order it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SaveGameController : MonoBehaviour, IInitialise
{
    SaveLoadMenuType saveLoadMenuType;
    /// <summary>
    /// Indexed in parallel with scrollViewContentParents by the menuType passed to
    /// InitialiseSaveLoadMenu, so both arrays need a matching entry for every menu type used.
    /// </summary>
    [SerializeField]
    GameObject[] saveGameInventories;
    [SerializeField]
    GameObject[] scrollViewContentParents;
    public PersistantController persistantController;
    /// <summary>
    /// Set only by InitialiseSaveLoadMenu. While it is null, SharedDisplayPreviousSaveFiles still
    /// destroys the old buttons but builds no new ones.
    /// </summary>
    GameObject scrollViewContentParent;

    //previous save files
    [SerializeField]
    GameObject previousSavePrefab;
    [SerializeField]
    GameObject noPreviousSavesPrefab;
    /// <summary>
    /// The buttons currently shown. Each one is inserted at index 0, so this list runs in reverse
    /// of saveFileInfo, with the oldest file first.
    /// </summary>
    [SerializeField]
    List<SavedGameButtonBehaviour> savedGameBehaviours;
    /// <summary>
    /// Rebuilt by RefreshSaveFiles and ordered by creation time, newest first. Awake fills it, so
    /// it is non-null before any menu reads its Length.
    /// </summary>
    [SerializeField]
    public FileInfo[] saveFileInfo;
    /// <summary>
    /// The placeholder shown when the folder is empty. It is kept so the next rebuild can destroy
    /// it.
    /// </summary>
    GameObject noPreviousSavesObject;

    #region UIVariables
    #region Menu Panels
    [SerializeField]
    PersistantController mainController;
    
    #region Save/Load Panel
    [Header("Save/Load")]
    public Text headerText;
    [SerializeField]
    string saveGameHeaderTextKey;
    [SerializeField]
    string loadGameHeaderTextKey;
    #endregion

    #region Load File Preview
    [Header("Load File Preview")]
    public Image filePreviewImage;
    [SerializeField]
    string filePreviewNameTextKey;
    public Text filePreviewNameText;
    [SerializeField]
    string filePreviewSaveVersionTextKey;
    public Text filePreviewSaveVersionText;
    [SerializeField]
    string filePreviewPlayTimeTextKey;
    public Text filePreviewPlayTimeText;
    #endregion
    #endregion

    #region Auto Save
    /// <summary>
    /// Seconds between auto-saves. The countdown starts from this value in Initialise and resets to
    /// it after every auto-save.
    /// </summary>
    [Header("AutoSave")]
    public float autoSaveTimer;
    [HideInInspector]
    public bool autoSaveTimerActive = false;
    [HideInInspector]
    public float remainingTimeUntilAutoSave;
    /// <summary>
    /// Gates the whole countdown in Update. Initialise alone starts the timer but produces no
    /// auto-saves while this is false.
    /// </summary>
    [SerializeField]
    bool isAutoSave = false;
    /// <summary>
    /// Prefixes for generated save names. AutoSaveGame appends a timestamp in brackets, so each
    /// call makes a new file rather than replacing one.
    /// </summary>
    public const string AUTOSAVENAME = "AutoSave";
    public const string QUICKSAVENAME = "QuickSave";
    #endregion

    #region Thumbnail
    public RenderTexture renderTextureThumbnail;
    #endregion

    #region Latest Save Version
    [Header("Latest Save Version")]
    public bool outdatedSaveFilesAllowed;
    /// <summary>
    /// Saves whose version is below this value are refused by LoadGame unless
    /// outdatedSaveFilesAllowed is true.
    /// </summary>
    public int latestSaveVersion;
    #endregion

    #region SaveFileDisplay
    [SerializeField]
    Text saveFileDisplayName;
    [SerializeField]
    Text saveFileDisplayTimePlayed;
    [SerializeField]
    Text saveFileDisplaySaveVersion;
    public Image saveFileDisplayPreviewImage;

    public Text saveLoadMenuHeaderText;
    #endregion

    /// <summary>
    /// Set by StageLoadGame. OnClickLoadGame and OnClickSaveGame dereference it, so a file must be
    /// selected before either button is used.
    /// </summary>
    SavedGameButtonBehaviour currentlySelectedSaveFile;




    #endregion

    #region Savable Entities
    /// <summary>
    /// Filled by LoadInstantiatedPrefabs. LoadObjectData searches only this list for every
    /// SavableType except the four scene-wide ones.
    /// </summary>
    [SerializeField]
    public List<SavableEntity> instantiatedSavableEntities = new List<SavableEntity>();
    #endregion

    #region Interface Methods



    /// <summary>
    /// Starts the auto-save countdown at the full interval; the isLoaded flag is not read.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        remainingTimeUntilAutoSave = autoSaveTimer;
        autoSaveTimerActive = true; 
        
    }

    public void Awake()
    {

        RefreshSaveFiles();
    }
    public void Update()
    {
        // The countdown uses unscaled time, so it keeps running while the game is paused. Once it
        // reaches zero it stays there until IsAutoSaveAllowed returns true, and the save then
        // happens on the first allowed frame.
        if (isAutoSave)
        {
            if (autoSaveTimerActive)
            {
                // Each frame removes at most 0.33333 s, so a long hitch cannot use up the interval
                // at once. For example, a 2-second stall only takes 0.33333 off the remaining
                // time.
                remainingTimeUntilAutoSave -= Mathf.Min(Time.unscaledDeltaTime, 0.33333f);
                if (remainingTimeUntilAutoSave <= 0f && IsAutoSaveAllowed())
                {
                    // The timer is reset before saving, so the next interval is counted from this
                    // save.
                    remainingTimeUntilAutoSave = autoSaveTimer;
                    AutoSaveGame(AUTOSAVENAME);
                }
            }
        }
    }
    /// <summary>
    /// Returns false when the scene references or menu controller are missing, while an object is
    /// being placed, while a path is being drawn, or while timeScale is 0. Only then does Update
    /// allow an auto-save.
    /// </summary>
    public bool IsAutoSaveAllowed()
    {
        //null checks
        if (!SceneReferenceController.SR)
        {
            return false;
        }
        else if (SceneReferenceController.SR.menuController == null)
        {
            return false;
        }

        if (SceneReferenceController.SR.objectPlacement.ObjectToPlaceState == ObjectToPlaceState.ObjectToPlace)
        {
            return false;
        }
        else if (SceneReferenceController.SR.pathController.isDrawingPath)
        {
            return false;
        }
        else if (Time.timeScale == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    #endregion
    #region Save & Load Methods
    /// <summary>
    /// Hides every inventory panel and then shows the one at menuType, so only one is ever active.
    /// That same index chooses the scroll view that later receives the file buttons, and an index
    /// past either array throws.
    /// </summary>
    public void InitialiseSaveLoadMenu(int menuType)
    {
        for (int i = 0; i < saveGameInventories.Length; i++)
        {
            saveGameInventories[i].SetActive(false);
        }
        saveGameInventories[menuType].SetActive(true);
        scrollViewContentParent = scrollViewContentParents[menuType];
    }
    public void RefreshSaveFiles()
    {
        //refreshes the save files
        if (saveFileInfo != null)
        {
            Array.Clear(saveFileInfo, 0, saveFileInfo.Length);
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves"))
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/Saves/");
        // Lists every file in the folder regardless of extension, with the newest creation time
        // first.
        saveFileInfo = directoryInfo.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
    }




    /// <summary>
    /// An empty name is only logged and nothing is saved. Otherwise the save runs with the
    /// overwrite flag set.
    /// </summary>
    public void OnClickConfirmNewSaveFile(string fileName)
    {
        if (fileName == "" || fileName == string.Empty)
        {
            Debug.LogError("No file name for save file");
        }
        else
        {
            persistantController.saveGameController.SaveGame(fileName, true);
        }
    }
    public void OnClickConfirmOverwriteSaveFile(string oldFilePath, string fileName)
    {
        if (fileName == "" || fileName == string.Empty)
        {
            Debug.LogError("No file name for save file");
        }
        else
        {
            try
            {
                // The new save is written first, and the old file is removed only when its name
                // differs from the new one. Renaming while overwriting therefore leaves a single
                // file, and if the save throws, the old file is kept and only the stack trace is
                // logged.
                persistantController.saveGameController.SaveGame(fileName, true);
                if (Path.GetFileName(oldFilePath) != fileName)
                    persistantController.saveGameController.DeleteSave(oldFilePath);
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
            }

        }
    }
    public void SaveGame(string gameName, bool isOverwritingSaveFile)
    {
        // Both folders are created on demand, so saving works on a first run before any save
        // exists.
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Saves"))
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/SavesThumbnails"))
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/SavesThumbnails");


        SaveLoadGame.CreateNewSaveAsync(gameName, Game.current, Application.persistentDataPath + "/Saves", isOverwritingSaveFile);

        // The file list is refreshed straight after the save call so saveFileInfo includes the new
        // name.
        RefreshSaveFiles();
        CaptureThumbnail(gameName);
    }

    public void StartAutoSaveDIsplayText()
    {
        SceneReferenceController.SR.menuController.menuControllerAlerts.ActivateAutoSaveIcon();
    }
    public void QuickSaveAction()
    {
        UnityEngine.Debug.Log("QuickSaved: " + Time.time.ToString());
        StartAutoSaveDIsplayText();
        // Any building or drawing placement is cancelled before the quick save. Unlike the
        // auto-save path, this one does not consult IsAutoSaveAllowed.
        SceneReferenceController.SR.objectPlacement.CancelBuildingPlacement();
        SceneReferenceController.SR.objectPlacement.CancelDrawingPlacement();
        AutoSaveGame(QUICKSAVENAME);
    }
    public void AutoSaveGame(string saveName)
    {
        UnityEngine.Debug.Log("AutoSaved: " + Time.time.ToString());

        StartAutoSaveDIsplayText();

        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Saves"))
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Saves");

        // The time part uses underscores instead of colons, which Windows file names cannot
        // contain. For example, 14:05:09 becomes "14_05_09", giving "AutoSave(<long date>
        // 14_05_09)". The date part follows the current culture.
        string currentTime = System.DateTime.Now.ToLongDateString() + " " + System.DateTime.Now.ToString("HH_mm_ss");
        SaveLoadGame.CreateNewSaveAsync(saveName + "(" + currentTime + ")", Game.current, Application.persistentDataPath + "/Saves", false);
        RefreshSaveFiles();
    }
    /// <summary>
    /// A null Game.current after the load call is treated as a failed read: the error panel is
    /// shown and the scene is not changed.
    /// </summary>
    public void LoadGame(string path)
    {
        SaveLoadGame.LoadPreviousGame(path);

        if (Game.current == null)
        {
            persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.LoadFileError, "", null);
            Debug.LogError("ERROR: Couldn't load save file");
            return;
        }

        if (!outdatedSaveFilesAllowed)
        {
            // For example, with latestSaveVersion 5 a version-4 file is refused and the outdated
            // panel is shown instead.
            if (Game.current.SaveVersion < latestSaveVersion)
            {
                persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.OutdatedSaveVersion, "", null);
                Debug.LogError("ERROR: outdated save file");
                return;
            }
        }
        // The game is flagged as loaded before scene index 2 is loaded.
        mainController.isLoadedGame = true;
        mainController.menuControllerGameStart.ToggleSharedPauseMenu(false);
        mainController.sceneController.LoadScene(2);
    }
    public void ResetAllButtonHighlights()
    {
        // Clears the highlight on every listed button. SavedGameButtonBehaviour calls this before
        // locking its own highlight, so only one entry stays highlighted.
        for (int i = 0; i < savedGameBehaviours.Count; i++)
        {
            savedGameBehaviours[i].sharedButtonBehaviour.DeactivateAndUnlockHighlight();
        }
    }
    //Button Functions
    public void SharedDisplayPreviousSaveFiles()
    {

        // Rebuilds the list view from scratch: the file list is refreshed, every old button and
        // the empty placeholder are destroyed, and new buttons are created. Unity's Destroy takes
        // effect at the end of the frame, so the old objects briefly coexist with the new ones.
        RefreshSaveFiles();

        if (!Directory.Exists(Application.persistentDataPath + "/Saves/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Saves/");
        }

        for (int i = 0; i < savedGameBehaviours.Count; i++)
        {
            Destroy(savedGameBehaviours[i].gameObject);
        }
        if (noPreviousSavesObject != null)
            Destroy(noPreviousSavesObject);
        savedGameBehaviours.Clear();
        //exit if we do not have a scroll view content parent selected

        if (!scrollViewContentParent)
            return;

        // Each file gets a button parented to the active scroll view content. The controller and
        // the file's FileInfo are handed to the button, and its label shows the file name with its
        // extension.
        if (saveFileInfo.Length != 0)
        {

            for (int i = 0; i < saveFileInfo.Length; i++)
            {
                GameObject prefabButton = Instantiate(previousSavePrefab, Vector3.zero, Quaternion.identity);
                // Assigning transform.parent keeps the world transform, so the local position,
                // scale and rotation are set again after reparenting.
                prefabButton.transform.parent = scrollViewContentParent.transform;
                prefabButton.transform.localPosition = scrollViewContentParent.transform.localPosition;
                prefabButton.transform.localScale = new Vector3(1, 1, 1);
                prefabButton.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                SavedGameButtonBehaviour savedGameButtonBehaviour = prefabButton.GetComponent<SavedGameButtonBehaviour>();
                savedGameBehaviours.Insert(0, savedGameButtonBehaviour);
                savedGameButtonBehaviour.saveGameController = this;
                savedGameButtonBehaviour.saveFileInfo = saveFileInfo[i];
                savedGameButtonBehaviour.savedGameNameText.text = savedGameButtonBehaviour.saveFileInfo.Name;

            }
        }
        else
        {
            // When the folder is empty, a single placeholder is created instead, and it is
            // remembered so the next rebuild can remove it.
            GameObject prefabButton = Instantiate(noPreviousSavesPrefab, Vector3.zero, Quaternion.identity);
            prefabButton.transform.parent = scrollViewContentParent.transform;
            prefabButton.transform.localPosition = scrollViewContentParent.transform.position;
            prefabButton.transform.localRotation = Quaternion.Euler(0, 0, 0);
            prefabButton.transform.localScale = new Vector3(0, 0, 0);
            noPreviousSavesObject = prefabButton;

        }
    }

    /// <summary>
    /// Reads the whole save file to build its summary. A null result from SaveFileDisplayInfo makes
    /// the button show error values.
    /// </summary>
    public void LoadSaveFileInfo(SavedGameButtonBehaviour savedGameBehaviour)
    {
        Game game = SaveFileDisplayInfo(savedGameBehaviour.saveFileInfo.FullName);
        savedGameBehaviour.SetSaveFileDisplayInfo(game);
    }

    /// <summary>
    /// Rebuilds the list, then sets the header and the save button's visibility. CheckMenuItems
    /// later reads that visibility to tell which menu is open.
    /// </summary>
    public void OnClickDisplayPreviousSaves(bool isLoadMenu)
    {
        SharedDisplayPreviousSaveFiles();

        if (isLoadMenu)
        {
            saveLoadMenuHeaderText.text = "LOAD GAME";
            persistantController.menuControllerGameStart.saveGameButton.SetActive(false);
        }
        else
        {
            saveLoadMenuHeaderText.text = "SAVE GAME";
            persistantController.menuControllerGameStart.saveGameButton.SetActive(true);
        }
    }

    public void StageLoadGame(SavedGameButtonBehaviour savedGameButtonBehaviour)
    {
        LoadSaveFileInfo(savedGameButtonBehaviour);

        currentlySelectedSaveFile = savedGameButtonBehaviour;

        saveFileDisplayName.text = savedGameButtonBehaviour.saveFileDisplayInformation.name;

        // Playtime is in seconds. For example, 3725 becomes "01:02:05", and because hh is only the
        // hours component, whole days are not shown.
        TimeSpan t = TimeSpan.FromSeconds(savedGameButtonBehaviour.saveFileDisplayInformation.playtime);
        saveFileDisplayTimePlayed.text = t.ToString(@"hh\:mm\:ss");

        saveFileDisplaySaveVersion.text = savedGameButtonBehaviour.saveFileDisplayInformation.saveVersion.ToString();
        
    }

    public void OnClickLoadGame()
    {
        // Loads the staged file directly; the confirmation step used by the list buttons is
        // skipped here.
        persistantController.saveGameController.LoadGame(currentlySelectedSaveFile.saveFileInfo.FullName);
    }
    public void OnClickSaveGame()
    {
        // Opens the overwrite confirmation for the staged file.
        currentlySelectedSaveFile.OnClickOverwriteSave();
    }

    public Game SaveFileDisplayInfo(string path)
    {
        // Reads the file through SaveLoadGame and casts the result to Game.
        return (Game)SaveLoadGame.LoadPreviousSaveFile(path);
    }

    public void ShowInExplorer()
    {
        // Converts the path to backslashes and asks explorer.exe to open the Saves folder.
        string savesPath = (Application.persistentDataPath + "/Saves/").Replace("/", "\\");
        System.Diagnostics.Process.Start("explorer.exe", "/select," + savesPath);
    }
    public void DeleteSave(string gamePath)
    {
        SaveLoadGame.DeleteSave(gamePath);
        // Rebuilds the list afterwards so the deleted file's button disappears.
        CheckMenuItems();
    }
    /// <summary>
    /// Called once the confirmation panel's choice is accepted, so it deletes at once.
    /// </summary>
    public void DeleteSaveConfirmation(string filePath)
    {
        DeleteSave(filePath);
    }
    public void LoadSaveFileConfirmation(string filePath)
    {
        LoadGame(filePath);
    }
    public void DeleteAllSavesConfirmation()
    {
        persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.DeleteAllSaves, "", null);
    }
    public void DeleteAllSaves()
    {
        // Refreshes first so that every file currently on disk is deleted, not just the ones
        // listed when the menu was last built.
        RefreshSaveFiles();
        for (int i = 0; i < saveFileInfo.Length; i++)
        {
            SaveLoadGame.DeleteSave(saveFileInfo[i].FullName);
        }
        CheckMenuItems();
    }


    /// <summary>
    /// A visible save button means the save menu is open, so the list is rebuilt in save mode;
    /// otherwise it is rebuilt in load mode.
    /// </summary>
    public void CheckMenuItems()
    {
        if (persistantController.menuControllerGameStart.saveGameButton.activeSelf)
        {
            OnClickDisplayPreviousSaves(false);
        }
        else
        {
            OnClickDisplayPreviousSaves(true);
        }
    }

    #endregion
    #region ManualSave

    /// <summary>
    /// Maps uniqueId to prefabId for every runtime-spawned entity that is ready to save, and
    /// replaces Game.current.savedPrefabData wholesale. If two entities share an id, the later one
    /// wins.
    /// </summary>
    public void SaveInstantiatedPrefabs()
    {
        Dictionary<string, string> instantiatedPrefabData = new Dictionary<string, string>();
        SavableEntity[] savableEntities = FindObjectsOfType<SavableEntity>();
        for (int i = 0; i < savableEntities.Length; i++)
        {
            if (savableEntities[i].isInstantiated && savableEntities[i].isReadyToSave)
            {
                instantiatedPrefabData[savableEntities[i].uniqueId] =
                    savableEntities[i].prefabId;
            }
        }
        Game.current.savedPrefabData = instantiatedPrefabData;
    }

    public void LoadInstantiatedPrefabs()
    {
        // Spawns one object per saved entry and rebuilds the tracked list, so it must run before
        // LoadObjectData restores non-scene types.
        instantiatedSavableEntities.Clear();
        foreach (var pair in Game.current.savedPrefabData)
        {
            string prefabID;
            if (Game.current.savedPrefabData.TryGetValue(pair.Key, out prefabID))
            {
                // The stored prefab id is parsed as an int, so a non-numeric value throws a
                // FormatException.
                GameObject tempObject = Instantiate(SceneReferenceController.SR.prefabManager.GetPrefab(int.Parse(prefabID)), Vector3.zero, Quaternion.identity);

                // Clones with these four names are destroyed at once and never tracked, so their
                // saved state is never restored.
                if (tempObject.name == "OarFish(Clone)" || tempObject.name == "AtollaJellyfishOrange(Clone)" || tempObject.name == "AtollaJellyfishPink(Clone)" || tempObject.name == "FangtoothMoray(Clone)")
                {
                    Destroy(tempObject);
                    continue;
                }

                SavableEntity tempSaveable = tempObject.GetComponent<SavableEntity>();
                // Gives the spawned object its saved key and marks it ready, so the next
                // SaveGameData includes it.
                tempSaveable.uniqueID = pair.Key;
                tempSaveable.isReadyToSave = true;
                instantiatedSavableEntities.Add(tempSaveable);
            }
        }
    }

    public void SaveGameData()
    {
        // Clears the previous state first, so entities that no longer exist or are not ready drop
        // out of the save.
        Game.current.savedGameData.Clear();
        SavableEntity[] saveableEntities = FindObjectsOfType<SavableEntity>();
        for (int i = 0; i < saveableEntities.Length; i++)
        {
            if (saveableEntities[i].isReadyToSave)
                Game.current.savedGameData[saveableEntities[i].uniqueId] = saveableEntities[i].CaptureState();
        }
    }

    public void LoadGameData()
    {
        // Restores every scene entity that has saved state and leaves the rest untouched.
        SavableEntity[] saveableEntities = FindObjectsOfType<SavableEntity>();
        for (int i = 0; i < saveableEntities.Length; i++)
        {
            object state;
            if (Game.current.savedGameData.TryGetValue(saveableEntities[i].uniqueId, out state))
            {
                saveableEntities[i].RestoreState(state);
            }
        }
    }

    public void LoadObjectData(SavableType savableType)
    {
        // The four scene-wide types are found with FindObjectsOfType and filtered by type. Any
        // other type is looked up only in instantiatedSavableEntities, so entities spawned outside
        // LoadInstantiatedPrefabs are skipped.
        if (savableType == SavableType.Preinstantiated)
        {
            SavableEntity[] saveableEntities = FindObjectsOfType<SavableEntity>();
            for (int i = 0; i < saveableEntities.Length; i++)
            {
                if (saveableEntities[i].savableType == SavableType.Preinstantiated)
                {
                    object state;
                    if (Game.current.savedGameData.TryGetValue(saveableEntities[i].uniqueId, out state))
                    {

                        saveableEntities[i].RestoreState(state);
                    }
                }
            }

        }
        else if (savableType == SavableType.CrewManager)
        {
            SavableEntity[] saveableEntities = FindObjectsOfType<SavableEntity>();
            for (int i = 0; i < saveableEntities.Length; i++)
            {
                if (saveableEntities[i].savableType == SavableType.CrewManager)
                {
                    object state;
                    if (Game.current.savedGameData.TryGetValue(saveableEntities[i].uniqueId, out state))
                    {

                        saveableEntities[i].RestoreState(state);
                    }
                }
            }

        }
        else if (savableType == SavableType.EnvironmentController)
        {
            SavableEntity[] saveableEntities = FindObjectsOfType<SavableEntity>();
            for (int i = 0; i < saveableEntities.Length; i++)
            {
                if (saveableEntities[i].savableType == SavableType.EnvironmentController)
                {
                    object state;
                    if (Game.current.savedGameData.TryGetValue(saveableEntities[i].uniqueId, out state))
                    {

                        saveableEntities[i].RestoreState(state);
                    }
                }
            }

        }
        else if (savableType == SavableType.EventManager)
        {
            SavableEntity[] saveableEntities = FindObjectsOfType<SavableEntity>();
            for (int i = 0; i < saveableEntities.Length; i++)
            {
                if (saveableEntities[i].savableType == SavableType.EventManager)
                {
                    object state;
                    if (Game.current.savedGameData.TryGetValue(saveableEntities[i].uniqueId, out state))
                    {

                        saveableEntities[i].RestoreState(state);
                    }
                }
            }

        }
        else
        {
            for (int i = 0; i < instantiatedSavableEntities.Count; i++)
            {
                if (instantiatedSavableEntities[i].savableType == savableType)
                {
                    object state;
                    if (Game.current.savedGameData.TryGetValue(instantiatedSavableEntities[i].uniqueId, out state))
                    {
                        instantiatedSavableEntities[i].RestoreState(state);
                    }
                }

            }
        }

    }
    /// <summary>
    /// Restores only the tracked spawned entities of the given type and collects those that carry a
    /// TunnelConnectionPrefab. The callback runs synchronously with that list, even when it is
    /// empty.
    /// </summary>
    public void LoadObjectData(SavableType savableType, System.Action<List<TunnelConnectionPrefab>> callback)
    {
        List<TunnelConnectionPrefab> tempTunnelConnectionPrefab = new List<TunnelConnectionPrefab>();
        for (int i = 0; i < instantiatedSavableEntities.Count; i++)
        {
            if (instantiatedSavableEntities[i].savableType == savableType)
            {
                object state;
                if (Game.current.savedGameData.TryGetValue(instantiatedSavableEntities[i].uniqueId, out state))
                {
                    instantiatedSavableEntities[i].RestoreState(state);

                    TunnelConnectionPrefab t = instantiatedSavableEntities[i].GetComponent<TunnelConnectionPrefab>();
                    if (t != null)
                        tempTunnelConnectionPrefab.Add(t);
                }
            }
        }

        callback(tempTunnelConnectionPrefab);
    }


    #endregion
    #region AutoSave

    /// <summary>
    /// Writes prefab ids and then entity state into Game.current; nothing is written to disk here.
    /// </summary>
    public void SavableSaveGame()
    {
        SaveInstantiatedPrefabs();
        SaveGameData();

    }


    #endregion
    #region Enum
    enum SaveLoadMenuType { Save, Load };
    #endregion

    #region Screenshot Method

    public void CaptureThumbnail(string gameName)
    {
    }

    #endregion
}
