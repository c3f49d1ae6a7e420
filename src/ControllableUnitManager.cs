/*
 * Runs the game's controllable units as state machines. SpawnDrone creates units and
 * SubmarineSetup wires them into controllableUnits. A coroutine that Initialise starts advances
 * each unit's state every two seconds, and FixedUpdate smooths height, docking descent and
 * rotation between those ticks. The per-type idle handlers give a unit work by setting a
 * destination with SetDestination, recording its arrival state with SetReachedDestinationState and
 * returning the moving-to-destination state. Cost checks and deductions read a table indexed by
 * submarine type, and DestroyControllableUnit undoes a unit's assignments, refunds its cost and
 * destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// ISaveable is met by SaveData and LoadData, and IInitialise by Initialise, which must run before
/// ToggleSubUpdate so that subUpdate holds an enumerator.
/// </summary>
public class ControllableUnitManager : MonoBehaviour, ISaveable, IInitialise
{
    /// <summary>
    /// The master list of live units. FixedUpdate, the UpdateState coroutine, highlighting and the
    /// lookups below all iterate it. Units enter it only through SubmarineSetup and leave it in
    /// DestroyControllableUnit.
    /// </summary>
    public ObservableCollection<ControllableUnit> controllableUnits = new ObservableCollection<ControllableUnit>();
    public ObservableCollection<DestroyedSubmarine> destroyedSubs = new ObservableCollection<DestroyedSubmarine>();

    /// <summary>
    /// Each state exists once and is shared by all units. The code compares a unit's CurrentState
    /// against these fields by reference, so a state must be one of these instances and not a fresh
    /// object.
    /// </summary>
    [Header("Controllable Unit States")]
    public ControllableUnitIdleState controllableUnitIdleState = new ControllableUnitIdleState();
    public ControllableUnitDeactivationState controllableUnitDeactivationState = new ControllableUnitDeactivationState();
    public ControllableUnitWaitAtPositionState controllableUnitWaitAtPositionState = new ControllableUnitWaitAtPositionState();
    public ControllableUnitMovingToDestinationState controllableUnitMovingToDestinationState = new ControllableUnitMovingToDestinationState();
    public ControllableUnitCollectResourceState controllableUnitCollectResourceState = new ControllableUnitCollectResourceState();
    public ControllableUnitDeliverResourceState controllableUnitDeliverResourceState = new ControllableUnitDeliverResourceState();
    public ControllableUnitMiningState controllableUnitMiningState = new ControllableUnitMiningState();
    public ControllableUnitConstructionState controllableUnitcConstructionState = new ControllableUnitConstructionState();
    public ControllableUnitRepairingState controllableUnitRepairingState = new ControllableUnitRepairingState();
    public ControllableUnitDepartCrewState controllableUnitDepartCrewState = new ControllableUnitDepartCrewState();
    public ControllableUnitDestroyedState controllableUnitDestroyedState = new ControllableUnitDestroyedState();
    public ControllableUnitBeingRepairedState controllableUnitBeingRepairedState = new ControllableUnitBeingRepairedState();
    public ControllableUnitDockingState controllableUnitDockingState = new ControllableUnitDockingState();
    public ControllableUnitDirectlyCaptureWildlife controllableUnitDirectlyCaptureWildlife = new ControllableUnitDirectlyCaptureWildlife();

    /// <summary>
    /// Spawned exploration and mining units are added here. The single-unit UpdateState removes a
    /// unit when its update result is the idle state.
    /// </summary>
    public List<ControllableUnit> idleSubs = new List<ControllableUnit>(0);

    /// <summary>
    /// Filled in Awake with thirteen of the state instances above, in declaration order. The
    /// direct-capture state is not among them.
    /// </summary>
    public List<IControllable> allControllableUnitState = new List<IControllable>();

    [Header("General References")]
    public TerrainUtilities terrainNoiseMachine;
    public BuildingManager buildingManager;
    public ResourceController resourceController;
    public SceneReferenceController sceneReferenceController;
    public WildlifeManager wildlifeManager;
    public ExplorationManager explorationManager;
    public Transform controllableUnitParent;

    private int currentMaxSubmarineAmount;

    public int CurrentMaxSubmarineAmount
    {
        get { return currentMaxSubmarineAmount; }
        set
        {
            // The setter stores the value first, then asks the tooltip manager to refresh, so the
            // tooltip reads the new amount.
            currentMaxSubmarineAmount = value;
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.UpdateSubmarineToolTipInfo();
        }
    }
    public System.EventHandler<string> IdleSubCountEventHandler;
    /// <summary>
    /// Localization keys for exploration sub names. GenerateUniqueSubName tries them in this order,
    /// with a numeric suffix.
    /// </summary>
    List<string> uniqueExplorationSubNameKeys = new List<string>(){
        "_SubAlfa",
        "_SubBravo",
        "_SubCharlie",
        "_SubDelta",
        "_SubEcho",
        "_SubFoxtrot",
        "_SubGolf",
        "_SubHotel",
        "_SubIndia",
        "_SubJuliett",
        "_SubKilo",
        "_SubLima",
        "_SubMike",
        "_SubNovember",
        "_SubOscar",
        "_SubPapa",
        "_SubQuebec",
        "_SubRomeo",
        "_SubSierra",
        "_SubTango",
        "_SubUniform",
        "_SubVictor",
        "_SubWhiskey",
        "_SubXray",
        "_SubYankee",
        "_SubZulu"
    };

    /// <summary>
    /// yHeight is added to the sampled terrain height to give the lowest allowed y while moving.
    /// yPositionMovementSpeed scales every vertical MoveTowards step in this class.
    /// </summary>
    [Header("Speed")]
    public float yPositionMovementSpeed;
    public float yHeight;

    [Header("Materials")]
    public Material submarineHighlightMaterial;
    public Material submarineMetalMaterial;

    [SerializeField] private SubmarineResourceCostCSVImporter submarineResourceCostCSVImporter;
    /// <summary>
    /// Read as [submarine type][0][resource index]. Only the first row of each type's entry is used
    /// by the cost methods here.
    /// </summary>
    public List<List<List<int>>> submarineResourceCostList;

    [SerializeField] private float subUpdateTime = 1f;
    [SerializeField] private bool updatingSubs = true;
    [SerializeField] private IEnumerator subUpdate;
    [SerializeField] private List<SubmarineType> startingDrones = new List<SubmarineType>();
    [SerializeField] private MessageObject DestroyedControllableUnitMessage;

    [Header("Spawn Drones")]
    public List<GameObject> dronePrefabs;

    [Header("Path Line renderer")]
    public LineRenderer pathLineRenderer;
    public float pathLinerendererWidth;

    public List<ResourceType> mineableResources;

    public List<ResourceType> subUpgradeResources;

    /// <summary>
    /// One cached two-second wait, shared by the state-update loop and by every IdleBehaviourDelay
    /// coroutine.
    /// </summary>
    WaitForSeconds updateStateDelay = new WaitForSeconds(2f);
    /// <summary>
    /// speedReduction, yValue and offset are scratch fields reused across units in FixedUpdate.
    /// When a unit has no path offsets, the offset and divisor from the last unit processed are
    /// used unchanged.
    /// </summary>
    float speedReduction = 3f;
    float yValue;
    float offset;

    [Header("Destroyed Subs")]
    [SerializeField] GameObject destroyedSubPrefab;

    public void Awake()
    {
        // The cost CSV import runs before any state is registered. GetSubmarineCostList logs an
        // error and returns an empty list if the table is still null when it is queried.
        submarineResourceCostCSVImporter.GenerateCSVResourceCost();

        allControllableUnitState.Add(controllableUnitIdleState);
        allControllableUnitState.Add(controllableUnitDeactivationState);
        allControllableUnitState.Add(controllableUnitWaitAtPositionState);
        allControllableUnitState.Add(controllableUnitMovingToDestinationState);
        allControllableUnitState.Add(controllableUnitCollectResourceState);
        allControllableUnitState.Add(controllableUnitDeliverResourceState);
        allControllableUnitState.Add(controllableUnitMiningState);
        allControllableUnitState.Add(controllableUnitcConstructionState);
        allControllableUnitState.Add(controllableUnitRepairingState);
        allControllableUnitState.Add(controllableUnitDepartCrewState);
        allControllableUnitState.Add(controllableUnitDestroyedState);
        allControllableUnitState.Add(controllableUnitBeingRepairedState);
        allControllableUnitState.Add(controllableUnitDockingState);
    }
    public void Initialise(bool isLoaded)
    {
        // A single enumerator is created here and kept in subUpdate. ToggleSubUpdate stops and
        // restarts that same object, so a restart resumes after its last yield instead of starting
        // again with the initial delay.
        subUpdate = UpdateState();
        ToggleSubUpdate(true);
    }
    public void ToggleSubUpdate(bool toggle)
    {
        updatingSubs = toggle;
        // Stopping first means toggling on twice does not run two copies of the loop.
        StopCoroutine(subUpdate);
        if (updatingSubs)
        {
            StartCoroutine(subUpdate);
        }
    }

    /// <summary>
    /// Each starting drone is spawned docked at the central hub on the next free docking point the
    /// hub's dock module reports. The points are requested one after another, so each drone's
    /// request comes after the previous one has spawned.
    /// </summary>
    public void SpawnStartingDrones()
    {
        for (int i = 0; i < startingDrones.Count; i++)
        {
            BuildingModule home = SceneReferenceController.SR.buildingManager.centralHubModule;
            int dockingPt = home.dockModule.GetNextFreeDockingPoint();
            Vector3 position = home.dockModule.GetDockingPointPosition(dockingPt);
            SpawnDrone(startingDrones[i], position, home, dockingPt, true);
        }
    }

    public void SpawnDrone(SubmarineType droneType)
    {
        BuildingModule home = SceneReferenceController.SR.buildingManager.centralHubModule;
        // -2 is the same index ResetDockingPointOnDocksDestroyed assigns to homeless units. The
        // construction and transport idle handlers treat an index at or below -2 as holding no
        // docking point, so a unit spawned this way is sent to dock on its first idle update.
        int dockingPt = -2;
        Vector3 position = home.dockModule.GetDockingPointPosition(dockingPt);
        SpawnDrone(droneType, position, home, dockingPt);
    }

    public void SpawnDrone(SubmarineType droneType, Vector3 position, BuildingModule home, int dockingPt, bool docked = false)
    {
        // The prefab is chosen by casting the enum to an index, so dronePrefabs must be ordered
        // like SubmarineType.
        ControllableUnit controllableUnit = Instantiate(dronePrefabs[(int)droneType], position, Quaternion.identity).GetComponent<ControllableUnit>();

        controllableUnit.homeBuildingModule = home;
        controllableUnit.targetDockingModuleIndex = dockingPt;
        controllableUnit.isDocked = docked;

        // Only units with an exploration or mining module join idleSubs.
        if (controllableUnit.explorationSubmarineModule || controllableUnit.miningSubmarineModule)
        {
            idleSubs.Add(controllableUnit);
        }

        if (docked)
        {
            // The rotation of a docked spawn comes from that docking point's transform. This needs
            // dockingPt to be a valid index, which the -2 path does not use because docked is
            // false there.
            controllableUnit.transform.rotation = home.dockModule.dockingPoints[dockingPt].pos.rotation;
        }
        // Registration happens after position, home and dock fields are set, so SubmarineSetup and
        // the update loop see a fully placed unit.
        SubmarineSetup(controllableUnit);

    }

    /// <summary>
    /// Runs every physics step for each unit. Vertical moves for travelling units, descent for
    /// docking units and a delayed settle for idle ones are exclusive branches. Rotation and
    /// construction spin are applied after, whichever branch ran.
    /// </summary>
    void FixedUpdate()
    {
        for (int i = 0; i < controllableUnits.Count; i++)
        {
            // Travelling states, meaning anything but idle, wait-at-position and docking, get
            // vertical tracking toward their destination height.
            if (controllableUnits[i].CurrentState != controllableUnitIdleState && controllableUnits[i].CurrentState != controllableUnitWaitAtPositionState && controllableUnits[i].CurrentState != controllableUnitDockingState)
            {
                // A destination of exactly Vector3.zero is treated as no destination, and no
                // vertical move happens.
                if (controllableUnits[i].destinationPosition != Vector3.zero)
                {
                    // Delivering, mining and constructing units are left at their current height
                    // even while in a travelling state.
                    if (controllableUnits[i].CurrentState != controllableUnitDeliverResourceState && controllableUnits[i].CurrentState != controllableUnitMiningState && controllableUnits[i].CurrentState != controllableUnitcConstructionState)
                    {

                        // The floor for this step is terrain height under the unit plus yHeight.
                        float baseLine = terrainNoiseMachine.SampleTerrainHeight(controllableUnits[i].transform.position) + yHeight;
                        if (controllableUnits[i].pathOffsets.Length > 0)
                        {
                            // The path offset and the speed used both come from the pathfinder's
                            // current node index, so pathOffsets and speeds must be at least as
                            // long as the path.
                            offset = controllableUnits[i].pathOffsets[controllableUnits[i].movingObjectPathfinding.currentNodeIndex];
                            // A node speed of 15 gives a divisor of 1.5. If the unit also needs
                            // rotation the divisor becomes 30, so vertical motion is twenty times
                            // slower while it turns.
                            speedReduction = controllableUnits[i].speeds[controllableUnits[i].movingObjectPathfinding.currentNodeIndex] / 10;

                            if (controllableUnits[i].requiresRotation)
                            {
                                speedReduction = speedReduction * 20;
                            }
                        }
                        // Steps y toward destination height plus node offset. For example, with
                        // yPositionMovementSpeed 4, divisor 2 and a 0.02 s step, y moves at most
                        // 0.04.
                        yValue = Mathf.MoveTowards(controllableUnits[i].transform.position.y, controllableUnits[i].destinationPosition.y + offset, Time.deltaTime * (yPositionMovementSpeed / speedReduction));
                        if (yValue < baseLine)
                        {
                            // This sets yValue to exactly baseLine, so a step that would go below
                            // terrain plus yHeight is clamped to that floor.
                            yValue = yValue + (baseLine - yValue);
                        }
                        controllableUnits[i].transform.position = new Vector3(controllableUnits[i].transform.position.x, yValue, controllableUnits[i].transform.position.z);
                    }                    
                }
            }
            else if (controllableUnits[i].CurrentState == controllableUnitIdleState && !controllableUnits[i].isDocked)
            {
                // A new delay coroutine starts on every physics step while the unit stays idle and
                // undocked. Each one checks the state again after two seconds before it moves
                // anything.
                StartCoroutine(IdleBehaviourDelay(controllableUnits[i]));
            }
            else if (controllableUnits[i].CurrentState == controllableUnitDockingState && !controllableUnits[i].isDocked)
            {
                // A docking unit that has not docked moves at full vertical speed toward the
                // height of its target docking point. x and z are left to the pathfinder.
                float yLevel = Mathf.MoveTowards(controllableUnits[i].transform.position.y, controllableUnits[i].homeBuildingModule.dockModule.GetDockingPointPosition(controllableUnits[i].targetDockingModuleIndex).y, Time.deltaTime * yPositionMovementSpeed);
                controllableUnits[i].transform.position = new Vector3(controllableUnits[i].transform.position.x, yLevel, controllableUnits[i].transform.position.z);
            }

            // Docked units in the docking state rotate to fit the dock. Any other unit flagged as
            // needing rotation turns toward its target.
            if (controllableUnits[i].CurrentState == controllableUnitDockingState && controllableUnits[i].requiresRotation && controllableUnits[i].isDocked)
            {
                controllableUnits[i].RotateInDock();
            }
            else if (controllableUnits[i].CurrentState != controllableUnitDockingState && controllableUnits[i].requiresRotation)
            {
                controllableUnits[i].RotateTowardsTarget();
            }

            if (controllableUnits[i].CurrentState == controllableUnitcConstructionState)
            {
                // Random.Range with integer bounds returns 0 to 4, so a construction sub starts a
                // rotation on about one in five physics steps.
                if (Random.Range(0, 5) == 2)
                {
                    controllableUnits[i].constructionSubmarineModule.StartRotation();
                }
            }
        }
    }

    /// <summary>
    /// After the shared two-second wait, a unit still idle moves one frame's step toward its
    /// resting y above the terrain. Once it is within the margin of 1, it plays its idle animation.
    /// A unit destroyed or reassigned during the wait is skipped.
    /// </summary>
    public IEnumerator IdleBehaviourDelay(ControllableUnit controllableUnit)
    {
        yield return updateStateDelay;

        if (controllableUnit != null && controllableUnit.CurrentState == controllableUnitIdleState)
        {
            // Unlike the travelling floor, this target has no yHeight. For example, terrain at 10
            // and restingYPosition 5 give a target y of 15.
            float baseLine = terrainNoiseMachine.SampleTerrainHeight(controllableUnit.transform.position);
            float yLevel = Mathf.MoveTowards(controllableUnit.transform.position.y, controllableUnit.restingYPosition + baseLine, Time.deltaTime * yPositionMovementSpeed);
            controllableUnit.transform.position = new Vector3(controllableUnit.transform.position.x, yLevel, controllableUnit.transform.position.z);

            if (SYLALIAUtilities.EqualsWithErrorMargin(controllableUnit.transform.position.y, controllableUnit.restingYPosition + baseLine, 1))
            {
                controllableUnit.IdleAnimation();
            }
        }
    }

    /// <summary>
    /// Every unit is reset to the metal material first, so at most one unit is highlighted. The
    /// index must be within controllableUnits or the indexer throws.
    /// </summary>
    public void HighlightSubmarine(int controllableUnitIndex)
    {
        for (int i = 0; i < controllableUnits.Count; i++)
        {
            controllableUnits[i].meshRenderer.material = submarineMetalMaterial;
        }

        controllableUnits[controllableUnitIndex].meshRenderer.material = submarineHighlightMaterial;
    }

    public void RemoveHighlightAllSubmarines()
    {
        for (int i = 0; i < controllableUnits.Count; i++)
        {
            controllableUnits[i].meshRenderer.material = submarineMetalMaterial;
        }
    }

    /// <summary>
    /// Checked at the start of every state update, so a unit whose Integrity reaches zero or below
    /// switches to the destroyed state whatever it was doing.
    /// </summary>
    public void EnterFromAnywhereState(ControllableUnit controllableUnit)
    {
        if (controllableUnit.Integrity <= 0)
        {
            controllableUnit.CurrentState = controllableUnitDestroyedState;
        }
    }

    /// <summary>
    /// Waits two seconds, then runs one tick for every unit each two seconds until updatingSubs is
    /// false. Setting the flag false only ends the loop at the next check. ToggleSubUpdate also
    /// stops the coroutine at once.
    /// </summary>
    IEnumerator UpdateState()
    {
        yield return updateStateDelay;

        while (updatingSubs)
        {
            for (int i = 0; i < controllableUnits.Count; i++)
            {
                try
                {
                    // Runs before the enter check, so a newly destroyed unit gets OnEnterState on
                    // this same tick.
                    EnterFromAnywhereState(controllableUnits[i]);

                    // OnEnterState runs on the tick after a state is assigned. A state returned by
                    // OnUpdateState, or set through AssignState, is entered when the next tick
                    // sees it differs from previousStateInterface.
                    if (controllableUnits[i].CurrentState != controllableUnits[i].previousStateInterface)
                    {
                        controllableUnits[i].CurrentState.OnEnterState(controllableUnits[i]);
                    }
                    // previousStateInterface must be updated before OnUpdateState. The exit check
                    // below compares the new result against it, and the next tick's enter check
                    // depends on it too.
                    controllableUnits[i].previousStateInterface = controllableUnits[i].CurrentState;
                    // Each state's OnUpdateState returns the state the unit should be in next.
                    // Returning its own instance keeps the unit where it is.
                    controllableUnits[i].CurrentState = controllableUnits[i].CurrentState.OnUpdateState(controllableUnits[i]);
                    // OnExitState runs on the old state straight away, while the matching
                    // OnEnterState for the new one waits for the next tick.
                    if (controllableUnits[i].CurrentState != controllableUnits[i].previousStateInterface)
                    {
                        controllableUnits[i].previousStateInterface.OnExitState(controllableUnits[i]);
                    }

                }
                catch (System.Exception e)
                {
                    // A failing unit is logged and reset to idle. The loop carries on with the
                    // remaining units, and one bad unit does not stop updates for the others.
                    Debug.LogError("Error in ControllableUnit update. Returning to idle state.\n" + e);
                    controllableUnits[i].CurrentState = controllableUnitIdleState;
                }


            }
            yield return updateStateDelay;
        }
    }

    /// <summary>
    /// Runs the same enter, update and exit sequence as the coroutine for a single unit, on demand.
    /// Unlike the loop, it removes the unit from idleSubs when the result is the idle state, and it
    /// catches no exceptions.
    /// </summary>
    public void UpdateState(ControllableUnit controllableUnit)
    {
        EnterFromAnywhereState(controllableUnit);

        if (controllableUnit.CurrentState != controllableUnit.previousStateInterface)
        {
            controllableUnit.CurrentState.OnEnterState(controllableUnit);
        }
        controllableUnit.previousStateInterface = controllableUnit.CurrentState;
        controllableUnit.CurrentState = controllableUnit.CurrentState.OnUpdateState(controllableUnit);

        if (controllableUnit.CurrentState == controllableUnitIdleState)
        {
            idleSubs.Remove(controllableUnit);
        }
        if (controllableUnit.CurrentState != controllableUnit.previousStateInterface)
        {
            controllableUnit.previousStateInterface.OnExitState(controllableUnit);
        }
    }

    /// <summary>
    /// Picks among construction subs that are idle and hold neither a construction nor a repair
    /// target. It returns null when there are none. On equal distance the earlier unit in
    /// controllableUnits wins, because the comparison is strict.
    /// </summary>
    public ControllableUnit GetNearestConstructionSub(Vector3 buildingPos)
    {
        List<ControllableUnit> constructionSubs = controllableUnits.Where(x => x.constructionSubmarineModule &&
                x.CurrentState == controllableUnitIdleState && x.constructionSubmarineModule.constructionTarget == null && x.constructionSubmarineModule.repairTarget == null
            ).ToList();

        if (constructionSubs.Count < 1)
        {
            return null;
        }

        ControllableUnit mostConvenientConstructionSub = constructionSubs[0];
        float currentDistance = Vector3.Distance(buildingPos, constructionSubs[0].transform.position);

        for (int i = 0; i < constructionSubs.Count; i++)
        {
            float dist = Vector3.Distance(buildingPos, constructionSubs[i].transform.position);
            if (dist < currentDistance)
            {
                currentDistance = dist;
                mostConvenientConstructionSub = constructionSubs[i];
            }
        }

        return mostConvenientConstructionSub;
    }

    public void AssignSubToConstruction(ControllableUnit controllableUnit, BuildingModule building)
    {
        // The assignment is ignored when the sub already holds either kind of target, so a sub
        // never carries both.
        if (!controllableUnit.constructionSubmarineModule.constructionTarget && !controllableUnit.constructionSubmarineModule.repairTarget)
        {
            controllableUnit.constructionSubmarineModule.constructionTarget = building;
        }
    }

    public void AssignSubToRepairBuilding(ControllableUnit controllableUnit, BuildingModule damagedBuilding)
    {
        if (!controllableUnit.constructionSubmarineModule.constructionTarget && !controllableUnit.constructionSubmarineModule.repairTarget)
        {
            controllableUnit.constructionSubmarineModule.repairTarget = damagedBuilding;
        }
    }

    /// <summary>
    /// Order of priority: a construction target, then a repair target, then returning to dock. A
    /// construction target without resources is dropped, and the code falls through to the
    /// return-to-dock logic in the same call. A repair target without resources is dropped and the
    /// unit stays idle.
    /// </summary>
    public IControllable OnUpdateConstructionSubmarineIdleState(ControllableUnit controllableUnit)
    {
        if (controllableUnit.constructionSubmarineModule.constructionTarget)
        {
            List<ResourceCapacity> targetCostList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(controllableUnit.constructionSubmarineModule.constructionTarget.buildingType);

            // God mode skips the resource check, but only for construction. Repair below still
            // needs resources.
            if (SceneReferenceController.SR.resourceController.HasRequiredResources(targetCostList) || DeveloperMode.DM.godMode)
            {
                controllableUnit.targetBuildingModule = controllableUnit.constructionSubmarineModule.constructionTarget;
                // The sub first travels to the stockpile nearest the building, not to the
                // building. It collects on arrival there.
                controllableUnit.targetStockPile = SceneReferenceController.SR.resourceController.GetNearestStockpile(controllableUnit.targetBuildingModule.transform.position);

                // ClosestPoint on the collider gives the point of the stockpile's volume nearest
                // the sub, so it stops at the edge instead of the centre.
                SetDestination(controllableUnit, controllableUnit.targetStockPile.buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
                SetReachedDestinationState(controllableUnit, controllableUnitCollectResourceState);

                return controllableUnitMovingToDestinationState;
            }
            else // remove module from unit since it doesnt have enough resources.
            {
                // The building is told first, then the target is cleared, so the building can
                // still identify the unit while deassigning.
                controllableUnit.constructionSubmarineModule.constructionTarget.DeassignUnitFromConstruction(controllableUnit);
                controllableUnit.constructionSubmarineModule.constructionTarget = null;
            }
        }
        else if (controllableUnit.constructionSubmarineModule.repairTarget)
        {
            List<ResourceCapacity> requiredRepairResources = SceneReferenceController.SR.buildingManager.GetBuildingRepairCostList(controllableUnit.constructionSubmarineModule.repairTarget.buildingType);

            if (SceneReferenceController.SR.resourceController.HasRequiredResources(requiredRepairResources))
            {


                // Repair costs leave the global stockpile now, before the sub travels, by adding
                // the negative of each amount.
                for (int i = 0; i < requiredRepairResources.Count; i++)
                {
                    SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(-requiredRepairResources[i].amount, (int)requiredRepairResources[i].resourceType);
                }

                controllableUnit.targetBuildingModule = controllableUnit.constructionSubmarineModule.repairTarget;

                //fly to world pos
                SetDestination(controllableUnit, controllableUnit.constructionSubmarineModule.repairTarget.buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
                SetReachedDestinationState(controllableUnit, controllableUnitRepairingState);

                return controllableUnitMovingToDestinationState;
            }
            else // remove module from unit since it doesnt have enough resources.
            {
                controllableUnit.constructionSubmarineModule.repairTarget.DeassignUnitFromRepair(controllableUnit);
                controllableUnit.constructionSubmarineModule.repairTarget = null;
                return controllableUnitIdleState;
            }
        }

        // A docked sub with a real docking point (index above -2) simply stays idle. Everything
        // below runs only for undocked or homeless subs.
        if (controllableUnit.isDocked && controllableUnit.targetDockingModuleIndex > -2)
        {
            return controllableUnitIdleState;
        }

        // The lines after this need homeBuildingModule to be non-null. With no fully functional
        // dock, RecalculateHomeBuilding leaves the existing home as it was.
        RecalculateHomeBuilding(controllableUnit);
        controllableUnit.targetBuildingModule = controllableUnit.homeBuildingModule;

        controllableUnit.targetDockingModuleIndex = controllableUnit.homeBuildingModule.dockModule.GetNextFreeDockingPoint();
        // destinationPosition is set directly, not through SetDestination, so SetDestinationPos is
        // not called here.
        controllableUnit.destinationPosition = controllableUnit.homeBuildingModule.dockModule.GetDockingPointPosition(controllableUnit.targetDockingModuleIndex);

        // Docking is recorded as the arrival state, and moving-to-destination is returned so the
        // next tick enters travel.
        controllableUnit.controllableUnitManager.SetReachedDestinationState(controllableUnit, controllableUnit.controllableUnitManager.controllableUnitDockingState);
        return controllableUnit.controllableUnitManager.controllableUnitMovingToDestinationState;
    }

    /// <summary>
    /// Every unit whose home is the given dock building loses its home and gets docking index -2.
    /// This makes the idle handlers send it to dock again on a later update.
    /// </summary>
    public void ResetDockingPointOnDocksDestroyed(BuildingModule destroyedDocks)
    {
        for (int i = 0; i < controllableUnits.Count; i++)
        {
            if (controllableUnits[i].homeBuildingModule != null)
            {
                if (controllableUnits[i].homeBuildingModule == destroyedDocks)
                {
                    controllableUnits[i].targetDockingModuleIndex = -2;
                    controllableUnits[i].homeBuildingModule = null;
                }
            }
        }
    }

    /// <summary>
    /// Prefers the nearest fully functional dock that has a free docking point. If none has one, it
    /// falls back to the nearest functional dock overall. With no fully functional dock, the unit
    /// keeps the home it has.
    /// </summary>
    private void RecalculateHomeBuilding(ControllableUnit controllableUnit)
    {
        // Only buildings with a dock module that report FullyFunctional are candidates.
        List<BuildingModule> docks = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.dockModule &&
                x.FullyFunctional
        ).ToList();
        if (docks.Count == 0)
        {
            return;
        }

        // Sorted nearest first, so docks[0] is the nearest dock. The strict comparison in the loop
        // leaves closestDock as docks[0].
        docks = docks.OrderBy(x => Vector3.Distance(x.transform.position, controllableUnit.transform.position)).ToList();

        BuildingModule closestDock = docks[0];
        BuildingModule temp = null;
        float currentDistance = Vector3.Distance(docks[0].transform.position, controllableUnit.transform.position);

        for (int i = 0; i < docks.Count; i++)
        {
            float dist = Vector3.Distance(docks[i].transform.position, controllableUnit.transform.position);
            if (dist < currentDistance)
            {
                currentDistance = dist;
                closestDock = docks[i];
            }

            // Because the list is sorted, the first dock with any free point becomes temp, and
            // later ones are never closer. For example, dock A at 10 units with no free point and
            // dock B at 30 with one gives B.
            if (docks[i].dockModule.dockingPoints.Where(x => x.isFree).ToList().Count > 0)
            {
                if (temp == null)
                {
                    temp = docks[i];
                }
                else if (dist < Vector3.Distance(temp.transform.position, controllableUnit.transform.position))
                {
                    temp = docks[i];
                }
            }


        }

        // A dock with a free point is preferred over the nearest full one.
        if (temp != null)
        {
            controllableUnit.homeBuildingModule = temp;
        }
        else
        {
            controllableUnit.homeBuildingModule = closestDock;
        }
    }

    /// <summary>
    /// Only an active expedition moves the sub. A completed one is reported to the exploration
    /// manager once the sub is idle, and the sub then stays idle.
    /// </summary>
    public IControllable OnUpdateExplorationSubmarineIdleState(ControllableUnit controllableUnit)
    {
        if (controllableUnit.explorationSubmarineModule.expeditionActive)
        {
            if (controllableUnit.explorationSubmarineModule.expeditionCompleted)
            {
                SceneReferenceController.SR.explorationManager.SubReturnedToBase(controllableUnit);
                return controllableUnitIdleState;
            }
            // No destination is set here, so the sub travels to whatever destinationPosition and
            // path are already stored, and waits there.
            SetReachedDestinationState(controllableUnit, controllableUnitWaitAtPositionState);
            return controllableUnitMovingToDestinationState;
        }
        return controllableUnitIdleState;
    }

    /// <summary>
    /// Transport work needs at least two buildings with a dock module. With fewer, the unit stays
    /// idle wherever it is.
    /// </summary>
    public IControllable OnUpdateTransportationSubmarineIdleState(ControllableUnit controllableUnit)
    {
        List<BuildingModule> dockingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.dockModule != null).ToList();
        if (dockingModules.Count < 2)
        {
            return controllableUnitIdleState;
        }

        for (int i = 0; i < dockingModules.Count; i++)
        {
            // The first dock building in buildingManager order with a pending route gets the unit.
            // A later dock with routes is not considered on this tick.
            if (dockingModules[i].dockModule.pendingRoutes.Count > 0)
            {
                // The unit leaves its docking point before its target and destination change.
                controllableUnit.ExitDockingPoint();

                controllableUnit.targetBuildingModule = dockingModules[i];
                SetDestination(controllableUnit, dockingModules[i].buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
                SetReachedDestinationState(controllableUnit, controllableUnitWaitAtPositionState);
                return controllableUnitMovingToDestinationState;
            }
            else if (i == dockingModules.Count - 1)
            {

                // return to base
                if (!controllableUnit.isDocked || (controllableUnit.isDocked && controllableUnit.targetDockingModuleIndex <= -2))
                {
                    // This runs only when the last dock was reached without finding routes, and
                    // only if the unit is not docked or has an index at or below -2. It repeats
                    // the construction handler's return-to-dock steps.
                    RecalculateHomeBuilding(controllableUnit);
                    controllableUnit.targetBuildingModule = controllableUnit.homeBuildingModule;

                    controllableUnit.targetDockingModuleIndex = controllableUnit.homeBuildingModule.dockModule.GetNextFreeDockingPoint();
                    controllableUnit.destinationPosition = controllableUnit.homeBuildingModule.dockModule.GetDockingPointPosition(controllableUnit.targetDockingModuleIndex);

                    controllableUnit.controllableUnitManager.SetReachedDestinationState(controllableUnit, controllableUnit.controllableUnitManager.controllableUnitDockingState);
                    return controllableUnit.controllableUnitManager.controllableUnitMovingToDestinationState;
                }
            }
        }
        // Also reached by a docked unit that holds a real docking point when no dock has routes.
        return controllableUnitIdleState;
    }

    /// <summary>
    /// On a completed expedition the unit moves back to its stored destination, its docking point,
    /// and docks on arrival. If no expedition is active it keeps re-travelling to the stored destination and
    /// waits there.
    /// </summary>
    public IControllable OnUpdateExplorationWaitAtPositionState(ControllableUnit controllableUnit)
    {
        if (controllableUnit.explorationSubmarineModule.expeditionActive)
        {
            if (controllableUnit.explorationSubmarineModule.expeditionCompleted)
            {
                SetDestination(controllableUnit, controllableUnit.destinationPosition);
                SetReachedDestinationState(controllableUnit, controllableUnitDockingState);
                return controllableUnitMovingToDestinationState;
            }
            // While the expedition is underway and not yet completed, the sub holds position with
            // no new path.
            return controllableUnitWaitAtPositionState;
        }
        SetDestination(controllableUnit, controllableUnit.destinationPosition);
        SetReachedDestinationState(controllableUnit, controllableUnitWaitAtPositionState);
        return controllableUnitMovingToDestinationState;
    }

    /// <summary>
    /// Each guard returns idle: the module is inactive, there are no mining relays, or no relay is
    /// targeted. Otherwise the sub either mines the relay's lowest resource or its chosen target
    /// resource.
    /// </summary>
    public IControllable OnUpdateMiningSubmarineIdleState(ControllableUnit controllableUnit)
    {
        if (!controllableUnit.miningSubmarineModule.isActive)
        {
            return controllableUnitIdleState;
        }

        // Relays are counted from the resource manager, while the stockpile limits below come from
        // the resource controller.
        if (SceneReferenceController.SR.resourceManager.miningRelayBuildingModules.Count <= 0)
        {
            return controllableUnitIdleState;
        }

        if (controllableUnit.miningSubmarineModule.targetMiningRelayModule == null)
        {
            return controllableUnitIdleState;
        }

        if (controllableUnit.miningSubmarineModule.isMiningLowestResource)
        {
            Resource lowestResourceFromMiningRelay = controllableUnit.miningSubmarineModule.targetMiningRelayModule.GetLowestResource();
            // No lowest resource from the relay leaves the sub idle.
            if (!lowestResourceFromMiningRelay)
            {
                return controllableUnit.controllableUnitManager.controllableUnitIdleState;
            }

            //if resource stockpile for specific resource is full dont let the submarines mine
            if (SceneReferenceController.SR.resourceController.isResourceStockpileLimitReached((int)lowestResourceFromMiningRelay.resourceType))
            {
                return controllableUnitIdleState;
            }

            // In lowest-resource mode, the target is replaced with the relay's current lowest
            // resource on every idle update.
            controllableUnit.miningSubmarineModule.targetResourceToMine = lowestResourceFromMiningRelay;

            SetDestination(controllableUnit, controllableUnit.miningSubmarineModule.targetResourceToMine.transform.position);
            SetReachedDestinationState(controllableUnit, controllableUnitMiningState);
            return controllableUnitMovingToDestinationState;
        }
        else if (controllableUnit.miningSubmarineModule.targetResourceToMine != null)
        {
            // The flag is set true, then cleared when that resource's stockpile is at its limit,
            // so it reflects the latest check.
            controllableUnit.miningSubmarineModule.ableToMineTargetResource = true;
            //if resource stockpile for specific resource is full dont let the submarines mine
            if (SceneReferenceController.SR.resourceController.isResourceStockpileLimitReached((int)controllableUnit.miningSubmarineModule.targetResourceToMine.resourceType))
            {
                controllableUnit.miningSubmarineModule.ableToMineTargetResource = false;
                return controllableUnitIdleState;
            }


            SetDestination(controllableUnit, controllableUnit.miningSubmarineModule.targetResourceToMine.transform.position);
            SetReachedDestinationState(controllableUnit, controllableUnitMiningState);
            return controllableUnitMovingToDestinationState;
        }

        return controllableUnitIdleState;
    }

    /// <summary>
    /// Hunting needs a cloning lab in buildingManager and the module's hunting flag. It sends the
    /// sub toward the first animal in allAnimals order that is within captureRadius and not
    /// leaving.
    /// </summary>
    public IControllable OnUpdateHuntingSubmarineIdleState(ControllableUnit controllableUnit)
    {
        BuildingModule cloningLab = buildingManager.buildingModules.FirstOrDefault(x => x.buildingType == BuildingTypesEnum.CloningLab);
        if (cloningLab == null)
        {
            return controllableUnitIdleState;
        }

        if (!controllableUnit.huntingSubmarineModule.hunting)
        {
            return controllableUnitIdleState;
        }

        // The cloning lab is set as the target building before any animal is found, so it stays
        // set even when the handler returns idle.
        controllableUnit.targetBuildingModule = cloningLab;

        List<AnimalInstance> fishToCapture = new List<AnimalInstance>();

        // Both branches select every animal not marked for capture that has an animal object.
        if (controllableUnit.huntingSubmarineModule.catchingSpecificGenomeType)
        {
            fishToCapture = controllableUnit.wildlifeManager.allAnimals.Where(x => !x.markedForCapture && x.animalObject != null).ToList();
        }
        else
        {
            fishToCapture = controllableUnit.wildlifeManager.allAnimals.Where(x => !x.markedForCapture && x.animalObject != null).ToList();
        }


        for (int i = 0; i < fishToCapture.Count; i++)
        {
            // The pooled object supplies the live position and current state used in the check
            // below.
            ObjectToPool animalObject = controllableUnit.wildlifeManager.wildlifeObjectPoolManager.GetAnimalObject(fishToCapture[i]);

            //only send the sub to a fish it can capture at the moment.
            if (Vector3.Distance(animalObject.transform.position, controllableUnit.transform.position) <= controllableUnit.huntingSubmarineModule.captureRadius && animalObject.animal.currentStateInterface != this.wildlifeManager.animalLeaveState)
            {
                // Locking in marks the animal as assigned through AssignUnitForCapture, and
                // refreshes its animal object from the pool.
                controllableUnit.huntingSubmarineModule.targetAnimal = animalObject.animal;
                controllableUnit.huntingSubmarineModule.targetAnimal.AssignUnitForCapture();

                controllableUnit.huntingSubmarineModule.targetAnimal.animalObject = wildlifeManager.wildlifeObjectPoolManager.GetAnimalObject(controllableUnit.huntingSubmarineModule.targetAnimal);
                // The nearest stockpile is chosen at the sub's current position, before the chase.
                controllableUnit.targetStockPile = GetNearestStockpile(controllableUnit.transform.position);
                controllableUnit.huntingSubmarineModule.targetFishLockedIn = true;

                SetDestination(controllableUnit, controllableUnit.huntingSubmarineModule.targetAnimal.animalObject.transform.position);
                SetReachedDestinationState(controllableUnit, controllableUnitCollectResourceState);
                return controllableUnitMovingToDestinationState;
            }
        }

        return controllableUnitIdleState;
    }

    public void AssignState(ControllableUnit controllableUnit, IControllable newstate)
    {
        controllableUnit.CurrentState = newstate;
    }

    /// <summary>
    /// False when the unit holds nothing, even if nothing is required. Otherwise every required
    /// type must be present with at least the required amount. For example, holding 3 of a type
    /// that needs 5 gives false.
    /// </summary>
    public bool isHoldingRequiredResources(ControllableUnit controllableUnit, List<ResourceCapacity> allRequiredResources)
    {
        if (controllableUnit.allHoldingResources.Count <= 0)
        {
            return false;
        }
        else
        {
            for (int i = 0; i < allRequiredResources.Count; i++)
            {
                // Only the first holding entry of each type is checked.
                ResourceCapacity resourceType = controllableUnit.allHoldingResources.FirstOrDefault(x => x.resourceType == allRequiredResources[i].resourceType);
                if (resourceType == null) return false;
                if (resourceType.amount < allRequiredResources[i].amount) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Stores the destination on the unit and passes it to the unit's own SetDestinationPos.
    /// </summary>
    public void SetDestination(ControllableUnit controllableUnit, Vector3 destinationPosition)
    {
        controllableUnit.destinationPosition = destinationPosition;
        controllableUnit.SetDestinationPos(destinationPosition);
    }

    /// <summary>
    /// Records the state the unit should take once the move ends. The idle handlers pair it with
    /// returning the moving-to-destination state.
    /// </summary>
    public void SetReachedDestinationState(ControllableUnit controllableUnit, IControllable controllableUnitDoState)
    {
        controllableUnit.onDestinationReachedState = controllableUnitDoState;
    }

    /// <summary>
    /// There must be at least one building with a stockpile module, or stockPiles[0] throws. On
    /// equal distance the earlier building in buildingModules wins.
    /// </summary>
    public BuildingModule GetNearestStockpile(Vector3 currentPosition)
    {
        List<BuildingModule> stockPiles = buildingManager.buildingModules.Where(x => x.stockpileModule != null).ToList();
        BuildingModule currentStockPile = stockPiles[0];
        for (int i = 0; i < stockPiles.Count; i++)
        {
            if (Vector3.Distance(currentPosition, stockPiles[i].transform.position) < Vector3.Distance(currentPosition, currentStockPile.transform.position))
            {
                currentStockPile = stockPiles[i];
            }
        }
        return currentStockPile;
    }

    /// <summary>
    /// Saves one SubmarineType per unit in controllableUnits order, together with the mineable
    /// resource list.
    /// </summary>
    public object SaveData()
    {
        List<SubmarineType> submarineTypes = new List<SubmarineType>();
        for (int i = 0; i < controllableUnits.Count; i++)
        {
            submarineTypes.Add(controllableUnits[i].submarineType);
        }
        return new SaveEntityData()
        {
            submarineTypes = submarineTypes,
            mineableResources = mineableResources
        };
    }

    public void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;

        // Only mineableResources is read back from the saved data.
        mineableResources = data.mineableResources;
    }

    /// <summary>
    /// Gives the unit its manager references and adds it to controllableUnits, which puts it in
    /// FixedUpdate and the state loop. It reparents any area-of-effect object under
    /// controllableUnitParent, and switches on the module behaviours that the idle handlers check.
    /// </summary>
    public void SubmarineSetup(ControllableUnit controllableUnit)
    {
        controllableUnit.resourceController = resourceController;
        controllableUnits.Add(controllableUnit);
        controllableUnit.controllableUnitManager = this;
        controllableUnit.wildlifeManager = wildlifeManager;
        controllableUnit.buildingManager = buildingManager;
        controllableUnit.objectPlacement = SceneReferenceController.SR.objectPlacement;
        controllableUnit.gameObject.GetComponent<ClickableObject>().objectPlacement = SceneReferenceController.SR.objectPlacement;

        if (controllableUnit.hasAreaOfEffect)
        {
            controllableUnit.objectAreaOfEffect.gameObject.transform.parent = controllableUnitParent.transform;
        }

        if (controllableUnit.explorationSubmarineModule != null)
        {
            // The name is generated before the unit joins explorationSubs, so only names of units
            // already registered count as taken.
            controllableUnit.explorationSubmarineModule.subName = GenerateUniqueSubName();
            if (!explorationManager.explorationSubs.Contains(controllableUnit))
            {
                explorationManager.explorationSubs.Add(controllableUnit);
            }
        }

        if (controllableUnit.miningSubmarineModule != null)
        {
            // Mining and hunting flags are enabled here. Without them,
            // OnUpdateMiningSubmarineIdleState and OnUpdateHuntingSubmarineIdleState keep the unit
            // idle.
            controllableUnit.miningSubmarineModule.isActive = true;
        }


        if (controllableUnit.huntingSubmarineModule != null)
        {
            controllableUnit.huntingSubmarineModule.hunting = true;
        }
        controllableUnit.transform.SetParent(controllableUnitParent);
    }

    /// <summary>
    /// Calls OnLoad on the unit's current state. A unit with no state is logged and skipped.
    /// </summary>
    public void LoadState(ControllableUnit controllableUnit)
    {
        if (controllableUnit.CurrentState != null)
        {
            controllableUnit.CurrentState.OnLoad(controllableUnit);
        }
        else
        {
            Debug.LogError("No state to load for current drone");
        }
    }

    public void OnLoadGameControllableUnitStates()
    {
        for (int i = 0; i < controllableUnits.Count; i++)
        {
            LoadState(controllableUnits[i]);
        }
    }

    /// <summary>
    /// Tries each localized key with suffix 1, then all keys with suffix 2, and so on. It returns
    /// the first name not held by a registered exploration sub. For example, if every key with " 1"
    /// is taken, the next name is the first key with " 2". The loop ends because only finitely many
    /// names can be taken.
    /// </summary>
    string GenerateUniqueSubName()
    {
        List<string> subNames = new List<string>();
        int currentIteration = 1;
        string subName = "";

        for (int j = 0; j < explorationManager.explorationSubs.Count; j++)
        {
            subNames.Add(explorationManager.explorationSubs[j].explorationSubmarineModule.subName);
        }

        while (true)
        {
            for (int i = 0; i < uniqueExplorationSubNameKeys.Count; i++)
            {
                // The name is formatted as the localized text, a space and the iteration number,
                // so names depend on the active language when they are created.
                subName = string.Format("{0} {1}", LocalizationManager.Localize(uniqueExplorationSubNameKeys[i]), currentIteration);

                if (!subNames.Contains(subName)) return subName;
            }

            currentIteration++;
        }
    }

    /// <summary>
    /// Returns the stored first row for that type itself, not a copy, so a caller that changes it
    /// changes the table.
    /// </summary>
    public List<int> GetSubmarineCostList(int submarineType)
    {
        List<int> listToReturn = new List<int>();

        listToReturn = submarineResourceCostList[submarineType][0];

        return listToReturn;
    }

    /// <summary>
    /// Pairs each positive cost with its resource index. For example, costs [0,5,0,3] become costs
    /// [5,3] and types [1,3]. Each pair is then compared against the player's totals.
    /// </summary>
    public bool CheckResourcesForSubmarine(int submarineType)
    {
        List<int> allResourceCosts = new List<int>();
        List<int> submarineCost = new List<int>();
        List<int> resourceType = new List<int>();

        allResourceCosts = GetSubmarineCostList(submarineType);

        for (int i = 0; i < allResourceCosts.Count; i++)
        {
            if (allResourceCosts[i] > 0)
            {
                submarineCost.Add(allResourceCosts[i]);
                resourceType.Add(i);
            }
        }
        bool enoughResoucesAreAvailable = true;
        for (int i = 0; i < submarineCost.Count; i++)
        {
            if (resourceController.allResources[resourceType[i]] < submarineCost[i])
            {
                enoughResoucesAreAvailable = false;
            }
        }

        // Instant build mode overrides a failed check after it has run, so no alert is shown in
        // that mode.
        if (DeveloperMode.DM.instantBuildMode) enoughResoucesAreAvailable = true;

        if (!enoughResoucesAreAvailable)
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_AlertNotEnoughResourcesToProduceVehicleText", OutcomePanels.Invalid);
        }

        return enoughResoucesAreAvailable;
    }

    /// <summary>
    /// The parameter named buildingType is used as the submarine type index into the cost table.
    /// </summary>
    public void DeductPlayerResourcesForSubmarine(int buildingType, bool deductResources)
    {
        if (deductResources)
        {
            List<int> allResourceCosts = new List<int>();
            List<int> submarineCost = new List<int>();
            List<int> resourceType = new List<int>();

            allResourceCosts = GetSubmarineCostList(buildingType);

            for (int i = 0; i < allResourceCosts.Count; i++)
            {
                if (allResourceCosts[i] > 0)
                {
                    submarineCost.Add(allResourceCosts[i]);
                    resourceType.Add(i);
                }
            }

            // All costs are checked before any is deducted, so a shortfall shows an alert and
            // takes nothing. The check also runs in instant build mode.
            for (int i = 0; i < submarineCost.Count; i++)
            {
                if (resourceController.allResources[resourceType[i]] < submarineCost[i])
                {
                    SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_AlertNotEnoughResourcesToProduceVehicleText", OutcomePanels.Invalid);
                    return;
                }
            }


            // Instant build mode skips the deduction but not the check above.
            if (!DeveloperMode.DM.instantBuildMode)
            {
                for (int i = 0; i < submarineCost.Count; i++)
                {
                    SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(-submarineCost[i], resourceType[i]);
                }
            }

        }
    }

    /// <summary>
    /// Only the exploration type is handled. It returns the first exploration unit, in
    /// controllableUnits order, that is not on an expedition, or null. Any other type gives null.
    /// </summary>
    public ControllableUnit GetAvailableSubmarine(SubmarineType type)
    {
        ControllableUnit availableControllableUnit = null;

        if (type == SubmarineType.Exploration)
        {
            List<ControllableUnit> tmp = controllableUnits.Where(x => x.explorationSubmarineModule != null).ToList();
            for (int i = 0; i < tmp.Count; i++)
            {
                if (!tmp[i].explorationSubmarineModule.expeditionActive)
                {
                    availableControllableUnit = tmp[i];
                    break;
                }
            }
        }

        return availableControllableUnit;
    }

    public void ClickToMoveSubmarine(ControllableUnit clickedControllableUnit, Vector3 newPosition)
    {
        // The unit leaves its dock first. Its state is then set directly, and the state loop runs
        // OnEnterState for moving on its next tick. On arrival the unit goes idle.
        clickedControllableUnit.ExitDockingPoint();
        if (clickedControllableUnit.pathLinerenderer == null)
        {
            clickedControllableUnit.ActivatePathLinerenderer();
        }

        AssignState(clickedControllableUnit, controllableUnitMovingToDestinationState);
        SetDestination(clickedControllableUnit, newPosition);
        SetReachedDestinationState(clickedControllableUnit, controllableUnitIdleState);
    }

    public void AddToMaxSubmarineAmount(int value)
    {
        // Goes through the property so the submarine tooltip refreshes.
        CurrentMaxSubmarineAmount += value;
    }

    public int GetSubmarineCount(SubmarineType submarineType)
    {
        return controllableUnits.Count(x => x.submarineType == submarineType);
    }

    /// <summary>
    /// Releases the target building's gathering, repair and construction assignments and any mining
    /// relay assignment. For exploration subs it also kills crew in roles and spawns a wreck. It
    /// then removes the unit, refunds its cost, clears its path line and tag subscriptions, and
    /// destroys its GameObject.
    /// </summary>
    public void DestroyControllableUnit(ControllableUnit controllableUnit, bool requiresMessage = false)
    {
        if (controllableUnit.targetBuildingModule != null)
        {
            BuildingModule bModule = controllableUnit.targetBuildingModule;
            bModule.DeassignResourceGatheringUnit(controllableUnit);
            bModule.DeassignUnitFromRepair(controllableUnit);
            bModule.DeassignUnitFromConstruction(controllableUnit);
        }

        if (controllableUnit.miningSubmarineModule != null)
        {
            if (controllableUnit.miningSubmarineModule.targetMiningRelayModule != null)
            {
                // The unit is unassigned from its resource first and from the relay second.
                controllableUnit.miningSubmarineModule.targetMiningRelayModule.UnassignMiningSubmarineFromResource(controllableUnit, false);
                controllableUnit.miningSubmarineModule.targetMiningRelayModule.UnassignFromMiningRelay(controllableUnit);
            }
        }
        // This branch reads explorationSubmarineModule, so a unit with the Exploration type must
        // carry that module.
        if (controllableUnit.submarineType == SubmarineType.Exploration)
        { // remove from expedition subs
            explorationManager.explorationSubs.Remove(controllableUnit);

            if (controllableUnit.explorationSubmarineModule.submarineRoles.Count > 0)
            {
                for (int i = 0; i < controllableUnit.explorationSubmarineModule.submarineRoles.Count; i++)
                {
                    if (controllableUnit.explorationSubmarineModule.submarineRoles[i].crewMemberInRole != null)
                    {
                        Crew crewMember = controllableUnit.explorationSubmarineModule.submarineRoles[i].crewMemberInRole;
                        SceneReferenceController.SR.crewManager.crewDeathManager.KillCrew(crewMember, CrewDeathType.Drowned, true);
                    }
                }
            }

            // spawn destroyed exploration sub
            GameObject floatingElement = Instantiate(destroyedSubPrefab);
            // The wreck is set up from the unit before the unit's GameObject is destroyed at the
            // end.
            DestroyedSubmarine destroyedSub = floatingElement.GetComponent<DestroyedSubmarine>();
            destroyedSub.Initialize(controllableUnit);
        }

        controllableUnits.Remove(controllableUnit);

        if (requiresMessage)
        {
            SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(DestroyedControllableUnitMessage, null);
        }

        // The refund is the unit's full build cost from the table, as ResourceCapacity entries,
        // whatever it held.
        List<ResourceCapacity> allResourcesFromUnit = SceneReferenceController.SR.controllableUnitManager.GetSubmarineCostList(controllableUnit.submarineType);

        SceneReferenceController.SR.buildingManager.ReturnResources(allResourcesFromUnit, true);

        controllableUnit.DeactivatePathLinerenderer();
        controllableUnit.UnsubscribeTagFunctions();
        // A second removal, after the first one, has no effect on the collection.
        controllableUnits.Remove(controllableUnit);

        Destroy(controllableUnit.gameObject);
    }

    /// <summary>
    /// Converts a type's first cost row into ResourceCapacity entries, one per positive cost, with
    /// the index cast to ResourceType. For example, [0,5,0,3] gives type 1 amount 5 and type 3
    /// amount 3. A missing table logs an error and returns an empty list.
    /// </summary>
    public List<ResourceCapacity> GetSubmarineCostList(SubmarineType submarineType)
    {
        if (submarineResourceCostList == null)
        {
            Debug.LogError("No Submarine cost sheet found");
            return new List<ResourceCapacity>(0);
        }

        List<int> costList = submarineResourceCostList[(int)submarineType][0];

        List<ResourceCapacity> list = new List<ResourceCapacity>(0);

        for (int i = 0; i < costList.Count; i++)
        {
            if (costList[i] > 0)
            {
                ResourceCapacity newResourceCost = new ResourceCapacity();
                newResourceCost.resourceType = (ResourceType)i;
                newResourceCost.amount = costList[i];

                list.Add(newResourceCost);
            }
        }

        return list;
    }

    /// <summary>
    /// The shape SaveData returns and LoadData casts back, so both must use this struct.
    /// </summary>
    [System.Serializable]
    private struct SaveEntityData
    {
        public List<SubmarineType> submarineTypes;
        public List<ResourceType> mineableResources;
    }
}
