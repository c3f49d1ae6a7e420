/*
 * Represents one player-controlled submarine, with references to scene managers and optional role
 * modules, its state objects, targets, docking data, integrity and light exposure. State changes
 * go through CurrentState, which rebuilds StateDescription and raises OnSubStatusChange. The
 * manager re-evaluates state when a path ends or integrity reaches zero. When the pathfinder
 * returns a path, OnPathComplete builds per-node height offsets, speeds and accelerations, then
 * either starts moving or flags a turn first. Saving reduces references to unique IDs or state
 * indices, with "-1" meaning none, and LoadData resolves them back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class ControllableUnit : MoveableObject, ISaveable
{
    [Header("General References")]
    public MenuControllerClickableObject menuControllerClickableObject;
    public ControllableUnitManager controllableUnitManager;
    public WildlifeManager wildlifeManager;
    public ResourceController resourceController;
    public BuildingManager buildingManager;
    public GameObject visableObject;
    public GameObject lightObject;
    public Animator animatorController;

    [Header("Modules")]
    public Seeker seeker;
    public ConstructionSubmarineModule constructionSubmarineModule;
    public MiningSubmarineModule miningSubmarineModule;
    public HuntingSubmarineModule huntingSubmarineModule;
    public ExplorationSubmarineModule explorationSubmarineModule;
    public TransportationSubmarineModule transportationSubmarineModule;

    [Header("Type")]
    public SubmarineType submarineType;
    [Header("State")]
    public IControllable currentState;
    public IControllable previousStateInterface;
    public IControllable onDestinationReachedState;
    public EventHandler<ControllableUnit> OnSubStatusChange;
    public string StateDescription;
    /// <summary>
    /// Assigning the same state is ignored; otherwise StateDescription is rebuilt from the new
    /// state and subscribers are notified. Writing the currentState field directly, as LoadData
    /// does, skips both steps.
    /// </summary>
    public IControllable CurrentState
    {
        get { return currentState; }
        set
        {
            if (value != currentState)
            {
                currentState = value;
                StateDescription = currentState.SetControllableUnitText(this);

                OnSubStatusChange?.Invoke(this, this);
            }
        }
    }
    [Header("Target")]
    public Vector3 destinationPosition;
    public float[] pathOffsets;

    public float[] speeds;
    public float[] accelerations;

    public BuildingModule targetBuildingModule;
    public BuildingModule targetStockPile;

    public LineRenderer pathLinerenderer;
    public ParticleSystem bubbleTrail;

    //Resource Gathering
    [Header("Resource Gathering")]
    public List<ResourceCapacity> allHoldingResources = new List<ResourceCapacity>();

    //The Hub
    public BuildingModule homeBuildingModule;
    /// <summary>
    /// A value of -2 means no docking point is held, and ExitDockingPoint then does nothing. A
    /// value of -1 makes RotateInDock turn away from the home building. A value of 0 or more
    /// indexes the home dock module's dockingPoints.
    /// </summary>
    public int targetDockingModuleIndex = -2;
    public bool isDocked;

    /// <summary>
    /// Reused buffer that UpdatePathLineRenderer refills with the remaining path.
    /// </summary>
    private List<Vector3> pathPoints = new List<Vector3>(0);
    public int targetPathPoint = 2;

    [Header("Light")]
    private bool isLit;
    /// <summary>
    /// Assigning the current value returns early, so the threat manager's list is only touched on a
    /// real change. Going dark adds the sub as attackable only while Integrity is above zero, and
    /// becoming lit removes it.
    /// </summary>
    public bool IsLit
    {
        get { return isLit; }
        set
        {
            if (isLit == value)
            {
                return;
            }

            isLit = value;

            if (!isLit && Integrity > 0)
            {
                SceneReferenceController.SR.threatManager.attackableControllableUnits.Add(this);
            }
            else if (isLit)
            {
                SceneReferenceController.SR.threatManager.attackableControllableUnits.Remove(this);
            }
        }
    }
    [Header("Position")]
    public float restingYPosition = 25;


    public int pathLength;

    [Header("Integrity")]
    public int integrity = 100;
    /// <summary>
    /// Values at or below zero are clamped to 0, the sub is dropped from the attackable units and
    /// the manager re-evaluates its state. This happens on every such assignment, even when
    /// integrity is already 0, and no upper bound is applied.
    /// </summary>
    public int Integrity
    {
        get { return integrity; }
        set
        {
            integrity = value;
            if (integrity <= 0)
            {
                integrity = 0;
                SceneReferenceController.SR.threatManager.attackableControllableUnits.Remove(this);
                SceneReferenceController.SR.controllableUnitManager.UpdateState(this);
            }
        }
    }

    [Header("Other")]
    public GameObject visualMeshGameObject;
    public Renderer meshRenderer;

    public SavableEntity savableEntity;

    private void Start()
    {
        // Only new games get the idle state here; loaded games restore their state through
        // LoadData.
        if (!SceneReferenceController.SR.persistantController.isLoadedGame)
        {
            SceneReferenceController.SR.controllableUnitManager.AssignState(this, SceneReferenceController.SR.controllableUnitManager.controllableUnitIdleState);
        }
    }

    public void OnTargetReached()
    {
        bubbleTrail.Stop();

        controllableUnitManager.UpdateState(this);
        SetAnimatorBool("Moving", false);
    }

    #region Clickable Object Functions
    public override void HoverEnter()
    {
        // Hover highlighting is suppressed while the sub is selected, so ending a hover does not
        // clear the selection highlight.
        if (!lockObjectHighlight)
        {
            visualMeshGameObject.gameObject.layer = ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER;
        }
    }
    public override void HoverExit()
    {
        if (!lockObjectHighlight)
        {
            visualMeshGameObject.gameObject.layer = ClickableObject.HIGHLIGHT_OFF_DEFAULT_LAYER;
        }
    }
    public override void Select()
    {
        visualMeshGameObject.gameObject.layer = ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER;
        lockObjectHighlight = true;
    }
    public override void Deselect()
    {
        visualMeshGameObject.gameObject.layer = ClickableObject.HIGHLIGHT_OFF_DEFAULT_LAYER;
        lockObjectHighlight = false;
    }

    #endregion

    public void InLight(bool b)
    {
        IsLit = b;
    }

    public override void OnPathComplete(Path p)
    {
        // An errored or empty path is logged and dropped, and no movement starts.
        if (p.error || p.vectorPath == null || p.vectorPath.Count <= 0)
        {
            Debug.LogError("Not a valid path: MoveableObject");
            return;
        }
        Vector3 vectorToFirstPathPoint = p.vectorPath[0] - transform.position;
        // The second point is aimed at when there are two or more points, otherwise the only one.
        // The vector is flattened so only the horizontal heading counts.
        if (p.vectorPath.Count > 1)
        {
            vectorToFirstPathPoint = p.vectorPath[1] - transform.position;
        }
        vectorToFirstPathPoint.y = 0;

        Vector3 forward = transform.forward;
        forward.y = 0;

        // SignedAngle returns degrees, so this value is an angle. Within 1 degree of straight
        // ahead the sub moves at once; otherwise it stores the heading and sets requiresRotation
        // to turn first.
        float dot = Vector3.SignedAngle(vectorToFirstPathPoint, forward, Vector3.up);

        pathLength = p.vectorPath.Count;
        bubbleTrail.Play();
        // The offset, speed and acceleration arrays are built before branching, so they exist
        // whether movement starts now or after the turn.
        GetHeightPath(p);
        if (SYLALIAUtilities.EqualsWithErrorMargin(Mathf.Abs(dot), 0f, 1f))
        {
            StartMovement();
        }
        else
        {
            requiresRotation = true;
            targetDirection = vectorToFirstPathPoint;
        }


    }
    public void IdleAnimation(float scale = 1f)
    {
        // Perlin noise sampled at position times elapsed time varies slowly, roughly between 0 and
        // 1. Times scale, it becomes a vertical bob applied only to the visible child.
        float y = Mathf.PerlinNoise(transform.position.x * Time.time * 0.000040f, transform.position.z * Time.time * 0.000040f) * scale;
        if (visableObject != null)
        {
            visableObject.transform.position =
            new Vector3(transform.position.x,
            transform.position.y + y,
            transform.position.z); ;
        }
    }
    /// <summary>
    /// Builds one entry per pathfinding node, from p.path rather than the smoothed vectorPath.
    /// Every speed starts at 3. Each node's tag sets its height offset: 3 for the open-water tags,
    /// 19 for both building tags, 16 for tunnels and 0 for other tags.
    /// </summary>
    void GetHeightPath(Path p)
    {
        movingObjectPathfinding.currentNodeIndex = 0;
        pathOffsets = new float[p.path.Count];
        speeds = new float[p.path.Count];
        accelerations = new float[p.path.Count];
        for (int g = 0; g < speeds.Length; g++)
        {
            speeds[g] = 3;
        }

        bool ascend = false;

        // The final node is skipped here and copies its neighbour's offset at the end.
        for (int i = 0; i < p.path.Count - 1; i++)
        {
            SeekerTag tag = (SeekerTag)Enum.ToObject(typeof(SeekerTag), p.path[i].Tag);

            switch (tag)
            {
                case (SeekerTag.Default):
                    pathOffsets[i] = 3;
                    break;

                case (SeekerTag.HeavyPenalty):
                    pathOffsets[i] = 3;
                    break;

                case (SeekerTag.Restricted):
                    pathOffsets[i] = 3;
                    break;

                case (SeekerTag.BuildingTall):
                    // SetPathOffsets also raises every earlier node, so the path climbs once and
                    // holds the highest height seen so far.
                    SetPathOffsets(19, i, ref ascend);
                    break;

                case (SeekerTag.Tunnel):
                    SetPathOffsets(16, i, ref ascend);
                    break;

                case (SeekerTag.BuildingShort):
                    SetPathOffsets(19, i, ref ascend);
                    break;

                default:
                    pathOffsets[i] = 0;
                    break;
            }
        }
        // Scanning backwards finds the last node whose tag is not Default. From that node to the
        // end, speed becomes the count of nodes left, including that node. For 10 nodes with the
        // last non-Default at index 7, speeds 7 to 9 become 3. If every node is Default, all
        // speeds stay 3.
        for (int i = p.path.Count - 1; i >= 0; i--)
        {
            SeekerTag tag = (SeekerTag)Enum.ToObject(typeof(SeekerTag), p.path[i].Tag);
            if (tag != SeekerTag.Default)
            {
                for (int j = i; j < p.path.Count; j++)
                {
                    speeds[j] = p.path.Count - i;
                }
                break;
            }
        }
        for (int k = 0; k < speeds.Length; k++)
        {
            // Acceleration is a tenth of speed, clamped to 0..1. Speed 3 gives 0.3, and speeds of
            // 10 or more give 1.
            accelerations[k] = Mathf.Clamp(speeds[k] / 10, 0, 1);
        }
        if (p.path.Count >= 2)
        {
            // The final node takes the previous node's height. A one-node path keeps 0 there.
            pathOffsets[p.path.Count - 1] = pathOffsets[p.path.Count - 2];
        }
    }
    /// <summary>
    /// Sets node i to value and lifts every node from 0 to i to it. If an earlier node is already
    /// higher, the method restarts with that higher value, so offsets up to i end at the maximum
    /// seen. Only the first call on a path, while ascend is still false, writes speeds[j] = i.
    /// Example: offsets 3,3 then a building at i = 2 give 19,19,19 with speeds 2,2,2. A tunnel
    /// later at i = 4 finds 19 and raises nodes 0 to 4 to 19.
    /// </summary>
    public void SetPathOffsets(float value, int i, ref bool ascend)
    {
        pathOffsets[i] = value;
        for (int j = 0; j <= i; j++)
        {
            if (pathOffsets[j] > value)
            {
                SetPathOffsets(pathOffsets[j], i, ref ascend);
                return;
            }
            pathOffsets[j] = value;
            if (ascend == false)
            {
                speeds[j] = i;
            }
        }
        if (ascend == false)
        {
            ascend = true;
        }
    }
    [Serializable]
    struct SaveEntityData
    {
        public SerializableVector3 position;
        public SerializableVector3 rotation;

        public SubmarineType submarineType;
        public List<ResourceCapacity> allHoldingResources;

        public SerializableVector3 destinationPosition;
        public int previousStateIndex;
        public int currentStateIndex;
        public int onDestinationtStateIndex;
        public int targetDockingPointIndex;
        public string targetBuildingModuleUID;
        public string targetStockPileUID;
        public string homeBuildingUID;
        public bool isCurrentlyDocked;
        public bool areLightsOn;

        public float[] pathOffsets;
        public float[] speeds;
        public float[] accelerations;

        //Module data
        public string constructionTargetUID;

        public string repairTargetUID;
    }
    /// <summary>
    /// Missing references are saved as the ID "-1", which LoadData treats as none.
    /// </summary>
    public object SaveData()
    {
        //Save off reference to the target module
        string savedTargetBuilingModuleUID = "-1";
        if (targetBuildingModule != null)
        {
            savedTargetBuilingModuleUID = targetBuildingModule.savableEntity.uniqueID;
        }

        string savedHomeBuldingModuleUID = "-1";
        if (homeBuildingModule != null)
        {
            savedHomeBuldingModuleUID = homeBuildingModule.savableEntity.uniqueID;
        }

        string savedStockPileUID = "-1";
        if (targetStockPile != null)
        {
            savedStockPileUID = targetStockPile.savableEntity.uniqueID;
        }

        //Save module data
        string savedConstructionTargetUID = "-1";
        string savedRepairTargetUID = "-1";
        // A repair target takes precedence: when one is set, the construction target is not saved.
        if (constructionSubmarineModule)
        {
            if (constructionSubmarineModule.repairTarget)
            {
                savedRepairTargetUID = constructionSubmarineModule.repairTarget.savableEntity.uniqueID;
            }
            else if (constructionSubmarineModule.constructionTarget)
            {
                savedConstructionTargetUID = constructionSubmarineModule.constructionTarget.savableEntity.uniqueID;
            }
        }

        // States are stored as indices into the manager's allControllableUnitState list, and
        // IndexOf yields -1 for a null or unlisted state. Lights are saved as the light object's
        // active flag, or off when there is no light object.
        return new SaveEntityData()
        {
            position = transform.position,
            rotation = transform.rotation.eulerAngles,

            submarineType = submarineType,
            allHoldingResources = allHoldingResources,

            destinationPosition = destinationPosition,
            previousStateIndex = controllableUnitManager.allControllableUnitState.IndexOf(previousStateInterface),
            currentStateIndex = controllableUnitManager.allControllableUnitState.IndexOf(CurrentState),
            onDestinationtStateIndex = controllableUnitManager.allControllableUnitState.IndexOf(onDestinationReachedState),
            targetDockingPointIndex = targetDockingModuleIndex,
            targetBuildingModuleUID = savedTargetBuilingModuleUID,
            targetStockPileUID = savedStockPileUID,
            homeBuildingUID = savedHomeBuldingModuleUID,
            isCurrentlyDocked = isDocked,
            areLightsOn = lightObject != null ? lightObject.activeSelf : false,

            pathOffsets = pathOffsets,
            speeds = speeds,
            accelerations = accelerations,
            constructionTargetUID = savedConstructionTargetUID,
            repairTargetUID = savedRepairTargetUID
        };
    }
    public void LoadData(object SaveObject)
    {
        SaveEntityData d = (SaveEntityData)SaveObject;

        //Submarine Setup gets the ClickableObject, needed for selecting the submarine in the SharedFunctionality LoadData
        SceneReferenceController.SR.controllableUnitManager.SubmarineSetup(this);

        transform.position = d.position;
        // Rotation was saved as Euler angles and is rebuilt from them.
        transform.rotation = Quaternion.Euler(d.rotation);

        submarineType = d.submarineType;
        allHoldingResources = d.allHoldingResources;

        destinationPosition = d.destinationPosition;

        pathOffsets = d.pathOffsets;
        speeds = d.speeds;
        accelerations = d.accelerations;

        // A missing previous state is only logged, and loading continues.
        if (d.previousStateIndex != -1)
        {
            previousStateInterface = controllableUnitManager.allControllableUnitState[d.previousStateIndex];
        }
        else
        {
            Debug.LogError("No previous state to load for current drone");
        }

        targetDockingModuleIndex = d.targetDockingPointIndex;

        if (lightObject != null)
        {
            lightObject.SetActive(d.areLightsOn);
        }
        isDocked = d.isCurrentlyDocked;

        // Modules are resolved by unique ID through the prefab manager. An ID of "-1" leaves the
        // field as it was.
        if (d.targetBuildingModuleUID != "-1")
        {
            targetBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(d.targetBuildingModuleUID);
        }

        if (d.targetStockPileUID != "-1")
        {
            targetStockPile = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(d.targetStockPileUID);
        }

        if (d.homeBuildingUID != "-1")
        {
            homeBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(d.homeBuildingUID);
        }

        if (d.onDestinationtStateIndex != -1)
        {
            onDestinationReachedState = controllableUnitManager.allControllableUnitState[d.onDestinationtStateIndex];
        }
        // The field is set directly rather than through CurrentState, so no status event fires and
        // StateDescription is not rebuilt.
        if (d.currentStateIndex != -1)
        {
            currentState = controllableUnitManager.allControllableUnitState[d.currentStateIndex];
        }
        else
        {
            Debug.LogError("No state to load for current drone");
        }
    }

    #region Path LinerendererFunctionality
    public void ActivatePathLinerenderer()
    {
        // Any existing line is destroyed first, so each sub keeps a single instance.
        DeactivatePathLinerenderer();
        pathLinerenderer = GameObject.Instantiate(SceneReferenceController.SR.controllableUnitManager.pathLineRenderer, Vector3.zero, Quaternion.identity);
        pathLinerenderer.gameObject.SetActive(true);
    }
    public void UpdatePathLineRenderer()
    {
        if (pathLinerenderer == null)
        {
            return;
        }
        // The reused list is refilled with the remaining path. When the path is not stale, the
        // renderer is resized, widths come from the manager and the points are flattened to the
        // sub's current height.
        movingObjectPathfinding.GetRemainingPath(pathPoints, out bool stale);
        if (!stale)
        {
            pathLinerenderer.positionCount = pathPoints.Count;
            pathLinerenderer.startWidth = SceneReferenceController.SR.controllableUnitManager.pathLinerendererWidth;
            pathLinerenderer.endWidth = SceneReferenceController.SR.controllableUnitManager.pathLinerendererWidth;

            for (int i = 0; i < pathPoints.Count; i++)
            {
                pathPoints[i] = new Vector3(pathPoints[i].x, transform.position.y, pathPoints[i].z);
            }
        }
        // Positions are set even when the path is stale, using the list as GetRemainingPath left
        // it.
        pathLinerenderer.SetPositions(pathPoints.ToArray());
    }
    public void DeactivatePathLinerenderer()
    {
        if (pathLinerenderer != null)
        {
            Destroy(pathLinerenderer.gameObject);
        }
    }

    #endregion

    #region Hub

    /// <summary>
    /// Rotates the submarine in its current docking point
    /// </summary>
    public void RotateInDock()
    {
        // When docked at a point, the sub slerps toward that point's rotation. The slerp fraction
        // is rotationSpeed in radians times deltaTime, so 90 gives about 0.026 per frame at 60
        // fps. The rotation snaps into place once within 0.01 degrees.
        if (targetDockingModuleIndex > -1)
        {
            //The dot product failed me when the sub was at ~0 degree difference, so I am using quaternions
            float maxRotationDelta = movingObjectPathfinding.rotationSpeed * Mathf.Deg2Rad * Time.deltaTime;
            Quaternion toRotation = homeBuildingModule.dockModule.dockingPoints[targetDockingModuleIndex].pos.rotation;
            transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, maxRotationDelta);

            if (Quaternion.Angle(transform.rotation, toRotation) <= 0.01f)
            {
                transform.rotation = toRotation;
                requiresRotation = false;
            }
        }
        else if (targetDockingModuleIndex == -1)
        {
            // With index -1, the sub turns on the horizontal plane to face away from its home
            // building. RotateTowards takes radians, so it turns at most rotationSpeed degrees per
            // second and stops within 1 degree.
            targetDirection = transform.position - homeBuildingModule.transform.position;
            targetDirection.y = 0;

            float maxRotationDelta = movingObjectPathfinding.rotationSpeed * Mathf.Deg2Rad * Time.deltaTime;
            Vector3 newForward = Vector3.RotateTowards(transform.forward, targetDirection, maxRotationDelta,0);

            transform.rotation = Quaternion.LookRotation(newForward);

            if (SYLALIAUtilities.EqualsWithErrorMargin(Mathf.Abs(Vector3.SignedAngle(targetDirection, transform.forward, Vector3.up)), 0f, 1f))
            {
                requiresRotation = false;
            }
        }
    }

    /// <summary>
    /// Clears up the current docking point of the hub, if it is occupied
    /// </summary>
    public void ExitDockingPoint()
    {
        // Only -2 returns early. Index -1 and valid indices are both passed to the dock module to
        // free, then the sub is marked undocked and holds no point.
        if (targetDockingModuleIndex < -1)
        {
            return;
        }


        homeBuildingModule.dockModule.FreeUpDockingPointByIndex(targetDockingModuleIndex);

        targetDockingModuleIndex = -2;
        isDocked = false;
    }

    #endregion

    public void SetAnimatorBool(string parameter, bool value)
    {
        if (animatorController != null)
        {
            animatorController.SetBoolParam(parameter, value);
        }
    }

    public override void StartMovement()
    {
        // Base movement starts first, then the Moving flag is set; OnTargetReached clears that
        // flag.
        base.StartMovement();
        SetAnimatorBool("Moving", true);
    }
}
