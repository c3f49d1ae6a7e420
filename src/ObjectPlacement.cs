/*
 * Runs the building placement loop. A spawn call puts a preview of a prefab in the scene and sets
 * the placement state. LateUpdate then moves the preview each frame through RaycastTerrain, which
 * snaps it to the grid, a resource, habitat, trench or building, and through
 * CheckValidGridSquares. A valid mouse release commits it through PlaceBuilding, which registers
 * the new building with the managers, the terrain grid, power grids and neighbouring tunnels.
 * Moving an existing building uses the same loop in the Preview state, and the same placement
 * path, with player effects off, builds the starting base and places starting resources, habitats
 * and points of interest. The preview, its BuildingModule, currentBuildingType, the snap fields
 * and the pending rotation counters are shared fields that these methods overwrite, and
 * SetUpGridSpacing must run before any snapping because the cell size is zero until then.
 */
using Assets.SimpleLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UIElements;
using SYLALIA.Buildings;

/// <summary>
/// Implements IInitialise through Initialise and ISaveable through SaveData and LoadData. The only
/// value it saves is the build-order counter nextBuildingID.
/// </summary>
public class ObjectPlacement : MonoBehaviour, IInitialise, ISaveable
{
    [Header("Managers")]
    [SerializeField]
    private PowerManager powerManager;
    [SerializeField]
    private OxygenManager oxygenManager;
    [SerializeField]
    public AreaLightManager areaLightManager;
    [SerializeField]
    public PrefabManager prefabManager;
    [SerializeField]
    private ResourceManager resourceManager;
    [SerializeField]
    private ProductionManager productionManager;
    [SerializeField]
    private SonarTowerManager sonarTowerManager;
    public ControllableUnitManager controllableUnitManager;
    public BuildingManager buildingManager;
    public CrewManager crewManager;
    public WildlifeManager wildlifeManager;
    public CloningManager cloningManager;

    [Header("Controllers")]
    [SerializeField]
    private PathController pathController;
    [SerializeField]
    private PointOfInterestController pointOfInterestController;
    [SerializeField]
    private SceneReferenceController sceneReferenceController;
    [SerializeField]
    private ResourceController resourceController;
    [SerializeField]
    private PopulationController populationController;
    [SerializeField]
    private LensController lensController;
    [SerializeField]
    private TerrainCameraCulling terrainCameraCulling;

    public ClickController clickController;
    public TerrainGridHandler terrainGridHandler;
    public TerrainUtilities terrainUtilities;
    public UpgradeController upgradeController;
    public AdvisorController advisorController;
    public InputController inputController;
    public GameAudioController soundEffectController;
    public TunnelBuilder tunnelBuilder;
    public PowerlineBuilder powerlineBuilder;

    [Header("Modding")]
    public TriLibCore.Samples.LoadModelFromFileSample loadModelFromFileSample;

    /// <summary>
    /// Holds one line per tunnel-capable connection of the current preview. SetupTunnelLinePreview
    /// fills it and DestroyTunnelLinePreview empties it. UpdateTunnelPreview and AlignmentCheck
    /// index it with tunnelConnections indices, so its entries must line up with that list index
    /// for index.
    /// </summary>
    List<UnityEngine.LineRenderer> previewLineRenderers = new List<UnityEngine.LineRenderer>();
    /// <summary>
    /// Far end, in units along a connection's direction, of each line drawn by
    /// SetupTunnelLinePreview and UpdateTunnelPreview. RaycastTerrain also passes it to
    /// AlignmentCheck as the search distance for nearby connections.
    /// </summary>
    public float lineRendererLength = 100;
    /// <summary>
    /// Set when the preview enters a new grid cell or its connection lines are redrawn.
    /// RaycastTerrain runs AlignmentCheck only while this is set and then clears it, so the
    /// auto-connection search runs once per change rather than every frame.
    /// </summary>
    bool performAlignmentCheck = true;

    [Header("Layer Masks")]
    public LayerMask terrainLayerMask;
    public LayerMask buildingVolumeLayerMask;
    public LayerMask buildingVolumeAndTunnelLayerMask;
    public LayerMask buildingVolumeAndTerrainLayerMask;
    /// <summary>
    /// Last hit of the building-volume raycasts in RaycastTerrain.
    /// GetBuildingEdgePositionFromFaceWithOffset starts the segment it measures connections against
    /// at this hit's point, so it must be refreshed before that call.
    /// </summary>
    public RaycastHit buildingVolumeRaycastHit;
    public LayerMask hydroThermalVentSnapLayerMask;
    public LayerMask snapToLayerMask;
    public LayerMask blockingObjectsLayerMask;
    /// <summary>
    /// Bit mask with bit (1 &lt;&lt; resource type value) set for each resource type whose deposits
    /// PlaceResource paints onto the terrain grid with a heavy path penalty.
    /// </summary>
    public ResourceTypeMask resourcesOnGrid;

    [Header("Snap To Position")]
    public List<BuildingTypesEnum> researchModuleTypes = new List<BuildingTypesEnum>();

    /// <summary>
    /// Gates the snap-target search in RaycastTerrain for snapToResource buildings. While true, the
    /// next frame picks a resource, habitat or trench, and the search sets it to false. It becomes
    /// true again only when placement turns invalid, so a valid snap stays locked while the cursor
    /// moves inside the sphere.
    /// </summary>
    bool firstPassSnap = true;
    /// <summary>
    /// True when both footprint cell counts are odd: the position then snaps to a cell centre.
    /// False snaps to grid lines, with a half-cell shift on the odd axis when only one count is
    /// odd. Set by SetUpGridSnapping.
    /// </summary>
    bool isSnapToOctagon = true;

    /// <summary>
    /// Backing field for ObjectToPlaceState. Change it through the property so the menu raycasters
    /// are switched to match.
    /// </summary>
    [Header("Placeable Objects")]
    private ObjectToPlaceState objectToPlaceState;
    /// <summary>
    /// The preview object that follows the cursor. EndObjectPlacement sets it to null once a
    /// building is committed, which keeps the next SpawnGameObject call from destroying a building
    /// that is already placed.
    /// </summary>
    [HideInInspector]
    public GameObject instantiatedObject;
    /// <summary>
    /// Prefab list index of the last SpawnGameObject request. After a placement, LateUpdate reuses
    /// it to spawn the next preview of the same building.
    /// </summary>
    [HideInInspector]
    public int indexOfSelectedObjectInPrefabManagerList;
    /// <summary>
    /// BuildingModule of the current preview, read throughout the placement methods. After a
    /// placement it still points at the placed building until the next spawn replaces it.
    /// </summary>
    [HideInInspector]
    public BuildingModule buildingModule;
    public List<GameObject> spawnablePointsOfInterest;
    /// <summary>
    /// Scene parents: spawned buildings go under the first, and resources, points of interest and
    /// habitats under the second.
    /// </summary>
    public Transform buildingSceneParentTransform, resourceSceneParentTransform;

    /// <summary>
    /// Localized reason text, set whenever a check marks placement invalid. Later checks overwrite
    /// earlier ones, so it holds the reason from the last failing check.
    /// </summary>
    string buildingPlacementInvalidMessage = "";
    [Header("Placement Preview Objects")]
    public GameObject tunnelPreviewLineRendererPrefab;
    /// <summary>
    /// Extra preview line for light, sonar and mining relay buildings.
    /// IsPlaceableObjectInRangeOfOthers points it at the building that puts the preview in range,
    /// and hides it when none does.
    /// </summary>
    LineRenderer lightLineRenderer;
    public Material lineRendererDefaultMaterial;
    public Material lineRendererGreenMaterial;

    /// <summary>
    /// Building that the preview last snapped to in RaycastTerrain. PlaceBuilding connects the new
    /// building to it (tunnel start, attachment modules, connection callbacks), and
    /// CheckValidGridSquares reads its free research slots.
    /// </summary>
    BuildingModule currentSnappingBuildingModule;

    /// <summary>
    /// While true, RaycastTerrain positions the preview from objectSnapTransform instead of the
    /// cursor hit.
    /// </summary>
    bool isSnappingToPosition;
    /// <summary>
    /// Transform of the resource, habitat or trench snap point that the preview is locked onto.
    /// </summary>
    Transform objectSnapTransform;
    /// <summary>
    /// Footprint size in whole grid cells along x and z, found by integer division of the truncated
    /// bounds size. Their parity selects the snapping mode and the half-cell rotation offset.
    /// </summary>
    int xOctNum, zOctNum;

    /// <summary>
    /// Half-cell shift added to the building assets on each 90° turn, for footprints with one even
    /// and one odd cell count. Its sign flips after every turn, so two turns in a row cancel out.
    /// </summary>
    Vector3 rotationOffset = Vector3.zero;

    /// <summary>
    /// Connection kinds passed to GetBuildingEdgePositionFromFaceWithOffset.
    /// tunnelOctagonConnection is used for tunnel snapping, and buildingModuleOctagonConnection for
    /// oil refinery and oil well snapping.
    /// </summary>
    public OctagonConnectionTypes tunnelOctagonConnection, powerLineOctagonConnection, buildingModuleOctagonConnection;

    /// <summary>
    /// Target found by the last snap search. Each search clears the resource, habitat and trench
    /// fields and fills only the one that matches the building's snapToType. previousSnappedObject
    /// holds the ClickableObject of the collider that was tried last. PlaceBuilding marks the
    /// target as taken.
    /// </summary>
    ClickableObject previousSnappedObject;
    Resource previousSnappedResource;
    Habitat previousSnappedHabitat;
    PointOfInterest previousSnappedTrench;
    /// <summary>
    /// Saved data of the trench snap point found by the last search. PlaceBuilding gives it to the
    /// new building, marks it Occupied and then clears this field.
    /// </summary>
    SnapPoint.SavableData snapPoint;

    /// <summary>
    /// Transform of the building under the cursor during snap-to-building placement, or null when
    /// the ray hits no building. The field is static, so every instance shares it.
    /// </summary>
    public static Transform selectedTransform;

    /// <summary>
    /// Type of the building being placed. For several cases PlaceBuilding branches on this field
    /// rather than on the placed module's own type, which is why programmatic spawns set it before
    /// placing.
    /// </summary>
    public BuildingTypesEnum currentBuildingType;
    /// <summary>
    /// Set by a left press over the world, or every frame while chainedPathPlacement is on. While
    /// it is set, LateUpdate stops moving the preview and waits for the release to place or reject.
    /// </summary>
    public bool mouseButtonPressed;
    /// <summary>
    /// World size of one grid cell, as computed by SetUpGridSpacing. It is zero until that method
    /// runs.
    /// </summary>
    public float GridSpaceSize
    {
        get
        {
            return _gridSpaceSize;
        }
    }

    /// <summary>
    /// Placement state that LateUpdate acts on. Setting it switches the menu's graphic raycasters:
    /// on when nothing is being placed, off in both placement states. Values other than these three
    /// leave the raycasters unchanged.
    /// </summary>
    public ObjectToPlaceState ObjectToPlaceState
    {
        get
        {
            return objectToPlaceState;
        }
        set
        {
            objectToPlaceState = value;

            switch (objectToPlaceState)
            {
                case ObjectToPlaceState.NoPlacement:
                    SceneReferenceController.SR.menuController.menuControllerGraphicsRaycaster.ActivateGraphicRaycasters();
                    break;
                case ObjectToPlaceState.ObjectToPlace:
                    SceneReferenceController.SR.menuController.menuControllerGraphicsRaycaster.DeactivateGraphicRaycasters();
                    break;
                case ObjectToPlaceState.Preview:
                    SceneReferenceController.SR.menuController.menuControllerGraphicsRaycaster.DeactivateGraphicRaycasters();
                    break;
            }
        }
    }

    [Header("Validity")]
    public bool placeBuildingsInDarkness;
    [HideInInspector]
    public bool isBuildingPlacementValid;
    [ColorUsage(true, true)]
    public Color buildingPlacementAreaValidColor;
    [ColorUsage(true, true)]
    public Color builidngPlacementAreaInvalidColor;

    [SerializeField]
    private Material buildingPlacementValidCheckMaterial;

    [Header("Object Rotation")]
    float previousLockedRotationY;

    /// <summary>
    /// Integer Y angle after the last 90° turn. SpawnGameObject replays it through UseLastRotation,
    /// so a new construction preview starts in the orientation used last.
    /// </summary>
    int targetlockedYAngle;

    /// <summary>
    /// Working yaw for the current turn: the truncated current Euler Y angle plus or minus 90.
    /// </summary>
    float lockedYAngle;

    /// <summary>
    /// Pending quarter turns that have not yet been applied to tunnel connections and the
    /// footprint. UpdateTunnelConnectionsRotation applies them and resets both counters to zero.
    /// </summary>
    int clockwiseRotations;
    int antiClockwiseRotations;

    [Header("Path Builders")]
    [HideInInspector]
    public bool placingDraggablePath;
    [HideInInspector]
    public bool chainedPathPlacement;

    [Header("Tunnels")]
    int tunnelConnectionIndex;

    [SerializeField]
    private Material tunnelValidPlacementMaterial;
    [SerializeField]
    private Material tunnelGlassMaterial;

    [Header("Grid System")]
    Vector3 previousVect = new Vector3();
    /// <summary>
    /// Raw _GridSpacing value read from the grid material.
    /// </summary>
    float gridSpacing;
    /// <summary>
    /// Cell size derived from gridSpacing. The snapping code divides by its integer part.
    /// </summary>
    float _gridSpaceSize;
    public float gridMaterialGradientRadius = 600f;

    /// <summary>
    /// x and z of the cell the preview was last in. A different value means the cursor has entered
    /// a new cell.
    /// </summary>
    Vector2 previousGridPosition = new Vector2();

    [Header("Audio")]
    public AudioSource[] buildingGridMovementAudio;
    /// <summary>
    /// Index of the next source to play. It wraps to 0 after the last one, e.g. with three sources
    /// it goes 0, 1, 2, 0.
    /// </summary>
    int currentIndexInBuildingGridMovementAudio;

    [Header("Building Materials (Runtime)")]
    public Material buildingCutoutMaterial;
    public Material buildingTransparentMaterial;
    public Material lightMaterial;
    public Material glassMaterial;
    public Material metalMaterial;
    public Material wireFrameMaterial;
    public Material buildingConstructionMaterial;

    /// <summary>
    /// Positive costs, and the resource indices that match them in order, from the last
    /// DeductPlayerResourcesForBuilding call made with deduction on.
    /// </summary>
    List<int> strippedBuildingCostsDeductible;
    List<int> buildingCostsResourceIndexDeductible;

    [Header("Starting Resources")]
    [SerializeField]
    private List<ResourceSpawnInfo> startingZoneResouceSpawnWeights = new List<ResourceSpawnInfo>();
    /// <summary>
    /// SpawnStartingResources uses these as the radial distance range around the hub and also as
    /// the full side length of its Bounds squares, which reach half of the value to each side.
    /// </summary>
    public float resourceSpawnMinimumDistanceFromCentralHub;
    public float resourceSpawnMaximumDistanceFromCentralHub;
    public int startingTerrain = 9;

    [Header("Particle Effects")]
    public ParticleSystem PlacementParticleEffect;

    [Header("Event Handlers")]
    public EventHandler<int> tutorialPromptEvent;

    [HideInInspector]
    [Header("Move Building")]
    public BuildingModule buildingToMove;
    /// <summary>
    /// IMoveBuildingFunctionality components of buildingToMove. They are looked up on the first
    /// Preview frame and cleared by EndMoveBuilding and CancelBuildingPlacement, so the next move
    /// looks them up again.
    /// </summary>
    IMoveBuildingFunctionality[] buildingMoveFunctions;
    /// <summary>
    /// PointOfInterest on the destroyed central hub that SpawnDestroyedCentralHub creates.
    /// </summary>
    PointOfInterest currentPointOfInterest;

    /// <summary>
    /// Shows the first tutorial prompt with the given id that is not yet completed. -1 means the
    /// building has no prompt. The prompt is flagged completed before it is shown, so each runtime
    /// prompt appears at most once and a repeated event finds nothing to show.
    /// </summary>
    public void TutorialPromptCheck(object o, int value)
    {
        if (value == -1) return;
        if (!SceneReferenceController.SR.tutorialManager.isTutorialsAllowed) return;

        var target = SceneReferenceController.SR.tutorialManager.tutorialsRuntimeInstances.FirstOrDefault(x => x.tutorialPromptInformation.id == value && !x.tutorialPromptInformation.hasTutorialCompleted);

        if (target == null) return;

        target.tutorialPromptInformation.hasTutorialCompleted = true;
        sceneReferenceController.menuController.menuControllerTutorialPrompt.ActivateTutorialPromptUI(target);

    }

    /// <summary>
    /// Subscribes the tutorial handler, hides the terrain grid and caches the scene reference. The
    /// grid call does not use sceneReferenceController, so assigning that reference last does not
    /// affect it.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        tutorialPromptEvent += TutorialPromptCheck;
        SetTerrainGrid(false);
        sceneReferenceController = SceneReferenceController.SR;
    }

    #region Building

    /// <summary>
    /// Converts the shader's _GridSpacing s into a cell size. 1024 / (1024 / s / 200) reduces to
    /// 200 * s, e.g. for s = 0.04: 1024 / 0.04 / 200 = 128 and 1024 / 128 = 8. A zero spacing gives
    /// a zero size, which the integer divisions in SetUpGridSnapping cannot use.
    /// </summary>
    public void SetUpGridSpacing()
    {
        gridSpacing = terrainGridHandler.GetGridMaterialFloat("_GridSpacing");
        _gridSpaceSize = 1024 / (1024 / gridSpacing / 200);

        SYLALIAUtilities.SetGridSpaceSize(_gridSpaceSize);
    }

    /// <summary>
    /// Chooses the snapping mode for a footprint from its cell counts. With 8-unit cells, a 24×24
    /// footprint is 3×3, which is odd, so it snaps to cell centres. A 24×16 footprint is 3×2, which
    /// is even with z even, so it snaps to lines with offset (4, 0, -4). A 16×16 footprint is 2×2,
    /// so it snaps to lines with no offset.
    /// </summary>
    void SetUpGridSnapping(Bounds b)
    {
        //Odd and even logic

        int x = (int)b.size.x;
        // Sizes are truncated before dividing, so a 23.9-unit footprint with 8-unit cells counts
        // as 23 / 8 = 2 cells.
        int z = (int)b.size.z;

        xOctNum = x / (int)_gridSpaceSize;
        zOctNum = z / (int)_gridSpaceSize;

        // Reset first so a previous building's offset does not carry over. When both counts are
        // even, no branch below sets it and it stays zero.
        rotationOffset = Vector3.zero;

        //If the building is even xy size it should always snap offset
        if ((xOctNum * zOctNum) % 2 == 0)
        {
            isSnapToOctagon = false;

            //Check for a rotation that turns the building into odd
            if (xOctNum % 2 == 0 && zOctNum % 2 != 0)
            {
                rotationOffset = new Vector3(_gridSpaceSize / 2f, 0, ((_gridSpaceSize / 2f) * -1));
            }
            else if (zOctNum % 2 == 0 && xOctNum % 2 != 0)
            {
                rotationOffset = new Vector3(_gridSpaceSize / 2f, 0, ((_gridSpaceSize / 2f) * -1));
            }
        }
        else
        {
            isSnapToOctagon = true;
        }
    }

    /// <summary>
    /// Looks the prefab up by GameObject equality and forwards its list index. When nothing
    /// matches, FirstOrDefault yields null and IndexOf then gives -1, which is forwarded as it is.
    /// </summary>
    public GameObject SpawnGameObject(GameObject objectToSpawn)
    {
        BuildingPrefab target = prefabManager.prefabManagerScriptableObject.buildings.FirstOrDefault(x=>x.gameObject.Equals(objectToSpawn));

        int spawnindex = prefabManager.prefabManagerScriptableObject.buildings.IndexOf(target);

        return SpawnGameObject(spawnindex);
    }

    /// <summary>
    /// Looks up the first prefab whose module has the given building type and forwards its index,
    /// with the same -1 outcome when no prefab matches.
    /// </summary>
    public GameObject SpawnGameObject(BuildingTypesEnum buildingType)
    {
        BuildingPrefab target = prefabManager.prefabManagerScriptableObject.buildings.FirstOrDefault(x => x.buildingModule.buildingType.Equals(buildingType));

        int spawnindex = prefabManager.prefabManagerScriptableObject.buildings.IndexOf(target);

        return SpawnGameObject(spawnindex);
    }

    /// <summary>
    /// Starts interactive placement of the prefab at this list index and replaces any preview
    /// already out. It returns the new preview, or null when the player cannot afford the building
    /// outside god mode; in that case it shows an alert and hides the grid. Affordability is
    /// checked for a single building, and nothing is deducted here.
    /// </summary>
    public GameObject SpawnGameObject(int objectToSpawn)
    {

        sceneReferenceController.menuController.menuControllerClickableObject.CloseAllPanels();

        indexOfSelectedObjectInPrefabManagerList = objectToSpawn;

        // An ongoing path is kept only when the new prefab is a connecting tunnel. Any other
        // prefab cancels it without further action.
        if (pathController.isDrawingPath)
        {
            if (SYLALIAUtilities.ConvertToBTE(objectToSpawn) != BuildingTypesEnum.ConnectingTunnel)
                pathController.CancelDrawingPath(false);
        }

        bool playerCanBuild = CheckPlayerResourcesForBuilding((int)SYLALIAUtilities.ConvertToBTE(objectToSpawn), 1);

        // Discards a preview that is still out. A building that was just placed is not destroyed
        // here, because EndObjectPlacement cleared this reference first.
        if (instantiatedObject)
        {
            Destroy(instantiatedObject);
            instantiatedObject = null;
        }

        instantiatedObject = null;

        if (playerCanBuild || DeveloperMode.DM.godMode)
        {
            sceneReferenceController.menuController.menuControllerBuilding.CloseBuildingMenu();

            sceneReferenceController.menuController.menuControllerBuilding.HideBuildingCost();
            sceneReferenceController.menuController.menuControllerBuilding.HideAllBuildingSelectionButtonHoverStates();

            // Spawned at this component's position. RaycastTerrain moves it under the cursor on
            // the next LateUpdate.
            instantiatedObject = Instantiate(prefabManager.prefabManagerScriptableObject.buildings[objectToSpawn].gameObject, this.transform.position, Quaternion.identity);
            instantiatedObject.transform.SetParent(buildingSceneParentTransform);

            buildingModule = instantiatedObject.GetComponent<BuildingModule>();
            currentBuildingType = buildingModule.buildingType;

            SetTerrainGrid(true);

            // Mods are looked up by the list index as a decimal string, so index 12 looks for
            // prefabID "12".
            CheckForBuildingMod(objectToSpawn.ToString());

            sceneReferenceController.biomeController.SetBuildingBiomeEffects(buildingModule, -1);

            // Default reason text, replaced by the more specific messages that the checks set.
            buildingPlacementInvalidMessage = LocalizationManager.Localize("_AlertInvalidPlacementLocationText");

            // The snapping mode comes from the footprint bounds before any rotation is replayed.
            SetUpGridSnapping(buildingModule.buildingFootprintCollider.bounds);
            buildingModule.BuildingSpawnStart();

            BuildingStartFunctionality();

            // Construction buildings start in the orientation of the last turn, which
            // UseLastRotation replays as quarter turns.
            if (buildingModule.buildingRequiresConstruction)
            {
                previousLockedRotationY = Mathf.RoundToInt(previousLockedRotationY / 90) * 90;
                Vector3 rot = new Vector3(instantiatedObject.transform.rotation.x, previousLockedRotationY, instantiatedObject.transform.rotation.z);
                
                UseLastRotation(targetlockedYAngle);
            }

            SetupTunnelLinePreview(buildingModule);

            mouseButtonPressed = false;
            // Set only after the preview is fully set up, because this state is what makes
            // LateUpdate start moving and validating it.
            ObjectToPlaceState = ObjectToPlaceState.ObjectToPlace;

            sceneReferenceController.menuController.menuControllerBuildingPlacement.SetBuildingPlacementPanel(true);
            sceneReferenceController.menuController.menuControllerBuildingPlacement.SetBuildingPlacementPanelType(buildingModule);

            // A building with a power line module switches the power line display on while it is
            // being placed.
            if (buildingModule.powerLineModule != null)
            {
                sceneReferenceController.powerManager.PowerLinesOn();
            }

            // Buildings that snap to resources highlight their possible snap targets.
            // EndObjectPlacement and CancelBuildingPlacement turn the highlight off again.
            if (buildingModule.snapToResource)
            {
                lensController.SetBuildingsSnapObjectHighlight(buildingModule, true);
            }

            // Each function component gets OnPrePlacement here. Later it gets OnValidityCheck
            // while the preview moves, then OnPlacementComplete from PlaceBuilding, or
            // OnCancelPrePlacement from CancelBuildingPlacement.
            for (int i = 0; i < buildingModule.FunctionComponents.Length; i++)
            {
                buildingModule.FunctionComponents[i].OnPrePlacement();
            }
        }
        else
        {
            BuildingTypesEnum type = SYLALIAUtilities.ConvertToBTE(objectToSpawn);
            // The name key is built from the enum name, e.g. BuildingTypesEnum.PowerLine gives
            // "_PowerLineNameText".
            string str = LocalizationManager.Localize($"_{type}NameText");
            sceneReferenceController.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_AlertNotEnoughResourcesForBuildingText",str), OutcomePanels.Invalid);
            SetTerrainGrid(false);
        }

        return instantiatedObject;
    }

    /// <summary>
    /// Spawn a building as a preview that moves around for the player to pick a destination
    /// </summary>
    /// <param name="buildingType"></param>
    public void SpawnPreviewBuilding(BuildingTypesEnum buildingType)
    {
        // Compared with SpawnGameObject, this skips the cost check, the mod lookup and the
        // replayed rotation. It tints the preview with the lens material, names it "Preview" and
        // ends in the Preview state, which LateUpdate handles as a move of buildingToMove. It
        // neither destroys an earlier preview nor sets buildingToMove.
        sceneReferenceController.menuController.menuControllerBuilding.CloseBuildingMenu();
        sceneReferenceController.menuController.menuControllerBuilding.HideBuildingCost();
        sceneReferenceController.menuController.menuControllerBuilding.HideAllBuildingSelectionButtonHoverStates();

        // Uses the first prefab of the given type. When there is none, prefab is null and reading
        // its gameObject on the next line throws.
        var prefab = prefabManager.prefabManagerScriptableObject.buildings.FirstOrDefault(x => x.buildingModule.buildingType == buildingType);
        instantiatedObject = Instantiate(prefab.gameObject, this.transform.position, Quaternion.identity);
        instantiatedObject.name = "Preview";

        instantiatedObject.transform.SetParent(buildingSceneParentTransform);

        buildingModule = instantiatedObject.GetComponent<BuildingModule>();
        currentBuildingType = buildingModule.buildingType;

        buildingModule.SetAllMaterialsOnBuildingExteriorMeshArray(SceneReferenceController.SR.lensController.powerOkMaterial);
        buildingModule.originalMaterialChanged = true;

        sceneReferenceController.biomeController.SetBuildingBiomeEffects(buildingModule, -1);

        SetUpGridSnapping(buildingModule.buildingFootprintCollider.bounds);
        buildingModule.BuildingSpawnStart();

        BuildingStartFunctionality();

        SetupTunnelLinePreview(buildingModule);

        mouseButtonPressed = false;
        ObjectToPlaceState = ObjectToPlaceState.Preview;

        sceneReferenceController.menuController.menuControllerBuildingPlacement.SetBuildingPlacementPanel(true);
        sceneReferenceController.menuController.menuControllerBuildingPlacement.SetBuildingPlacementPanelType(buildingModule);

        if (buildingModule.snapToResource)
        {
            lensController.SetBuildingsSnapObjectHighlight(buildingModule, true);
        }

        for (int i = 0; i < buildingModule.FunctionComponents.Length; i++)
        {
            buildingModule.FunctionComponents[i].OnPrePlacement();
        }
    }

    /// <summary>
    /// Applies the first active mod registered for prefabID to the current preview. Every non-null
    /// field of AttachedModules receives the same-named field of the mod's ModAsset through
    /// IModdable.SyncModdableValues. After that, the exterior, interior and nav meshes are swapped
    /// for those the mod names.
    /// </summary>
    void CheckForBuildingMod(string prefabID)
    {
        BuildingMod buildingMod = sceneReferenceController.modLoader.buildingMods.Where(x => x.prefabID == prefabID && x.active).FirstOrDefault();

        if (buildingMod != null)
        {
            if (buildingMod.active && buildingMod.modName != "")
            {
                //load mod
                //mod ui
                System.Type moduleDataType = typeof(BuildingModule.AttachedModules);
                System.Type assetObjectType = typeof(ModAsset);

                System.Reflection.FieldInfo[] moduleTypes = moduleDataType.GetFields();
                System.Reflection.FieldInfo[] assetObjectTypes = assetObjectType.GetFields();

                foreach (System.Reflection.FieldInfo field in moduleTypes)
                {
                    // Type.GetField returns null when ModAsset has no field of that name, and the
                    // GetValue call on it then throws NullReferenceException. The catch below
                    // handles only the case of a module that is not IModdable.
                    var value = field.GetValue(buildingModule.attachedModules);
                    if (value != null)
                    {
                        try
                        {
                            var obj = assetObjectType.GetField(field.Name).GetValue(buildingMod.modAsset);
                            ((IModdable)(value)).SyncModdableValues(obj);
                        }
                        catch (InvalidCastException)
                        {
                            Debug.LogError("Invalid cast, module isn't IModdable: " + field.Name);
                        }
                        
                    }
                }

                // A null or empty name leaves that mesh as it is. Paths take the form
                // modName/Resources/meshName, e.g. "ModA/Resources/HullA".
                if(buildingMod.modMeshName != null && buildingMod.modMeshName != "")
                    buildingModule.BuildingExteriorMeshChange(buildingMod.modName + "/Resources/" + buildingMod.modMeshName);
                if (buildingMod.modInteriorMeshName != null && buildingMod.modInteriorMeshName != "")
                    buildingModule.BuildingInteriorMeshChange(buildingMod.modName + "/Resources/" + buildingMod.modInteriorMeshName);
                if(buildingMod.modNavMeshName != null && buildingMod.modNavMeshName != "")
                    buildingModule.BuildingNavMeshChange(buildingMod.modName + "/Resources/" + buildingMod.modNavMeshName);
            }
        }
    }

    /// <summary>
    /// Check If Player Has Resources For Building
    /// </summary>
    /// <param name="buildingType"></param>
    /// <param name="resourceMultiplier"></param>
    /// <returns></returns>
    public bool CheckPlayerResourcesForBuilding(int buildingType, int resourceMultiplier)
    {
        // Compares each positive cost, times the multiplier, with the stock at the same index. For
        // costs [0, 5, 0, 3] and multiplier 2, it needs allResources[1] ≥ 10 and allResources[3] ≥
        // 6. An empty or all-zero cost list, or a multiplier of 0, returns true. God mode is not
        // considered here; callers check it.
        List<int> rawBuildingCostList = new List<int>();
        List<int> strippedBuildingCosts = new List<int>();
        List<int> buildingCostsResourceIndex = new List<int>();

        rawBuildingCostList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(buildingType); 

        // Cost list positions are resource indices, so each kept cost records its position as
        // well.
        for (int i = 0; i < rawBuildingCostList.Count; i++)
        {
            if (rawBuildingCostList[i] > 0)
            {
                strippedBuildingCosts.Add(rawBuildingCostList[i]);
                buildingCostsResourceIndex.Add(i);
            }
        }

        bool canPlayerAffordBuilding = true;

        for (int i = 0; i < strippedBuildingCosts.Count; i++)
        {
            if (resourceController.allResources[buildingCostsResourceIndex[i]] < (strippedBuildingCosts[i] * resourceMultiplier))
            {
                canPlayerAffordBuilding = false;
            }
        }
        return canPlayerAffordBuilding;
    }

    /// <summary>
    /// Deduct Resources when building
    /// </summary>
    /// <param name="buildingType"></param>
    /// <param name="deductResources"></param>
    /// <returns></returns>
    public bool DeductPlayerResourcesForBuilding(int buildingType, bool deductResources, int resourceCostMultiplier)
    {
        // With deductResources false, nothing is checked and the result is true. Otherwise it is
        // all or nothing: every resource is checked first, and resources are deducted only if all
        // suffice, so a shortfall in one leaves every stock unchanged. In god mode the method
        // reports affordability but takes nothing.
        bool canPlayerAffordBuilding = true;

        if (deductResources)
        {
            List<int> rawBuildingCostList = new List<int>();
            // Kept in fields rather than locals, so they still hold the cost breakdown of the last
            // deduction after the call.
            strippedBuildingCostsDeductible = new List<int>();
            buildingCostsResourceIndexDeductible = new List<int>();

            rawBuildingCostList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(buildingType);

            for (int i = 0; i < rawBuildingCostList.Count; i++)
            {
                if (rawBuildingCostList[i] > 0)
                {
                    strippedBuildingCostsDeductible.Add(rawBuildingCostList[i]);
                    buildingCostsResourceIndexDeductible.Add(i);
                }
            }

            for (int i = 0; i < strippedBuildingCostsDeductible.Count; i++)
            {
                if (resourceController.allResources[buildingCostsResourceIndexDeductible[i]] < (strippedBuildingCostsDeductible[i] * resourceCostMultiplier))
                {
                    canPlayerAffordBuilding = false;
                }
            }

            if (canPlayerAffordBuilding == true && !DeveloperMode.DM.godMode)
            {
                for (int i = 0; i < strippedBuildingCostsDeductible.Count; i++)
                {
                    // The negated amount goes to AddResourceToGlobalStockPile, so the stock drops
                    // by cost times multiplier.
                    sceneReferenceController.resourceController.AddResourceToGlobalStockPile(-(strippedBuildingCostsDeductible[i] * resourceCostMultiplier), buildingCostsResourceIndexDeductible[i]);
                }
            }
        }

        return canPlayerAffordBuilding;
    }

    /// <summary>
    /// Recreates the recorded orientation on a fresh preview by replaying quarter turns. The count
    /// is yRotation / 90 truncated: 180 gives two +90° turns, 270 three, and -90 one -90° turn.
    /// Each turn works like the rotate methods, including the half-cell shift. The counts are then
    /// applied to connections and footprint.
    /// </summary>
    void UseLastRotation(float yRotation)
    {
        GameObject buildingAssets = buildingModule.buildingAssets;

        int x = (int)buildingModule.buildingFootprintCollider.bounds.size.x;
        int z = (int)buildingModule.buildingFootprintCollider.bounds.size.z;

        xOctNum = x / (int)_gridSpaceSize;
        zOctNum = z / (int)_gridSpaceSize;

        // The offset is recomputed as in SetUpGridSnapping, but isSnapToOctagon is left as it was.
        rotationOffset = Vector3.zero;

        //If the building is even xy size it should always snap offset
        if ((xOctNum * zOctNum) % 2 == 0)
        {
            //Check for a rotation that turns the building into odd
            if (xOctNum % 2 == 0 && zOctNum % 2 != 0)
            {
                rotationOffset = new Vector3(_gridSpaceSize / 2f, 0, (_gridSpaceSize / 2f) * -1);
            }
            else if (zOctNum % 2 == 0 && xOctNum % 2 != 0)
            {
                rotationOffset = new Vector3(_gridSpaceSize / 2f, 0, (_gridSpaceSize / 2f) * -1);
            }
        }

        // A remainder below a full quarter is dropped by the integer cast, e.g. 135 counts as one
        // turn.
        int count = (int)(yRotation / 90);

        if (yRotation < 0)
        {
            clockwiseRotations = Mathf.Abs(count);

            for (int i = 0; i < clockwiseRotations; i++)
            {
                lockedYAngle = ((int)buildingModule.buildingAssets.transform.rotation.eulerAngles.y) - 90;
                targetlockedYAngle = (int)lockedYAngle;
                buildingAssets.transform.position = buildingAssets.transform.position + rotationOffset;
                buildingAssets.transform.rotation = Quaternion.Euler(buildingAssets.transform.rotation.x, lockedYAngle, buildingAssets.transform.rotation.z);
                // Flips the offset so that the next turn moves the assets back by the same half
                // cell.
                rotationOffset = rotationOffset * -1;
            }
        }
        else
        {
            antiClockwiseRotations = count;

            for (int i = 0; i < antiClockwiseRotations; i++)
            {
                lockedYAngle = ((int)buildingModule.buildingAssets.transform.rotation.eulerAngles.y) + 90;
                targetlockedYAngle = (int)lockedYAngle;
                buildingAssets.transform.position = buildingAssets.transform.position + rotationOffset;
                buildingAssets.transform.rotation = Quaternion.Euler(buildingAssets.transform.rotation.x, lockedYAngle, buildingAssets.transform.rotation.z);
                rotationOffset = rotationOffset * -1;
            }
        }

        UpdateTunnelConnectionsRotation(buildingModule);
    }

    /// <summary>
    /// Marks tunnel connections of the preview that line up with a free connection on a nearby
    /// building. Each match turns its preview line green, stretches it to reach the target and
    /// marks the target connection valid. With no match, lines that were green go back to default.
    /// </summary>
    public void AlignmentCheck(float distance)
    {
        List<BuildingModule.AutoConnectionArgs> nearbyTowers = buildingModule.CheckForAutoConnections(buildingModule.tunnelConnections, true, distance, buildingVolumeLayerMask);
        if (nearbyTowers.Count > 0)
        {
            List<int> indicesOfConnectionsFound = new List<int>();

            for (int i = 0; i < nearbyTowers.Count; i++)
            {
                // origTc.indexInList selects both the preview line and the connection, so the line
                // list must be in tunnelConnections order.
                UnityEngine.LineRenderer nearByLineRenderer = previewLineRenderers[nearbyTowers[i].origTc.indexInList];
                nearByLineRenderer.sharedMaterial = lineRendererGreenMaterial;
                
                // The segment starts 2 units behind the connection and ends 2 units past the
                // matching connection, 1.5 units up. With targets 20 apart, it runs from -2 to +22
                // along dirVector.
                Vector3 point2_1 = new Vector3(0, 1.5f, 0) - (2 * buildingModule.tunnelConnections[nearbyTowers[i].origTc.indexInList].dirVector);

                float distance2 = Vector3.Distance(nearbyTowers[i].targetBuilding.buildingFootprintCollider.transform.position + nearbyTowers[i].targetTc.pos, buildingModule.buildingFootprintCollider.transform.position + nearbyTowers[i].origTc.pos);

                Vector3 point2_2 = new Vector3(0, 1.5f, 0) + ((distance2 + 2) * buildingModule.tunnelConnections[nearbyTowers[i].origTc.indexInList].dirVector);

                Vector3[] v3 = { point2_1, point2_2 };
                nearByLineRenderer.SetPositions(v3);

                indicesOfConnectionsFound.Add(nearbyTowers[i].origTc.indexInList);

                if (nearbyTowers[i].targetTc.TCMarkerRef != null)
                {
                    nearbyTowers[i].targetTc.TCMarkerRef.material = lensController.tcMarkerValid;
                }
            }
        }
        else
        {
            // Nothing in range: each line that is not on the default material is reset to it with
            // a 2-to-30 segment. Lines already on the default are not touched.
            for (int i = 0; i < previewLineRenderers.Count; i++)
            {
                LineRenderer ln = previewLineRenderers[i];
                if (ln.sharedMaterial != lineRendererDefaultMaterial)
                {
                    ln.sharedMaterial = lineRendererDefaultMaterial;
                    Vector3 point2_1 = 2 * buildingModule.tunnelConnections[i].dirVector;
                    Vector3 point2_2 = 30 * buildingModule.tunnelConnections[i].dirVector;
                    Vector3[] v3 = { point2_1, point2_2 };
                    ln.SetPositions(v3);
                }
            }
        }
    }

    /// <summary>
    /// Creates one line per connection that carries the Tunnel flag. Each line is parented to the
    /// building so it moves with it, placed at the connection's position and drawn from 2 to
    /// lineRendererLength units along the connection's direction.
    /// </summary>
    void SetupTunnelLinePreview(BuildingModule building)
    {
        for (int i = 0; i < building.tunnelConnections.Count; i++)
        {
            if (building.tunnelConnections[i].octagonConnectionType.HasFlag(OctagonConnectionTypes.Tunnel))
            {
                GameObject tunnelLinePreview = Instantiate(tunnelPreviewLineRendererPrefab, building.transform, worldPositionStays: false);
                tunnelLinePreview.transform.position = building.buildingFootprintCollider.transform.position + building.tunnelConnections[i].pos;
                LineRenderer ln = tunnelLinePreview.GetComponent<LineRenderer>();

                Vector3 point2_1 = 2 * building.tunnelConnections[i].dirVector;
                Vector3 point2_2 = lineRendererLength * building.tunnelConnections[i].dirVector;
                Vector3[] v3 = { point2_1, point2_2 };
                ln.SetPositions(v3);

                tunnelLinePreview.SetActive(true);

                previewLineRenderers.Add(ln);
            }
        }
        // One more line, with no points yet, for buildings whose placement depends on range to
        // others. IsPlaceableObjectInRangeOfOthers draws it.
        if (building.lightModule != null || building.sonarModule != null || building.miningRelayModule != null)
        {
            GameObject obj = Instantiate(tunnelPreviewLineRendererPrefab, building.transform, worldPositionStays: false);
            obj.transform.position = building.buildingFootprintCollider.transform.position;
            lightLineRenderer = obj.GetComponent<LineRenderer>();
        }
    }

    /// <summary>
    /// Moves and redraws each tunnel line after a rotation, then sets performAlignmentCheck so the
    /// next RaycastTerrain runs AlignmentCheck again. Does nothing when the preview has no lines.
    /// </summary>
    void UpdateTunnelPreview()
    {
        if (previewLineRenderers.Count > 0)
        {
            for (int i = 0; i < buildingModule.tunnelConnections.Count; i++)
            {
                if (buildingModule.tunnelConnections[i].octagonConnectionType.HasFlag(OctagonConnectionTypes.Tunnel))
                {
                    // Indexed by connection index; see the rule on previewLineRenderers.
                    UnityEngine.LineRenderer ln = previewLineRenderers[i];
                    ln.gameObject.transform.position = buildingModule.buildingFootprintCollider.transform.position + buildingModule.tunnelConnections[i].pos;
                    Vector3 point2_1 = 2 * buildingModule.tunnelConnections[i].dirVector;
                    Vector3 point2_2 = lineRendererLength * buildingModule.tunnelConnections[i].dirVector;
                    Vector3[] v3 = { point2_1, point2_2 };
                    ln.SetPositions(v3);
                }
            }

            performAlignmentCheck = true;
        }
    }

    /// <summary>
    /// Destroys every preview line and the range line, then empties the list. Entries that read as
    /// null are skipped.
    /// </summary>
    void DestroyTunnelLinePreview()
    {
        for (int i = 0; i < previewLineRenderers.Count; i++)
        {
            if (previewLineRenderers[i] != null)
            {
                Destroy(previewLineRenderers[i].gameObject);
            }
        }
        if (lightLineRenderer)
        {
            Destroy(lightLineRenderer.gameObject);
        }
        previewLineRenderers.Clear();
    }

    /// <summary>
    /// Turns on the placement overlay for the type. Tunnels get the tunnel lens with the path
    /// controller's connection type, power lines get the _PowerGridActive grid flag, and everything
    /// else gets the building-module lens. A sonar beacon preview is bound to
    /// currentSelectedSonarTowerModule, which must be set beforehand because its scan type is read
    /// here.
    /// </summary>
    void BuildingStartFunctionality()
    {
        if (currentBuildingType == BuildingTypesEnum.ConnectingTunnel)
        {
            lensController.ToggleTunnelValidPlacementLens(true, pathController.lensController.tunnelOctagonConnectionType);
        }
        else if (currentBuildingType == BuildingTypesEnum.PowerLine)
        {
            terrainGridHandler.SetGridMaterialFloat("_PowerGridActive", 1f);
        }
        else
        {
            lensController.ToggleTunnelValidPlacementLens(true, OctagonConnectionTypes.BuildingModule);
        }
        if (buildingModule.sonarModule)
        {
            buildingModule.sonarModule.parentSonarTowerModule = currentSelectedSonarTowerModule;
            buildingModule.sonarModule.sonarScanType = currentSelectedSonarTowerModule.sonarScanType;
            placingSonarBeacon = true;
        }
    }

    /// <summary>
    /// Shows or hides the terrain grid through camera culling. The power grid flag is cleared only
    /// when no placement is running, so a power line preview keeps it.
    /// </summary>
    public void SetTerrainGrid(bool active)
    {
        terrainCameraCulling.isTerrainGridActive = active;
        terrainCameraCulling.CheckTerrainInView();

        if (ObjectToPlaceState == ObjectToPlaceState.NoPlacement)
        {
            terrainGridHandler.SetGridMaterialFloat("_PowerGridActive", 0f);
        }
    }
    /// <summary>
    /// Destroys the current preview and drops the reference, so later checks see no preview.
    /// </summary>
    void DestroyBuilding(bool destroyAsInvalid)
    {
        Destroy(instantiatedObject);
        instantiatedObject = null;

    }

    /// <summary>
    /// Always drops the preview reference, so the object in the scene is no longer treated as a
    /// preview. With cancelObjectPlacement false, that is all it does, which is how the
    /// programmatic spawns use it. With true, it also resets the state and input flags, removes the
    /// preview lines, closes the placement panels, and clears lens, highlight and sonar flags. The
    /// parameter hides the buildingModule field of the same name.
    /// </summary>
    public void EndObjectPlacement(bool cancelObjectPlacement, BuildingModule buildingModule)
    {
        instantiatedObject = null;

        if (cancelObjectPlacement)
        {
            ObjectToPlaceState = ObjectToPlaceState.NoPlacement;
            mouseButtonPressed = false;
            isSnappingToPosition = false;
            DestroyTunnelLinePreview();
            if (SceneReferenceController.SR.menuController != null) { SceneReferenceController.SR.menuController.menuControllerBuildingPlacement.SetBuildingPlacementPanel(false); };
            if (SceneReferenceController.SR.menuController != null) { SceneReferenceController.SR.menuController.menuControllerBuildingPlacement.DeactiveMiningRelationInformationPanel(); }
            if (SceneReferenceController.SR.menuController != null) { SceneReferenceController.SR.menuController.menuControllerBuildingPlacement.DeactiveMiningRelationInformationPanel(); }

            // The tunnel lens stays on while a path is being drawn, because tunnel placement
            // continues in that mode.
            if (!pathController.isDrawingPath)
            {
                lensController.ToggleTunnelValidPlacementLens(false, pathController.lensController.tunnelOctagonConnectionType);
            }
            if (buildingModule.snapToResource)
            {
                lensController.SetBuildingsSnapObjectHighlight(buildingModule, false);
            }

            if (buildingModule.sonarModule)
                placingSonarBeacon = false;
        }
    }

    /// <summary>
    /// Finishes a move. It must run after MoveBuildingNewPosition and before anything else clears
    /// instantiatedObject, because its first line copies the preview's position to the real
    /// building before the preview is destroyed. Afterwards every move component gets
    /// OnMoveBuildingComplete, and both move references are cleared.
    /// </summary>
    public void EndMoveBuilding()
    {
        buildingToMove.transform.position = instantiatedObject.transform.position;
        DestroyBuilding(false);


        EndObjectPlacement(true, buildingModule);
        SetTerrainGrid(false);
        ObjectToPlaceState = ObjectToPlaceState.NoPlacement;
        mouseButtonPressed = false;
        isSnappingToPosition = false;
        instantiatedObject = null;
        DestroyTunnelLinePreview();
        if (SceneReferenceController.SR.menuController != null) { SceneReferenceController.SR.menuController.menuControllerBuildingPlacement.SetBuildingPlacementPanel(false); };
        if (SceneReferenceController.SR.menuController != null) { SceneReferenceController.SR.menuController.menuControllerBuildingPlacement.DeactiveMiningRelationInformationPanel(); }
        if (SceneReferenceController.SR.menuController != null) { SceneReferenceController.SR.menuController.menuControllerBuildingPlacement.DeactiveMiningRelationInformationPanel(); }

        foreach (IMoveBuildingFunctionality i in buildingToMove.GetComponents<IMoveBuildingFunctionality>())
        {
            i.OnMoveBuildingComplete();
        }

        buildingToMove = null;
        buildingMoveFunctions = null;
    }

    /// <summary>
    /// Drives placement each frame. In Preview, the move components update first. In both placement
    /// states, the preview follows the cursor until the left button goes down, and the release then
    /// either places the building or rejects the placement with a sound and an alert.
    /// </summary>
    void LateUpdate()
    {

        if (ObjectToPlaceState == ObjectToPlaceState.Preview)
        {
            // Looked up once per move; EndMoveBuilding and CancelBuildingPlacement clear it.
            if (buildingMoveFunctions == null)
            {
                buildingMoveFunctions = buildingToMove.GetComponents<IMoveBuildingFunctionality>();
            }

            for (int i = 0; i < buildingMoveFunctions.Length; i++)
            {
                buildingMoveFunctions[i].OnMoveUpdate();
            }
        }

        if (ObjectToPlaceState == ObjectToPlaceState.ObjectToPlace || ObjectToPlaceState == ObjectToPlaceState.Preview)
        {
            //Raycast From MousePosition to find point on terrain
            if (!mouseButtonPressed)
            {
                RaycastTerrain();
            }

            //Check for building confirmation for placement
            if (!mouseButtonPressed)
            {
                // && binds tighter than ||, so chainedPathPlacement alone counts as a press, even
                // over UI.
                if (!EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0) || chainedPathPlacement)
                {
                    mouseButtonPressed = true;
                }
            }

            //Check for exit conditions
            if (!mouseButtonPressed || !EventSystem.current.IsPointerOverGameObject())
            {
                if (mouseButtonPressed && !Input.GetMouseButton(0) && isBuildingPlacementValid == true)
                {
                    if (ObjectToPlaceState == ObjectToPlaceState.ObjectToPlace)
                    {
                        PlaceBuilding(playerPlacement:true, buildingModule, instantiatedObject);
                        EndObjectPlacement(true, buildingModule);

                        // Tunnels and power lines continue into path drawing, so only other
                        // buildings respawn the same prefab for the next placement.
                        if (buildingModule.tunnelModule == null && buildingModule.powerLineModule == null)
                        {
                            if(!buildingModule.buildingRequiresConstruction)
                            {
                                // Buildings that need no construction are charged right away,
                                // using the per-resource cost entries, before the next preview
                                // checks what is left.
                                List<ResourceCapacity> rawBuildingCostList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(buildingModule.buildingType);

                                for (int i = 0; i < rawBuildingCostList.Count; i++)
                                {
                                    SceneReferenceController.SR.resourceController.AddResourceByIndex(-rawBuildingCostList[i].amount, (int)rawBuildingCostList[i].resourceType);
                                }
                            }

                            // Chains placement: a new preview of the same prefab appears at once.
                            // If the player can no longer afford it, SpawnGameObject shows the
                            // shortage alert and returns null.
                            SpawnGameObject(indexOfSelectedObjectInPrefabManagerList);
                        }

                        // buildingModule is now either the new preview of the same prefab or the
                        // placed building, so the tutorial id comes from the same prefab in both
                        // cases.
                        tutorialPromptEvent?.Invoke(this, buildingModule.tutorialId);
                    }
                    else if (ObjectToPlaceState == ObjectToPlaceState.Preview)
                    {
                        MoveBuildingNewPosition(buildingToMove);
                        EndMoveBuilding();
                    }
                }
                else if (!Input.GetMouseButton(0) && mouseButtonPressed == true)
                {
                    //Cancel building placement either due to invalid placement or a drag
                    mouseButtonPressed = false;
                    soundEffectController.invalidBuildingPlacementAudio.Play();

                    if (!buildingModule.canBePlacedInDarkness)
                    { // if this !building is in light 
                        if (!areaLightManager.CheckRangeForBuilding(buildingModule))
                        {
                            sceneReferenceController.menuController.menuControllerAlerts.AlertPanel("_AlertYouCannotBuildInTheDarknessText", OutcomePanels.Invalid);
                        }
                        else if (!isBuildingPlacementValid)
                        {
                            sceneReferenceController.menuController.menuControllerAlerts.AlertPanel("_AlertInvalidPlacementLocationText", OutcomePanels.Invalid);
                        }
                    }
                    else if (!isBuildingPlacementValid)
                    {
                        sceneReferenceController.menuController.menuControllerAlerts.AlertPanel("_AlertInvalidPlacementLocationText", OutcomePanels.Invalid);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cancels whatever is being placed or moved. Function components get OnCancelPrePlacement, the
    /// preview is destroyed, and move components get OnMoveBuildingCancel. The right-click action,
    /// camera-follow reset and sonar panel reopening run in every state, including when nothing was
    /// being placed.
    /// </summary>
    public void CancelBuildingPlacement()
    {
        // Runs even when no placement is active; buildingModule then refers to the last building
        // placed.
        if (buildingModule != null)
        {
            for (int i = 0; i < buildingModule.FunctionComponents.Length; i++)
            {
                buildingModule.FunctionComponents[i].OnCancelPrePlacement();
            }
        }

        if (ObjectToPlaceState == ObjectToPlaceState.ObjectToPlace || ObjectToPlaceState == ObjectToPlaceState.Preview)
        {
            DestroyBuilding(false);
            EndObjectPlacement(true, buildingModule);

            // The grid stays visible while the power lens is active.
            if (!sceneReferenceController.lensController.powerLensActive)
            {
                SetTerrainGrid(false);
            }

            if (buildingModule.snapToResource)
            {
                lensController.SetBuildingsSnapObjectHighlight(buildingModule, false);
            }

            if (buildingToMove != null)
            {
                foreach (IMoveBuildingFunctionality i in buildingToMove.GetComponents<IMoveBuildingFunctionality>())
                {
                    i.OnMoveBuildingCancel();
                }
            }

            buildingToMove = null;
            buildingMoveFunctions = null;
        }

        clickController.Action_RightClickDown();
        sceneReferenceController.cameraController.CameraFollowOff();
        
        BuildingSpecificPanelClosing();
    }

    /// <summary>
    /// After a sonar beacon is cancelled, selects its parent sonar tower and reopens that tower's
    /// panel on the first tab, with UpdateClickedBuildingUI as the per-frame refresh. Other
    /// building types are left alone.
    /// </summary>
    void BuildingSpecificPanelClosing()
    {
        if (buildingModule != null)
        {
            if (buildingModule.buildingType == BuildingTypesEnum.SonarBeacon)
            {
                BuildingModule building = buildingModule.sonarModule.parentSonarTowerModule.buildingModule;

                sceneReferenceController.clickController.clickedBuildingModule = buildingModule.sonarModule.parentSonarTowerModule.buildingModule;
                sceneReferenceController.clickController.clickedObject = building;
                sceneReferenceController.clickController.clickedObject.Select();
                sceneReferenceController.menuController.menuControllerClickableObject.SelectPanel(sceneReferenceController.menuController.menuControllerClickableObject.mainSelectionPanels[0]);
                sceneReferenceController.menuController.menuControllerClickableObject.SetActivePanel(0);
                sceneReferenceController.menuController.menuControllerClickableObject.OpenBuildingSpecificPanel(building);
                sceneReferenceController.menuController.menuControllerClickableObject.SetActivePanelButton(0);
                sceneReferenceController.menuController.menuControllerClickableObject.currentPanelUpdate = sceneReferenceController.menuController.menuControllerClickableObject.UpdateClickedBuildingUI;
            }
        }
    }

    /// <summary>
    /// Cancels a tunnel or path placement. The preview is removed only in the ObjectToPlace state,
    /// but the click controller and path controller cancel their path in every state.
    /// </summary>
    public void CancelDrawingPlacement()
    {
        if (ObjectToPlaceState == ObjectToPlaceState.ObjectToPlace)
        {
            DestroyBuilding(false);
            EndObjectPlacement(true, buildingModule);

            SetTerrainGrid(false);
        }

        clickController.CancelPlacingPath();
        pathController.CancelDrawingPath(false);
    }

    /// <summary>
    /// Turns the preview 90° clockwise. The yaw is the current Euler angle truncated to an integer,
    /// minus 90: 90 becomes 0, and 0 becomes -90, which Unity reads back as 270. The half-cell
    /// offset is applied and flipped, the turn is counted and then applied to connections and
    /// footprint, and the preview lines are redrawn. Buildings with canRotate false are not turned.
    /// </summary>
    public void RotateBuildingClockwise()
    {
        GameObject buildingAssets = buildingModule.buildingAssets;

        if (buildingAssets != null && buildingModule.canRotate)
        {
            lockedYAngle = ((int)buildingModule.buildingAssets.transform.rotation.eulerAngles.y) - 90;
            targetlockedYAngle = (int)lockedYAngle;
            buildingAssets.transform.position = buildingAssets.transform.position + rotationOffset;
            buildingAssets.transform.rotation = Quaternion.Euler(buildingAssets.transform.rotation.x, lockedYAngle, buildingAssets.transform.rotation.z);
            rotationOffset = rotationOffset * -1;
            clockwiseRotations += 1;

            UpdateTunnelConnectionsRotation(buildingModule);
            UpdateTunnelPreview();
        }
    }

    /// <summary>
    /// Mirror of RotateBuildingClockwise with +90°: e.g. 270 becomes 360, which Unity reads back as
    /// 0.
    /// </summary>
    public void RotateBuildingAntiClockwise()
    {
        GameObject buildingAssets = buildingModule.buildingAssets;

        if (buildingAssets != null && buildingModule.canRotate)
        {
            lockedYAngle = ((int)buildingModule.buildingAssets.transform.rotation.eulerAngles.y) + 90;
            targetlockedYAngle = (int)lockedYAngle;
            buildingAssets.transform.position = buildingAssets.transform.position + rotationOffset;
            buildingAssets.transform.rotation = Quaternion.Euler(buildingAssets.transform.rotation.x, lockedYAngle, buildingAssets.transform.rotation.z);
            rotationOffset = rotationOffset * -1;
            antiClockwiseRotations += 1;

            UpdateTunnelConnectionsRotation(buildingModule);
            UpdateTunnelPreview();
        }
    }

    /// <summary>
    /// Applies the pending counter turns to every connection's position, direction and offset, and
    /// to the footprint. It then zeroes both counters so no turn is applied twice. Clockwise turns
    /// are applied before anticlockwise ones, so the net turn is the difference between the two
    /// counts.
    /// </summary>
    private void UpdateTunnelConnectionsRotation(BuildingModule buildingModule)
    {
        for (int i = 0; i < buildingModule.tunnelConnections.Count; i++)
        {
            TunnelConnection tc = buildingModule.tunnelConnections[i];

            if (clockwiseRotations > 0)
            {
                for (int j = 0; j < clockwiseRotations; j++)
                {
                    tc.pos = RotateVector3(tc.pos, true);
                    tc.dirVector = RotateVector3(tc.dirVector, true);
                    tc.offset = RotateVector3(tc.offset, true);
                }
            }
            if (antiClockwiseRotations > 0)
            {
                for (int j = 0; j < antiClockwiseRotations; j++)
                {
                    tc.pos = RotateVector3(tc.pos, false);
                    tc.dirVector = RotateVector3(tc.dirVector, false);
                    tc.offset = RotateVector3(tc.offset, false);
                }
            }
        }

        //rotate building footprint for path blocking
        if (clockwiseRotations > 0 && buildingModule.footprint)
        {
            for (int i = 0; i < clockwiseRotations; i++)
            {
                buildingModule.footprint.Rotate(true);
            }
        }
        if (antiClockwiseRotations > 0 && buildingModule.footprint)
        {
            for (int i = 0; i < antiClockwiseRotations; i++)
            {
                buildingModule.footprint.Rotate(false);
            }
        }

        clockwiseRotations = 0;
        antiClockwiseRotations = 0;
    }

    /// <summary>
    /// Quarter turn about Y. false gives (z, y, -x), the same as Unity's +90° yaw used for
    /// anticlockwise turns, e.g. (1, 0, 0) becomes (0, 0, -1). true gives (-z, y, x), the -90° yaw,
    /// e.g. (1, 0, 0) becomes (0, 0, 1).
    /// </summary>
    Vector3 RotateVector3(Vector3 input, bool direction)
    {
        if (direction == false)
        {
            return new Vector3(input.z, input.y, -input.x);
        }
        else
        {
            float temp = input.x;
            return new Vector3(-input.z, input.y, temp);
        }
    }
    /// <summary>
    /// Positions and validates the preview for this frame. Buildings that snap to buildings first
    /// try to attach to a tunnel connection, research slot, oil well or thumper. Buildings that
    /// snap to resources lock onto a resource, habitat or trench. When nothing attaches, the
    /// preview sits on the snapped terrain cell and CheckValidGridSquares judges it.
    /// </summary>
    void RaycastTerrain()
    {
        Ray r = inputController.currentPrimaryRay;
        RaycastHit hit;
        // Becomes true only when the preview was attached to another building. It then skips the
        // terrain placement and grid check at the end.
        bool snapped = false;

        if (buildingModule.snapToBuilding)
        {
            // Hits either a building volume or the terrain, whichever comes first along the ray
            // within 1000 units.
            if (Physics.Raycast(r, out buildingVolumeRaycastHit, 1000, buildingVolumeAndTerrainLayerMask))
            {
                GameObject hitObject = buildingVolumeRaycastHit.collider.gameObject;

                Vector3 currentTerrainPos = GetCurrentTerrainPosition();

                // Stays empty unless the ray hit terrain, so a direct hit on a building volume
                // skips the box search.
                Collider[] boxHitColliders = { };

                if ((terrainLayerMask & (1 << hitObject.layer)) != 0)
                {
                    // Here we have to enable the terrain hitbox for the snap raycast if the object we're snapping to is a child.
                    if (buildingModule.childBuildingPrefab != null) { buildingModule.childBuildingPrefab.exteriorMeshes[0].gameObject.SetActive(true); }
                    // On a terrain hit, looks for building volumes in a box around the snapped
                    // cell. OverlapBox takes half extents, so the box reaches the preview volume's
                    // full width plus 2 to each side on x and z, and 8 up and down.
                    boxHitColliders = Physics.OverlapBox(
                        currentTerrainPos, // The position of the raycast hit
                        new Vector3(buildingModule.buildingVolumeCollider.bounds.extents.x * 2 + 2, 8, buildingModule.buildingVolumeCollider.bounds.extents.z * 2 + 2),
                        Quaternion.identity,
                        buildingVolumeLayerMask
                    );
                }

                Collider hitCollider;

                // Picks the collider closest to the snapped position by transform distance. A ray
                // is then cast toward it to refresh buildingVolumeRaycastHit, whose point
                // GetBuildingEdgePositionFromFaceWithOffset measures from.
                if (boxHitColliders.Length != 0)
                {
                    float minDistancce = 99999f;
                    int closestCollider = 0;

                    for (int i = 0; i < boxHitColliders.Length; i++)
                    {
                        float distance = Vector3.Distance(currentTerrainPos, boxHitColliders[i].transform.position);
                        if (distance < minDistancce)
                        {
                            minDistancce = distance;
                            closestCollider = i;
                        }
                    }

                    hitCollider = boxHitColliders[closestCollider];
                    Vector3 newDir = boxHitColliders[0].transform.position - new Vector3(currentTerrainPos.x, boxHitColliders[closestCollider].transform.position.y, currentTerrainPos.z);
                    Physics.Raycast(new Vector3(currentTerrainPos.x - newDir.x, boxHitColliders[closestCollider].transform.position.y, currentTerrainPos.z - newDir.z), newDir * 2f, out buildingVolumeRaycastHit, (newDir * 2f).magnitude, buildingVolumeLayerMask);
                    // Debug view of that ray, kept for 2 seconds.
                    Debug.DrawRay(new Vector3(currentTerrainPos.x - newDir.x, boxHitColliders[closestCollider].transform.position.y, currentTerrainPos.z - newDir.z), newDir * 2f, Color.yellow, 2f);
                }
                else { hitCollider = buildingVolumeRaycastHit.collider; }

                BuildingModule hitBuildingModule = hitCollider.GetComponentInParent<BuildingModule>();
                // Becomes true only when GetBuildingEdgePositionFromFaceWithOffset finds a free
                // matching connection; every other path leaves it false.
                bool wasBuildingChanged = false;
                if (hitBuildingModule)
                {
                    selectedTransform = hitBuildingModule.transform;

                    // Tunnel branch: starts as valid, then snaps to the nearest free tunnel
                    // connection of the building under the cursor.
                    if (currentBuildingType == BuildingTypesEnum.ConnectingTunnel)
                    {
                        isBuildingPlacementValid = true;

                        currentSnappingBuildingModule = hitBuildingModule;

                        Vector3 buildingAssetstrans = currentSnappingBuildingModule.buildingAssets.transform.localPosition;

                        // In this branch the test reduces to the target's canConnectTunnels. A
                        // target that cannot take tunnels leaves snapped false, so the preview
                        // falls back to the terrain.
                        if (currentBuildingType == BuildingTypesEnum.ConnectingTunnel && currentSnappingBuildingModule.canConnectTunnels || (currentBuildingType != BuildingTypesEnum.ConnectingTunnel))
                        {
                            snapped = true;

                            // The grid shader centre is moved here and again below once the new
                            // position is known.
                            terrainGridHandler.SetGridMaterialVector("_ObjPos", buildingModule.childBuildingPrefab.transform.position);

                            if (hitBuildingModule.buildingType == BuildingTypesEnum.ConnectingTunnel || currentBuildingType == BuildingTypesEnum.ConnectingTunnel || currentBuildingType == BuildingTypesEnum.PowerLine)
                            {
                                Vector3 moveModifier = currentSnappingBuildingModule.buildingAssets.transform.position - new Vector3(buildingAssetstrans.x, 0, buildingAssetstrans.z);

                                Vector3 modifiedPosTemp = GetBuildingEdgePositionFromFaceWithOffset(hitBuildingModule, ref wasBuildingChanged, r.direction, false, tunnelOctagonConnection);

                                // On a non-tunnel target, the tunnel's child exterior mesh is
                                // shown. On another tunnel, that tunnel is highlighted and the
                                // child mesh is hidden.
                                if (hitBuildingModule.buildingType != BuildingTypesEnum.ConnectingTunnel)
                                {
                                    instantiatedObject.transform.position = modifiedPosTemp;
                                    buildingModule.childBuildingPrefab.exteriorMeshes[0].gameObject.SetActive(true);
                                }
                                else
                                {
                                    instantiatedObject.transform.position = modifiedPosTemp;
                                    hitBuildingModule.tunnelConnectionModule.SelectionHighlight(true);
                                    buildingModule.childBuildingPrefab.exteriorMeshes[0].gameObject.SetActive(false);
                                }
                            }

                            // No free matching connection: placement is invalid and the tunnel
                            // preview is shown with the glass material.
                            if (!wasBuildingChanged)
                            {
                                isBuildingPlacementValid = false;
                                buildingPlacementInvalidMessage = LocalizationManager.Localize("_AlertNoValidConnectionPointsText");
                                buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;

                                if (buildingModule.tunnelModule)
                                    ((UnityEngine.Renderer)buildingModule.tunnelModule.tunnelVisualRepresentationMeshRenderer).material = tunnelGlassMaterial;
                            }
                            else
                            {
                                isBuildingPlacementValid = true;
                                buildingPlacementValidCheckMaterial.color = buildingPlacementAreaValidColor;

                                if (buildingModule.tunnelModule)
                                    ((UnityEngine.Renderer)buildingModule.tunnelModule.tunnelVisualRepresentationMeshRenderer).material = tunnelValidPlacementMaterial;
                            }

                            terrainGridHandler.SetGridMaterialVector("_ObjPos", instantiatedObject.transform.position);

                            // Only a valid snap goes on to the light range check; an invalid one
                            // hides the range line.
                            if (isBuildingPlacementValid == true) { isBuildingPlacementValid = CheckLightRangeForObject(); }

                            else if (lightLineRenderer != null) { lightLineRenderer.gameObject.SetActive(false); }

                            if (isBuildingPlacementValid == false)
                            {
                                buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                            }
                        }
                    }
                    else if (researchModuleTypes.Contains(currentBuildingType))
                    {
                        currentSnappingBuildingModule = hitBuildingModule;

                        if (hitBuildingModule.researchModule != null)
                        {
                            if (hitBuildingModule.researchModule.IsModulePlacementValid(buildingModule.attachmentModuleBuilding))
                            {
                                instantiatedObject.transform.position = hitBuildingModule.researchModule.researchModuleSnapGameObjects[hitBuildingModule.researchModule.GetNextSlotIndex()].transform.position;
                                buildingModule.buildingAssets.transform.rotation = hitBuildingModule.researchModule.researchModuleSnapGameObjects[hitBuildingModule.researchModule.GetNextSlotIndex()].transform.rotation;
                                isBuildingPlacementValid = true;
                                buildingPlacementValidCheckMaterial.color = buildingPlacementAreaValidColor;
                                snapped = true;
                            }
                            else
                            {
                                isBuildingPlacementValid = false;
                                buildingPlacementInvalidMessage = LocalizationManager.Localize("_PowerLineMustBeConnectedToGridOrLineText");
                                buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                            }
                        }
                        else
                        {
                            isBuildingPlacementValid = false;
                            buildingPlacementInvalidMessage = LocalizationManager.Localize("_PowerLineMustBeConnectedToGridOrLineText");
                            buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                        }
                    }
                    else if (currentBuildingType == BuildingTypesEnum.OilRefinery)
                    {
                        currentSnappingBuildingModule = hitBuildingModule;
                        Vector3 modifiedPosTemp = GetBuildingEdgePositionFromFaceWithOffset(hitBuildingModule, ref wasBuildingChanged, r.direction, false, buildingModuleOctagonConnection);
                        if (hitBuildingModule.oilWellModule != null)
                        {
                            if (hitBuildingModule.oilWellModule.IsModulePlacementValid())
                            {
                                instantiatedObject.transform.position = hitBuildingModule.oilWellModule.oilRefinerySnapGameObjects[hitBuildingModule.oilWellModule.GetNextSlotIndex()].transform.position;
                                buildingModule.buildingAssets.transform.rotation = hitBuildingModule.oilWellModule.oilRefinerySnapGameObjects[hitBuildingModule.oilWellModule.GetNextSlotIndex()].transform.rotation;
                                isBuildingPlacementValid = true;
                                buildingPlacementValidCheckMaterial.color = buildingPlacementAreaValidColor;
                                snapped = true;
                            }
                            else
                            {
                                isBuildingPlacementValid = false;
                                buildingPlacementInvalidMessage = LocalizationManager.Localize("_PowerLineMustBeConnectedToGridOrLineText");
                                buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                            }
                        }
                        else
                        {
                            isBuildingPlacementValid = false;
                            buildingPlacementInvalidMessage = LocalizationManager.Localize("_PowerLineMustBeConnectedToGridOrLineText");
                            buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                        }
                    }
                    else if (currentBuildingType == BuildingTypesEnum.OilWell)
                    {
                        currentSnappingBuildingModule = hitBuildingModule;
                        Vector3 modifiedPosTemp = GetBuildingEdgePositionFromFaceWithOffset(hitBuildingModule, ref wasBuildingChanged, r.direction, false, buildingModuleOctagonConnection);
                        if (hitBuildingModule.oilThumperModule != null)
                        {
                            if (hitBuildingModule.oilThumperModule.IsModulePlacementValid())
                            {
                                instantiatedObject.transform.position = hitBuildingModule.oilThumperModule.oilWellSnapGameObjects[hitBuildingModule.oilThumperModule.GetNextSlotIndex()].transform.position;
                                isBuildingPlacementValid = true;
                                buildingPlacementValidCheckMaterial.color = buildingPlacementAreaValidColor;
                                snapped = true;
                            }
                            else
                            {
                                isBuildingPlacementValid = false;
                                buildingPlacementInvalidMessage = LocalizationManager.Localize("_PowerLineMustBeConnectedToGridOrLineText");
                                buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                            }
                        }
                        else
                        {
                            isBuildingPlacementValid = false;
                            buildingPlacementInvalidMessage = LocalizationManager.Localize("_PowerLineMustBeConnectedToGridOrLineText");
                            buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                        }
                    }
                    
                    else
                    {
                        buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                    }
                }
                else
                {
                    buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                    selectedTransform = null;
                }

                // A tunnel preview shows glass whenever no free connection was found this frame.
                if (!wasBuildingChanged)
                {
                    if (buildingModule.buildingType == BuildingTypesEnum.ConnectingTunnel)
                    {
                        buildingModule.tunnelModule.tunnelVisualRepresentationMeshRenderer.material = tunnelGlassMaterial;
                    }
                }
            }
        }
        else if (buildingModule.snapToResource)
        {
            // Sphere around the snapped cursor cell with radius of half the footprint width plus
            // 5, tested only against snapToLayerMask.
            Collider[] hitColliders = Physics.OverlapSphere(GetCurrentTerrainPosition(), buildingModule.buildingFootprintCollider.bounds.extents.x + 5, snapToLayerMask);
            if (hitColliders.Length != 0)
            {
                // Searches only on the first pass after an invalid frame. While the snap stays
                // valid, later frames keep the locked target.
                if (firstPassSnap)
                {
                    firstPassSnap = false;
                    previousSnappedResource = null;
                    previousSnappedHabitat = null;
                    previousSnappedTrench = null;
                    for (int i = 0; i < hitColliders.Length; i++)
                    {
                        // Colliders are tried in turn until one has a Resource parent.
                        // previousSnappedObject is overwritten on every try, so it belongs to the
                        // collider that ended the loop.
                        if (buildingModule.snapToType == SnapToType.Resource)
                        {
                            previousSnappedResource = hitColliders[i].GetComponentInParent<Resource>();
                            previousSnappedObject = hitColliders[i].GetComponentInParent<ClickableObject>();
                            if (previousSnappedResource != null)
                            {
                                break;
                            }
                        }
                        else if (buildingModule.snapToType == SnapToType.Habitat)
                        {
                            previousSnappedHabitat = hitColliders[i].GetComponentInParent<Habitat>();
                            previousSnappedObject = hitColliders[i].GetComponentInParent<ClickableObject>();
                            if (previousSnappedHabitat != null)
                            {
                                break;
                            }
                        }
                        else if (buildingModule.snapToType == SnapToType.Trench)
                        {
                            // The collider itself must carry a SnapPoint, because its cached data
                            // is read at once. The loop stops at the first point of interest that
                            // is not a Trench. For Trench hits it continues, so the values of the
                            // last collider tried are kept.
                            previousSnappedTrench = hitColliders[i].GetComponentInParent<PointOfInterest>();
                            snapPoint = hitColliders[i].GetComponent<SnapPoint>().cachedSaveData;
                            previousSnappedObject = hitColliders[i].GetComponentInParent<ClickableObject>();
                            if (previousSnappedTrench != null)
                            {
                                objectSnapTransform = hitColliders[i].transform;
                                if(previousSnappedTrench.pointOfInterestType != PointOfInterestTypes.Trench)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if ((previousSnappedResource != null && !previousSnappedResource.hasSnappedBuilding) || (previousSnappedHabitat != null && !previousSnappedHabitat.hasSnappedBuilding) || (previousSnappedTrench != null && snapPoint != null && !snapPoint.Occupied)) //snap to unoccupied resource or habitat
                    {
                        if (!previousSnappedObject.Lit) //snap to unlit resource or habitat
                        {
                            isBuildingPlacementValid = false;
                        }
                        else if (previousSnappedResource != null)
                        {
                            if (buildingModule.productionModule != null)
                            { //snap to resource and has production module
                                // A production building may snap only to a resource type listed in
                                // its resourcesToMine.
                                if (buildingModule.productionModule.resourcesToMine.Contains(previousSnappedResource.resourceType)) //allowed to mine that type of resource
                                {
                                    isSnappingToPosition = true;
                                    objectSnapTransform = previousSnappedResource.transform;
                                    isBuildingPlacementValid = true;
                                    if (previousSnappedResource.resourceParticleSystem)
                                        previousSnappedResource.resourceParticleSystem.startLifetime = 1;

                                }
                                else
                                {
                                    isBuildingPlacementValid = false;
                                }
                            }
                            else
                            { // if the building is a hydrothermal generator or concrete extractor but not on a vent or form spot respectively
                                isBuildingPlacementValid = false;
                            }
                        }
                        else if (previousSnappedHabitat != null) //snap to habitat
                        {
                            // A habitat is usable only by power generators, genome hunters and
                            // production that requires a habitat. A genome hunter adds its own
                            // SnapValidationCheck on top.
                            if (previousSnappedHabitat.cannotProduceSamples) //can't snap to habitat if it is a boss habitat
                            {
                                isBuildingPlacementValid = false;
                            }
                            else if (buildingModule.powerGeneratorModule != null || buildingModule.genomeHuntingModule != null || (buildingModule.productionModule != null && buildingModule.productionModule.requiresHabitat)) //needed for power generation, extracting samples or production 
                            {
                                isSnappingToPosition = true;
                                objectSnapTransform = previousSnappedHabitat.transform;
                                isBuildingPlacementValid = true;
                                buildingModule.snappedHabitat = previousSnappedHabitat;
                                if (buildingModule.genomeHuntingModule != null) //use validation function for genome extractor
                                {
                                    isBuildingPlacementValid = buildingModule.genomeHuntingModule.SnapValidationCheck(buildingModule.snappedHabitat);
                                }
                            }
                            else
                            {
                                isBuildingPlacementValid = false;
                            }
                        }
                        else if (previousSnappedTrench != null) //snap to trench
                        {
                            if (buildingModule.powerGeneratorModule != null || buildingModule.genomeHuntingModule != null || (buildingModule.productionModule != null && buildingModule.productionModule.requiresTrench)) //needed for power generation, extracting samples or production 
                            {
                                isSnappingToPosition = true;
                                isBuildingPlacementValid = true;
                                // Turns the preview to the trench's yaw and converts the
                                // difference to whole quarter turns for the connections. For a
                                // snap at 270 and assets at 90, the difference is 180, which gives
                                // two anticlockwise turns. For 0 and 270, the difference is -270,
                                // which gives three clockwise turns.
                                float modifier = objectSnapTransform.rotation.eulerAngles.y - buildingModule.buildingAssets.transform.rotation.eulerAngles.y;
                                if (modifier > 0)
                                {
                                    antiClockwiseRotations = (int)(modifier / 90);
                                }
                                else
                                {
                                    clockwiseRotations = (int)(Math.Abs(modifier) / 90);
                                }
                                // The rotation itself is copied exactly; the counts only drive
                                // UpdateTunnelConnectionsRotation, which also clears them.
                                buildingModule.buildingAssets.transform.rotation = objectSnapTransform.rotation;
                                UpdateTunnelConnectionsRotation(buildingModule);
                                UpdateTunnelPreview();
                            }
                            else
                            {
                                isBuildingPlacementValid = false;
                            }
                        }
                        else // no valid stuff found
                        {
                            isBuildingPlacementValid = false;
                        }
                    }
                    else //not valid for non occupied resource or habitat
                    {
                        isBuildingPlacementValid = false;
                    }
                }
            }
            else
            {
                // No snap target in reach: snapping stops and placement is invalid. Hydrothermal
                // generators and concrete extractors get their own reason text.
                isSnappingToPosition = false;
                buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                isBuildingPlacementValid = false;
                if (currentBuildingType == BuildingTypesEnum.HydroThermalGenerator)
                {
                    buildingPlacementInvalidMessage = LocalizationManager.Localize("_AlertHydroThermalMustBePlacedOnVentText");
                }
                else if (currentBuildingType == BuildingTypesEnum.ConcreteExtractor)
                {
                    buildingPlacementInvalidMessage = LocalizationManager.Localize("_AlertConcreteExtractorMustBePlacedOnConcreteText");
                }
            }
        }

        if (!isBuildingPlacementValid)
        {
            // Any invalid frame unlocks the snap, so the next frame searches again.
            firstPassSnap = true;
        }

        if (!snapped)
        {
            if (Physics.Raycast(r, out hit, 1000, terrainLayerMask)) //Reduce to relevant layer for terrain
            {
                // Power lines follow the raw terrain height. Other buildings are rounded to the
                // height steps of SetObjectHeight.
                if (buildingModule.powerLineModule)
                {
                    instantiatedObject.transform.position = GetCurrentTerrainPosition();
                    instantiatedObject.transform.position = SetObjectHeight(buildingModule, instantiatedObject, false);
                }
                else
                {
                    // When locked onto a target, the target's position is snapped to the grid
                    // instead of the cursor's.
                    if (isSnappingToPosition == true)
                    {
                        instantiatedObject.transform.position = GetCurrentTerrainPositionSnapping(objectSnapTransform.position);
                        instantiatedObject.transform.position = SetObjectHeight(buildingModule, instantiatedObject, true);
                    }
                    else
                    {
                        instantiatedObject.transform.position = GetCurrentTerrainPosition();
                        instantiatedObject.transform.position = SetObjectHeight(buildingModule, instantiatedObject);
                    }
                }

                // Sets isBuildingPlacementValid and the preview colour as side effects.
                CheckValidGridSquares(buildingModule.buildingFootprintCollider.bounds, buildingModule.buildingAssets, 0);
            }
        }

        if (performAlignmentCheck)
        {
            // Markers are reset at the preview's height before AlignmentCheck marks valid targets
            // again.
            lensController.ResetAllTCMarkers(instantiatedObject.transform.position.y);
            AlignmentCheck(lineRendererLength);
            performAlignmentCheck = false;
        }
    }

    /// <summary>
    /// Decides whether the preview's position passes its light or range rule. Buildings that cannot
    /// stand in darkness need area light at their position. Light and mining relay buildings must
    /// be within range of a fully functional light, and sonar beacons within launch range of a
    /// sonar tower. Any other building passes.
    /// </summary>
    public bool CheckLightRangeForObject()
    {
        if (placeBuildingsInDarkness)
            return true;

        if (!buildingModule.canBePlacedInDarkness)
        { // if this !building is in light 
            // DeveloperMode.DM.placeInDarkness lifts the darkness rule.
            if (!areaLightManager.CheckRangeForBuilding(buildingModule) && !DeveloperMode.DM.placeInDarkness)
            { //can't place a non light building when it is in the darkness
                return false;
            }
            else
            {
                return true;
            }
        }
        else if (buildingModule.lightModule != null) // if this building is emitting light check the range it can be placed
        {
            // Only fully functional lights count, and each contributes its own placeable range,
            // added to this light's range. A preview light with range 40 is accepted within 100 of
            // a functional light with range 60.
            List<float> otherGameObjectAOERanges = areaLightManager.areaLightBuildingModules.Where(x => x.FullyFunctional).Select(x => x.lightModule.lightSettingsSC.lightSettings.placeableRange).ToList();
            List<Vector3> otherGameObjectPositions = areaLightManager.areaLightBuildingModules.Where(x => x.FullyFunctional).Select(x => x.transform.position).ToList();
            float extendedRange = buildingModule.lightModule.lightSettingsSC.lightSettings.placeableRange;
            return IsPlaceableObjectInRangeOfOthers(instantiatedObject.transform.position, extendedRange, otherGameObjectPositions, otherGameObjectAOERanges, lightLineRenderer);
        }
        else if (buildingModule.sonarModule != null)
        {
            // Each tower's maximum beacon launch range is the full allowance, because the beacon
            // itself adds 0.
            List<float> otherGameObjectAOERanges = sonarTowerManager.sonarTowers.Select(x => x.sonarTowerModule.maxSonarBeaconLaunchRange).ToList();
            List<Vector3> otherGameObjectPositions = sonarTowerManager.sonarTowers.Select(x => x.transform.position).ToList();
            float extendedRange = 0f;
            return IsPlaceableObjectInRangeOfOthers(instantiatedObject.transform.position, extendedRange, otherGameObjectPositions, otherGameObjectAOERanges, lightLineRenderer);
        }
        else if (buildingModule.miningRelayModule != null)
        {
            // The relay uses its darknessPlacementRange in place of a light range, added to each
            // functional light's placeable range.
            List<float> otherGameObjectAOERanges = areaLightManager.areaLightBuildingModules.Where(x => x.FullyFunctional).Select(x => x.lightModule.lightSettingsSC.lightSettings.placeableRange).ToList();
            List<Vector3> otherGameObjectPositions = areaLightManager.areaLightBuildingModules.Where(x => x.FullyFunctional).Select(x => x.transform.position).ToList();
            float extendedRange = buildingModule.miningRelayModule.darknessPlacementRange;
            return IsPlaceableObjectInRangeOfOthers(instantiatedObject.transform.position, extendedRange, otherGameObjectPositions, otherGameObjectAOERanges, lightLineRenderer);
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// True only when the biome nearest the preview, searched within 200, is Volcanic. -1 means no
    /// biome is within reach.
    /// </summary>
    private bool CheckCurrentGridSquareBiome()
    {
        int biomeIndex = sceneReferenceController.biomeController.GetNearestBiomeIndex(buildingModule.transform.position, 200f);
        if (biomeIndex == -1)
        {
            return false;
        }
        if (sceneReferenceController.biomeController.generatedBiomes[biomeIndex].biomeType == BiomeTypes.Volcanic)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same test as CheckCurrentGridSquareBiome, except the Volcanic biome must also be discovered.
    /// </summary>
    public bool GetCurrentBiomeType()
    {
        int biomeIndex = sceneReferenceController.biomeController.GetNearestBiomeIndex(buildingModule.transform.position, 200f);
        if (biomeIndex == -1)
        {
            return false;
        }
        Biome biome = sceneReferenceController.biomeController.generatedBiomes[biomeIndex];
        if (biome.biomeType == BiomeTypes.Volcanic && biome.BiomeDiscovered)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides validity for a preview that was not attached to another building, writes the result
    /// to isBuildingPlacementValid and the preview colour, and returns it. The checks run in order:
    /// grid cells, light range, function components, the advisor's light rule and a power line
    /// fallback. A building flagged mustBeSnappedToBuilding is always invalid here.
    /// </summary>
    bool CheckValidGridSquares(Bounds bounds, GameObject instantiatedGameObject, int offset)
    {
        if (buildingModule.mustBeSnappedToBuilding == false)
        {
            Ray r = inputController.currentPrimaryRay;
            Vector3 pointOfHit = new Vector3(0, 0, 0);
            if (Physics.Raycast(r, out RaycastHit hit, 1000, terrainLayerMask))
            {
                pointOfHit = hit.point;
            }

            // Snapping buildings skip the grid texture test and keep the validity set by their
            // snap search. Free-standing buildings are tested cell by cell against the power
            // texture or the main texture, with that texture's invalid colours.
            if (!buildingModule.snapToResource && !buildingModule.snapToBuilding)
            {
                if (buildingModule.powerLineModule != null)
                {
                    isBuildingPlacementValid = terrainGridHandler.CheckValidByFootprint(instantiatedGameObject.transform.position, bounds, offset, terrainGridHandler.texPower, terrainGridHandler.invalidPowerlineGridColours, null, buildingModule.footprint);
                }
                else
                {
                    isBuildingPlacementValid = terrainGridHandler.CheckValidByFootprint(instantiatedGameObject.transform.position, bounds, offset, terrainGridHandler.texMain, terrainGridHandler.invalidMainGridColours, null, buildingModule.footprint);
                }
            }

            if (isBuildingPlacementValid)
            {
                // The light or range rule runs only after the grid test passed. A failed grid test
                // hides the range line instead.
                if (!CheckLightRangeForObject())
                {
                    isBuildingPlacementValid = false;
                    if (buildingModule.lightModule != null || buildingModule.sonarModule != null)
                    {
                        buildingPlacementInvalidMessage = LocalizationManager.Localize("_AlertOutOfTowerRange");
                    }
                }
            }
            else if (lightLineRenderer != null) { lightLineRenderer.gameObject.SetActive(false); }

            if (isBuildingPlacementValid)
            {
                for (int i = 0; i < buildingModule.FunctionComponents.Length; i++)
                {
                    // One failing component keeps the placement invalid. The reported message is
                    // from the last component that failed.
                    ValidityResponse response = buildingModule.FunctionComponents[i].OnValidityCheck();
                    isBuildingPlacementValid = isBuildingPlacementValid && response.Valid;
                    if (response.Valid == false)
                    {
                        buildingPlacementInvalidMessage = response.Message;
                    }
                }
            }

            if (isBuildingPlacementValid)
            {
                // While the advisor is guiding light placement, incandescent and halogen lights
                // must be more than 25 from the central hub; a distance of exactly 25 is rejected.
                if ((advisorController.IsPlacingLight() && buildingModule.buildingType == BuildingTypesEnum.IncandescentLight) || (advisorController.IsPlacingLight() && buildingModule.buildingType == BuildingTypesEnum.HalogenLight))
                {
                    if (Vector3.Distance(instantiatedGameObject.transform.position, buildingManager.centralHubModule.transform.position) > 25)
                    {
                        isBuildingPlacementValid = true;
                    }
                    else
                    {
                        isBuildingPlacementValid = false;
                    }
                }
            }

            if (!isBuildingPlacementValid && buildingModule.powerLineModule != null)
            {
                // An invalid power line gets a second test, and the result of
                // CheckBuildingInRangeOfPowerLine replaces its validity.
                isBuildingPlacementValid = CheckBuildingInRangeOfPowerLine(buildingModule);
            }


            if (isBuildingPlacementValid)
            {
                buildingPlacementValidCheckMaterial.color = buildingPlacementAreaValidColor;
            }
            else
            {
                buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
                if (buildingModule.buildingType == BuildingTypesEnum.PowerLine)
                {
                    buildingPlacementInvalidMessage = LocalizationManager.Localize("_PowerLineMustBeConnectedToGridOrLineText");
                }
            }
        }
        else // building must be snapped to another building
        {
            isBuildingPlacementValid = false;
            if (buildingModule.attachmentModules.Count >= 0)
            {
                // The research slot message is set only when the building snapped to has a
                // research module with no slots left. In other cases the earlier message stays.
                if (currentSnappingBuildingModule != null && currentSnappingBuildingModule.researchModule != null && currentSnappingBuildingModule.researchModule.GetNumberOfRemainingSlots() <= 0)
                {
                    buildingPlacementInvalidMessage = LocalizationManager.Localize("_NoResearchSlotsAvailable");
                }
            }
            else
            {
                buildingPlacementInvalidMessage = LocalizationManager.Localize("_BuildingModuleMustBeConnectedToStackText");
            }
            buildingPlacementValidCheckMaterial.color = builidngPlacementAreaInvalidColor;
        }


        return isBuildingPlacementValid;
    }

    /// <summary>
    /// Returns the cursor's terrain point snapped for the current footprint. When the cell changes,
    /// it plays the next movement sound, moves the grid shader's _ObjPos and requests an alignment
    /// check. Within the same cell it keeps the height from the cell's first frame.
    /// </summary>
    public Vector3 GetCurrentTerrainPosition()
    {

        // If the ray misses the terrain, the point stays at the world origin and is snapped like
        // any other point.
        Vector3 pointOfHit = new Vector3(0, 0, 0);
        if (Physics.Raycast(inputController.currentPrimaryRay, out RaycastHit hit, 1000, terrainLayerMask))
        {
            pointOfHit = hit.point;
        }

        // Centre mode: the point is floored to a grid line, then half a cell is added. With 8-unit
        // cells, x = 13.3 becomes 8 + 4 = 12.
        if (isSnapToOctagon)
        {
            Vector3 tempPos = SnapToPositionWithOffset(pointOfHit, new Vector2(0, 0));
            pointOfHit.x = tempPos.x + _gridSpaceSize / 2;
            pointOfHit.z = tempPos.z + _gridSpaceSize / 2;
        }
        else
        {
            // Line mode: the point rounds to the nearest line, e.g. 13.3 becomes 16. When exactly
            // one cell count is odd, that axis gets half a cell more so it sits on a cell centre.
            Vector3 tempPos = SnapToPositionWithOffset(pointOfHit, new Vector2(_gridSpaceSize / 2, _gridSpaceSize / 2));
            pointOfHit.x = tempPos.x;
            pointOfHit.z = tempPos.z;

            if (xOctNum % 2 == 0 && zOctNum % 2 != 0)
            {
                pointOfHit.z = tempPos.z + (_gridSpaceSize / 2);
            }
            else if (zOctNum % 2 == 0 && xOctNum % 2 != 0)
            {
                pointOfHit.x = tempPos.x + (_gridSpaceSize / 2);
            }
        }

        Vector2 vect2 = new Vector2(pointOfHit.x, pointOfHit.z);

        Vector3 modifiedPos = pointOfHit;

        // Only x and z are compared, so a height change alone does not count as a move.
        if (!previousGridPosition.Equals(vect2))
        {
            previousVect = modifiedPos;
            buildingGridMovementAudio[currentIndexInBuildingGridMovementAudio].Play();
            currentIndexInBuildingGridMovementAudio++;
            if (currentIndexInBuildingGridMovementAudio >= buildingGridMovementAudio.Length)
            {
                currentIndexInBuildingGridMovementAudio = 0;
            }

            terrainGridHandler.SetGridMaterialVector("_ObjPos", modifiedPos);

            previousVect = modifiedPos;
            previousGridPosition = vect2;

            performAlignmentCheck = true;
        }
        else
        {
            // Keeps the stored height while the cursor stays in the cell.
            modifiedPos.y = previousVect.y;
        }

        return modifiedPos;
    }

    /// <summary>
    /// Snaps x and z to grid lines measured from the start of their 1024-wide section, so each
    /// section start is a line. With 8-unit cells and no offset, x = 1037.3 is 13.3 into section 1:
    /// (13.3 + 8) truncates to 21, 21 / 8 = 2, and 1024 + (2 - 1) * 8 = 1032. Adding a cell and
    /// then subtracting one keeps small negatives flooring correctly: -3 gives 5 / 8 = 0, so the
    /// result is -8. An offset of half a cell rounds instead: 11.9 gives 8, and 13.3 gives 16.
    /// </summary>
    public Vector3 SnapToPositionWithOffset(Vector3 newVect, Vector2 offset)
    {
        int xSection = (int)newVect.x / 1024;
        int xGridPos = (int)((newVect.x - (1024 * xSection)) + _gridSpaceSize + offset.x) / (int)_gridSpaceSize;
        float xPos = (1024 * xSection) + (float)((xGridPos - 1) * _gridSpaceSize);

        int zSection = (int)newVect.z / 1024;
        int zGridPos = (int)((newVect.z - (1024 * zSection)) + _gridSpaceSize + offset.y) / (int)_gridSpaceSize;
        float zPos = (1024 * zSection) + (float)((zGridPos - 1) * _gridSpaceSize);

        return new Vector3(xPos, newVect.y, zPos);
    }

    /// <summary>
    /// Applies the same centre or line snapping as GetCurrentTerrainPosition to a given position
    /// instead of the cursor. It plays the movement sound whenever the input differs from
    /// previousVect, but does not touch the grid shader or previousGridPosition.
    /// </summary>
    Vector3 GetCurrentTerrainPositionSnapping(Vector3 positionToChange)
    {
        Vector3 pointOfHit = new Vector3(0, 0, 0);

        pointOfHit = positionToChange;

        Vector3 modifiedPos = new Vector3();

        if (isSnapToOctagon)
        {
            Vector3 tempPos = SnapToPositionWithOffset(pointOfHit, new Vector2(0, 0));
            pointOfHit.x = tempPos.x + _gridSpaceSize / 2;
            pointOfHit.z = tempPos.z + _gridSpaceSize / 2;
        }
        else
        {
            Vector3 tempPos = SnapToPositionWithOffset(pointOfHit, new Vector2(_gridSpaceSize / 2, _gridSpaceSize / 2));
            pointOfHit.x = tempPos.x;
            pointOfHit.z = tempPos.z;

            if (xOctNum % 2 == 0 && zOctNum % 2 != 0)
            {
                pointOfHit.z = tempPos.z + (_gridSpaceSize / 2);
            }
            else if (zOctNum % 2 == 0 && xOctNum % 2 != 0)
            {
                pointOfHit.x = tempPos.x + (_gridSpaceSize / 2);
            }
        }

        // Stores the raw input in previousVect, the field that GetCurrentTerrainPosition also
        // uses.
        if (previousVect != positionToChange)
        {
            previousVect = positionToChange;
            buildingGridMovementAudio[currentIndexInBuildingGridMovementAudio].Play();
            currentIndexInBuildingGridMovementAudio++;
            if (currentIndexInBuildingGridMovementAudio >= buildingGridMovementAudio.Length)
            {
                currentIndexInBuildingGridMovementAudio = 0;
            }
        }
        return pointOfHit;
    }

    /// <summary>
    /// Rounds a height to a multiple of tileSize and adds prefabSnapTerrainOffset. 37 gives
    /// round(2.3125) = 2, so 32 + 8 = 40. Mathf.Round sends .5 to the even integer, so 24 gives 2,
    /// and 32 + 8 = 40, while 8 gives 0, and 0 + 8 = 8.
    /// </summary>
    float SetObjectHeight(float currentHeight)
    {
        int prefabSnapTerrainOffset = 8;
        int tileSize = 16;
        return ((Mathf.Round((currentHeight) / tileSize) * tileSize) + prefabSnapTerrainOffset);
    }

    /// <summary>
    /// Returns the object's x and z with a new height. With rounding, the height is the average
    /// terrain height over the footprint, or at the position when there is no footprint, then
    /// rounded. Without rounding, as for power lines, it is the raw average at the position. The
    /// draggable cost label is moved to 4 above that height.
    /// </summary>
    Vector3 SetObjectHeight(BuildingModule buildingModule, GameObject instantiatedObject, bool roundHeight = true)
    {
        float height;

        if (roundHeight)
        {
            if (buildingModule)
            {
                if (buildingModule.footprint)
                {
                    height = SetObjectHeight(terrainUtilities.SampleAverageTerrainHeight(buildingModule.footprint));
                }
                else
                {
                    height = SetObjectHeight(terrainUtilities.SampleAverageTerrainHeight(instantiatedObject.transform.position));
                }
            }
            else
            {
                height = SetObjectHeight(terrainUtilities.SampleAverageTerrainHeight(instantiatedObject.transform.position));
            }
        }
        else
        {
            height = terrainUtilities.SampleAverageTerrainHeight(instantiatedObject.transform.position);
        }


        SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateDraggableCostingUI(buildingModule.buildingType, new Vector3(instantiatedObject.transform.position.x, height + 4, instantiatedObject.transform.position.z));

        return new Vector3(instantiatedObject.transform.position.x, height, instantiatedObject.transform.position.z);
    }

    /// <summary>
    /// Commits a building at its current position. Shared setup runs first. Then one type-specific
    /// registration applies, then the cross-cutting ones (power, snapped targets, oxygen, light,
    /// power grid links, connections to the building it snapped to). Validity is reset afterwards.
    /// playerPlacement only controls the sound and particles in the shared setup.
    /// </summary>
    void PlaceBuilding(bool playerPlacement, BuildingModule buildingModuleToPlace, GameObject instantiatedObjectToPlace)
    {
        PlaceBuildingSharedFunctionality(playerPlacement, buildingModuleToPlace, instantiatedObjectToPlace);

        if (buildingModuleToPlace.habitationModule != null)
        {
            // The maximum population grows by the number of roles the building has.
            populationController.IncreaseMaxPopulation(buildingModuleToPlace.buildingRoles.Count);
            buildingManager.livingQuartersModules.Add(buildingModuleToPlace);
        }
        // From here on, an else-if chain: only the first matching case runs. A building with a
        // recreational module, for example, never reaches the light, sonar or production cases
        // below.
        if (buildingModuleToPlace.recreationalModule != null)
        {
            sceneReferenceController.recreationManager.recreationBuildings.Add(buildingModuleToPlace);
        }
        else if (currentBuildingType == BuildingTypesEnum.IncandescentLight || currentBuildingType == BuildingTypesEnum.HalogenLight)
        {
            // Light cases test currentBuildingType rather than the module's type. C# has no octal
            // literals, so 030 here is decimal thirty, and the same holds for the other upgrade
            // ids below.
            buildingModuleToPlace.lightModule.lightSettingsSC.lightSettings.outerAngle = upgradeController.CheckUpgradeUnlockedAndApply(buildingModuleToPlace.lightModule.lightSettingsSC.lightSettings.outerAngle, 030);
            buildingModuleToPlace.lightModule.SetLightRadiusSpotAngle();
        }
        else if (buildingModuleToPlace.sonarModule != null)
        {
            sonarTowerManager.sonarBeacons.Add(buildingModuleToPlace);
            buildingModuleToPlace.sonarModule.resourceManager = resourceManager;
            buildingModuleToPlace.sonarModule.sonarTowerManager = sonarTowerManager;
            // The beacon is bound to the tower selected now, the same tower
            // BuildingStartFunctionality assigned to the preview.
            buildingModuleToPlace.sonarModule.parentSonarTowerModule = currentSelectedSonarTowerModule;
        }
        else if (buildingModuleToPlace.sonarTowerModule != null)
        {
            sonarTowerManager.sonarTowers.Add(buildingModuleToPlace);
        }
        else if (currentBuildingType == BuildingTypesEnum.LowQualityFarm || currentBuildingType == BuildingTypesEnum.AdvancedLowQualityFarm ||
            currentBuildingType == BuildingTypesEnum.BasicHighQualityFarm || currentBuildingType == BuildingTypesEnum.AdvancedHighQualityFarm)
        {
            productionManager.productionModules.Add(buildingModuleToPlace);
        }
        else if (currentBuildingType == BuildingTypesEnum.VehicleManufacturing)
        {
            VehicleManufacturingModule manufacturingModule = buildingModuleToPlace.vehicleManufacturingModule;
            manufacturingModule.resourceController = resourceController;
            manufacturingModule.buildingManager = buildingManager;
            manufacturingModule.controllableUnitManager = controllableUnitManager;
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.OxygenGenerator || buildingModuleToPlace.buildingType == BuildingTypesEnum.AdvancedOxygenGenerator)
        {
            buildingModuleToPlace.oxygenGeneratorModule.MaxOxygenOutput = upgradeController.CheckUpgradeUnlockedAndApply(buildingModuleToPlace.oxygenGeneratorModule.MaxOxygenOutput, 031);
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.CloningLab)
        {
            cloningManager.listOfCloningLabs.Add(buildingModuleToPlace);
            buildingModuleToPlace.cloningLabModule.numOfCloningVats = (int)upgradeController.CheckUpgradeUnlockedAndApply(buildingModuleToPlace.cloningLabModule.numOfCloningVats, 039);
        }
        else if (buildingModuleToPlace.researchModule)
        {
            sceneReferenceController.techTreeController.allResearchAndDevelopmentBuildingModules.Add(buildingModuleToPlace);
            buildingModuleToPlace.researchModule.maxSciencePerDay = upgradeController.CheckUpgradeUnlockedAndApply(buildingModuleToPlace.researchModule.maxSciencePerDay, 042);
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.BlastFurnace)
        {
            productionManager.productionModules.Add(buildingModuleToPlace);
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.AlloyFurnace)
        {
            productionManager.productionModules.Add(buildingModuleToPlace);
            buildingModuleToPlace.productionModule.inputCost = (int)upgradeController.CheckUpgradeUnlockedAndApply(buildingModuleToPlace.productionModule.inputCost, 035);
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.Composter)
        {
            productionManager.productionModules.Add(buildingModuleToPlace);
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.ElevatorShaft)
        {
            buildingModuleToPlace.elevatorModule.DelayedStart();
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.ConnectingTunnel)
        {
            // Hands over to path drawing, starting from connection tunnelConnectionIndex of
            // currentSnappingBuildingModule as chosen while snapping.
            pathController.activePathBuilder = tunnelBuilder;
            buildingModuleToPlace.tunnelModule.pathController = pathController;
            buildingModuleToPlace.tunnelModule.tunnelBuilder = tunnelBuilder;
            buildingModuleToPlace.tunnelModule.StartTunnelPlacement(currentSnappingBuildingModule, tunnelConnectionIndex);
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.PowerLine)
        {
            sceneReferenceController.powerManager.PowerLinesOn();
            // Switches the path controller to power paths, with this line's module and the power
            // line builder, and starts the line at the building's position.
            pathController.pathType = PathType.Power;
            pathController.currentPowerLineModule = buildingModuleToPlace.powerLineModule;

            pathController.activePathBuilder = powerlineBuilder;
            powerlineBuilder.ClaimGraphNodes();
            buildingModuleToPlace.powerLineModule.powerlineBuilder = powerlineBuilder;
            buildingModuleToPlace.powerLineModule.StartPowerLinePlacement(buildingModuleToPlace.transform.position);
        }
        else if (buildingModuleToPlace.productionModule != null && buildingModuleToPlace.snapToResource)
        {
            // A snapped production building takes over its target: a resource is registered for
            // extraction and marked as taken, a habitat is linked and marked, and a trench snap
            // point is stored on the building, marked Occupied and cleared here.
            if (previousSnappedResource != null)
            {
                productionManager.productionModules.Add(buildingModuleToPlace);
                buildingModuleToPlace.productionModule.resourceExtracting = previousSnappedResource;
                buildingModuleToPlace.productionModule.resource = previousSnappedResource.resourceType;
                previousSnappedResource.hasSnappedBuilding = true;
            }
            else if (previousSnappedHabitat != null)
            {
                buildingModuleToPlace.snappedHabitat = previousSnappedHabitat;
                previousSnappedHabitat.hasSnappedBuilding = true;
            }
            else if(previousSnappedTrench != null && snapPoint != null)
            {
                buildingModuleToPlace.snapPoints = new SnapPoint.SavableData[] { snapPoint };
                snapPoint.Occupied = true;
                snapPoint = null;
            }
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.Hospital)
        {
            SceneReferenceController.SR.hospitalManager.hospitalBuildings.Add(buildingModuleToPlace);
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.GenomeHunter || buildingModuleToPlace.buildingType == BuildingTypesEnum.AdvancedFaunaTrap)
        {
            buildingModuleToPlace.genomeHuntingModule.DelayedStart();
        }
        else if (buildingModuleToPlace.buildingType == BuildingTypesEnum.MarineStabiliser)
        {
            SceneReferenceController.SR.stabiliserManager.stabilisers.Add(buildingModuleToPlace.stabiliserModule);
        }

        if (buildingModuleToPlace.powerGeneratorModule)
        {
            PowerGeneratorModule powerGeneratorModule = buildingModuleToPlace.powerGeneratorModule;
            powerManager.allPowerGenerators.Add(powerGeneratorModule);
        }

        // Generators, genome hunters and production that requires a habitat mark their snapped
        // target as taken again, re-reading the resource and habitat from previousSnappedObject.
        // That object must have been set by a snap search.
        if (buildingModuleToPlace.powerGeneratorModule != null || buildingModuleToPlace.genomeHuntingModule != null || (buildingModuleToPlace.productionModule != null && buildingModuleToPlace.productionModule.requiresHabitat))
        {
            if (buildingModuleToPlace.snapToResource)
            {
                previousSnappedResource = previousSnappedObject.GetComponent<Resource>();
                previousSnappedHabitat = previousSnappedObject.GetComponent<Habitat>();
                if (previousSnappedResource != null)
                {
                    previousSnappedResource.hasSnappedBuilding = true;
                }
                else if (previousSnappedHabitat != null)
                {
                    previousSnappedHabitat.hasSnappedBuilding = true;
                }
            }
        }

        // Every submarine command building except the central hub is registered for exploration
        // and repair.
        if (buildingModuleToPlace.submarineCommandModule != null && buildingModuleToPlace.buildingType != BuildingTypesEnum.CentralHub)
        {
            SceneReferenceController.SR.explorationManager.submarineCommandModules.Add(buildingModuleToPlace);
            SceneReferenceController.SR.buildingRepairManager.submarineCommandModules.Add(buildingModuleToPlace);
        }

        if (buildingModuleToPlace.miningRelayModule != null)
        {
            SceneReferenceController.SR.resourceManager.miningRelayBuildingModules.Add(buildingModuleToPlace);
        }
        if (buildingModuleToPlace.objectAreaOfEffect != null)
        {
            buildingModuleToPlace.objectAreaOfEffect.SetActive(false);
        }

        if (buildingModuleToPlace.oxygenGeneratorModule != null)
        {
            oxygenManager.oxygenGenModules.Add(buildingModuleToPlace);
            // The current output is replaced by the value CalculateOxygenOutputFromScore derives
            // from it, and the building starts its own oxygen grid.
            buildingModuleToPlace.oxygenGeneratorModule.currentOxygenOutput = buildingModuleToPlace.oxygenGeneratorModule.CalculateOxygenOutputFromScore(buildingModuleToPlace.oxygenGeneratorModule.currentOxygenOutput);
            SceneReferenceController.SR.oxygenGridManager.CreateNewGrid(buildingModuleToPlace);
        }

        if (buildingModuleToPlace.lightModule != null)
        {
            areaLightManager.AddAreaLight(buildingModuleToPlace);
        }

        // Links the building with power lines and generators around it; see
        // BuildingPlacementOverlapBox.
        BuildingPlacementOverlapBox(buildingModuleToPlace);

        // Functionality for when the building is placed
        for (int i = 0; i < buildingModuleToPlace.FunctionComponents.Length; i++)
        {
            buildingModuleToPlace.FunctionComponents[i].OnPlacementComplete();
        }

        // Connects a building that snapped onto another. A refinery takes its resource from the
        // oil well's target field, an attachment is listed on its host, and then the new
        // building's components get OnConnectionCompleteMale while the host's components get
        // OnConnectionCompleteFemale.
        if (buildingModuleToPlace.snapToBuilding)
        {
            if(buildingModuleToPlace.buildingType == BuildingTypesEnum.OilRefinery)
            {
                buildingModuleToPlace.productionModule.resourceExtracting = currentSnappingBuildingModule.oilWellModule.targetOilField.GetComponent<Resource>();
                buildingModuleToPlace.productionModule.resource = buildingModuleToPlace.productionModule.resourceExtracting.resourceType;
            }

            if (buildingModuleToPlace.attachmentModuleBuilding != null)
            {
                buildingModuleToPlace.attachmentModuleBuilding.connectedToBuildingModule = currentSnappingBuildingModule;
                currentSnappingBuildingModule.attachmentModules.Add(buildingModuleToPlace.attachmentModuleBuilding);
            }

            for (int i = 0; i < buildingModuleToPlace.FunctionComponents.Length; i++)
            {
                buildingModuleToPlace.FunctionComponents[i].OnConnectionCompleteMale(currentSnappingBuildingModule);
            }

            for (int i = 0; i < currentSnappingBuildingModule.FunctionComponents.Length; i++)
            {
                currentSnappingBuildingModule.FunctionComponents[i].OnConnectionCompleteFemale(buildingModuleToPlace);
            }
        }

        // The next preview must pass the checks again before it can be placed.
        isBuildingPlacementValid = false;

        // In instant build mode, construction is completed at once.
        if (DeveloperMode.DM.instantBuildMode)
        {
            buildingModuleToPlace.CompleteConstruction(null, true);
        }
    }

    /// <summary>
    /// Setup shared by every placement path. It applies pending connection turns, updates the nav
    /// mesh for buildings with interiors, records the rotation for the next spawn, starts
    /// construction and registers the building, makes auto connections to adjacent buildings and
    /// tunnels, applies biome and light effects, and for the listed types blocks the grid cells and
    /// hands out the next build order id.
    /// </summary>
    void PlaceBuildingSharedFunctionality(bool playerPlacement, BuildingModule buildingModuleToPlace, GameObject instantiatedObjectToPlace)
    {
        buildingModuleToPlace.SetUpBuildingStatusTags();

        if (buildingModuleToPlace != null)
        {
            // Applies any turns still pending in the counters and clears them.
            UpdateTunnelConnectionsRotation(buildingModuleToPlace);

            if (buildingModuleToPlace.childBuildingPrefab != null && buildingModuleToPlace.childBuildingPrefab.buildingInterior != null)
            {
                // An existing nav mesh is updated in place; otherwise one is built from scratch.
                if (clickController.navMeshSurface.navMeshData != null)
                {
                    clickController.navMeshSurface.UpdateNavMesh(clickController.navMeshSurface.navMeshData);
                }
                else
                {
                    clickController.navMeshSurface.BuildNavMesh();
                }                
            }

            // Gives the building module a reference to object placement
            buildingModuleToPlace.objectPlacement = this;

            // Stored so that the next construction preview can start in this orientation.
            previousLockedRotationY = buildingModuleToPlace.buildingAssets.transform.rotation.eulerAngles.y;

            // Construction buildings, plus mining relays, power grids, stockpiles, sonar beacons,
            // beacons and oil drills, are put into construction and listed in buildingModules. The
            // central hub is listed just below; other types are not added to that list here.
            if (buildingModuleToPlace.buildingRequiresConstruction || buildingModuleToPlace.buildingType == BuildingTypesEnum.MiningRelay || 
                buildingModuleToPlace.buildingType == BuildingTypesEnum.PowerGrid || buildingModuleToPlace.stockpileModule != null || 
                buildingModuleToPlace.buildingType == BuildingTypesEnum.SonarBeacon || buildingModuleToPlace.buildingType == BuildingTypesEnum.Beacon
                || buildingModuleToPlace.buildingType == BuildingTypesEnum.OilDrill)
            {
                buildingModuleToPlace.SetConstruction();
                buildingManager.buildingModules.Add(buildingModuleToPlace);
            }
            if (buildingModuleToPlace.buildingType == BuildingTypesEnum.CentralHub)
            {
                buildingManager.centralHubModule = buildingModuleToPlace;
                buildingManager.buildingModules.Add(buildingModuleToPlace);
            }

            if (buildingModuleToPlace.buildingFootprintAreaObj)
            {
                buildingModuleToPlace.buildingFootprintAreaObj.SetActive(false);
            }

            if (buildingModuleToPlace.requiresOxygen)
            {
                oxygenManager.allBuildingModules.Add(buildingModuleToPlace);
            }

            // The volume collider is switched on now, so later raycasts and overlap checks find
            // the placed building.
            buildingModuleToPlace.buildingVolumeCollider.gameObject.SetActive(true);

            if (currentBuildingType != BuildingTypesEnum.ConnectingTunnel)
            {
                // Tunnels are skipped because they connect through path drawing. Other buildings
                // link to every aligned free connection found within 5 units.
                List<BuildingModule.AutoConnectionArgs> nearbyTowers = buildingModuleToPlace.CheckForAutoConnections(buildingModuleToPlace.tunnelConnections, false, 5.0f, buildingVolumeAndTunnelLayerMask);
                if (nearbyTowers.Count > 0)
                {
                    for (int i = 0; i < nearbyTowers.Count; i++)
                    {
                        if (nearbyTowers[i].targetBuilding.buildingType == BuildingTypesEnum.ConnectingTunnel)
                        {
                            // Odd direction indices are the diagonal connections. A diagonal link
                            // to a tunnel always gets octagon pieces. A link to a building gets
                            // them only when both sides are diagonal and neither overrides it.
                            if (nearbyTowers[i].origTc.dir % 2 != 0)
                            {
                                //Diagonal connenctions, spawn octagons
                                tunnelBuilder.CreateDiagonalConnection(placedBuilding: buildingModuleToPlace,
                                    targetBuilding: nearbyTowers[i].targetBuilding,
                                    origTc: nearbyTowers[i].origTc,
                                    targetTc: nearbyTowers[i].targetTc);
                            }

                            buildingModuleToPlace.AutoConnectToAdjacentTunnel(nearbyTowers[i].targetBuilding, nearbyTowers[i].targetTc, nearbyTowers[i].origTc);
                            tunnelBuilder.UpdateTunnelBasedOnConnections(nearbyTowers[i].targetBuilding);
                        }
                        else
                        {
                            //Diagonal connenctions, spawn octagons
                            if (nearbyTowers[i].origTc.dir % 2 != 0 && nearbyTowers[i].targetTc.dir % 2 != 0 && !nearbyTowers[i].origTc.overrideDiagonal && !nearbyTowers[i].targetTc.overrideDiagonal)
                            {
                                tunnelBuilder.CreateDiagonalConnection(placedBuilding: buildingModuleToPlace,
                                    targetBuilding: nearbyTowers[i].targetBuilding,
                                    origTc: nearbyTowers[i].origTc,
                                    targetTc: nearbyTowers[i].targetTc);
                            }

                            buildingModuleToPlace.AutoConnectToAdjacentBuilding(nearbyTowers[i].targetBuilding, nearbyTowers[i].targetTc, nearbyTowers[i].origTc);
                        }
                    }
                    // The nav mesh is refreshed again once construction completes; see
                    // CompleteBuildingAutoConnections.
                    buildingModuleToPlace.OnBuildingComplete += CompleteBuildingAutoConnections;
                }

                // Connections blocked at the new position are marked on the terrain grid.
                terrainGridHandler.SetBlockedConnections(buildingModuleToPlace);
            }

            int biomeIndex = sceneReferenceController.biomeController.GetNearestBiomeIndex(buildingModuleToPlace.buildingAssets.transform.position, 200f);
            sceneReferenceController.biomeController.SetBuildingBiomeEffects(buildingModuleToPlace, biomeIndex);
            areaLightManager.AddBuildingToLight(buildingModuleToPlace);
        }
        // This list of types differs from the one above: it adds the central hub and omits beacons
        // and oil drills.
        if (buildingModuleToPlace.buildingRequiresConstruction || buildingModuleToPlace.stockpileModule != null ||
            buildingModuleToPlace.buildingType == BuildingTypesEnum.CentralHub || buildingModuleToPlace.buildingType == BuildingTypesEnum.MiningRelay 
            || buildingModuleToPlace.buildingType == BuildingTypesEnum.PowerGrid || buildingModuleToPlace.buildingType == BuildingTypesEnum.SonarBeacon)
        {
            // Paints the cells under the footprint with the invalid colour and the building's
            // seeker tag, which blocks later placements there. UpdateSurroundingBMConnections is
            // passed along as a callback.
            terrainGridHandler.SetTerrainGridSquares(buildingModuleToPlace.buildingAssets, buildingModuleToPlace.buildingFootprintCollider.bounds, terrainGridHandler.invalidMainGridColour, buildingModuleToPlace.seekerTag, false, 0, buildingModuleToPlace.UpdateSurroundingBMConnections, buildingModuleToPlace.footprint);
            float placementParticleEffectHeight = instantiatedObjectToPlace.transform.position.y - 8; //set the particle effect height placement to be the same as the placed building, adjust for our offset for which the building is spawned at -8y/

            if (playerPlacement)
            {
                soundEffectController.placeBuildingAudio.Play();
            }

            // Particle effect
            if (playerPlacement)
            {
                var hit = new Vector3(2, -4, 2);
                var shape = PlacementParticleEffect.shape;

                GameObject.Instantiate(PlacementParticleEffect.gameObject, new Vector3(instantiatedObjectToPlace.transform.position.x, placementParticleEffectHeight, instantiatedObjectToPlace.transform.position.z), Quaternion.identity);
            }

            // Build order ids count up from the saved counter, e.g. a counter of 12 gives this
            // building 12 and moves the counter to 13.
            buildingModuleToPlace.builtOrderID = nextBuildingID;
            nextBuildingID += 1;
        }
    }

    void MoveBuildingNewPosition(BuildingModule buildingModule)
    {
        // The old cells are freed and the building takes the preview's position before it is
        // marked; it then re-links to nearby power lines and grids at its new position.
        terrainGridHandler.SetTerrainGridSquares(buildingModule.buildingAssets, buildingModule.buildingFootprintCollider.bounds, terrainGridHandler.validMainGridColour, SeekerTag.Default, false, 0, null, buildingModule.footprint);
        buildingModule.transform.position = instantiatedObject.transform.position;
        BuildingPlacementOverlapBox(buildingModule);

        // A move also raises the tutorial prompt for the building.
        tutorialPromptEvent?.Invoke(this, buildingModule.tutorialId);

        // The moved building's orientation becomes the one replayed by the next spawn.
        previousLockedRotationY = buildingModule.buildingAssets.transform.rotation.eulerAngles.y;

        if (buildingModule.buildingFootprintAreaObj)
        {
            buildingModule.buildingFootprintAreaObj.SetActive(false);
        }

        buildingModule.buildingVolumeCollider.gameObject.SetActive(true);

        int biomeIndex = sceneReferenceController.biomeController.GetNearestBiomeIndex(buildingModule.buildingAssets.transform.position, 200f);

        sceneReferenceController.biomeController.SetBuildingBiomeEffects(buildingModule, biomeIndex);

        terrainGridHandler.SetTerrainGridSquares(buildingModule.buildingAssets, buildingModule.buildingFootprintCollider.bounds, terrainGridHandler.invalidMainGridColour, buildingModule.seekerTag, false, 0, buildingModule.UpdateSurroundingBMConnections, buildingModule.footprint);

        float placementParticleEffectHeight = 90;
        // The particles sit on the sampled terrain height at the preview's position.
        placementParticleEffectHeight = terrainUtilities.SampleTerrainHeight(instantiatedObject.transform.position);
        soundEffectController.placeBuildingAudio.Play();

        // Particle effect        
        var hit = new Vector3(2, -4, 2);
        var shape = PlacementParticleEffect.shape;

        GameObject.Instantiate(PlacementParticleEffect.gameObject, new Vector3(instantiatedObject.transform.position.x, placementParticleEffectHeight, instantiatedObject.transform.position.z), Quaternion.identity);
    }

    /// <summary>
    /// Runs when an auto-connected building reports completion, refreshes the nav mesh
    /// asynchronously and unsubscribes itself. It therefore runs once for each building it was
    /// attached to. A false value leaves it subscribed.
    /// </summary>
    void CompleteBuildingAutoConnections(object sender, bool value)
    {

        if (value)
        {
            BuildingModule building = (BuildingModule)sender;
            clickController.navMeshSurface.UpdateNavMesh(clickController.navMeshSurface.navMeshData).completed += delegate (AsyncOperation asyncOperation) { };
            building.OnBuildingComplete -= CompleteBuildingAutoConnections;
        }
    }

    /// <summary>
    /// Builds the starting base for a new game only; a game loaded from a save is left untouched.
    /// The central hub goes at the world centre and a material stockpile 72 units along +x. Then
    /// starting resources, the destroyed hub and the creature habitat are placed, and the nav mesh
    /// is updated.
    /// </summary>
    public void GenerateStartingBuildings(int startingTerrain)
    {
        if (!sceneReferenceController.gameController.loadedFromSaveFile)
        {
            Vector3 centerOfWorld = SYLALIAUtilities.GetCenterOfWorld();

            int index = sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.CentralHub);

            SpawnBuildingAndPlaceAtLocation(index, centerOfWorld);

            index = sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.BuildingMaterialStockpile);

            SpawnBuildingAndPlaceAtLocation(index, centerOfWorld + new Vector3(72f, 0f, 0f));

            sceneReferenceController.terrainGenerator.centralHubPositions.Clear();
            // SpawnStartingResources finds the hub in buildingManager.buildingModules, where
            // PlaceBuildingSharedFunctionality put it, so it must run after the hub spawn.
            SpawnStartingResources();
            SpawnDestroyedCentralHub();
            SpawnCreatureHabitat();

            var asyncOperation = clickController.navMeshSurface.UpdateNavMesh(clickController.navMeshSurface.navMeshData);
            StartCoroutine(WaitForNavMeshUpdate(asyncOperation));           
        }
    }
      

    /// <summary>
    /// Yields once per frame until the operation is done; nothing runs after it.
    /// </summary>
    IEnumerator WaitForNavMeshUpdate(AsyncOperation asyncOperation)
    {
        while (!asyncOperation.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Spawns a building, snaps it to the grid and places it without player effects, then upgrades
    /// it to the current level. It overwrites currentBuildingType and the shared snap state with
    /// this building's values. Through EndObjectPlacement(false), it also clears
    /// instantiatedObject, the field that holds any player preview.
    /// </summary>
    public BuildingModule SpawnBuildingAndPlaceAtLocation(int buildingIndex, Vector3 position)
    {
        GameObject instantiatedObjectT = Instantiate(sceneReferenceController.prefabManager.prefabManagerScriptableObject.buildings[buildingIndex].gameObject, position, Quaternion.Euler(0, 0, 0));
        instantiatedObjectT.transform.SetParent(buildingSceneParentTransform);
        BuildingModule buildingModuleT = instantiatedObjectT.GetComponent<BuildingModule>();
        BuildingModule buildingModuleL = buildingModuleT;

        if (buildingModuleT != null)
        {
            buildingModuleT.BuildingSpawnStart();
        }

        currentBuildingType = buildingModuleT.buildingType;

        SetUpGridSnapping(buildingModuleT.buildingFootprintCollider.bounds);

        instantiatedObjectT.transform.position = GetCurrentTerrainPositionSnapping(position);
        instantiatedObjectT.transform.position = SetObjectHeight(buildingModuleT, instantiatedObjectT, true);

        PlaceBuilding(false, buildingModuleT, instantiatedObjectT);
        EndObjectPlacement(false, buildingModuleT);

        buildingModuleT.InstantUpgradeToCurrentLevel();

        return buildingModuleL;
    }

    /// <summary>
    /// Places a beacon 5 units toward -x and -z from the submarine, at terrain height. Offset 0
    /// floors to grid lines, e.g. x = 37 with 8-unit cells becomes 32. It skips SetUpGridSnapping,
    /// BuildingSpawnStart and height rounding.
    /// </summary>
    public void SpawnFlareAndPlaceAtLocation(Transform submarinePosition)
    {
        int distance = 5;
        int buildingIndex = sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.Beacon);
        float terrainHeight = terrainUtilities.SampleTerrainHeight(submarinePosition.position);
        Vector3 spawnPosition = new Vector3(submarinePosition.position.x - distance, terrainHeight, submarinePosition.position.z - distance);
        spawnPosition = SnapToPositionWithOffset(spawnPosition, new Vector2(0, 0));

        GameObject instantiatedObjectT = Instantiate(sceneReferenceController.prefabManager.prefabManagerScriptableObject.buildings[buildingIndex].gameObject, spawnPosition, Quaternion.Euler(0, 0, 0));
        instantiatedObjectT.transform.SetParent(buildingSceneParentTransform);
        BuildingModule buildingModuleT = instantiatedObjectT.GetComponent<BuildingModule>();

        // PlaceBuilding branches on currentBuildingType: the flare's own, the player's preview kept.
        BuildingTypesEnum previewBuildingType = currentBuildingType;
        currentBuildingType = buildingModuleT.buildingType;
        PlaceBuilding(false, buildingModuleT, instantiatedObjectT);
        currentBuildingType = previewBuildingType;
    }

    /// <summary>
    /// Creates a resource prefab for the type and deposit size, parented under resources and turned
    /// to the given yaw about Y. PlaceResource positions it afterwards.
    /// </summary>
    public GameObject SpawnResource(ResourceType resourceType, bool isLargeDeposit, float rotation)
    {
        int index = prefabManager.prefabManagerScriptableObject.GetIndex(resourceType, isLargeDeposit);
        GameObject resourceToSpawn = prefabManager.prefabManagerScriptableObject.resourcePrefabs[index].gameObject;

        GameObject instantiatedResourceObject = Instantiate(resourceToSpawn, Vector3.zero, Quaternion.identity);
        instantiatedResourceObject.transform.SetParent(resourceSceneParentTransform);
        instantiatedResourceObject.transform.rotation = Quaternion.Euler(instantiatedResourceObject.transform.rotation.eulerAngles.x,
            rotation,
            instantiatedResourceObject.transform.rotation.eulerAngles.z);

        return instantiatedResourceObject;
    }

    /// <summary>
    /// Positions and registers a spawned resource. It rolls its amount, registers large deposits
    /// for expeditions, drops it to the terrain unless overrideYPosition is set, and marks its
    /// cells on the terrain grid.
    /// </summary>
    public Resource PlaceResource(Vector3 position, GameObject instantiatedResourceObject, bool overrideYPosition, bool isLargeDeposit)
    {
        instantiatedResourceObject.transform.position = position;
        Resource resourceScript;
        Footprint resourceFootprint = instantiatedResourceObject.GetComponent<Footprint>();
        resourceScript = instantiatedResourceObject.GetComponent<Resource>();

        // Random.Range with ints excludes the maximum, so the +1 makes the threshold reachable:
        // min 100 and max 200 give 100 to 200.
        resourceScript.resourceMaxAmount = UnityEngine.Random.Range(resourceScript.minDepositThreshold, resourceScript.maxDepositThreshold + 1);
        resourceScript.resourceAmount = resourceScript.resourceMaxAmount;

        this.resourceManager.resourceList.Add(resourceScript);

        if (resourceScript.isLargeResourceDeposit)
        {
            ExpeditionObject expeditionObject = resourceScript.gameObject.GetComponent<ExpeditionObject>();
            expeditionObject.Initialize();
            // Registration is skipped while sceneReferenceController is not yet assigned;
            // Initialise assigns it.
            if (sceneReferenceController)
            {
                sceneReferenceController.explorationManager.expeditionObjects.Add(expeditionObject);
            }
        }

        if (overrideYPosition == false)
        {
            float height = terrainUtilities.SampleTerrainHeight(instantiatedResourceObject.transform.position);
            instantiatedResourceObject.transform.position = new Vector3(instantiatedResourceObject.transform.position.x, height, instantiatedResourceObject.transform.position.z);
        }

        // Resource type value 3, for example, tests bit 1 << 3 = 8 of resourcesOnGrid.
        ResourceTypeMask enumResourceType = (ResourceTypeMask)(1 << (int)resourceScript.resourceType);

        // Types on the grid mask that have a lens renderer get the resource colour with a heavy
        // path penalty. Other large deposits get the colour with the default tag. Small deposits
        // outside the mask leave the grid as it is. Without a footprint, an 8-unit cube around the
        // object is used.
        if (resourcesOnGrid.HasFlag(enumResourceType) && resourceScript.resourceLensRenderer)
        {
            terrainGridHandler.SetTerrainGridSquares(instantiatedResourceObject, resourceFootprint != null ? resourceFootprint.footprintPlaneMeshCollider.bounds : new Bounds(instantiatedResourceObject.transform.position, Vector3.one * 8), terrainGridHandler.resourceColour, SeekerTag.HeavyPenalty, false, 0, null, resourceFootprint);
        }
        else if (isLargeDeposit)
        {
            terrainGridHandler.SetTerrainGridSquares(instantiatedResourceObject, resourceFootprint != null ? resourceFootprint.footprintPlaneMeshCollider.bounds : new Bounds(instantiatedResourceObject.transform.position, Vector3.one * 8), terrainGridHandler.resourceColour, SeekerTag.Default, false, 0, null, resourceFootprint);
        }

        return resourceScript;
    }

    /// <summary>
    /// Spawns a resource and places it in one call.
    /// </summary>
    public Resource SpawnResourceAndPlaceAtAtLocation(ResourceType resourceType, bool isLargeDeposit, Vector3 position, float rotation, bool overrideYPosition)
    {
        GameObject instantiatedResourceObject = SpawnResource(resourceType, isLargeDeposit, rotation);

        return PlaceResource(position, instantiatedResourceObject, overrideYPosition, isLargeDeposit);
    }

    /// <summary>
    /// Creates the point-of-interest prefab at this list index, at this component's position,
    /// turned to the given yaw. PlacePointOfInterest moves it afterwards.
    /// </summary>
    public GameObject SpawnPointOfInterest(int poiType, float rotation)
    {
        GameObject instantiatedObject = Instantiate(spawnablePointsOfInterest[poiType], this.transform.position, Quaternion.identity);
        instantiatedObject.transform.SetParent(resourceSceneParentTransform);
        instantiatedObject.transform.rotation = Quaternion.Euler(instantiatedObject.transform.rotation.eulerAngles.x, rotation, instantiatedObject.transform.rotation.eulerAngles.z);

        return instantiatedObject;
    }

    /// <summary>
    /// Positions and registers a point of interest, sets up its expedition entry, drops each of its
    /// objectsToMoveOnPlacement to the terrain, and marks its cells invalid with a heavy path
    /// penalty. The object must carry an ExpeditionObject, because it is used without a check.
    /// </summary>
    public PointOfInterest PlacePointOfInterest(GameObject spawnedPOI, Vector3 position)
    {
        spawnedPOI.transform.position = position;
        PointOfInterest poi = spawnedPOI.GetComponent<PointOfInterest>();
        pointOfInterestController.pointsOfInterest.Add(poi);
        Footprint poiFootprint = spawnedPOI.GetComponent<Footprint>();

        // Expedition Setup
        ExpeditionObject expeditionObject = poi.gameObject.GetComponent<ExpeditionObject>();
        expeditionObject.Initialize();
        sceneReferenceController.explorationManager.expeditionObjects.Add(expeditionObject);

        // Move all POI kit to ground
        if (poi.objectsToMoveOnPlacement != null)
        {
            Vector3 currentPosition;
            for (int i = 0; i < poi.objectsToMoveOnPlacement.Length; i++)
            {
                currentPosition = poi.objectsToMoveOnPlacement[i].transform.position;
                currentPosition.y = terrainUtilities.SampleTerrainHeight(currentPosition);
                poi.objectsToMoveOnPlacement[i].transform.position = currentPosition;
            }
        }

        terrainGridHandler.SetTerrainGridSquares(spawnedPOI, poiFootprint != null ? poiFootprint.footprintPlaneMeshCollider.bounds : new Bounds(spawnedPOI.transform.position, Vector3.one * 8), terrainGridHandler.invalidMainGridColour, SeekerTag.HeavyPenalty, false, 0, null, poiFootprint);
        return poi;
    }

    /// <summary>
    /// Looks for a habitat position inside placementBounds. A candidate must be at least 160 from
    /// the hub, within the biome threshold and inside the camera bounds. If no candidate passes
    /// within placementAttempts, the instance is destroyed and null is returned. Otherwise the
    /// habitat is registered, named after the biome, given the biome's index, and marked on the
    /// grid. A Footprint child is required.
    /// </summary>
    public Habitat SpawnHabitatAndPlaceAtLocation(Vector3 position, Bounds placementBounds, Biome biome, int placementAttempts, GameObject habitatPrefab, Bounds? exclusionBounds = null, SYLALIAUtilities.Range? radialRange = null)
    {
        // The biome threshold test uses the heightmap resolution of the first terrain tile.
        float terrainTileRes = terrainUtilities.terrainList[0].terrainData.heightmapResolution;
        GameObject instantiatedHabitat = Instantiate(habitatPrefab, position, Quaternion.identity, resourceSceneParentTransform);
        Habitat habitat = instantiatedHabitat.GetComponent<Habitat>();
        Footprint habitatFootprint = instantiatedHabitat.GetComponentInChildren<Footprint>();
        Vector3 habitatPosition;
        if (!SceneReferenceController.SR.terrainGenerator.GetPositionInBiome(
            bounds: placementBounds,
            maxAttempts: placementAttempts,
            footprint: habitatFootprint,
            radialRange: radialRange,
            exclusionBounds: exclusionBounds,
            halfExtents: new Vector3(12f, 100f, 12f),
            filter: (Vector3 potentialPosition, float distanceFromHub) =>
                   {
                       if (distanceFromHub < 160f
                       || !biome.CheckWithinBiomeThreshold(potentialPosition.x, potentialPosition.z, terrainTileRes)
                       || !TerrainUtilities.InsideCameraBounds(potentialPosition))
                           return false;
                       return true;
                   },
            potentialPosition: out habitatPosition))
        {
            Destroy(instantiatedHabitat);
            return null;
        }
        sceneReferenceController.wildlifeAcquisitionManager.allHabitats.Add(habitat);
        instantiatedHabitat.name = biome.biomeName + "_Habitat";
        habitat.biomeIndex = sceneReferenceController.biomeController.generatedBiomes.IndexOf(biome);
        instantiatedHabitat.transform.position = habitatPosition;

        ExpeditionObject expeditionObject = habitat.gameObject.GetComponent<ExpeditionObject>();
        sceneReferenceController.explorationManager.expeditionObjects.Add(expeditionObject);
        expeditionObject.Initialize();

        terrainUtilities.terrainGridHandler.SetTerrainGridSquares(instantiatedHabitat, habitatFootprint.footprintPlaneMeshCollider.bounds, terrainUtilities.terrainGridHandler.resourceColour, SeekerTag.Default, false, 0, null, habitatFootprint);
        return habitat;
    }

    // This is used for spawning habitats already within the bounds of a biome.
    public Habitat SpawnHabitatAndPlaceAtLocationInBiome(Vector3 position, Biome biome, bool starterHabitat, Bounds? exclusionBounds = null)
    {
        // Same as SpawnHabitatAndPlaceAtLocation, but searches the whole biome with 1000 attempts
        // and the default habitat prefab. A starter habitat is also kept in a ring around the hub:
        // from the hub light's placeable range plus the larger of the footprint bounds' max x and
        // max z, out to twice the incandescent light's placeable range.
        int placementAttempts = 1000;
        float terrainTileRes = terrainUtilities.terrainList[0].terrainData.heightmapResolution;
        GameObject instantiatedHabitat = Instantiate(sceneReferenceController.terrainGenerator.habitatPrefab, position, Quaternion.identity, resourceSceneParentTransform);
        Habitat habitat = instantiatedHabitat.GetComponent<Habitat>();
        Footprint habitatFootprint = instantiatedHabitat.GetComponentInChildren<Footprint>();
        Vector3 habitatPosition;
        bool IsHabitatPositionValid(Vector3 potentialPosition, float distanceFromHub)
        {
            if (distanceFromHub < 160f ||
                !biome.CheckWithinBiomeThreshold(potentialPosition.x, potentialPosition.z, terrainTileRes) ||
                !TerrainUtilities.InsideCameraBounds(potentialPosition))
                return false;
            return true;
        }
        if (starterHabitat)
        {
            BuildingModule centralHub = sceneReferenceController.prefabManager.prefabManagerScriptableObject.buildings.FirstOrDefault(x => x.buildingModule.buildingType == BuildingTypesEnum.CentralHub).buildingModule;
            BuildingModule incandescentLight = sceneReferenceController.prefabManager.prefabManagerScriptableObject.buildings.FirstOrDefault(x => x.buildingModule.buildingType == BuildingTypesEnum.IncandescentLight).buildingModule;
            int diff = (int)centralHub.lightModule.lightSettingsSC.lightSettings.placeableRange + Mathf.Max((int)habitatFootprint.footprintPlaneMeshCollider.bounds.max.x, (int)habitatFootprint.footprintPlaneMeshCollider.bounds.max.z);
            if (!SceneReferenceController.SR.terrainGenerator.GetPositionInBiome(
                bounds: biome.bounds,
                maxAttempts: placementAttempts,
                footprint: habitatFootprint,
                radialRange: new SYLALIAUtilities.Range(diff, (int)incandescentLight.lightModule.lightSettingsSC.lightSettings.placeableRange * 2),
                exclusionBounds: null,
                halfExtents: new Vector3(12f, 100f, 12f),
                filter: IsHabitatPositionValid,
                potentialPosition: out habitatPosition))
            {
                Destroy(instantiatedHabitat);
                return null;
            }
        }
        else
        {
            if (!SceneReferenceController.SR.terrainGenerator.GetPositionInBiome(
                bounds: biome.bounds,
                maxAttempts: placementAttempts,
                footprint: habitatFootprint,
                exclusionBounds: exclusionBounds,
                halfExtents: new Vector3(12f, 100f, 12f),
                filter: IsHabitatPositionValid,
                potentialPosition: out habitatPosition))
            {
                Destroy(instantiatedHabitat);
                return null;
            }
        }
        sceneReferenceController.wildlifeAcquisitionManager.allHabitats.Add(habitat);
        instantiatedHabitat.name = biome.biomeName + "_Habitat";
        habitat.biomeIndex = sceneReferenceController.biomeController.generatedBiomes.IndexOf(biome);
        instantiatedHabitat.transform.position = habitatPosition;

        ExpeditionObject expeditionObject = habitat.gameObject.GetComponent<ExpeditionObject>();
        sceneReferenceController.explorationManager.expeditionObjects.Add(expeditionObject);
        expeditionObject.Initialize();

        terrainUtilities.terrainGridHandler.SetTerrainGridSquares(instantiatedHabitat, habitatFootprint.footprintPlaneMeshCollider.bounds, terrainUtilities.terrainGridHandler.resourceColour, SeekerTag.Default, false, 0, null, habitatFootprint);
        return habitat;
    }

    /// <summary>
    /// Spawns a point of interest by list index and places it in one call.
    /// </summary>
    public PointOfInterest SpawnPointOfInterestAndPlaceAtLocation(int poiType, Vector3 position)
    {
        GameObject spawnedPOI = SpawnPointOfInterest(poiType, 0f);

        return PlacePointOfInterest(spawnedPOI, position);
    }

    /// <summary>
    /// With useFaces false, finds the free, unblocked connection of the requested kind that lies
    /// nearest to a 10-unit segment starting at buildingVolumeRaycastHit and running along
    /// direction. It stores the choice in tunnelConnectionIndex, turns the preview's tunnel visual
    /// to face that connection, and returns the connection's world position. isValid is set true
    /// when one is found, since occupied ones are filtered out. When none is found, isValid is set
    /// false and the origin is returned. With useFaces true or no connections, it returns the
    /// origin and leaves isValid untouched.
    /// </summary>
    public Vector3 GetBuildingEdgePositionFromFaceWithOffset(BuildingModule building, ref bool isValid, Vector3 direction, bool useFaces, OctagonConnectionTypes octagonConnectionType)
    {
        Vector3 newPosition = new Vector3(0, 0, 0);
        if (building.tunnelConnections.Count > 0 && useFaces == false)
        {
            // Connections farther than 9999 from the segment are never chosen.
            float minDistance = 9999;
            tunnelConnectionIndex = -1;
            for (int i = 0; i < building.tunnelConnections.Count; i++)
            {
                if (building.tunnelConnections[i].octagonConnectionType.HasFlag(octagonConnectionType) && !building.tunnelConnections[i].occupied && !building.tunnelConnections[i].blocked)
                {
                    Vector3 rayEnd = buildingVolumeRaycastHit.point + (10f * direction);
                    float dis = SYLALIAUtilities.DistanceLineSegmentPoint(buildingVolumeRaycastHit.point, rayEnd, building.tunnelConnections[i].pos + building.buildingFootprintCollider.transform.position);

                    if (dis < minDistance)
                    {
                        minDistance = dis;
                        tunnelConnectionIndex = i;
                    }
                }
            }

            if (tunnelConnectionIndex != -1)
            {
                if (building.tunnelConnections[tunnelConnectionIndex].occupied == false)
                {
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }

                Vector3 pos = building.tunnelConnections[tunnelConnectionIndex].pos;
                newPosition = building.buildingFootprintCollider.transform.position + pos;

                if (buildingModule.tunnelModule != null)
                {
                    buildingModule.tunnelModule.tunnelVisualRepresentationObject.transform.rotation = Quaternion.LookRotation(new Vector3(building.tunnelConnections[tunnelConnectionIndex].dirVector.x, 0, building.tunnelConnections[tunnelConnectionIndex].dirVector.z));
                }
            }
            else
            {
                isValid = false;
            }
        }

        return newPosition;
    }
    /// <summary>
    /// Places the starting resources around the central hub. Each weight entry gets a random count
    /// between its minimum and maximum minus one, since the int Random.Range excludes the maximum
    /// (2 and 5 give 2 to 4). Then one large coal deposit is placed, and the hub biome's totals are
    /// recounted. The hub must already be in buildingModules, and a -1 biome index is not handled
    /// here.
    /// </summary>
    public void SpawnStartingResources()
    {
        BuildingModule centralHub = buildingManager.buildingModules.FirstOrDefault(x => x.buildingType == BuildingTypesEnum.CentralHub);
        Vector3 hubPosition = centralHub.transform.position;

        int biomeIndex = sceneReferenceController.biomeController.GetNearestBiomeIndex(hubPosition, 200f);
        Biome hubBiome = sceneReferenceController.biomeController.generatedBiomes[biomeIndex];

        Bounds placementSquare = new Bounds(hubPosition, new Vector3(resourceSpawnMaximumDistanceFromCentralHub, 1f, resourceSpawnMaximumDistanceFromCentralHub));
        Bounds exclusionSquare = new Bounds(hubPosition, new Vector3(resourceSpawnMinimumDistanceFromCentralHub, 1f, resourceSpawnMinimumDistanceFromCentralHub));

        SYLALIAUtilities.Range radRange = new SYLALIAUtilities.Range((int)resourceSpawnMinimumDistanceFromCentralHub, (int)resourceSpawnMaximumDistanceFromCentralHub);
        for (int i = 0; i < startingZoneResouceSpawnWeights.Count; i++)
        {
            int amountToSpawn = UnityEngine.Random.Range(startingZoneResouceSpawnWeights[i].minimumAmountToSpawn, startingZoneResouceSpawnWeights[i].maximumAmountToSpawn);
            for (int res = 0; res < amountToSpawn; res++)
            {
                sceneReferenceController.terrainGenerator.TryToPlaceResourceInBounds(startingZoneResouceSpawnWeights[i].resourceType, startingZoneResouceSpawnWeights[i].isLargeDeposit, placementSquare, radialRange: radRange);
            }
        }        

        Footprint prefabBounds = sceneReferenceController.prefabManager.prefabManagerScriptableObject.resourcePrefabs.FirstOrDefault(x => x.resourceScript.resourceType == ResourceType.Coal && x.resourceScript.isLargeResourceDeposit).gameObject.GetComponentInChildren<Footprint>();
        BuildingModule incandescentLight = prefabManager.prefabManagerScriptableObject.buildings.FirstOrDefault(x => x.buildingModule.buildingType == BuildingTypesEnum.IncandescentLight).buildingModule;
        // Minimum coal distance is the hub light's placeable range plus the larger footprint side
        // times 8, e.g. sides 3 and 4 add 32. The maximum is twice the incandescent light's
        // placeable range.
        int diff = (int)centralHub.lightModule.lightSettingsSC.lightSettings.placeableRange + Mathf.Max(prefabBounds.Height, prefabBounds.Width) * 8;

        // Coal node
        sceneReferenceController.terrainGenerator.TryToPlaceResourceInBounds(ResourceType.Coal, true, sceneReferenceController.biomeController.generatedBiomes[0].bounds, null, new SYLALIAUtilities.Range(diff, (int)incandescentLight.lightModule.lightSettingsSC.lightSettings.placeableRange * 2));

        hubBiome.GetAllResourcesInBiome();
        hubBiome.CalculateTotalResources();
    }

    /// <summary>
    /// Places the destroyed central hub in the first DarkGlows biome. It must be outside a 150×150
    /// square at the biome's position, more than 150 from the hub, within the biome threshold and
    /// inside the camera bounds. It is then registered as a point of interest and expedition
    /// target. If no such biome exists, an error is logged and nothing is placed.
    /// </summary>
    public void SpawnDestroyedCentralHub()
    {
        int buildingIndex = sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.DestroyedCentralHub);
        Biome biome = sceneReferenceController.biomeController.generatedBiomes.FirstOrDefault(x => x.biomeType == BiomeTypes.DarkGlows);

        if (biome == null)
        {
            Debug.LogError("Critical: Couldn't find biome to place destroyed central hub POI");
            return;
        }

        Vector3 placementPos;
        sceneReferenceController.terrainGenerator.GetPositionInBiome(
            bounds: biome.bounds,
            maxAttempts: 20,
            footprint: null,
            radialRange: null,
            exclusionBounds: new Bounds(biome.Position, new Vector3(150f, 0f, 150f)),
            halfExtents: new Vector3(24f, 24f, 24f),
            filter: (Vector3 potentialPosition, float distanceFromHub) =>
                       biome.CheckWithinBiomeThreshold(potentialPosition.x, potentialPosition.z, 512f) && distanceFromHub > 150f && TerrainUtilities.InsideCameraBounds(potentialPosition),
            potentialPosition: out placementPos);

        // Goes through the normal building placement, so its grid cells are blocked like any
        // building's.
        BuildingModule spawnBuiding = SpawnBuildingAndPlaceAtLocation(buildingIndex, placementPos);
        currentPointOfInterest = spawnBuiding.gameObject.GetComponent<PointOfInterest>();
        pointOfInterestController.pointsOfInterest.Add(currentPointOfInterest);
        ExpeditionObject expeditionObject = spawnBuiding.gameObject.GetComponent<ExpeditionObject>();
        expeditionObject.Initialize();
        sceneReferenceController.explorationManager.expeditionObjects.Add(expeditionObject);
    }

    /// <summary>
    /// Places the trench point of interest in the first BasaltColumns biome at a random yaw of 0,
    /// 90, 180 or 270. Obstacles under it are cleared, it is registered, and a terrain hole is cut
    /// at that yaw. If no such biome exists, an error is logged and nothing is placed.
    /// </summary>
    public void SpawnTrench()
    {
        Biome biome = sceneReferenceController.biomeController.generatedBiomes.FirstOrDefault(x => x.biomeType == BiomeTypes.BasaltColumns);
        float[] rotations = new float[] { 0, 90, 180, 270 };
        int rotationIndex = UnityEngine.Random.Range(0, rotations.Length);

        if (biome == null)
        {
            Debug.LogError("Critical: Couldn't find biome to place Trench POI");
            return;
        }

        GameObject poiObject = SpawnPointOfInterest(6, rotations[rotationIndex]);
        Footprint footprint = poiObject.GetComponent<Footprint>();
        lensController.trench = poiObject.GetComponent<ClickableObject>();

        if (footprint != null)
        {
            // The footprint is turned once for each 90° step of the chosen yaw, so its cells match
            // the rotated object.
            poiObject.transform.position = SnapObjectToGrid(footprint.footprintPlaneMeshCollider.bounds);
            for (int i = 0; i < rotationIndex; i++)
            {
                footprint.Rotate(false);
            }
        }
        else
        {
            Debug.LogError("Missing footprint: " + poiObject.name);
        }

        Vector3 placementPos;
        sceneReferenceController.terrainGenerator.GetPositionInBiome(
            bounds: biome.bounds,
            maxAttempts: 100,
            footprint: footprint,
            radialRange: null,
            exclusionBounds: null,
            halfExtents: new Vector3(24f, 24f, 24f),
            filter: (Vector3 potentialPosition, float distanceFromHub) =>
            {
                // A candidate needs all four points, 155 along the POI's right axis each way and
                // 45 along its forward axis each way, to be inside the camera bounds. None of them
                // may lie more than 7 above the candidate.
                if(!TerrainUtilities.InsideCameraBounds(potentialPosition - poiObject.transform.right * 155f) ||
                !TerrainUtilities.InsideCameraBounds(potentialPosition + poiObject.transform.right * 155f) ||
                !TerrainUtilities.InsideCameraBounds(potentialPosition + poiObject.transform.forward * 45f) ||
                !TerrainUtilities.InsideCameraBounds(potentialPosition - poiObject.transform.forward * 45f) ) { return false;
                }

                float pos1 = terrainUtilities.SampleTerrainHeight(potentialPosition - poiObject.transform.right * 155f);
                float pos2 = terrainUtilities.SampleTerrainHeight(potentialPosition + poiObject.transform.right * 155f);
                float pos3 = terrainUtilities.SampleTerrainHeight(potentialPosition + poiObject.transform.forward * 45f);
                float pos4 = terrainUtilities.SampleTerrainHeight(potentialPosition - poiObject.transform.forward * 45f);

                if (pos1 - potentialPosition.y > 7.0f || pos2 - potentialPosition.y > 7.0f || pos3 - potentialPosition.y > 7.0f || pos4 - potentialPosition.y > 7.0f) { return false; }

               return biome.CheckWithinBiomeThreshold(potentialPosition.x, potentialPosition.z, 512f) && distanceFromHub > 150f && TerrainUtilities.InsideCameraBounds(potentialPosition);
            },
                potentialPosition: out placementPos);

        // OverlapBox takes half extents, so this box reaches 180 × 80 × 45 to each side along the
        // POI's rotated axes.
        Collider[] colliders = Physics.OverlapBox(placementPos, new Vector3(180f, 80f, 45f), poiObject.transform.rotation, blockingObjectsLayerMask);

        if (colliders.Length > 0)
        {
            for (int c = 0; c < colliders.Length; c++)
            {
                // Any hit not tagged Resource that has a Footprint above it is cleared: its cells
                // are repainted valid with highlightAgain, and the GameObject holding the
                // Footprint is destroyed.
                if (!colliders[c].gameObject.CompareTag("Resource"))
                {
                    Footprint houseFootprint = colliders[c].gameObject.GetComponentInParent<Footprint>();
                    if (houseFootprint)
                    {
                        SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquares(colliders[c].gameObject, houseFootprint != null ? houseFootprint.footprintPlaneMeshCollider.bounds : new Bounds(colliders[c].transform.position, Vector3.one * 8), SceneReferenceController.SR.objectPlacement.terrainGridHandler.validMainGridColour, SeekerTag.Default, highlightAgain: true, 0, null, houseFootprint);
                        Destroy(houseFootprint.gameObject);
                    }
                }
            }
        }

        PlacePointOfInterest(poiObject, placementPos);

        terrainUtilities.CutTerrainHole(placementPos, rotations[rotationIndex]);
    }


    /// <summary>
    /// Places the creature point of interest in the first Volcanic biome, with the same search
    /// rules as the destroyed central hub. If no such biome exists, an error is logged and nothing
    /// is placed.
    /// </summary>
    public void SpawnCreatureHabitat()
    {
        Biome biome = sceneReferenceController.biomeController.generatedBiomes.FirstOrDefault(x => x.biomeType == BiomeTypes.Volcanic);

        if (biome == null)
        {
            Debug.LogError("Critical: Couldn't find biome to place creature POI");
            return;
        }

        Vector3 placementPos;
        sceneReferenceController.terrainGenerator.GetPositionInBiome(
            bounds: biome.bounds,
            maxAttempts: 20,
            footprint: null,
            radialRange: null,
            exclusionBounds: new Bounds(biome.Position, new Vector3(150f, 0f, 150f)),
            halfExtents: new Vector3(24f, 24f, 24f),
            filter: (Vector3 potentialPosition, float distanceFromHub) =>
                       biome.CheckWithinBiomeThreshold(potentialPosition.x, potentialPosition.z, 512f) && distanceFromHub > 150f && TerrainUtilities.InsideCameraBounds(potentialPosition),
            potentialPosition: out placementPos);

        SpawnPointOfInterestAndPlaceAtLocation(7, placementPos);
    }

    /// <summary>
    /// Tries five times to place an anomaly habitat within a 500×500 square around pos, outside a
    /// 300×300 square, with 3000 attempts each. Each success gets one Bleeder habitant entry.
    /// Failures are logged and skipped, so fewer than five habitats may result.
    /// </summary>
    public void SpawnAnomalyHabitats(Vector3 pos, Biome biome)
    {
        Bounds bounds = new Bounds(pos, new Vector3(500f, 5f, 500f));
        Bounds solutionArea = new Bounds(pos, new Vector3(300f, 5f, 300f));
        for (int i = 0; i < 5; i++) //spawn habiats in anomaly
        {
            Habitat instantiatedHabitat = SpawnHabitatAndPlaceAtLocation(
            position: pos,
            placementBounds: bounds,
            exclusionBounds: solutionArea,
            biome: biome,
            placementAttempts: 3000,
            habitatPrefab: sceneReferenceController.terrainGenerator.anomalyHabitatPrefab
            );
            if (instantiatedHabitat != null)
            {
                AnimalDefinition def = wildlifeManager.wildlifeSCManager.GetAnimalDefinition((int)Glossary.animalName.Bleeder);
                // The int Random.Range excludes the maximum, so the roll is populationMin to
                // populationMax - 1. The same value is passed for both population arguments.
                int pop = UnityEngine.Random.Range(def.populationMin, def.populationMax);
                instantiatedHabitat.habitants.Add(new Habitat.Habitant(def.animalID, pop, pop));
            }
            else
            {
                Debug.LogError("Could not find location to spawn habitat");
            }
        }
    }

    /// <summary>
    /// Links a building with the power network around it. The box reaches the footprint's half
    /// width plus 4 on x and z and 24 on y. A building with several colliders in the box is listed
    /// once per collider, and the building itself can be among them.
    /// </summary>
    public void BuildingPlacementOverlapBox(BuildingModule buildingModule)
    {
        Vector3 extents = new Vector3(buildingModule.buildingFootprintCollider.bounds.extents.x + 4, 24, buildingModule.buildingFootprintCollider.bounds.extents.z + 4);
        Collider[] cols = Physics.OverlapBox(buildingModule.transform.position, extents);
        // Debug drawing of the box, kept for 10 seconds.
        BoxCastDebug.DrawBoxCastBox(buildingModule.transform.position, extents, Quaternion.identity, Vector3.zero, Vector3.zero.magnitude, Color.red, 10);

        List<BuildingModule> BMcols = new List<BuildingModule>();
        for (int i = 0; i < cols.Length; i++)
        {
            BuildingModule b = cols[i].GetComponentInParent<BuildingModule>();
            if (b != null)
            {
                BMcols.Add(b);
            }
        }

        for (int i = 0; i < BMcols.Count; i++)
        {
            // A placed power line leaves the loop on its first pass, so it takes no links here.
            if (buildingModule.powerLineModule != null)
            {
                break;
            }
            if (BMcols[i].powerGeneratorModule != null && buildingModule.powerLineModule != null)
            {
                sceneReferenceController.powerGridManager.AquireGrid(buildingModule, BMcols[i]);
            }
            else if (BMcols[i].powerLineModule != null)
            {
                sceneReferenceController.powerGridManager.AquireGrid(buildingModule, BMcols[i]);
            }
            if (BMcols[i].powerLineModule != null && BMcols[i].savableEntity.isReadyToSave)
            {
                BMcols[i].powerLineModule.AddBuildingModule(buildingModule);
            }
            if (buildingModule.powerGeneratorModule != null && BMcols[i].powerLineModule != null)
            {
                buildingModule.powerGeneratorModule.AddPowerLineModule(BMcols[i].powerLineModule);
                sceneReferenceController.powerGridManager.AquireGrid(BMcols[i], buildingModule);
            }
        }
        // A generator that joined no grid through its neighbours starts a new one.
        if (buildingModule.powerGeneratorModule != null)
        {
            if (buildingModule.powerGridRef == null)
            {
                sceneReferenceController.powerGridManager.CreateNewGrid(buildingModule);
            }
        }
    }

    /// <summary>
    /// Returns true exactly when CheckValidByFootprint, run on the power texture with
    /// validPowerlineGridColours, returns false.
    /// </summary>
    public bool CheckBuildingInRangeOfPowerLine(BuildingModule bm)
    {
        int num = terrainGridHandler.CheckValidByFootprint(bm.transform.position, bm.buildingFootprintCollider.bounds, 0, terrainGridHandler.texPower, terrainGridHandler.validPowerlineGridColours, null, bm.footprint) == false ? 0 : 1;
        return num == 0;
    }

    /// <summary>
    /// Registers the object's PointOfInterest component; an object without one adds a null entry.
    /// </summary>
    public void AddBuildingToPointOfInterest(GameObject buildingToAdd)
    {
        PointOfInterest poi = buildingToAdd.GetComponent<PointOfInterest>();
        pointOfInterestController.pointsOfInterest.Add(poi);
    }

    /// <summary>
    /// Spawns all prefabs in order from prefab Manager in a row from a fixed start position
    /// </summary>
    public void PlaceAllPrefabs()
    {

        // Places every building prefab except tunnels and power lines in a row from a fixed start,
        // 50 apart along x, e.g. the third one at x = 2700. They go through the normal non-player
        // placement.
        int[] excluded =
        {
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.ConnectingTunnel),
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.PowerLine),
        };

        Vector3 startPosition = new Vector3(2600, 88.46365f, 1500);
        Vector3 positionChange = new Vector3(50f, 0, 0);

        for (int i = 0; i < sceneReferenceController.prefabManager.prefabManagerScriptableObject.buildings.Count; i++)
        {
            if (!excluded.Contains(i))
            {
                SpawnBuildingAndPlaceAtLocation(i, startPosition);
                startPosition += positionChange;
            }
        }
    }

    /// <summary>
    /// Places num randomly chosen buildings in rows of nine, 50 apart along x, with each new row 50
    /// further along z. The tenth building therefore starts the second row at (2600, y, 1550). A
    /// drawn index is redrawn until it is not excluded.
    /// </summary>
    public void PlaceNumberOfBuildings(int num)
    {

        int[] excluded =
{
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.ConnectingTunnel),
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.PowerLine),
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.DrillExtractor),
            // These stand only on a habitat, by a selected sonar tower or snapped onto another
            // building; placed in a row they throw.
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.GenomeHunter),
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.AdvancedFaunaTrap),
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.SonarBeacon),
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.OilWell),
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.OilRefinery),
            sceneReferenceController.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.CoalResearchModule)
        };

        Vector3 startPosition = new Vector3(2600, 88.46365f, 1500);
        Vector3 spawnPos = startPosition;

        Vector3 positionChange = new Vector3(50f, 0, 0);
        Vector3 newRow = new Vector3(0f, 0, 50f);
        int count = 0;
        for (int i = 0; i < num; i++)
        {
            if (count >= 9)
            {
                count = 0;
                spawnPos = spawnPos + newRow;
                spawnPos = new Vector3(startPosition.x, spawnPos.y, spawnPos.z);
            }

            int randomNumberTemp = UnityEngine.Random.Range(0, sceneReferenceController.prefabManager.prefabManagerScriptableObject.buildings.Count);

            while (excluded.Contains(randomNumberTemp))
            {
                randomNumberTemp = UnityEngine.Random.Range(0, sceneReferenceController.prefabManager.prefabManagerScriptableObject.buildings.Count);
            }

            int index = randomNumberTemp;
            SpawnBuildingAndPlaceAtLocation(index, spawnPos);
            spawnPos = spawnPos + positionChange;
            count++;
        }
    }

    /// <summary>
    /// Snaps a bounds centre to the grid. It first reconfigures the shared snapping mode from those
    /// bounds, which replaces the current preview's mode, and may play the movement sound.
    /// </summary>
    public Vector3 SnapObjectToGrid(Bounds b)
    {
        SetUpGridSnapping(b);
        return GetCurrentTerrainPositionSnapping(b.center);
    }

    /// <summary>
    /// Returns true at the first other object within extendedRange plus that object's own range;
    /// the two lists must be parallel. On a match, the optional line is drawn from its origin along
    /// the vector to that object and shown. With no match, including empty lists, the line is
    /// hidden and false is returned.
    /// </summary>
    public bool IsPlaceableObjectInRangeOfOthers(Vector3 currentGameObjectPosition, float extendedRange, List<Vector3> otherGameObjectPositions, List<float> otherGameObjectAOERanges, LineRenderer ln = null)
    {
        for (int i = 0; i < otherGameObjectPositions.Count; i++)
        {
            float distance = Vector3.Distance(currentGameObjectPosition, otherGameObjectPositions[i]);
            Vector3 dir = otherGameObjectPositions[i] - currentGameObjectPosition;

            if (distance <= extendedRange + otherGameObjectAOERanges[i])
            {
                if (ln)
                {
                    Vector3[] v3 = { Vector3.zero, distance * dir.normalized };
                    ln.SetPositions(v3);                
                    ln.gameObject.SetActive(true);

                }

                return true;
            }
        }
        if (ln)
        {
            ln.gameObject.SetActive(false);
        }

        return false;
    }

    #endregion

    //Saving/Loading Related Code

    public object SaveData()
    {
        // Only nextBuildingID is saved, so build order ids keep increasing across save and load.
        SaveEntityData data = new SaveEntityData
        {
            nextBuildingID = nextBuildingID,
        };

        return data;
    }

    /// <summary>
    /// The argument must be a boxed SaveEntityData; anything else fails the cast.
    /// </summary>
    public void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;
        nextBuildingID = data.nextBuildingID;
    }

    /// <summary>
    /// Tower that a new sonar beacon is bound to. BuildingStartFunctionality and PlaceBuilding read
    /// it, so it must be set before a beacon preview is spawned.
    /// </summary>
    [Header("Sonar")]
    [HideInInspector]
    public SonarTowerModule currentSelectedSonarTowerModule;
    /// <summary>
    /// True from the start of a beacon preview until EndObjectPlacement ends that placement with
    /// cancel set.
    /// </summary>
    public bool placingSonarBeacon;
    /// <summary>
    /// Next builtOrderID to hand out. It starts at 0 in a new game, and LoadData restores it.
    /// </summary>
    int nextBuildingID;
    //Saving Related Code
    [Serializable]
    public struct SaveEntityData
    {
        /// <summary>
        /// The only field persisted for this component.
        /// </summary>
        public int nextBuildingID;
    }
}
