/*
 * Gives the game scene's scripts one place to reach its managers. Most fields are set in the
 * inspector. Awake sets the static SR and, when a PersistantController is found, overwrites four
 * fields with that controller's components and points two of its members back at this instance.
 * SaveLoadGame reads SR and checks both SR and SR.persistantController for null before using them.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Scene-wide hub of references to the game scene's managers and controllers, read through the
/// static SR. The references to objects that live on the persistent controller (menus, time,
/// audio, mods) are taken from it in Awake, because that object comes from an earlier scene.
/// </summary>
public class SceneReferenceController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is reliable from Start onward; Awake order across objects is not fixed.
    /// When several instances exist, the last to wake wins, because nothing guards the assignment.
    /// </summary>
    public static SceneReferenceController SR;

    [Header("Game Flow")]
    public GameController gameController;
    public GameIntro gameIntro;
    /// <summary>
    /// Overwritten in Awake by the FindObjectOfType result, so an inspector value here is replaced,
    /// even with null when none is found.
    /// </summary>
    public PersistantController persistantController;
    public TimeController timeController;
    public DayCycleController dayCycleController;
    public InputController inputController;
    public ModLoader modLoader;

    [Header("Cameras and Rendering")]
    public Camera mainCamera;
    public Volume globalVolume;
    public CameraController cameraController;
    public CineMachineManager cineMachineManager;
    public PhotoModeController photoModeController;
    public LensController lensController;
    public VisualEffectsController visualEffectsController;
    public AreaLightManager areaLightManager;

    [Header("Menus")]
    public MenuController menuController;
    public MenuControllerGameStart menuControllerGameStart;
    public WheelSelectionController wheelSelectionController;
    public MessageManager messageManager;

    [Header("Audio")]
    public GameAudioController gameAudioController;
    public PersistentAudioController persistentAudioController;

    [Header("World")]
    public PrefabManager prefabManager;
    public TerrainGenerator3 terrainGenerator;
    public TerrainUtilities terrainUtilities;
    public BiomeController biomeController;
    public PointOfInterestController pointOfInterestController;
    public ExplorationManager explorationManager;
    public SonarTowerManager sonarTowerManager;
    public StatusTagController statusTagController;

    [Header("Placement")]
    public ObjectPlacement objectPlacement;
    public ClickController clickController;
    public PathController pathController;
    public TunnelBuilder tunnelBuilder;

    [Header("Buildings")]
    public BuildingManager buildingManager;
    public BuildingRepairManager buildingRepairManager;
    public TemporaryBuildingsManager temporaryBuildingsManager;
    public StabiliserManager stabiliserManager;
    public RecreationBuildingManager recreationManager;
    public HospitalManager hospitalManager;

    [Header("Resources and Production")]
    public ResourceController resourceController;
    public ResourceManager resourceManager;
    public ProductionManager productionManager;

    [Header("Power and Oxygen")]
    public PowerManager powerManager;
    public PowerGridManager powerGridManager;
    public PowerPriorityManager powerPriorityManager;
    public OxygenManager oxygenManager;
    public OxygenGridManager oxygenGridManager;

    [Header("Crew")]
    public CrewManager crewManager;
    public CrewRelationsManager crewRelationsManager;
    public CriticalCrewController criticalCrewController;
    public CloningManager cloningManager;
    public GeneticModificationController geneticModificationController;
    public ControllableUnitManager controllableUnitManager;

    [Header("Wildlife")]
    public WildlifeManager wildlifeManager;
    public WildlifeAcquisitionManager wildlifeAcquisitionManager;

    [Header("Research and Upgrades")]
    public ResearchManager researchManager;
    public TechTreeController techTreeController;
    public UpgradeController upgradeController;

    [Header("Events, Objectives and Threats")]
    public EventManager eventManager;
    public EventTriggerManager eventTriggerManager;
    public ObjectiveController objectiveController;
    public TutorialManager tutorialManager;
    public ThreatManager threatManager;

    private void Awake()
    {
        // SR is assigned before the lookup, so SR is already set by the time the persistent
        // objects are handed this instance below.
        SR = this;

        // The persistent controller is carried over from the main menu, so the scene cannot hold
        // references to it or its components; they are looked up here. It is missing when the
        // game scene is started on its own.
        persistantController = FindObjectOfType<PersistantController>();

        // Without a persistent controller, the four fields below keep their inspector values and
        // no back-references are set.
        if (persistantController != null)
        {
            // These four are replaced whenever the persistent controller exists, so inspector
            // values for them only matter when the scene runs without it.
            menuControllerGameStart = persistantController.menuControllerGameStart;
            timeController = persistantController.timeController;
            modLoader = persistantController.modLoader;
            persistentAudioController = persistantController.audioController;

            // The persistent time controller and developer console outlive scene loads, so each
            // new game scene repoints them here; otherwise they would keep the reference they were
            // last given.
            timeController.sceneReferenceController = this;
            persistantController.developerConsoleBehaviour.sceneReferenceController = this;
        }
    }
}
