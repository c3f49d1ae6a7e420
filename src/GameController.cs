using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts a game in the game scene. A new game or a loaded save is set up by calling every
/// manager's Initialise in the order their dependencies need: the world before anything placed in
/// it, resource stock before buildings, buildings before the crew that work in them, and the
/// crew before the HUD that counts them. isGameLoopReady is set once all of them have run.
/// </summary>
public class GameController : MonoBehaviour
{
    [Header("Game State")]
    public bool loadedFromSaveFile;
    public bool isGameLoopReady;

    [Header("References")]
    public GameIntro gameIntro;
    [SerializeField]
    private TerrainCameraCulling terrainCameraCulling;

    // The speed the game ran at when the pause menu opened, restored when it closes.
    private int timeSpeedBeforePause;

    private void Start()
    {
        StartGame();
    }

    /// <summary>
    /// A save chosen in the load menu has already been read into Game.current and flagged on the
    /// persistent controller; anything else starts a new game with a fresh Game.
    /// </summary>
    private void StartGame()
    {
        SceneReferenceController sceneRef = SceneReferenceController.SR;
        PersistantController persistantController = sceneRef.persistantController;

        loadedFromSaveFile = persistantController != null && persistantController.isLoadedGame && Game.current != null;

        if (!loadedFromSaveFile)
        {
            // Keeps the scenario settings the main menu saved into Game.current, if any.
            Game.current = new Game() { scenarioSettings = Game.current?.scenarioSettings };

            if (persistantController != null)
            {
                Game.current.SaveVersion = persistantController.GetLatestSaveVersion();
            }
        }

        // The persistent controller and the shared menu come from the main menu scene, so they
        // are told about this scene's game controller here.
        if (persistantController != null)
        {
            persistantController.gameController = this;
            persistantController.menuControllerGameStart.gameController = this;
            persistantController.menuControllerGameStart.menuController = sceneRef.menuController;
            persistantController.menuControllerGameStart.gamePaused = false;
            persistantController.menuControllerGameStart.SetGameUI(SceneManager.GetActiveScene().buildIndex);
        }

        InitialiseGame(loadedFromSaveFile);

        isGameLoopReady = true;

        gameIntro.StartIntro(loadedFromSaveFile);
    }

    private void InitialiseGame(bool isLoaded)
    {
        SceneReferenceController sceneRef = SceneReferenceController.SR;
        MenuController menuController = sceneRef.menuController;

        // Menus only hook up their own references and panels.
        menuController.menuControllerClickableObject.Initialise(isLoaded);
        menuController.menuControllerCloning.Initialise(isLoaded);
        menuController.menuControllerConsole.Initialise(isLoaded);
        menuController.menuControllerCrewRelations.Initialise(isLoaded);
        menuController.menuControllerBuilding.Initialise(isLoaded);
        menuController.menuControllerPause.Initialise(isLoaded);

        sceneRef.inputController.Initialise(isLoaded);
        sceneRef.cineMachineManager.Initialise(isLoaded);
        sceneRef.clickController.Initialise(isLoaded);

        // Placement is set up before the world, because generating the world places objects
        // through it. Resource and tag listeners subscribe before the world adds to the lists
        // they watch.
        sceneRef.objectPlacement.Initialise(isLoaded);
        sceneRef.resourceManager.Initialise(isLoaded);
        sceneRef.statusTagController.Initialise(isLoaded);

        if (isLoaded)
        {
            LoadSavedGame();
        }

        // A new game generates the world here; a loaded one was rebuilt from its save above.
        sceneRef.terrainGenerator.Initialise(isLoaded);
        sceneRef.biomeController.Initialise(isLoaded);
        terrainCameraCulling.Initialise(isLoaded);

        // Stock and storage exist before the starting buildings are placed.
        sceneRef.resourceController.Initialise(isLoaded);
        // The tooltips read the stock that the resource controller has just set up.
        menuController.menuControllerToolTip.toolTipManager.Initialise(isLoaded);
        sceneRef.upgradeController.Initialise(isLoaded);
        sceneRef.techTreeController.Initialise(isLoaded);
        sceneRef.buildingManager.Initialise(isLoaded);

        if (!isLoaded)
        {
            sceneRef.objectPlacement.GenerateStartingBuildings(0);
            sceneRef.terrainGenerator.InitialiseAfterGameStart();
        }

        sceneRef.buildingRepairManager.Initialise(isLoaded);
        sceneRef.recreationManager.Initialise(isLoaded);
        sceneRef.productionManager.Initialise(isLoaded);
        sceneRef.areaLightManager.Initialise(isLoaded);
        sceneRef.powerPriorityManager.Initialise(isLoaded);
        sceneRef.oxygenManager.Initialise(isLoaded);
        sceneRef.threatManager.Initialise(isLoaded);

        // Crew assignment listens for crew added from here on, so it is set up before the
        // starting crew arrive.
        sceneRef.crewManager.crewAssignmentManager.Initialise(isLoaded);
        sceneRef.crewManager.Initialise(isLoaded);
        sceneRef.crewRelationsManager.Initialise(isLoaded);
        sceneRef.cloningManager.Initialise(isLoaded);

        // Drones dock at the central hub placed above.
        sceneRef.controllableUnitManager.Initialise(isLoaded);
        if (isLoaded)
        {
            sceneRef.controllableUnitManager.OnLoadGameControllableUnitStates();
        }
        else
        {
            sceneRef.controllableUnitManager.SpawnStartingDrones();
        }

        sceneRef.explorationManager.Initialise(isLoaded);
        // The day clock starts after everything that listens for a new day has subscribed.
        sceneRef.dayCycleController.Initialise(isLoaded);
        sceneRef.eventTriggerManager.Initialise(isLoaded);

        // The HUD reads the crew, power, oxygen and stock set up above.
        menuController.menuControllerHUD.Initialise(isLoaded);
        menuController.menuControllerHUD.GameStart();
        menuController.menuControllerMessagingSystem.Initialise(isLoaded);

        if (sceneRef.persistantController != null)
        {
            sceneRef.persistantController.saveGameController.Initialise(isLoaded);
        }
    }

    /// <summary>
    /// Restores a save into the scene: saved prefabs are spawned first, then the scene's own
    /// objects (which rebuild the world), then the spawned objects by type, and last the crew and
    /// event managers, whose data refers to the objects before them.
    /// </summary>
    private void LoadSavedGame()
    {
        SaveGameController saveGameController = SceneReferenceController.SR.persistantController.saveGameController;

        saveGameController.LoadInstantiatedPrefabs();

        saveGameController.LoadObjectData(SavableType.Preinstantiated);
        saveGameController.LoadObjectData(SavableType.Terrain);
        saveGameController.LoadObjectData(SavableType.Resource);
        saveGameController.LoadObjectData(SavableType.Building);
        saveGameController.LoadObjectData(SavableType.Tunnel);
        saveGameController.LoadObjectData(SavableType.Crew);
        saveGameController.LoadObjectData(SavableType.Submarine);
        saveGameController.LoadObjectData(SavableType.CrewManager);
        saveGameController.LoadObjectData(SavableType.EventManager);
    }

    /// <summary>
    /// Toggles the pause menu. Opening it stops time and hands input to the UI; closing it
    /// restores the speed the game had and gameplay input.
    /// </summary>
    public void PauseGame()
    {
        SceneReferenceController sceneRef = SceneReferenceController.SR;
        MenuControllerGameStart menuControllerGameStart = sceneRef.menuControllerGameStart;
        InputController inputController = sceneRef.inputController;

        if (!menuControllerGameStart.gamePaused)
        {
            menuControllerGameStart.gamePaused = true;
            timeSpeedBeforePause = sceneRef.timeController.currentTimeSpeed;
            sceneRef.timeController.SetTime(0);
            menuControllerGameStart.ToggleSharedPauseMenu(true);
            inputController.SetCurrentActionMap(inputController.inputManager.UIEvents);
        }
        else
        {
            menuControllerGameStart.gamePaused = false;
            menuControllerGameStart.ToggleSharedPauseMenu(false);
            sceneRef.timeController.SetTime(timeSpeedBeforePause);
            inputController.SetCurrentActionMap(inputController.inputManager.PlayerControls);
        }
    }
}
