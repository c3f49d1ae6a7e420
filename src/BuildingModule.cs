/*
 * Runs one placed building through its whole life: construction stage, integrity, power and oxygen
 * levels, crew staffing, highlight layers, materials and save/load. Lifecycle changes are fanned
 * out through FunctionComponents, the IBuildingFunctions components on the same GameObject, and
 * this module is one of them. The usual path is BuildingSpawnStart, then SetConstruction, then
 * unit assignment and CompleteConstruction. After that, the CurrentPower, CurrentOxygen and crew
 * collection changes feed BuildingFullyFunctionalCheck, which drives the FullyFunctional
 * callbacks. Managers, grids and UI are all reached through the shared
 * SceneReferenceController.SR. SyncModdableValues has to run before the scaled RequiredPower and
 * RequiredOxygen values are used, as BuildingSpawnStart and LoadData both do first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using UnityEngine.Events;
using UnityEngine;
using System.Linq;
using UnityEngine.AI;
using Random = UnityEngine.Random;
using UnityEngine.InputSystem.HID;
using SYLALIA.Buildings;

/// <summary>
/// Most state changes go through property setters that add or remove status tags as a side effect.
/// Code that writes the backing fields directly skips those tags and events, so keep to the
/// properties unless that bypass is intended.
/// </summary>
public class BuildingModule : NonLivingObject, ISaveable, IModdable, IBuildingFunctions
{
    /// <summary>
    /// Seconds AttackableBuffer waits after OnConstructionComplete before attackable becomes true.
    /// </summary>
    public float attackableBufferTime = 3f;
    /// <summary>
    /// Starts false and is set true in this class only by the AttackableBuffer coroutine.
    /// </summary>
    public bool attackable;
    /// <summary>
    /// Raw, unscaled base values. SyncModdableValues copies them into the live fields, and
    /// SetModdableValuesVariable copies the live fields back.
    /// </summary>
    [SerializeField] private ModdableValues moddableValues;
    private string exteriorMeshPath;
    private string interiorMeshPath;
    private string navMeshPath;
    public enum BuildingConstructionPrioirty
    {
        Low,
        Medium,
        High
    }

    public BuildingConstructionPrioirty constructionPrioirty = BuildingConstructionPrioirty.Medium;
    public SeekerTag seekerTag = SeekerTag.BuildingShort;
    public enum BuildingConstructionStage
    {
        Placed, //When you have just started placing a building in the world and the textures have instantly changed to the placed stage
        UnderConstruction,//When construction has started and at least one unit is assigned to this construction site
        ConstructionComplete//When all of the units assigned to building construction have been removed and this is then marked as construction complete
    }
    public enum BuildingIntegrityState
    {
        Normal,
        LowPower,
        LowOxygen,
        Damaged,
        MarkedForRepair, //Building is marked for repair and is waiting for unit assignment
        Repairing, //Units are assigned to repair and are thus repairing the building
        Destroyed, //Building is completely destroyed
        /// <summary>
        /// While in Load, the BuildingIntegrity setter treats the building like any non-repair
        /// state. A saved integrity below 100 therefore recreates the damage effects before
        /// LoadData overwrites the state with the saved one.
        /// </summary>
        Load//The stage that all buildings enter when they are loading in
    }
    [Header("Attached Modules")]
    public AttachedModules attachedModules;
    [Serializable]
    public class AttachedModules
    {
        public BuildingModule buildingModule;
        public LightModule lightModule;
        public PowerGeneratorModule powerGeneratorModule;
        public ProductionModule productionModule;
        public OxygenGeneratorModule oxygenGeneratorModule;
        public VehicleManufacturingModule vehicleManufacturingModule;
        public CloningLabModule cloningLabModule;
        public SonarModule sonarModule;
        public SonarTowerModule sonarTowerModule;
        public StockpileModule stockpileModule;
        public ElevatorModule elevatorModule;
        public TunnelModule tunnelModule;
        public TunnelConnectionPrefab tunnelConnectionModule;
        public HabitationModule habitationModule;
        public SubmarineCommandModule submarineCommandModule;
        public PowerLineModule powerLineModule;
        public RecreationalModule recreationalModule;
        public ResearchModule researchModule;
        public HospitalModule hospitalModule;
        public Footprint footprint;
        public AreaOfEffectModule areaOfEffectModule;
        public DockModule dockModule;
        public StabiliserModule stabiliserModule;
    }
    /// <summary>
    /// The three crew collections are observable so that Start can hook CollectionChanged.
    /// Workplace changes re-run the functional check and the crew tag logic; residential changes
    /// only the crew tag logic.
    /// </summary>
    public ObservableCollection<Crew> allResidentialCrew = new ObservableCollection<Crew>();
    public ObservableCollection<Crew> allWorkplaceCrew = new ObservableCollection<Crew>();
    public ObservableCollection<Crew> allRecreationCrew = new ObservableCollection<Crew>();

    /// <summary>
    /// Saved as the habitat's savableEntity uniqueID, or "-1" when unset, and resolved through
    /// prefabManager in LoadData.
    /// </summary>
    [HideInInspector] public Habitat snappedHabitat;
    /// <summary>
    /// Cleared and set by the CurrentOxygen setter, but only when showStatusTags is true.
    /// CheckIfBuildingRequiresCrew raises no crew requests while this is false.
    /// </summary>
    [HideInInspector] public bool crewCanAssign = true;

    [Header("Save Load")]
    [HideInInspector] public SavableEntity savableEntity;
    
    /// <summary>
    /// Snapshot built by SaveData and read back by LoadData. Object references are stored as
    /// savableEntity uniqueIDs and looked up again at load, and grid and habitat references use
    /// "-1" when absent.
    /// </summary>
    [Serializable]
    public struct SaveEntityData
    {
        public int builtOrderID;
        public SerializedTransform serializedTransform;
        public SerializedTransform buildingAssetsTransform;
        public BuildingIntegrityState currentState;
        public BuildingConstructionStage buildingStage;
        public bool buildingRequiresPlacementOnSpecificGroundTexture;
        public bool buildingRequiresConstruction;
        public bool originalMaterialChanged;
        public bool lit;
        public bool isConnectedOxygenGenerator;
        public bool hasTunnelConnected;
        /// <summary>
        /// Stored as the live TunnelConnection list itself rather than as IDs, and assigned
        /// straight back to tunnelConnections on load.
        /// </summary>
        public List<TunnelConnection> _tunnelConnections;
        public int totalConnectedBuildings;
        public int previousPowerAmount;
        public int buildingIntegrity;
        public float currentFadeAmount;
        public float currentTargetFadeAmount;
        public float buildingConstructionFillAmount;
        public List<string> constructionUnitsUIDs;
        public List<string> repairUnitsUIDs;
        public List<string> resourceGatheringUnitsUIDs;
        public float currentOxygen;
        public float oxygenSupplyFloat;
        public float currentPower;
        public float previousPower;
        public float buildingSkillScore;
        public List<string> connectedTunnelModuleUIDs;
        public List<string> connectedAdjacentBuildingUIDs;
        public List<string> allPowerLinesUIDs;
        public bool isManuallyPoweredDown;
        public bool isActivityToggle;
        public bool hasRecreationBuildingInRange;
        public string exteriorMeshPaths;
        public string interiorMeshPath;
        public string navMeshPath;
        public bool isFullyFunctional;
        /// <summary>
        /// Entries are index-aligned with buildingRoles: LoadData feeds entry i to
        /// buildingRoles[i].LoadData.
        /// </summary>
        public List<object> buildingRoleData;
        public List<object> secondaryBuildingRoleData;
        public string powerGridRefUID;
        public string oxygenGridRefUID;
        public SerializableVector3 statusTagPosition;
        public float remainingTimeToConstruct;
        public float remainingTimeToRepair;
        public SnapPoint.SavableData[] snapPoints;
        public string snappedHabitatUID;
        public bool uvLit;
        public string[] additionalTunnelPieces;
    }

    [Header("Building Status")]
    public BuildingIntegrityState currentBuildingIntegrityState;
    private BuildingConstructionStage buildingStage;
    /// <summary>
    /// The setter re-runs its tag work on every assignment, even when the stage does not change.
    /// Placed adds tag "23" (WaitingForResourcesToBeDelivered). UnderConstruction swaps "23" for
    /// tag "4". ConstructionComplete calls OnConstructionComplete on every function component,
    /// which includes this module's own OnConstructionComplete, and then clears both tags.
    /// </summary>
    public BuildingConstructionStage BuildingStage
    {
        get => buildingStage;
        set
        {
            buildingStage = value;
            switch (buildingStage)
            {
                case BuildingConstructionStage.Placed:
                    AddStatusTag(TagType.Building, 23.ToString(), 11, SubTagTypes.WaitingForResourcesToBeDelivered, gameObject, transform.position);
                    break;
                case BuildingConstructionStage.UnderConstruction:
                    RemoveObjectStatusTag(23.ToString());
                    AddStatusTag(TagType.Building, 4.ToString(), 10, SubTagTypes.UnderConstruction, gameObject, transform.position);
                    break;
                case BuildingConstructionStage.ConstructionComplete:
                    // This loop is the only caller in this class of the components'
                    // OnConstructionComplete. Setting the stage to ConstructionComplete twice runs
                    // every component's completion logic twice.
                    for (int i = 0; i < FunctionComponents.Length; i++)
                    {
                        FunctionComponents[i].OnConstructionComplete();
                    }

                    RemoveObjectStatusTag(4.ToString());
                    RemoveObjectStatusTag(23.ToString());
                    break;
            }
        }
    }
    [Header("Building Footprint and Volume")]
    public MeshCollider buildingFootprintCollider;
    public MeshRenderer buildingFootprintMeshRenderer;
    public GameObject buildingFootprintAreaObj;
    public Collider buildingVolumeCollider;
    public GameObject buildingAssets;

    [Header("Building Type")]
    public BuildingTypesEnum buildingType;
    public BuildingCategoryEnum buildingCategory;
    public ThreatAttackGroup threatAttackGroup;
    
    [Header("Building Crew")]
    public bool requiresCrew;
    
    public bool RequiresCrew
    {
        get => requiresCrew;
        set { requiresCrew = value; }
    }

    [Header("Recreation")]
    public bool recreationBuildingInRange;
    public List<BuildingModule> recreationModulesInRange = new List<BuildingModule>();

    [Header("Building Roles")]
    public List<BuildingRole> buildingRoles;
    public List<BuildingRole> secondaryBuildingRoles;
    public CrewSpecialistType buildingRequiredSpecialistType = CrewSpecialistType.Scientist;
    public bool buildingHasSpecialist;
    
    [Header("Building Efficiency")]
    public bool ignoreEfficiency;
    private float _buildingEfficiencyScore;

    /// <summary>
    /// The event fires only when the value actually changes. CalculateBuildingSkillScore first
    /// resets the score to 0 and then adds to it per role, so one recalculation can raise
    /// OnBuildingEfficiencyScoreChange several times.
    /// </summary>
    public float buildingEfficiencyScore
    {
        get => _buildingEfficiencyScore;
        set
        {
            if (_buildingEfficiencyScore != value)
            {
                _buildingEfficiencyScore = value;
                OnBuildingEfficiencyScoreChange?.Invoke(this, null);
            }
        }
    }


    [Header("Building Repair")]
    public float timeToRepair = 45;
    /// <summary>
    /// Reset to timeToRepair by BuildingRepairComplete and restored from save. The property setter
    /// only guards against writing an equal value and has no other effect.
    /// </summary>
    [SerializeField]private float remainingTimeToRepair = 45;
    public float RemainingTimeToRepair
    {
        get => remainingTimeToRepair;
        set
        {
            if (remainingTimeToRepair != value)
            {
                remainingTimeToRepair = value;
            }
        }
    }

    [Header("Building Construction")]
    public float timeToConstruct = 90;
    /// <summary>
    /// Written through the property, it raises OnBuildingConstructionPercentageChange.
    /// CompleteConstruction resets the raw field instead, so that reset raises no event.
    /// </summary>
    [SerializeField] private float remainingTimeToConstruct = 90;

    public float RemainingTimeToConstruct
    {
        get => remainingTimeToConstruct;
        set
        {
            if (remainingTimeToConstruct != value)
            {
                remainingTimeToConstruct = value;
                OnBuildingConstructionPercentageChange?.Invoke(this, this);
            }
        }
    }

    public bool buildingRequiresConstruction = true;
    /// <summary>
    /// The initial value -5 matches the _Fill value SetConstruction gives a new wireframe material
    /// instance. It is saved and restored as buildingConstructionFillAmount.
    /// </summary>
    [HideInInspector] public float buildingConstructionShaderFillAmount = -5;

    public int buildingLevel;
    
    /// <summary>
    /// Reading the getter first runs BuildingFullyFunctionalCheck, which assigns this property. The
    /// getter therefore refreshes the state and, through the setter, re-fires component callbacks.
    /// </summary>
    public bool FullyFunctional
    {
        get
        {
            BuildingFullyFunctionalCheck();
            return fullyFunctional;
        }
        set
        {
            // OnBuildingFullyFunctional fires only on a real change. The OnFunctional and
            // OnNonFunctional calls below run on every assignment, so each function component must
            // tolerate repeated calls with the same state.
            if (fullyFunctional != value)
            {
                fullyFunctional = value;
                OnBuildingFullyFunctional?.Invoke(this, value);
            }

            if (fullyFunctional)
            {
                for (int i = 0; i < FunctionComponents.Length; i++)
                {
                    FunctionComponents[i].OnFunctional();
                }
                // Attachments that are not yet active are activated once the building becomes
                // functional. The non-functional branch leaves attachment state untouched.
                for (int i = 0; i < attachmentModules.Count; i++)
                {
                    if (!attachmentModules[i].attachmentActive)
                    {
                        attachmentModules[i].AttachmentActivate();
                    }
                }
            }
            else
            {
                for (int i = 0; i < FunctionComponents.Length; i++)
                {
                    FunctionComponents[i].OnNonFunctional();
                }
            }
            
        }
    }
    [Header("Building Functional")]
    public bool showStatusTags = true;

    /// <summary>
    /// Lazily caches the GetComponents result on first read. The array includes this
    /// BuildingModule, because it implements IBuildingFunctions. BuildingSpawnStart replaces the
    /// cache explicitly, and components added after caching are not picked up.
    /// </summary>
    public IBuildingFunctions[] FunctionComponents
    {
        get
        {
            if (functionComponents == null)
            {
                functionComponents = GetComponents<IBuildingFunctions>();
                return functionComponents;
            }

            return functionComponents;
        }
        set { functionComponents = value; }
    }

    [Header("Child Building Prefab")]
    public ChildBuildingPrefab childBuildingPrefab;
    
    [Header("Oxygen")]
    public OxygenGeneratorModule connectedOxygenGenerator;
    public bool requiresOxygen;

    /// <summary>
    /// Raw base value. Read it through RequiredOxygen to get the upgrade-scaled amount.
    /// </summary>
    [SerializeField] private float requiredOxygen;
    /// <summary>
    /// The base value is scaled by the upgrade multiplier on every read. Setting 10 with a 0.5
    /// multiplier reads back as 5; SetModdableValuesVariable stores the raw base, so a later sync
    /// does not scale it again.
    /// </summary>
    public float RequiredOxygen
    {
        get => requiredOxygen * SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingType).BuildingModuleUpgrades.oxygenMult;
        set => requiredOxygen = value;
    }
    
    public bool isConnectedOxygenGenerator;

    [SerializeField] private float currentOxygen;
    /// <summary>
    /// The comparison uses the scaled RequiredOxygen. With a base of 10 and a 0.5 multiplier the
    /// threshold is 5, so setting 4 adds tag "3" (RequiresOxygen) and blocks crew assignment.
    /// Setting 5 or more removes the tag and re-allows assignment. Both branches act only when
    /// showStatusTags is true.
    /// </summary>
    public float CurrentOxygen
    {
        get 
        {
            return currentOxygen;
        }
        set
        {
            currentOxygen = value;
            if (value < RequiredOxygen)
            {
                if (showStatusTags)
                {
                    AddStatusTag(TagType.Building, 3.ToString(), 10, SubTagTypes.RequiresOxygen, gameObject, buildingStatusTagPosition);
                    crewCanAssign = false;
                }
            }
            else if (value >= RequiredOxygen)
            {
                if (showStatusTags)
                {
                    RemoveObjectStatusTag(3.ToString());
                    crewCanAssign = true;
                }
            }

            // An oxygen change also re-runs the functional check and the crew check, so a
            // recovered oxygen level can immediately produce a crew request through
            // CheckIfBuildingRequiresCrew.
            BuildingFullyFunctionalCheck();
            CheckIfBuildingRequiresCrew();
        }
    }

    [HideInInspector] public float TempOxygen;

    public float oxygenSupplyFloat;

    [Header("Power")]
    public bool requiresPower;

    /// <summary>
    /// CheckPower turns the interior light on only when this is true and the power exactly matches
    /// the requirement.
    /// </summary>
    public bool isConnectedPowerGenerator;

    private float currentPower;

    public float TempPower;
    
    /// <summary>
    /// CheckPower runs first, so the light state follows the new value before the tags are updated.
    /// Example with RequiredPower 20: value 15 with no powerGridRef swaps tag "2" for tag "11"
    /// (PowerlineRequired). Value 15 on a grid adds tag "2" (Unpowered) unless the building is a
    /// SteamGenerator or manually powered down. Value 20 clears both tags under the same two
    /// exclusions.
    /// </summary>
    public float CurrentPower
    {
        get
        {
            return currentPower;
        }
        set
        {
            currentPower = value;
            CheckPower();
            if (value < RequiredPower)
            {
                //This is separated out so that steam generator's low power tags can be handled by the powerlevel check
                //This building has no powerline and therefore NEEDS one
                if (showStatusTags && powerGridRef == null)
                {
                    RemoveObjectStatusTag(2.ToString());
                    AddStatusTag(TagType.Building, 11.ToString(), 10, SubTagTypes.PowerlineRequired, gameObject, buildingStatusTagPosition);
                }
                //This building DOES have a powerline but just needs power
                else if (showStatusTags && buildingType != BuildingTypesEnum.SteamGenerator && !buildingManuallyPoweredDown)
                {
                    RemoveObjectStatusTag(11.ToString());
                    AddStatusTag(TagType.Building, 2.ToString(), 9, SubTagTypes.Unpowered, gameObject, buildingStatusTagPosition);
                }
            }
            else if (value >= RequiredPower)
            {
                if (buildingType != BuildingTypesEnum.SteamGenerator && !buildingManuallyPoweredDown)
                {
                    RemoveObjectStatusTag(2.ToString());
                    RemoveObjectStatusTag(11.ToString());
                }
            }
            BuildingFullyFunctionalCheck();
            CheckIfBuildingRequiresCrew();
        }
    }

    [SerializeField] private float requiredPower;
    /// <summary>
    /// The upgrade multiplier is applied on every read, while the setter stores the raw base. A
    /// base of 20 with powerRequiredMult 0.75 reads as 15. SetModdableValuesVariable saves the raw
    /// field, so the multiplier is never baked in.
    /// </summary>
    public float RequiredPower
    {
        get => requiredPower * SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingType).BuildingModuleUpgrades.powerRequiredMult;
        set => requiredPower = value;
    }
    /// <summary>
    /// Remembers that CheckPower switched the interior light on, so the switch-off branch only runs
    /// once after the power stops matching.
    /// </summary>
    private bool buildingLightsOn;

    public float powerSupplyFloat;
    
    [Header("Power Grid")]
    public PowerGrid powerGridRef;
    [HideInInspector]public GameObject powerSplineConnector;
    [HideInInspector]public MeshRenderer powerLineConnectorMeshRenderer;
    [HideInInspector]public Vector3 powerSplineConnectorTargetPosition;
    /// <summary>
    /// Every assignment, even of the same value, raises OnBuildingActivityToggleChange and makes
    /// the building manager recompute the power and oxygen systems across all buildings.
    /// </summary>
    public bool BuildingActivityToggle
    {
        get { return buildingActivityToggle; }
        set
        {
            buildingActivityToggle = value;
            OnBuildingActivityToggleChange?.Invoke(this, this);
            SceneReferenceController.SR.buildingManager.UpdatePowerOxygenSystems();
        }
    }

    [Header("Oxygen Grid")]
    public OxygenGrid oxygenGridRef;
    [Header("Building Activity Toggle")]
    [Tooltip("Should this building module have the button option in the selected building UI to be turned on/off.")]
    public bool showBuildingActivityToggle = true;
    [SerializeField]private bool buildingActivityToggle = true;
    /// <summary>
    /// When true, it suppresses the Unpowered tag changes in the CurrentPower setter and adds the
    /// ManuallyPoweredDown tag when ToggleActivity turns the building off. It also stops a
    /// completed repair from switching the building back on.
    /// </summary>
    public bool buildingManuallyPoweredDown;
    
    [Header("Connecting Tunnels")]
    public bool canConnectTunnels = true;

    public bool hasTunnelConnected;
    /// <summary>
    /// CompleteConstruction uses the first entry's oxygen grid to join a grid. SaveData stores each
    /// entry's buildingModule savableEntity ID.
    /// </summary>
    public List<TunnelModule> connectedTunnels;
    public List<TunnelConnection> tunnelConnections;
    /// <summary>
    /// Extra tunnel GameObjects owned by this building. They are destroyed or recoloured together
    /// and saved through their SavableEntity IDs.
    /// </summary>
    private List<GameObject> additionalTunnelPieces = new List<GameObject>();
    /// <summary>
    /// AddConnectedAdjacentBuilding keeps this list free of duplicates. CompleteConstruction reads
    /// it to join and merge oxygen grids.
    /// </summary>
    public List<BuildingModule> connectedAdjacentBuildings = new List<BuildingModule>();

    [Header("Building Integrity")]
    public int buildingIntegrity = 100;
    public bool canRotate = true;
    [HideInInspector] public int totalConnectedBuildings = 1;
    [HideInInspector] public GameObject damagedParticleSystem;
    [HideInInspector] public GameObject damagedSmoke;

    public int BuildingIntegrity
    {
        get => buildingIntegrity;
        set
        {
            // Values below 0 are stored as 0, but the checks further down still compare against
            // the unclamped value, so -10 still counts as destroyed.
            buildingIntegrity = value;
            if (buildingIntegrity <= 0)
            {
                buildingIntegrity = 0;
            }

            // At or below the manager's warning threshold, the light module starts flickering if
            // it is not already flickering.
            if (value <= SceneReferenceController.SR.buildingManager.buildingIntegrityWarningThreshold)
            {
                if (lightModule)
                {
                    if (lightModule.lightFlicker.enabled != true)
                    {
                        lightModule.LightFlickerOn();
                    }
                }
            }

            // The first drop below 100 from a state that is not already Repairing, Damaged or
            // Destroyed marks the building Damaged and spawns the damage particles once. Later
            // drops inside Damaged skip this block, so particles are not spawned twice.
            if (currentBuildingIntegrityState != BuildingIntegrityState.Repairing &&
                currentBuildingIntegrityState != BuildingIntegrityState.Damaged &&
                currentBuildingIntegrityState != BuildingIntegrityState.Destroyed && value < 100)
            {
                currentBuildingIntegrityState = BuildingIntegrityState.Damaged;
                // The particles are placed at half of the first exterior mesh's vertical extent
                // above the pivot. This needs childBuildingPrefab with at least one exterior mesh.
                damagedParticleSystem = Instantiate(SceneReferenceController.SR.buildingManager.damageParticleSystem,
                    new Vector3(transform.position.x,
                        transform.position.y + childBuildingPrefab.exteriorMeshes[0].bounds.extents.y / 2,
                        transform.position.z),
                    Quaternion.identity);
                AddStatusTag(TagType.Building, 5.ToString(), 12, SubTagTypes.BuildingDamaged, gameObject, buildingStatusTagPosition);
                // A hit deep enough to reach the manager's damaged threshold also switches the
                // building off through ToggleActivity, which re-triggers the power and oxygen
                // update.
                if (value <= SceneReferenceController.SR.buildingManager.buildingIntegrityDamagedThreshold)
                {
                    ToggleActivity(false);
                }
            }

            // Example: setting -10 while not Repairing stores 0, marks the building Destroyed,
            // adds tag "29" (BuildingDestoryed), switches it off and recomputes the power and
            // oxygen systems.
            if (currentBuildingIntegrityState != BuildingIntegrityState.Repairing && value <= 0)
            {
                currentBuildingIntegrityState = BuildingIntegrityState.Destroyed;
                AddStatusTag(TagType.Building, 29.ToString(), 17, SubTagTypes.BuildingDestoryed, gameObject, buildingStatusTagPosition);
                ToggleActivity(false);
                SceneReferenceController.SR.buildingManager.UpdatePowerOxygenSystems();

            }

            else
            {
                RemoveObjectStatusTag(5.ToString());
                RemoveObjectStatusTag(29.ToString());
            }

            // Repair completion path. Once integrity reaches 100 while Repairing or Damaged, the
            // state returns to Normal, the repair tags and all repair units are released, the
            // particles are destroyed and the building is powered back on unless it was manually
            // powered down.
            if (currentBuildingIntegrityState == BuildingIntegrityState.Repairing ||
                currentBuildingIntegrityState == BuildingIntegrityState.Damaged)
            {
                if (buildingIntegrity >= 100)
                {
                    currentBuildingIntegrityState = BuildingIntegrityState.Normal;
                    RemoveObjectStatusTag(15.ToString());
                    RemoveObjectStatusTag(5.ToString());
                    // Iterates backwards because DeassignUnitFromRepair removes the unit from
                    // repairUnits.
                    for (int i = repairUnits.Count - 1; i >= 0; i--)
                    {
                        DeassignUnitFromRepair(repairUnits[i]);
                    }

                    if (damagedParticleSystem != null)
                    {
                        Destroy(damagedParticleSystem.gameObject);
                    }

                    if (!buildingManuallyPoweredDown)
                    {
                        SceneReferenceController.SR.menuController.menuControllerClickableObject.BuildingTogglePower(
                            this, true);
                    }
                }
            }

            // Upper clamp applied last. Setting 130 stores 100 and forces the Normal state,
            // whatever state the earlier blocks chose.
            if (value >= 100)
            {
                buildingIntegrity = 100;
                currentBuildingIntegrityState = BuildingIntegrityState.Normal;
            }
        }
    }

    /// <summary>
    /// Units currently assigned to build or repair this building. The Deassign methods also clear
    /// each unit's targetBuildingModule.
    /// </summary>
    public List<ControllableUnit> constructionUnits;
    public List<ControllableUnit> repairUnits;
    private bool fullyFunctional;
    private IBuildingFunctions[] functionComponents;

    [HideInInspector] public bool underAttackFromThreat;

    /// <summary>
    /// Raising the flag adds the UnderAttack tag "10". Clearing it removes that tag and re-judges
    /// the building from its current integrity, unless it is Repairing: 1 to 99 marks it Damaged
    /// and switches it off, and 0 or less marks it Destroyed and switches it off.
    /// </summary>
    public bool UnderAttackFromThreat
    {
        get => underAttackFromThreat;
        set
        {
            underAttackFromThreat = value;
            if (underAttackFromThreat)
            {
                AddStatusTag(TagType.Building, 10.ToString(), 13, SubTagTypes.UnderAttack, gameObject, buildingStatusTagPosition);
            }
            else
            {
                RemoveObjectStatusTag(10.ToString());
                if (currentBuildingIntegrityState != BuildingIntegrityState.Repairing)
                {
                    if (BuildingIntegrity < 100 && BuildingIntegrity > 0)
                    {
                        currentBuildingIntegrityState = BuildingIntegrityState.Damaged;
                        AddStatusTag(TagType.Building, 5.ToString(), 12, SubTagTypes.BuildingDamaged, gameObject, buildingStatusTagPosition);
                        ToggleActivity(false);

                    }
                    else if(BuildingIntegrity <= 0)
                    {
                        currentBuildingIntegrityState = BuildingIntegrityState.Destroyed;
                        AddStatusTag(TagType.Building, 29.ToString(), 17, SubTagTypes.BuildingDestoryed, gameObject, buildingStatusTagPosition);
                        ToggleActivity(false);
                    }
                }
            }
        }
    }

    [Header("Resource Gathering")]
    public List<ControllableUnit> resourceGatheringUnits;

    [Header("Materials")]
    [HideInInspector] public bool originalMaterialChanged;

    private float currentFadeAmount;
    private float currentTargetFadeAmount = 260;

    [Header("Building Lit Area Checks")]
    public bool canBePlacedInDarkness;

    [HideInInspector] public Material constructionMaterialInstance;

    /// <summary>
    /// Filled by SetUpBuildingStatusTags. Tags added before that call use the default zero vector.
    /// </summary>
    [HideInInspector] public Vector3 buildingStatusTagPosition;

    [Header("SnapToResource")]
    public bool snapToResource;
    public SnapToType snapToType;

    [Header("Building Connection Elements / Stack")]
    public bool snapToBuilding;
    public bool addSnappedBuildingToStack;
    public bool mustBeSnappedToBuilding;
    public int currentBuildingFloor;
    [Header("Modules to Attach")]
    public LightModule lightModule;
    public PowerGeneratorModule powerGeneratorModule;
    public ProductionModule productionModule;
    public OxygenGeneratorModule oxygenGeneratorModule;
    public VehicleManufacturingModule vehicleManufacturingModule;
    public CloningLabModule cloningLabModule;
    public EmbryonicsModule embryonicsModule;
    public SonarModule sonarModule;
    public SonarTowerModule sonarTowerModule;
    public StockpileModule stockpileModule;
    public ElevatorModule elevatorModule;
    public TunnelModule tunnelModule;
    public TunnelConnectionPrefab tunnelConnectionModule;
    
    public HabitationModule habitationModule;
    
    public SubmarineCommandModule submarineCommandModule;
    public PowerLineModule powerLineModule;
    public RecreationalModule recreationalModule;
    public ResearchModule researchModule;
    public HospitalModule medicalBayModule;
    public Footprint footprint;
    public DockModule dockModule;
    public GenomeHuntingModule genomeHuntingModule;
    public MiningRelayModule miningRelayModule;
    public OilDrillModule oilThumperModule;
    public OilWellModule oilWellModule;
    public PowerGridModule powerGridModule;
    public TimedBuildingModule timedBuildingModule;
    public AreaOfEffectModule areaOfEffectModule;
    public StabiliserModule stabiliserModule;
    /// <summary>
    /// For a building snapped onto another one, CompleteConstruction calls OnAttachmentComplete on
    /// this attachment.
    /// </summary>
    public AttachmentBase attachmentModuleBuilding;
    public int builtOrderID;

    public List<AttachmentBase> oilRefineryModules = new List<AttachmentBase>();
    /// <summary>
    /// Activated through AttachmentActivate whenever the building is set fully functional and the
    /// attachment is not active yet.
    /// </summary>
    public List<AttachmentBase> attachmentModules = new List<AttachmentBase>();

    [Header("Power Lines")]
    public List<PowerLineModule> allPowerlines = new List<PowerLineModule>();

    public string objectTabDescription;

    public event EventHandler<bool> OnBuildingFullyFunctional;
    public event EventHandler<bool> OnBuildingComplete;
    /// <summary>
    /// Raised by CheckIfBuildingRequiresCrew whenever a completed, active building has fewer crew
    /// than roles.
    /// </summary>
    public event EventHandler<BuildingModule> OnBuildingRequestCrew;
    public event EventHandler<BuildingModule> OnBuildingActivityToggleChange;
    public event EventHandler<BuildingModule> OnBuildingConstructionPercentageChange;
    public event EventHandler OnBuildingEfficiencyScoreChange;

    [HideInInspector] public bool alwaysDegradeIntegrity;

    [HideInInspector] public Biome buildingParentBiome;

    [Header("Tutorial ID")]
    public int tutorialId = -1;
    
    [Header("Air Quality")]
    public int airQualityModifier;
    /// <summary>
    /// Starts at 50. The setter writes only when the value differs and has no other effect.
    /// </summary>
    private int currentAirQuality = 50;
    public int CurrentAirQuality
    {
        get
        {
            return currentAirQuality;
        }
        set
        {
            if (currentAirQuality != value)
            {
                currentAirQuality = value;
            }
        }
    }

    /// <summary>
    /// Hooks the crew collections and the lit callback. OnDestroyBuilding removes the same handlers
    /// and must be called for them to be detached.
    /// </summary>
    public void Start()
    {
        allWorkplaceCrew.CollectionChanged += BuildingFullyFunctionalCheck;
        allWorkplaceCrew.CollectionChanged += OnBuildingCrewChange;
        allResidentialCrew.CollectionChanged += OnBuildingCrewChange;

        //this is how the building module knows how the light it is registered in is lit/not lit
        onLit.AddListener(OnBuildingLit);

        // Tunnels, power lines and buildings whose highlight is locked by selection keep their
        // current layer. Other buildings start on the non-highlighted visible layer.
        if (childBuildingPrefab && buildingType != BuildingTypesEnum.ConnectingTunnel && 
            buildingType != BuildingTypesEnum.PowerLine && !lockObjectHighlight )
        {
            // Only the first exterior mesh is checked for null before every mesh's layer is set.
            if (childBuildingPrefab.exteriorMeshes.Length != 0 && 
                childBuildingPrefab.exteriorMeshes[0] != null)
            {
                for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
                {
                    childBuildingPrefab.exteriorMeshes[i].gameObject.layer =
                        ClickableObject.HIGHLIGHT_OFF_BUILDING_VISIBLE_MESH_LAYER;
                }
            }
        }
    }

    /// <summary>
    /// Mirror of Start: unsubscribes the same handlers and onLit listener, informs the recreation
    /// manager if a recreation building was in range, and refreshes the nearest area light's shadow
    /// map.
    /// </summary>
    public void OnDestroyBuilding()
    {
        allWorkplaceCrew.CollectionChanged -= BuildingFullyFunctionalCheck;
        allWorkplaceCrew.CollectionChanged -= OnBuildingCrewChange;
        allResidentialCrew.CollectionChanged -= OnBuildingCrewChange;

        onLit.RemoveListener(OnBuildingLit);

        if (recreationBuildingInRange)
        {
            SceneReferenceController.SR.recreationManager.BuildingDestroyedInRecreationRange(this);
        }

        var areaLight =
            SceneReferenceController.SR.areaLightManager.FindNearestLight(new Vector3(transform.position.x,
                transform.position.y, transform.position.z));
        if (areaLight != null)
        {
            areaLight.UpdateShadowMap();
        }
        
    }
    
    /// <summary>
    /// Spawn-time set-up, in this order: refresh the function component cache, apply the mod values
    /// so the required power and oxygen exist, hide the volume collider, give a CentralHub exactly
    /// its own required power and oxygen, and give each role a unique ID. It then applies the metal
    /// material and layer, and only afterwards calls SetBuildingOriginalMaterials, so that call
    /// sees the metal material already in place.
    /// </summary>
    public void BuildingSpawnStart()
    {
        FunctionComponents = GetComponents<IBuildingFunctions>();

        SyncModdableValues(moddableValues);

        if (buildingVolumeCollider)
        {
            buildingVolumeCollider.gameObject.SetActive(false);
        }

        if (buildingType == BuildingTypesEnum.CentralHub)
        {
            // Setting CurrentPower and CurrentOxygen equal to the requirements makes the hub pass
            // the setters' threshold checks, so no Unpowered or RequiresOxygen tags are raised for
            // it.
            CurrentPower = RequiredPower;
            CurrentOxygen = RequiredOxygen;
        }

        for (var i = 0; i < buildingRoles.Count; i++)
        {
            buildingRoles[i].GenerateUniqueID();
        }
        for (var i = 0; i < secondaryBuildingRoles.Count; i++)
        {
            secondaryBuildingRoles[i].GenerateUniqueID();
        }

        SetAllMaterialsOnBuildingExteriorMeshArray(SceneReferenceController.SR.objectPlacement.metalMaterial);
        if (buildingType == BuildingTypesEnum.ConnectingTunnel)
        {
            SetAllLayersOnBuildingExteriorMeshArray(ClickableObject.HIGHLIGHT_OFF_TUNNEL_VISIBLE_LAYER);
        }
        else
        {
            SetAllLayersOnBuildingExteriorMeshArray(ClickableObject.HIGHLIGHT_OFF_BUILDING_VISIBLE_MESH_LAYER);
        }
        childBuildingPrefab.SetBuildingOriginalMaterials();
    }

    public void OnBuildingPlaced()
    {
    }

    #region Power and Oxygen Connections

    /// <summary>
    /// Re-evaluates the interior light after a generator connection, using the current power and
    /// connection flag.
    /// </summary>
    public void ConnectPowerGenerator()
    {
        CheckPower();
    }

    /// <summary>
    /// The light turns on only when CurrentPower equals RequiredPower exactly and a generator is
    /// connected. With a requirement of 20, a current value of 25 falls to the else branch, which
    /// switches the light off if CheckPower had turned it on.
    /// </summary>
    private void CheckPower()
    {
        if (CurrentPower == RequiredPower && isConnectedPowerGenerator)
        {
            // Renderer.materials returns a copy of the slot array, so the edited array must be
            // assigned back for the change to show.
            Material[] materials = childBuildingPrefab.exteriorMeshes[0].materials;
            if (materials.Length > 1)
            {
                materials[1] = objectPlacement.glassMaterial;
            }

            childBuildingPrefab.exteriorMeshes[0].materials = materials;
            if (childBuildingPrefab.buildingInterior != null)
            {
                if (childBuildingPrefab.buildingInterior.interiorLightHD != null)
                {
                    childBuildingPrefab.buildingInterior.interiorLightHD.gameObject.SetActive(true);
                }
            }

            buildingLightsOn = true;
        }
        else if (buildingLightsOn)
        {
            Material[] materials = childBuildingPrefab.exteriorMeshes[0].materials;
            if (materials.Length > 1)
            {
                materials[1] = objectPlacement.glassMaterial;
            }

            childBuildingPrefab.exteriorMeshes[0].materials = materials;
            if (childBuildingPrefab.buildingInterior != null)
            {
                if (childBuildingPrefab.buildingInterior.interiorLightHD != null)
                {
                    childBuildingPrefab.buildingInterior.interiorLightHD.gameObject.SetActive(false);
                }
            }

            buildingLightsOn = false;
        }
    }

    #endregion

    #region Units

    /// <summary>
    /// List.Add accepts the same unit twice, and DeassignResourceGatheringUnit removes only one
    /// occurrence per call.
    /// </summary>
    public void AssignUnitForResourceCollection(ControllableUnit controllableUnit)
    {
        resourceGatheringUnits.Add(controllableUnit);
    }

    public void DeassignResourceGatheringUnit(ControllableUnit controllableUnit)
    {
        resourceGatheringUnits.Remove(controllableUnit);
    }

    #endregion

    #region Repair

    /// <summary>
    /// Only records the unit. Setting the integrity state to Repairing and pointing the unit at
    /// this building happen elsewhere.
    /// </summary>
    public void AssignUnitToRepair(ControllableUnit controllableUnit)
    {
        repairUnits.Add(controllableUnit);
    }

    /// <summary>
    /// Clears the unit's target before removing it, so a unit that is not in the list still loses
    /// its target.
    /// </summary>
    public void DeassignUnitFromRepair(ControllableUnit controllableUnit)
    {
        controllableUnit.targetBuildingModule = null;
        repairUnits.Remove(controllableUnit);
    }

    /// <summary>
    /// Routes through the BuildingIntegrity setter, so the building goes through the destroyed path
    /// unless it is currently Repairing.
    /// </summary>
    public void BuildingDamagedFunctionality()
    {
        BuildingIntegrity = 0;
    }

    /// <summary>
    /// Setting integrity to 100 through the setter already returns a Repairing or Damaged building
    /// to Normal and releases the repair units. The steps after it reset the repair timer and cover
    /// anything the setter left in place.
    /// </summary>
    public void BuildingRepairComplete()
    {
        BuildingIntegrity = 100;
        RemainingTimeToRepair = timeToRepair;
        if (currentBuildingIntegrityState == BuildingIntegrityState.Repairing)
        {
            currentBuildingIntegrityState = BuildingIntegrityState.Normal;
        }
        // Iterates backwards because DeassignUnitFromRepair removes the unit from repairUnits.
        for (int i = repairUnits.Count - 1; i >= 0; i--)
        {
            DeassignUnitFromRepair(repairUnits[i]);
        }
    }

    #endregion

    #region Construction

    public void AssignUnitToConstruction(ControllableUnit controllableUnit)
    {
        constructionUnits.Add(controllableUnit);
    }
    
    /// <summary>
    /// When the last unit leaves a site that is UnderConstruction, the stage falls back to Placed,
    /// which re-adds the waiting-for-resources tag "23".
    /// </summary>
    public void DeassignUnitFromConstruction(ControllableUnit controllableUnit)
    {
        controllableUnit.targetBuildingModule = null;

        constructionUnits.Remove(controllableUnit);
        if (constructionUnits.Count <= 0)
        {
            if (BuildingStage == BuildingConstructionStage.UnderConstruction)
            {
                BuildingStage = BuildingConstructionStage.Placed;
            }
        }
    }

    /// <summary>
    /// Iterates backwards so that RemoveAt(i) does not shift entries that are still to be visited.
    /// Each unit's target is cleared directly, and the stage is reverted once at the end.
    /// </summary>
    public void DeassignAllUnitsFromConstruction()
    {
        for (int i = constructionUnits.Count - 1; i >= 0; i--)
        {
            constructionUnits[i].targetBuildingModule = null;
            constructionUnits.RemoveAt(i);
        }

        if (BuildingStage == BuildingConstructionStage.UnderConstruction)
        {
            BuildingStage = BuildingConstructionStage.Placed;
        }
    }

    /// <summary>
    /// Has the EventHandler&lt;bool&gt; signature, so it can be subscribed to an event directly.
    /// The arguments are ignored. The stage change runs first, because it fires every component's
    /// OnConstructionComplete and clears the construction tags before the materials are restored.
    /// </summary>
    public void CompleteConstruction(object sender, bool value)
    {
        BuildingStage = BuildingConstructionStage.ConstructionComplete;
        ResetBuildingMaterial();
        CalculateBuildingSkillScore();

        if (childBuildingPrefab)
        {
            // Starts at index 1 because SetConstructionMaterial hid every exterior mesh except the
            // first while the wireframe was shown.
            for (int i = 1; i < childBuildingPrefab.exteriorMeshes.Length; i++)
            {
                childBuildingPrefab.exteriorMeshes[i].gameObject.SetActive(true);
            }

            if (childBuildingPrefab.animationController)
            {
                childBuildingPrefab.animationController.PlayAnim("Constructed");
            }
        }

        // Clears the list without resetting each unit's targetBuildingModule, unlike the Deassign
        // methods.
        constructionUnits.Clear();
        SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateBuildingMenuAfterConstruction(this);

        // Nothing else completes an attachment; the oil refinery joins its well in OnAttachmentComplete.
        if (snapToBuilding && attachmentModuleBuilding != null)
        {
            attachmentModuleBuilding.OnAttachmentComplete();
        }

        OnBuildingComplete?.Invoke(this, true);
        // Power and oxygen restart at zero, which raises the Unpowered or PowerlineRequired and
        // RequiresOxygen tags, until the grid update supplies real values.
        CurrentOxygen = 0;
        CurrentPower = 0;
        BuildingFullyFunctionalCheck();

        if (buildingRoles.Count > 0)
        {
            SceneReferenceController.SR.recreationManager.CheckRecreationBuildingsInRange(this);
        }

        // Joins the oxygen grid of the first connected tunnel's building. When there is no tunnel,
        // it joins the grid of the first adjacent building instead.
        if (connectedTunnels.Count > 0)
        {
            if (connectedTunnels[0].buildingModule.oxygenGridRef != null)
            {
                SceneReferenceController.SR.oxygenGridManager.AddBuildingToGrid(connectedTunnels[0].buildingModule.oxygenGridRef, this);
            }
        }
        else if (connectedAdjacentBuildings.Count > 0)
        {
            if (connectedAdjacentBuildings[0].oxygenGridRef != null)
            {
                SceneReferenceController.SR.oxygenGridManager.AddBuildingToGrid(connectedAdjacentBuildings[0].oxygenGridRef, this);
            }
        }



        // Collects each distinct oxygen grid reachable from adjacent buildings and tunnels. For
        // example, two neighbours on grid A and a tunnel on grid B give {A, B}, and CombineGrids
        // merges them into one. A single grid is left alone.
        List<OxygenGrid> combineGrids = new List<OxygenGrid>();
        
        for (int i = 0; i < connectedAdjacentBuildings.Count; i++)
        {
            if (connectedAdjacentBuildings[i].oxygenGridRef != null)
            {
                if (!combineGrids.Contains(connectedAdjacentBuildings[i].oxygenGridRef))
                {
                    combineGrids.Add(connectedAdjacentBuildings[i].oxygenGridRef);
                }
            }
        }
        
        for (int i = 0; i < connectedTunnels.Count; i++)
        {
            if (connectedTunnels[i].buildingModule.oxygenGridRef != null)
            {
                if (!combineGrids.Contains(connectedTunnels[i].buildingModule.oxygenGridRef))
                {
                    combineGrids.Add(connectedTunnels[i].buildingModule.oxygenGridRef);
                }
            }
        }

        if (combineGrids.Count > 1)
        {
            SceneReferenceController.SR.oxygenGridManager.CombineGrids(combineGrids);
        }

        // Resets the raw field, not the property, so no construction percentage event fires. The
        // skill score is recomputed again after the grid work.
        remainingTimeToConstruct = timeToConstruct;
        CalculateBuildingSkillScore();
    }

    #endregion
    
    #region Construction/Repair Shader
    
    /// <summary>
    /// Each building gets its own copy of the wireframe material, so its _Fill value can change
    /// without affecting other buildings. Buildings that skip construction go straight to
    /// ConstructionComplete, which fires the component completion callbacks.
    /// </summary>
    public void SetConstruction()
    {
        if (buildingRequiresConstruction)
        {
            constructionMaterialInstance = new Material(SceneReferenceController.SR.objectPlacement.wireFrameMaterial);
            constructionMaterialInstance.SetFloat("_Fill", -5);
            SetConstructionMaterial();
            BuildingStage = BuildingConstructionStage.Placed;
        }
        else
        {
            BuildingStage = BuildingConstructionStage.ConstructionComplete;
        }
    }

    /// <summary>
    /// Runs the full completion path immediately, with no sender.
    /// </summary>
    public void InstantUpgradeToCurrentLevel()
    {
        CompleteConstruction(null, false);
    }
    
    /// <summary>
    /// When the building is complete and the materials were changed, the originals are restored. A
    /// ModdableBuildingPrefab instead gets the metal material in every slot of every mesh. An
    /// incomplete building gets the wireframe reapplied instead.
    /// </summary>
    public void ResetBuildingMaterial()
    {
        if (BuildingStage == BuildingConstructionStage.ConstructionComplete)
        {
            if (originalMaterialChanged)
            {
                if (buildingType == BuildingTypesEnum.ModdableBuildingPrefab)
                {
                    for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
                    {
                        Material[] materials =
                            new Material[childBuildingPrefab.exteriorMeshes[i].sharedMaterials.Length];
                        for (int j = 0; j < childBuildingPrefab.exteriorMeshes[i].sharedMaterials.Length; j++)
                        {
                            materials[j] = objectPlacement.metalMaterial;
                        }

                        childBuildingPrefab.exteriorMeshes[i].sharedMaterials = materials;
                    }
                }
                else
                {
                    SetAllMaterialsOnBuildingExteriorMeshArray(childBuildingPrefab.buildingOriginalMaterials);
                    SetAllLayersOnBuildingExteriorMeshArray(ClickableObject.HIGHLIGHT_OFF_BUILDING_VISIBLE_MESH_LAYER);
                }

                originalMaterialChanged = false;
            }
        }
        else
        {
            SetConstructionMaterial();
        }
    }
    
    /// <summary>
    /// Despite its name, this edits only the first exterior mesh, replacing the slot at
    /// materialIndex. The index must be less than that mesh's material count. It marks the
    /// materials as changed so ResetBuildingMaterial will restore them later.
    /// </summary>
    public void SetMaterialOnBuildingExteriorMeshArray(Material newMaterial, int materialIndex)
    {
        if (childBuildingPrefab.exteriorMeshes.Length != 0)
        {
            originalMaterialChanged = true;
            Material[] materials = childBuildingPrefab.exteriorMeshes[0].materials;
            materials[materialIndex] = newMaterial;
            childBuildingPrefab.exteriorMeshes[0].materials = materials;
        }
    }
    
    /// <summary>
    /// Assigns the same array to every exterior mesh, so each mesh ends up with that array's slot
    /// count.
    /// </summary>
    public void SetAllMaterialsOnBuildingExteriorMeshArray(Material[] newMaterials)
    {
        for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
        {
            childBuildingPrefab.exteriorMeshes[i].sharedMaterials = newMaterials;
        }
    }

    /// <summary>
    /// Builds a separate array for each mesh, sized to that mesh's own slot count, with every slot
    /// set to newMaterial. A mesh with 3 slots gets 3 copies of the same material reference.
    /// </summary>
    public void SetAllMaterialsOnBuildingExteriorMeshArray(Material newMaterial)
    {
        for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
        {
            Material[] materials = new Material[childBuildingPrefab.exteriorMeshes[i].sharedMaterials.Length];
            for (int j = 0; j < childBuildingPrefab.exteriorMeshes[i].sharedMaterials.Length; j++)
            {
                materials[j] = newMaterial;
            }
            childBuildingPrefab.exteriorMeshes[i].sharedMaterials = materials;
        }
    }

    public void SetAllLayersOnBuildingExteriorMeshArray(int layer)
    {
        for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
        {
            childBuildingPrefab.exteriorMeshes[i].gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Hides every exterior mesh after the first, puts the wireframe instance from SetConstruction
    /// in slot 0 of the first mesh, and for buildings that need power puts glass in slot 1. Without
    /// a prior SetConstruction call, slot 0 receives whatever constructionMaterialInstance
    /// currently holds.
    /// </summary>
    private void SetConstructionMaterial()
    {
        if (childBuildingPrefab == null)
        {
            return;
        }
        
        originalMaterialChanged = true;
        for (int i = 1; i < childBuildingPrefab.exteriorMeshes.Length; i++)
        {
            if (childBuildingPrefab.exteriorMeshes[i] != null)
            {
                childBuildingPrefab.exteriorMeshes[i].gameObject.SetActive(false);
            }
        }
        Material[] materials;
        if (childBuildingPrefab.exteriorMeshes.Length != 0)
        {
            materials = childBuildingPrefab.exteriorMeshes[0].materials;
        }
        else
        {
            materials = childBuildingPrefab.exteriorMeshes[0].materials;
        }
        materials[0] = constructionMaterialInstance;
        if (requiresPower)
        {
            if (materials.Length > 1)
            {
                materials[1] = SceneReferenceController.SR.objectPlacement.glassMaterial;
            }
        }

        if (childBuildingPrefab.exteriorMeshes.Length != 0)
        {
            childBuildingPrefab.exteriorMeshes[0].materials = materials;
        }
        else
        {
            childBuildingPrefab.exteriorMeshes[0].materials = materials;
        }


        //Ensure that when the building is being under construction and wireframed that the raycast can hit the building
        SetAllLayersOnBuildingExteriorMeshArray(ClickableObject.HIGHLIGHT_OFF_DEFAULT_LAYER); 
    }
    
    #endregion

    #region Clickable Object
    
    /// <summary>
    /// Tunnel connection pieces use the base hover. Power line meshes are moved to the highlight
    /// layer. Other exterior meshes are highlighted unless selection locked them: unfinished
    /// buildings use the default highlight layer and complete ones the buildings highlight layer.
    /// </summary>
    public override void HoverEnter()
    {
        if (tunnelConnectionModule)
        {
            base.HoverEnter();
            return;
        }

        if (powerLineModule != null)
        {
            for (int i = 0; i < powerLineModule.powerLineMeshRenderers.Count; i++)
            {
                powerLineModule.powerLineMeshRenderers[i].gameObject.layer =
                    ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER;
            }
        }

        //Sets the layer of the preview mesh to such that it appears outlined with highlights
        if (!lockObjectHighlight)
        {
            if (childBuildingPrefab.exteriorMeshes.Length != 0 && childBuildingPrefab.exteriorMeshes[0] != null)
            { 
                for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
                { 
                    childBuildingPrefab.exteriorMeshes[i].gameObject.layer =
                        BuildingStage != BuildingConstructionStage.ConstructionComplete
                            ? ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER
                            : ClickableObject.HIGHLIGHT_ON_BUILDINGS_LAYER;
                }
            }
        }
        SceneReferenceController.SR.lensController.ToggleCrewLensBuilding(true, this);
    }

    /// <summary>
    /// Reverses HoverEnter. For power line buildings only the line meshes are reset, and the
    /// exterior meshes are left as they are. Locked (selected) buildings keep their highlight.
    /// </summary>
    public override void HoverExit()
    {
        if (tunnelConnectionModule)
        {
            base.HoverExit();
            return;
        }

        if (powerLineModule != null)
        {
            for (int i = 0; i < powerLineModule.powerLineMeshRenderers.Count; i++)
            {
                powerLineModule.powerLineMeshRenderers[i].gameObject.layer =
                    ClickableObject.POWERLINE_LAYER;
            }
        }
        else
        {
            if (!lockObjectHighlight)
            {
                if (childBuildingPrefab.exteriorMeshes.Length != 0)
                {
                    for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
                    {
                        childBuildingPrefab.exteriorMeshes[i].gameObject.layer =
                            BuildingStage != BuildingConstructionStage.ConstructionComplete
                                ? ClickableObject.HIGHLIGHT_OFF_DEFAULT_LAYER
                                : ClickableObject.HIGHLIGHT_OFF_BUILDING_VISIBLE_MESH_LAYER;
                    }
                }
            }
        }

        SceneReferenceController.SR.lensController.ToggleCrewLensBuilding(false, this);
    }

    /// <summary>
    /// Applies the highlight layers directly and then sets lockObjectHighlight, so a later
    /// HoverExit does not remove the outline while the building is selected.
    /// </summary>
    public override void Select()
    {
        base.Select();

        if (objectAreaOfEffect != null)
        {
            objectAreaOfEffect.SetActive(true);
        }

        //Set the layer of the models that are selected via the building being selected, to ensure that they appear with outlines
        if (childBuildingPrefab != null)
        {
            for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
            {
                childBuildingPrefab.exteriorMeshes[i].gameObject.layer =
                    BuildingStage != BuildingConstructionStage.ConstructionComplete
                        ? ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER
                        : ClickableObject.HIGHLIGHT_ON_BUILDINGS_LAYER;
            }

            //Locks the highlighting such that when the buildings is hovered over in future that the highlight remains
            lockObjectHighlight = true;
        }

        // Forwards selection to every function component. This module's own OnSelect is empty, so
        // it does nothing for itself.
        for (int i = 0; i < FunctionComponents.Length; i++)
        {
            FunctionComponents[i].OnSelect();
        }

        SceneReferenceController.SR.lensController.ToggleCrewLensBuilding(true, this);
    }
    

    /// <summary>
    /// Undoes Select: it drops the highlight lock, resets the layers, and paints the power
    /// generator's line renderers with the unpowered material.
    /// </summary>
    public override void Deselect()
    {
        base.Deselect();
        if (objectAreaOfEffect != null)
        {
            objectAreaOfEffect.SetActive(false);
        }

        //Resets all of the selected models back to the deselected layer to prevent the outlines from being applied
        if (childBuildingPrefab != null)
        {
            for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
            {
                childBuildingPrefab.exteriorMeshes[i].gameObject.layer =
                    BuildingStage != BuildingConstructionStage.ConstructionComplete
                        ? ClickableObject.HIGHLIGHT_OFF_DEFAULT_LAYER
                        : ClickableObject.HIGHLIGHT_OFF_BUILDING_VISIBLE_MESH_LAYER;
            }

            //Removes the locking of the highlight such that when the building is in future hovered over that no highlight is shown
            lockObjectHighlight = false;
        }

        if (powerGeneratorModule != null)
        {
            for (int i = 0; i < powerGeneratorModule.allPowerlines.Count; i++)
            {
                powerGeneratorModule.allPowerlinesMeshRenderers[i].material =
                    SceneReferenceController.SR.buildingManager.powerLineUnpoweredMaterial;
            }
        }
        // For this module, the OnDeselect call resolves to the explicit empty
        // IBuildingFunctions.OnDeselect, not to this override, so the loop does not call back into
        // Deselect.
        for (int i = 0; i < FunctionComponents.Length; i++)
        {
            FunctionComponents[i].OnDeselect();
        }

        SceneReferenceController.SR.lensController.ToggleCrewLensBuilding(false, this);
    }

    #endregion

    #region Crew

    /// <summary>
    /// The maximum score counts each Generalist role once and each specialist role twice. Example
    /// with 2 Generalist roles and 1 Scientist role: max = 2 + 2 = 4. A Scientist in the Scientist
    /// role adds 100 / (4 / 2) = 50, and each filled Generalist role adds 100 / 4 = 25, so a fully
    /// matched staff scores 100. A non-Scientist in the Scientist role adds only 25.
    /// </summary>
    public void CalculateBuildingSkillScore()
    {
        buildingEfficiencyScore = 0;
        // Buildings that ignore efficiency are pinned at 100 regardless of staffing.
        if (ignoreEfficiency)
        {
            buildingEfficiencyScore = 100;
            return;
        }
        // With no roles, maxSkillScore is 0, but the loop has nothing to visit, so the score stays
        // 0 and nothing is divided.
        int numberOfRoles = buildingRoles.Where(x => x.specialistTypeRequired == CrewSpecialistType.Generalist).Count();
        int numberOfSpecialists = buildingRoles.Where(x => x.specialistTypeRequired != CrewSpecialistType.Generalist).Count() * 2;

        float maxSkillScore = numberOfRoles + numberOfSpecialists; 
        
        buildingHasSpecialist = false;
        for (int i = 0; i < buildingRoles.Count; i++)
        {
            if (buildingRoles[i].crewMemberInRole != null)
            {
                if (buildingRoles[i].crewMemberInRole.crewSpecialistType == buildingRoles[i].specialistTypeRequired)
                {
                    if (buildingRoles[i].specialistTypeRequired != CrewSpecialistType.Generalist)
                    {
                        buildingEfficiencyScore += 100 / (maxSkillScore / 2f);
                        buildingHasSpecialist = true;
                    }
                    else
                    {
                        buildingEfficiencyScore += (100 / maxSkillScore);
                    }
                }
                else
                {
                    buildingEfficiencyScore += (100 / maxSkillScore);
                }
            }
        }
    }
    
    /// <summary>
    /// Truncates toward zero before formatting, so 87.9 becomes "87%".
    /// </summary>
    public string CalculateProductivity(float currentScore)
    {
        return ((int)currentScore) + "%";
    }

    /// <summary>
    /// Changes that carry OldItems, such as removals and replacements, re-run the full
    /// CheckIfBuildingRequiresCrew. Additions and clears only refresh the RequiresCrew tag "8",
    /// which is shown when a crew-requiring, non-habitation building has no workplace crew.
    /// </summary>
    public void OnBuildingCrewChange(object sender, NotifyCollectionChangedEventArgs args)
    {
        if (args.OldItems != null)
        {
            CheckIfBuildingRequiresCrew();
        }
        else
        {
            if (requiresCrew)
            {
                if (allWorkplaceCrew.Count <= 0 && !habitationModule && showStatusTags)
                {
                    AddStatusTag(TagType.Building, 8.ToString(), 9, SubTagTypes.RequiresCrew, gameObject,
                        buildingStatusTagPosition);
                }
                else
                {
                    RemoveObjectStatusTag(8.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Does nothing until construction is complete. It then refreshes tag "8" and, for an active
    /// building that may take crew, asks for more. Habitation buildings compare residents against
    /// role count; other buildings compare workplace crew. Example: 3 roles with 1 crew member
    /// raises OnBuildingRequestCrew.
    /// </summary>
    public void CheckIfBuildingRequiresCrew()
    {
        if (BuildingStage == BuildingConstructionStage.ConstructionComplete)
        {
            if (requiresCrew)
            {
                if (allWorkplaceCrew.Count <= 0 && !habitationModule && showStatusTags)
                {
                    AddStatusTag(TagType.Building, 8.ToString(), 9, SubTagTypes.RequiresCrew, gameObject,
                        buildingStatusTagPosition);
                }
                else
                {
                    RemoveObjectStatusTag(8.ToString());
                }
            }

            if (BuildingActivityToggle)
            {
                if (crewCanAssign)
                {
                    if (habitationModule)
                    {
                        if (allResidentialCrew.Count < buildingRoles.Count)
                        {
                            OnBuildingRequestCrew?.Invoke(this, this);
                        }
                    }
                    else
                    {
                        // The recreation manager's assignment is called once for each empty
                        // secondary role. For example, 2 empty slots in a building with 3
                        // secondary roles produce 2 calls.
                        if (recreationalModule && allRecreationCrew.Count < secondaryBuildingRoles.Count)
                        {
                            for (int i = 0; i < secondaryBuildingRoles.Count; i++)
                            {
                                if (secondaryBuildingRoles[i].crewMemberInRole == null)
                                {
                                    SceneReferenceController.SR.recreationManager.AssignCrewToRecreationBuilding();
                                }
                            }
                        }

                        if (allWorkplaceCrew.Count < buildingRoles.Count)
                        {
                            OnBuildingRequestCrew?.Invoke(this, this);
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region Overlays

    /// <summary>
    /// Schedules StopBuildingHighlightOverlay to run 0.4 seconds later through Invoker.
    /// </summary>
    public void OneShotBuildingHighlightOverlay()
    {
        Invoker.InvokeDelayed(StopBuildingHighlightOverlay, 0.4f);
    }

    private void StopBuildingHighlightOverlay()
    {
    }

    #endregion

    #region Helpers

    /// <summary>
    /// One matched pair: origTc on this building lines up with targetTc on targetBuilding.
    /// </summary>
    public struct AutoConnectionArgs
    {
        public BuildingModule targetBuilding;
        public TunnelConnection targetTc;
        public TunnelConnection origTc;
    }

    /// <summary>
    /// Only connections whose octagonConnectionType includes the current placement flag are tested,
    /// on both sides. Directions must be opposite within a 0.1 margin: (1,0,0) and (-1,0,0) sum to
    /// zero and pass, while (1,0,0) and (0,0,-1) fail. The offset between the two points must lie
    /// along the target's direction, either parallel or reversed.
    /// </summary>
    public List<AutoConnectionArgs> CheckForAutoConnections(List<TunnelConnection> connectionsToTest, bool boxCast, float dist, LayerMask layer)
    {
        List<AutoConnectionArgs> connections = new List<AutoConnectionArgs>();
        for (int i = 0; i < connectionsToTest.Count; i++)
        {
            if (connectionsToTest[i].octagonConnectionType.HasFlag(SceneReferenceController.SR.objectPlacement.tunnelOctagonConnection))
            {
                // Probe start: 5 units back from the connection against its direction and lifted
                // 1.5 units. The overlap branch also uses this point for its angle checks.
                Vector3 boxPos = buildingFootprintCollider.transform.position + connectionsToTest[i].pos -
                                 5 * connectionsToTest[i].dirVector + new Vector3(0, 1.5f, 0);
                if (boxCast)
                {
                    // Sweeps a box with half-size 0.5 along the connection direction for dist
                    // units and considers only the first building hit. This branch does not check
                    // whether the target connection is occupied or blocked.
                    if (Physics.BoxCast(boxPos, new Vector3(0.5f, 0.5f, 0.5f),
                            connectionsToTest[i].dirVector, out var hitOut, Quaternion.identity, dist, layer))
                    {
                        BuildingModule hitBM = hitOut.collider.GetComponentInParent<BuildingModule>();
                        for (int j = 0; j < hitBM.tunnelConnections.Count; j++)
                        {
                            if (hitBM.tunnelConnections[j].octagonConnectionType.HasFlag(SceneReferenceController.SR.objectPlacement.tunnelOctagonConnection))
                            {
                                if (SYLALIAUtilities.EqualsWithErrorMargin(
                                        hitBM.tunnelConnections[j].dirVector + connectionsToTest[i].dirVector,
                                        Vector3.zero, 0.1f))
                                {
                                    Vector3 hitPos = hitBM.buildingFootprintCollider.transform.position +
                                                     hitBM.tunnelConnections[j].pos -
                                                     4 * hitBM.tunnelConnections[j].dirVector +
                                                     new Vector3(0, 1.5f, 0);
                                    // Vector3.SignedAngle takes its magnitude from the two vectors
                                    // alone; the axis only sets the sign. Each test therefore
                                    // accepts an angle near 0 or near 180, meaning the two points
                                    // are collinear with the connection direction.
                                    var angle1 = Vector3.SignedAngle(hitBM.tunnelConnections[j].dirVector,
                                        hitPos - boxPos, Vector3.up);
                                    var angle2 = Vector3.SignedAngle(hitBM.tunnelConnections[j].dirVector,
                                        hitPos - boxPos, Vector3.right);
                                    if (SYLALIAUtilities.EqualsWithErrorMargin(angle1, 0, 0.1f) ||
                                        SYLALIAUtilities.EqualsWithErrorMargin(Mathf.Abs(angle1), 180, 0.1f))
                                    {
                                        if (SYLALIAUtilities.EqualsWithErrorMargin(angle2, 0, 0.1f) ||
                                            SYLALIAUtilities.EqualsWithErrorMargin(Mathf.Abs(angle2), 180f, 0.1f))
                                        {
                                            connections.Add(new AutoConnectionArgs()
                                            {
                                                targetBuilding = hitBM, targetTc = hitBM.tunnelConnections[j],
                                                origTc = connectionsToTest[i]
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Searches a box around the connection with half-size dist on every axis. It
                    // skips this building and free-checks each candidate connection for occupied
                    // and blocked before comparing directions.
                    Vector3 overlapCenter = buildingFootprintCollider.transform.position + connectionsToTest[i].pos;
                    Vector3 area = Vector3.one * dist;
                    Collider[] cols = Physics.OverlapBox(overlapCenter, area, Quaternion.identity, layer);
                    if (cols.Length > 0)
                    {
                        foreach (var col in cols)
                        {
                            BuildingModule nearbyBuilding = col.GetComponentInParent<BuildingModule>();
                            if (!nearbyBuilding.Equals(this))
                            {
                                for (int j = 0; j < nearbyBuilding.tunnelConnections.Count; j++)
                                {
                                    if (nearbyBuilding.tunnelConnections[j].octagonConnectionType.HasFlag(SceneReferenceController.SR.objectPlacement.tunnelOctagonConnection))
                                    {
                                        if (!nearbyBuilding.tunnelConnections[j].occupied &&
                                            !nearbyBuilding.tunnelConnections[j].blocked)
                                        {
                                            if (SYLALIAUtilities.EqualsWithErrorMargin(
                                                    nearbyBuilding.tunnelConnections[j].dirVector.normalized +
                                                    connectionsToTest[i].dirVector.normalized, Vector3.zero, 0.1f))
                                            {
                                                // Both points are shifted by their connection's
                                                // offset. The target point also drops its 1.5 lift
                                                // before the distance is measured.
                                                Vector3 pos = nearbyBuilding.buildingFootprintCollider.transform
                                                                  .position +
                                                              nearbyBuilding.tunnelConnections[j].pos +
                                                              new Vector3(0, 1.5f, 0) -
                                                              nearbyBuilding.tunnelConnections[j].offset;
                                                Vector3 pos2 =
                                                    buildingFootprintCollider.transform.position +
                                                    connectionsToTest[i].pos - connectionsToTest[i].offset;
                                                var dist2 = Vector3.Distance(pos - new Vector3(0, 1.5f, 0), pos2);
                                                var angle1 = Vector3.SignedAngle(
                                                    nearbyBuilding.tunnelConnections[j].dirVector, pos - boxPos,
                                                    Vector3.up);
                                                var angle2 = Vector3.SignedAngle(
                                                    nearbyBuilding.tunnelConnections[j].dirVector, pos - boxPos,
                                                    Vector3.right);
                                                if (SYLALIAUtilities.EqualsWithErrorMargin(angle1, 0, 0.1f) ||
                                                    SYLALIAUtilities.EqualsWithErrorMargin(Mathf.Abs(angle1), 180, 0.1f))
                                                {
                                                    if (SYLALIAUtilities.EqualsWithErrorMargin(angle2, 0, 0.1f) ||
                                                        SYLALIAUtilities.EqualsWithErrorMargin(Mathf.Abs(angle2), 180f,
                                                            0.1f))
                                                    {
                                                        // Only pairs whose offset-adjusted points are within
                                                        // 5 units of each other are accepted.
                                                        if (dist2 <= 5)
                                                        {
                                                            connections.Add(new AutoConnectionArgs()
                                                            {
                                                                targetBuilding = nearbyBuilding,
                                                                targetTc = nearbyBuilding.tunnelConnections[j],
                                                                origTc = connectionsToTest[i]
                                                            });
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return connections;
    }

    /// <summary>
    /// Finds the neighbours whose tunnel connections may be blocked by this building. The box
    /// half-size is one grid space plus the footprint extents; for example, extents (3,1,3) with
    /// grid size g give (g+3, 1, g+3). Without a footprint, a second grid space is used and the
    /// height is 0.
    /// </summary>
    public void UpdateSurroundingBMConnections()
    {
        Vector3 orig = new Vector3(SYLALIAUtilities.GridSpaceSize, 0, SYLALIAUtilities.GridSpaceSize);
        if (buildingFootprintCollider != null)
        {
            orig += buildingFootprintCollider.bounds.extents;
        }
        else
        {
            orig += new Vector3(SYLALIAUtilities.GridSpaceSize, 0, SYLALIAUtilities.GridSpaceSize);
        }
        var cols = Physics.OverlapBox(transform.position, orig, Quaternion.identity, SceneReferenceController.SR.buildingManager.tunnelConnectionBlockingLayer);
        if (cols.Length > 0)
        {
            List<BuildingModule> listOfBMs = new List<BuildingModule>(0);
            foreach (var col in cols)
            {
                var thisBM = col.GetComponentInParent<BuildingModule>();
                // Deduplicates by building, because several colliders can belong to one neighbour.
                // SetBlockedConnections then runs once per distinct neighbour, excluding this one.
                if (!thisBM.Equals(this) && !listOfBMs.Contains(thisBM))
                {
                    SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetBlockedConnections(thisBM);
                    listOfBMs.Add(thisBM);
                }
            }
        }
    }

    /// <summary>
    /// Marks both buildings as tunnel-connected, links the two connection points and records each
    /// building as adjacent to the other. Repeated calls do not duplicate list entries.
    /// </summary>
    public void AutoConnectToAdjacentBuilding(BuildingModule bm, TunnelConnection HitTc, TunnelConnection originTc)
    {
        bm.hasTunnelConnected = true;
        hasTunnelConnected = true;
        
        HitTc.CreateConnection(originTc);

        bm.AddConnectedAdjacentBuilding(this);
        AddConnectedAdjacentBuilding(bm);
    }

    public void AddConnectedAdjacentBuilding(BuildingModule bm)
    {
        if (connectedAdjacentBuildings.Contains(bm))
        {
            return;
        }

        connectedAdjacentBuildings.Add(bm);
    }

    /// <summary>
    /// Uses the TunnelModule found above bm in the hierarchy. This building records the tunnel and
    /// the tunnel records this building, so both sides learn of the link.
    /// </summary>
    public void AutoConnectToAdjacentTunnel(BuildingModule bm, TunnelConnection hitTc, TunnelConnection originTc)
    {
        TunnelModule tunnelAttached = bm.GetComponentInParent<TunnelModule>();
        hasTunnelConnected = true;
        AddToConnectedTunnelsList(tunnelAttached);
        hitTc.CreateConnection(originTc);
        tunnelAttached.AddConnectedBuilding(this);
    }

    /// <summary>
    /// Ignores a tunnel that is already listed, keeping the list free of duplicates.
    /// </summary>
    public void AddToConnectedTunnelsList(TunnelModule tm)
    {
        if (!connectedTunnels.Contains(tm))
        {
            connectedTunnels.Add(tm);
        }
    }
    #endregion

    #region Status Tags
    
    /// <summary>
    /// Positions the building's status tags above the top of its exterior mesh
    /// </summary>
    public void SetUpBuildingStatusTags()
    {
        // Without childBuildingPrefab, the position is left as it was. Without exterior meshes,
        // the tags sit at the pivot.
        if (childBuildingPrefab)
        {
            if (childBuildingPrefab.exteriorMeshes.Length != 0)
            {
                buildingStatusTagPosition = new Vector3(transform.position.x,
                    transform.position.y + childBuildingPrefab.exteriorMeshes[0].bounds.extents.y,
                    transform.position.z);

            }
            else
            {
                buildingStatusTagPosition =
                    new Vector3(transform.position.x, 
                        transform.position.y, 
                        transform.position.z);
            }
        }
    }

    #endregion

    #region Updaters

    /// <summary>
    /// The property assignment already raises the toggle event and the power and oxygen update.
    /// Switching on re-requests crew, clears the ManuallyPoweredDown tag "12" and always plays the
    /// on sound. Switching off adds tag "12" only for manual power-downs and raises the toggle
    /// event a second time. playAudio only gates the off sound.
    /// </summary>
    public void ToggleActivity(bool active, bool playAudio = true)
    {
        BuildingActivityToggle = active;
        if (BuildingActivityToggle)
        {
            CheckIfBuildingRequiresCrew();
            RemoveObjectStatusTag(12.ToString());
            SceneReferenceController.SR.gameAudioController.buildingOnAudio.Play();
        }
        else
        {
            if (buildingManuallyPoweredDown)
            {
                AddStatusTag(TagType.Building, 12.ToString(), 20, SubTagTypes.ManuallyPoweredDown, gameObject,
                    buildingStatusTagPosition);
            }
            OnBuildingActivityToggleChange?.Invoke(this, this);
            if (playAudio)
            {
                SceneReferenceController.SR.gameAudioController.buildingOffAudio.Play();
            }
        }
    }

    /// <summary>
    /// Gates are checked in order, and the first failure sets FullyFunctional false and returns:
    /// the building is not complete, it is Damaged, it is switched off, it needs power it does not
    /// have, or it needs crew and has none. Habitation buildings pass the crew gate even with no
    /// workplace crew.
    /// </summary>
    public void BuildingFullyFunctionalCheck()
    {
        if (BuildingStage != BuildingConstructionStage.ConstructionComplete)
        {
            FullyFunctional = false;
            return;
        }

        if (currentBuildingIntegrityState == BuildingIntegrityState.Damaged)
        {
            FullyFunctional = false;
            return;
        }

        if (!BuildingActivityToggle)
        {
            FullyFunctional = false;
            return;
        }

        if (requiresPower)
        {
            if (CurrentPower < RequiredPower)
            {
                FullyFunctional = false;
                return;
            }
        }

        if (requiresCrew)
        {
            if (allWorkplaceCrew.Count <= 0)
            {
                if (!habitationModule)
                {
                    FullyFunctional = false;
                    return;
                }
            }

        }

        FullyFunctional = true;
    }
    
    /// <summary>
    /// CollectionChanged-compatible overload, so Start can subscribe the check to allWorkplaceCrew
    /// directly.
    /// </summary>
    public void BuildingFullyFunctionalCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        BuildingFullyFunctionalCheck();
    }

    /// <summary>
    /// Writes Lit only when the value differs from the current one.
    /// </summary>
    public void InLight(bool inLight)
    {
        if (Lit != inLight)
        {
            Lit = inLight;
        }
    }

    /// <summary>
    /// Tunnels, power lines, crew entries and both hub types never show the Unlit tag. Other
    /// buildings get tag "1" when unlit while they still have integrity, and the tag is removed on
    /// relight regardless of showStatusTags.
    /// </summary>
    public void OnBuildingLit(bool lit)
    {
        if (buildingType == BuildingTypesEnum.ConnectingTunnel || buildingType == BuildingTypesEnum.PowerLine || 
            buildingType == BuildingTypesEnum.Crew || buildingType == BuildingTypesEnum.DestroyedCentralHub || 
            buildingType == BuildingTypesEnum.CentralHub)
        {
            return;
        }
        if (!lit)
        {
            if (BuildingIntegrity > 0)
            {
                if (showStatusTags)
                {
                    AddStatusTag(TagType.Building, 1.ToString(), 11, SubTagTypes.Unlit, gameObject, buildingStatusTagPosition);
                }
            }
        }
        else
        {
            RemoveObjectStatusTag(1.ToString());
        }
    }

    #endregion

    #region Misc

    /// <summary>
    /// Only x and z come from the argument. The height is fixed at 1000 so the area of effect
    /// covers all vertical positions in range.
    /// </summary>
    public void UpdateAreaOfEffectSize(Vector3 areaOfEffectSize)
    {
        objectAreaOfEffect.transform.localScale = new Vector3(areaOfEffectSize.x, 1000, areaOfEffectSize.z);
    }

    public void AddAdditionalTunnelPiece(GameObject objectToDestroy)
    {
        additionalTunnelPieces.Add(objectToDestroy);
    }

    /// <summary>
    /// Skips entries that were already destroyed, then empties the list, so a second call does
    /// nothing.
    /// </summary>
    public void DestroyAdditionalTunnelPieces()
    {
        for (int i = 0; i < additionalTunnelPieces.Count; i++)
        {
            if (additionalTunnelPieces[i] != null)
            {
                Destroy(additionalTunnelPieces[i]);
            }
        }
        additionalTunnelPieces.Clear();
    }

    /// <summary>
    /// Iterates backwards so that removing a destroyed entry does not skip the next one. Each
    /// surviving piece must have a MeshRenderer.
    /// </summary>
    public void SetAdditionalTunnelsMaterial(Material mat)
    {
        for (int i = additionalTunnelPieces.Count - 1; i >= 0; i--)
        {
            if (additionalTunnelPieces[i] != null)
            {
                additionalTunnelPieces[i].GetComponent<MeshRenderer>().material = mat;
            }
            else
            {
                additionalTunnelPieces.RemoveAt(i);
            }
        }
    }

    #endregion

    #region ISaveable

    /// <summary>
    /// Turns every live reference into a savableEntity uniqueID so LoadData can resolve it through
    /// prefabManager. Null tunnel entries are logged and left out. Absent grids and an absent
    /// habitat are written as "-1".
    /// </summary>
    public object SaveData()
    {
        List<string> tunnelModuleIds = new List<string>();
        for (int i = 0; i < connectedTunnels.Count; i++)
        {
            if (connectedTunnels[i] == null)
            {
                Debug.LogError("Tried to save null building into connected tunnels lists, this is likely a deleted tunnel that has not been removed from this list. " + objectName);
            }
            else
            {
                tunnelModuleIds.Add(connectedTunnels[i].buildingModule.savableEntity.uniqueID);
            }
        }

        List<string> adjacentBuildingIds = new List<string>();
        for (int i = 0; i < connectedAdjacentBuildings.Count; i++)
        {
            adjacentBuildingIds.Add(connectedAdjacentBuildings[i].savableEntity.uniqueID);
        }
        
        List<string> powerwlineIds = new List<string>();
        for (int i = 0; i < allPowerlines.Count; i++)
        {
            powerwlineIds.Add(allPowerlines[i].buildingModule.savableEntity.uniqueID);
        }

        List<string> constructingUnitsIDsList = new List<string>();
        for (int i = 0; i < constructionUnits.Count; i++)
        {
            constructingUnitsIDsList.Add(constructionUnits[i].savableEntity.uniqueID);
        }

        List<string> repairUnitsIDsList = new List<string>();
        for (int i = 0; i < repairUnits.Count; i++)
        {
            repairUnitsIDsList.Add(repairUnits[i].savableEntity.uniqueID);
        }

        List<string> resourceGatheringUnitsIDsList = new List<string>();
        for (int i = 0; i < resourceGatheringUnits.Count; i++)
        {
            resourceGatheringUnitsIDsList.Add(resourceGatheringUnits[i].savableEntity.uniqueID);
        }

        List<object> roleCrew = new List<object>();
        for (int i = 0; i < buildingRoles.Count; i++)
        {
            roleCrew.Add(buildingRoles[i].SaveData());
        }

        List<object> secondaryRoleCrew = new List<object>();
        for (int i = 0; i < secondaryBuildingRoles.Count; i++)
        {
            secondaryRoleCrew.Add(secondaryBuildingRoles[i].SaveData());
        }

        string powerGridRefID = "-1";
        if (powerGridRef != null)
        {
            powerGridRefID = powerGridRef.powerGridUID;
        }

        string oxygenGridRefID = "-1";
        if (oxygenGridRef != null)
        {
            oxygenGridRefID = oxygenGridRef.OxygenGridUID;
        }

        SnapPoint.SavableData[] spData = new SnapPoint.SavableData[snapPoints.Length];
        for (int i = 0; i < snapPoints.Length; i++)
        {
            spData[i] = snapPoints[i];
        }

        string snappedHabitatSavableEntityUID = "-1";
        if (snappedHabitat)
        {
            snappedHabitatSavableEntityUID = snappedHabitat.savableEntity.uniqueID;
        }
        
        // The array is sized to the list, so a null piece, or one without a SavableEntity, leaves
        // a null ID in its slot. Null pieces are also logged with a stack trace.
        string[] addPieceIds = new string[additionalTunnelPieces.Count];
        for (int i = 0; i < addPieceIds.Length; i++)
        {
            if (additionalTunnelPieces[i] == null)
            {
                Debug.LogError("Save Error: Tried to save with null elements in additionaTunnelPieces. StackTraxce: " + Environment.StackTrace);
            }
            else
            {
                SavableEntity savableEntity = additionalTunnelPieces[i].GetComponent<SavableEntity>();
                if (savableEntity != null)
                {
                    addPieceIds[i] = savableEntity.uniqueID;
                }
            }
        }
        
        
        

        // The current oxygen and power values are read through their getters as raw stored values.
        // The efficiency score is stored as buildingSkillScore, and fullyFunctional is stored from
        // the field without re-running the check.
        return new SaveEntityData
        {
            builtOrderID = builtOrderID,
            serializedTransform = new SerializedTransform(transform),
            buildingAssetsTransform = new SerializedTransform(buildingAssets.transform),

            currentState = currentBuildingIntegrityState,
            buildingStage = BuildingStage,
            buildingRequiresConstruction = buildingRequiresConstruction,

            originalMaterialChanged = originalMaterialChanged,
            lit = Lit,
            isConnectedOxygenGenerator = isConnectedOxygenGenerator,
            hasTunnelConnected = hasTunnelConnected,
            totalConnectedBuildings = totalConnectedBuildings,
            buildingIntegrity = BuildingIntegrity,

            currentFadeAmount = currentFadeAmount,
            currentTargetFadeAmount = currentTargetFadeAmount,
            buildingConstructionFillAmount = buildingConstructionShaderFillAmount,
            constructionUnitsUIDs = constructingUnitsIDsList,

            repairUnitsUIDs = repairUnitsIDsList,

            resourceGatheringUnitsUIDs = resourceGatheringUnitsIDsList,

            currentOxygen = CurrentOxygen,
            oxygenSupplyFloat = oxygenSupplyFloat,
            currentPower = CurrentPower,

            buildingSkillScore = buildingEfficiencyScore,

            connectedTunnelModuleUIDs = tunnelModuleIds,
            connectedAdjacentBuildingUIDs = adjacentBuildingIds,
            _tunnelConnections = tunnelConnections,
            allPowerLinesUIDs = powerwlineIds,
            isManuallyPoweredDown = buildingManuallyPoweredDown,
            isActivityToggle = BuildingActivityToggle,
            hasRecreationBuildingInRange = recreationBuildingInRange,


            exteriorMeshPaths = exteriorMeshPath,
            interiorMeshPath = interiorMeshPath,
            navMeshPath = navMeshPath,
            isFullyFunctional = fullyFunctional,
            buildingRoleData = roleCrew,
            secondaryBuildingRoleData = secondaryRoleCrew,
            powerGridRefUID = powerGridRefID,
            oxygenGridRefUID = oxygenGridRefID,
            statusTagPosition = buildingStatusTagPosition,
            remainingTimeToConstruct = RemainingTimeToConstruct,
            remainingTimeToRepair = RemainingTimeToRepair,
            
            snapPoints = spData,
            snappedHabitatUID = snappedHabitatSavableEntityUID,
            
            additionalTunnelPieces = addPieceIds
        };
    }

    /// <summary>
    /// The cast throws if the object is not a SaveEntityData. Mod values are applied first, so the
    /// scaled requirements exist before the power and oxygen setters compare against them.
    /// Materials and layers are then reset to the completed look before the saved stage decides
    /// whether the wireframe returns.
    /// </summary>
    public void LoadData(object loadData)
    {
        SaveEntityData saveData = (SaveEntityData)loadData;

        SyncModdableValues(moddableValues);
        if (childBuildingPrefab != null)
        {
            SetAllMaterialsOnBuildingExteriorMeshArray(SceneReferenceController.SR.objectPlacement.metalMaterial);
            if ((buildingType == BuildingTypesEnum.ConnectingTunnel))
            {
                SetAllLayersOnBuildingExteriorMeshArray(ClickableObject.HIGHLIGHT_OFF_TUNNEL_VISIBLE_LAYER);
            }
            else
            {
                SetAllLayersOnBuildingExteriorMeshArray(ClickableObject.HIGHLIGHT_OFF_BUILDING_VISIBLE_MESH_LAYER);
            }
            childBuildingPrefab.SetBuildingOriginalMaterials();

            if (childBuildingPrefab.animationController)
            {
                // Loaded buildings replay their Constructed animation with a random value in [0,
                // 1] passed as the third argument.
                childBuildingPrefab.animationController.PlayAnim("Constructed", -1, Random.Range(0,1f));
            }
        }

        builtOrderID = saveData.builtOrderID;

        transform.DeserializeTransform(saveData.serializedTransform);
        // Tunnels do not have their buildingAssets transform restored; other buildings do.
        if (buildingType != BuildingTypesEnum.ConnectingTunnel)
        {

            buildingAssets.transform.DeserializeTransform(saveData.buildingAssetsTransform);
        }

        // Setting the stage fires the stage tags and, for a complete building, every component's
        // OnConstructionComplete. For an unfinished building, SetConstruction then rebuilds the
        // wireframe and sets the stage to Placed, so a saved UnderConstruction is restored as
        // Placed. SetConstruction uses the prefab's buildingRequiresConstruction, because the
        // saved value is only applied afterwards.
        BuildingStage = saveData.buildingStage;
        if (BuildingStage != BuildingConstructionStage.ConstructionComplete)
        {
            SetConstruction();
         
        }

        buildingRequiresConstruction = saveData.buildingRequiresConstruction;
        originalMaterialChanged = saveData.originalMaterialChanged;
        Lit = saveData.lit;
        isConnectedOxygenGenerator = saveData.isConnectedOxygenGenerator;
        hasTunnelConnected = saveData.hasTunnelConnected;
        totalConnectedBuildings = saveData.totalConnectedBuildings;
        currentFadeAmount = saveData.currentFadeAmount;
        currentTargetFadeAmount = saveData.currentTargetFadeAmount;
        buildingConstructionShaderFillAmount = saveData.buildingConstructionFillAmount;
        
        // Restored through the setters, so the oxygen and power tags are rebuilt from the loaded
        // values rather than being saved separately.
        CurrentOxygen = saveData.currentOxygen;
        oxygenSupplyFloat = saveData.oxygenSupplyFloat;

        CurrentPower = saveData.currentPower;

        buildingEfficiencyScore = saveData.buildingSkillScore;

        tunnelConnections = saveData._tunnelConnections;

        buildingStatusTagPosition = saveData.statusTagPosition;
        RemainingTimeToRepair = saveData.remainingTimeToRepair;
        RemainingTimeToConstruct = saveData.remainingTimeToConstruct;

        // Load is set first so the integrity setter re-runs its damage handling from a neutral
        // state. The saved state is then written over whatever the setter chose.
        currentBuildingIntegrityState = BuildingIntegrityState.Load;
        BuildingIntegrity= saveData.buildingIntegrity;
        currentBuildingIntegrityState = saveData.currentState;

        // A save without snap point data produces an empty array rather than null.
        int spLengthData = (saveData.snapPoints != null) ? saveData.snapPoints.Length : 0;
        snapPoints = new SnapPoint.SavableData[spLengthData];
        for (int i = 0; i < snapPoints.Length; i++)
        {
            snapPoints[i] = saveData.snapPoints[i];
        }


        // Units whose IDs no longer resolve are skipped silently. Each restored unit is also
        // pointed back at this building through its constructionSubmarineModule.
        for (int i = 0; i < saveData.constructionUnitsUIDs.Count; i++)
        {
            var groundVehicleController =
                SceneReferenceController.SR.prefabManager.GetControllableUnit(saveData.constructionUnitsUIDs[i]);
            if (groundVehicleController)
            {
                AssignUnitToConstruction(groundVehicleController);
                groundVehicleController.constructionSubmarineModule.constructionTarget = this;
            }
        }

        for (int i = 0; i < saveData.repairUnitsUIDs.Count; i++)
        {
            var groundVehicleController =
                SceneReferenceController.SR.prefabManager.GetControllableUnit(saveData.repairUnitsUIDs[i]);
            if (groundVehicleController)
            {
                AssignUnitToRepair(groundVehicleController);
                groundVehicleController.constructionSubmarineModule.repairTarget = this;
            }
        }

        for (int i = 0; i < saveData.resourceGatheringUnitsUIDs.Count; i++)
        {
            var resourceGatheringUnit =
                SceneReferenceController.SR.prefabManager.GetControllableUnit(saveData.resourceGatheringUnitsUIDs[i]);
            if (resourceGatheringUnit)
            {
                resourceGatheringUnits.Add(resourceGatheringUnit);
            }
        }

        // Unresolved tunnel IDs are logged with this building's name and skipped.
        for (int i = 0; i < saveData.connectedTunnelModuleUIDs.Count; i++)
        {
            var connectedBuildingModule =
                SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveData.connectedTunnelModuleUIDs[i]);
            if (connectedBuildingModule)
            {
                connectedTunnels.Add(connectedBuildingModule.tunnelModule);
            }
            else
            {
                Debug.LogError("Missing Building Module Save Entity. ID: " +
                               saveData.connectedTunnelModuleUIDs[i] + ".  Building Name: " + name);
            }
        }

        for (int i = 0; i < saveData.connectedAdjacentBuildingUIDs.Count; i++)
        {
            AddConnectedAdjacentBuilding(
                SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveData.connectedAdjacentBuildingUIDs[i]));
        }

        for (int i = 0; i < saveData.allPowerLinesUIDs.Count; i++)
        {
            var powerLineBuildingModule =
                SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveData.allPowerLinesUIDs[i]);
            if (powerLineBuildingModule)
            {
                allPowerlines.Add(powerLineBuildingModule.powerLineModule);
            }
        }

        // Registers the building with the scene managers. Tunnels are kept out of buildingModules
        // and are added to the tunnels list instead.
        if (buildingType != BuildingTypesEnum.ConnectingTunnel)
        {
            SceneReferenceController.SR.buildingManager.buildingModules.Add(this);
        }

        if (buildingType == BuildingTypesEnum.CentralHub)
        {
            SceneReferenceController.SR.buildingManager.centralHubModule = this;
        }

        objectPlacement = SceneReferenceController.SR.objectPlacement;
        if (buildingType == BuildingTypesEnum.CentralHub)
        {
            SceneReferenceController.SR.buildingManager.centralHubModule = this;

            // Like BuildingSpawnStart, the hub gets exactly its required power and oxygen, which
            // clears its tags.
            CurrentPower = RequiredPower;
            CurrentOxygen = RequiredOxygen;
        }

        if (tunnelModule != null)
        {
            SceneReferenceController.SR.buildingManager.tunnels.Add(tunnelModule);
        }

        if (buildingFootprintAreaObj && tunnelConnectionModule == null)
        {
            buildingFootprintAreaObj.SetActive(false);
        }

        if (requiresOxygen)
        {
            SceneReferenceController.SR.oxygenManager.allBuildingModules.Add(this);
        }

        if (powerLineModule)
        {
            SceneReferenceController.SR.powerManager.powerLineBuildingModules.Add(this);
        }

        if (productionModule)
        {
            SceneReferenceController.SR.productionManager.productionModules.Add(this);
        }

        


        if (recreationalModule)
        {
            recreationalModule.SetAOEObjectScale();
        }
        
        // Restored through the property, not ToggleActivity, so no audio plays and no
        // ManuallyPoweredDown tag is added. The toggle event and the power and oxygen update still
        // fire.
        buildingManuallyPoweredDown = saveData.isManuallyPoweredDown;
        BuildingActivityToggle = saveData.isActivityToggle;
        
        // Mesh swaps happen only when a non-empty exterior path was saved.
        if (saveData.exteriorMeshPaths != null && saveData.exteriorMeshPaths.Length > 0)
        {
            BuildingExteriorMeshChange(saveData.exteriorMeshPaths);
            BuildingInteriorMeshChange(saveData.interiorMeshPath);
            BuildingNavMeshChange(saveData.navMeshPath);
        }

        // Writes the field directly, so neither OnBuildingFullyFunctional nor the component
        // callbacks fire.
        fullyFunctional = saveData.isFullyFunctional;
        // Role data is read by index, so the saved lists must have at least as many entries as
        // there are roles.
        for (int i = 0; i < buildingRoles.Count; i++)
        {
            buildingRoles[i].LoadData(saveData.buildingRoleData[i]);
        }

        for (int i = 0; i < secondaryBuildingRoles.Count; i++)
        {
            secondaryBuildingRoles[i].LoadData(saveData.secondaryBuildingRoleData[i]);
        }

        // Grids are matched by UID among the grids already loaded. A grid that is not found leaves
        // the current reference unchanged.
        PowerGrid grid = SceneReferenceController.SR.powerGridManager.allPowerGrids.FirstOrDefault(x => x.powerGridUID == saveData.powerGridRefUID);
        if (grid != null)
        {
            powerGridRef = grid;
        }

        OxygenGrid oGrid = SceneReferenceController.SR.oxygenGridManager.allOxygenGrids.FirstOrDefault(x => x.OxygenGridUID == saveData.oxygenGridRefUID);
        if(oGrid!=null)
        {
            oxygenGridRef = oGrid;
        }

        // Applies the effects of the nearest biome, based on where the building assets ended up
        // after the transform was restored.
        int idx = SceneReferenceController.SR.biomeController.GetNearestBiomeIndex(buildingAssets.transform.position);
        SceneReferenceController.SR.biomeController.SetBuildingBiomeEffects(this, idx);

        // Recomputes the tag position from the mesh, replacing the saved statusTagPosition
        // whenever childBuildingPrefab is set.
        SetUpBuildingStatusTags();

        // The "-1" placeholder written by SaveData means there is no habitat to look up.
        if (saveData.snappedHabitatUID != null && saveData.snappedHabitatUID !="-1")
        {
            snappedHabitat =
                SceneReferenceController.SR.prefabManager.GetUniqueHabitat(saveData.snappedHabitatUID);
        }

        if (saveData.additionalTunnelPieces != null)
        {
            for (int i = 0; i < saveData.additionalTunnelPieces.Length; i++)
            {
                additionalTunnelPieces.Add(SceneReferenceController.SR.prefabManager.GetUniqueGameObject(saveData.additionalTunnelPieces[i]));
            }
        }
    }



    #endregion

    #region IModdable
    /// <summary>
    /// Values a mod can override. SyncModdableValues applies them, and stackable maps onto
    /// snapToBuilding.
    /// </summary>
    [Serializable]
    public struct ModdableValues
    {
        public bool stackable;

        public BuildingCategoryEnum buildingCategory;

        public bool requiresCrew;
        public bool requiresOxygen;
        public float requiredOxygen;
        public bool requiresPower;


        public float requiredPower;
        public bool canConnectTunnels;

        public CrewSpecialistType buildingRequiredSpecialistType;
    }

    /// <summary>
    /// The struct is boxed on return, so the caller gets a copy, and edits to it do not reach this
    /// module until it is passed back through SyncModdableValues.
    /// </summary>
    public object GetModProperties()
    {
        return moddableValues;
    }

    public void BuildingExteriorMeshChange(string path)
    {
    }

    public void BuildingInteriorMeshChange(string path)
    {
    }

    public void BuildingNavMeshChange(string path)
    {
    }

    /// <summary>
    /// The unboxing cast throws if values is not a ModdableValues. Required oxygen and power go
    /// through their setters, which store raw bases, so the upgrade multipliers are applied only
    /// when those values are read.
    /// </summary>
    public void SyncModdableValues(object values)
    {
        ModdableValues moddable = (ModdableValues)values;
        moddableValues = moddable;
        snapToBuilding = moddable.stackable;
        buildingCategory = moddable.buildingCategory;

        RequiresCrew = moddable.requiresCrew;
        requiresOxygen = moddable.requiresOxygen;
        RequiredOxygen = moddable.requiredOxygen;
        requiresPower = moddable.requiresPower;

        RequiredPower = moddable.requiredPower;
        canConnectTunnels = moddable.canConnectTunnels;
        
        
    }

    /// <summary>
    /// Copies the raw backing fields rather than the scaled properties, so the stored values stay
    /// unscaled.
    /// </summary>
    public void SetModdableValuesVariable()
    {
        moddableValues.stackable = snapToBuilding;
        moddableValues.buildingCategory = buildingCategory;
        moddableValues.requiresCrew = requiresCrew;
        moddableValues.requiresOxygen = requiresOxygen;
        moddableValues.requiredOxygen = requiredOxygen;
        moddableValues.requiresPower = requiresPower;
        moddableValues.requiredPower = requiredPower;
        moddableValues.canConnectTunnels = canConnectTunnels;
    }
    #endregion

    #region IBuildingFunctions

    public void OnPrePlacement()
    {
        
    }

    public void OnCancelPrePlacement()
    {
        
    }
    /// <summary>
    /// Buildings that skip construction play their Constructed animation as soon as placement
    /// completes. Power lines and tunnels are not marked ready to save here.
    /// </summary>
    public void OnPlacementComplete()
    {
        if (!buildingRequiresConstruction)
        {
            if (childBuildingPrefab)
            {
                if (childBuildingPrefab.animationController)
                {
                    childBuildingPrefab.animationController.PlayAnim("Constructed");
                }
            }
        }
        OnBuildingPlaced();
        if (buildingType != BuildingTypesEnum.PowerLine && buildingType != BuildingTypesEnum.ConnectingTunnel)
        {
            savableEntity.isReadyToSave = true;
        }
    }

    /// <summary>
    /// Reached from the BuildingStage setter's component loop, because this module is one of its
    /// own FunctionComponents. Exterior meshes become static shadow casters and animated ones do
    /// not, and the nearest area light rebuilds its shadow map. The attackable delay starts only
    /// when childBuildingPrefab exists.
    /// </summary>
    public void OnConstructionComplete()
    {

        if (childBuildingPrefab != null)
        {
            for (int i = 0; i < childBuildingPrefab.exteriorMeshes.Length; i++)
            {
                childBuildingPrefab.exteriorMeshes[i].staticShadowCaster = true;
            }

            for (int i = 0; i < childBuildingPrefab.animatedMeshes.Length; i++)
            {
                childBuildingPrefab.animatedMeshes[i].staticShadowCaster = false;
            }

            var areaLight =
                SceneReferenceController.SR.areaLightManager.FindNearestLight(transform.position);
            if (areaLight != null)
            {
                areaLight.UpdateShadowMap();
            }

            StartCoroutine(AttackableBuffer());
        }

        SceneReferenceController.SR.buildingManager.UpdatePowerOxygenSystems();
    }

    /// <summary>
    /// Waits attackableBufferTime seconds before the building can be attacked.
    /// </summary>
    private IEnumerator AttackableBuffer()
    {
        yield return new WaitForSeconds(attackableBufferTime);
        attackable = true;
    }

    /// <summary>
    /// Drives the animator's "On" flag from the FullyFunctional setter. OnNonFunctional clears it
    /// the same way.
    /// </summary>
    public void OnFunctional()
    {
        if (childBuildingPrefab != null)
        {
            if (childBuildingPrefab.animationController != null)
            {
                childBuildingPrefab.animationController.SetBoolParam("On", true);
            }
        }
    }

    public void OnNonFunctional()
    {
        if (childBuildingPrefab != null)
        {
            if (childBuildingPrefab.animationController != null)
            {
                childBuildingPrefab.animationController.SetBoolParam("On", false);
            }
        }
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
    }

    /// <summary>
    /// Explicit interface implementation, so FunctionComponents calls land here and not on the
    /// public Deselect override.
    /// </summary>
    void IBuildingFunctions.OnDeselect()
    {
    }

    public void OnSelect()
    {

    }

    /// <summary>
    /// Reports this module as valid in every case, with an empty message.
    /// </summary>
    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }


    #endregion
}
