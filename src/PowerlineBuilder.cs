/*
 * Lets the player draw a power line as a spline over terrain, price it, check it, and then either
 * commit or discard it. StartPath builds one spline object and fills the spline lists of the
 * shared PathbuilderModule. Each CalculatePathStart or UpdatePath then asks that module for a
 * graph path, and CalculatePathPowerlinePositions turns its nodes into NodePositions and spline
 * points. Validate tints the preview according to the hovered building, light range and resources.
 * CompletePath re-checks, charges the player, hands the spline to the controller's current
 * PowerLineModule and links it to grids through PowerCableOverlap; CancelPath destroys the spline
 * and that module. Start must have run, and currentPowerLineModule must be set, before StartPath
 * is called.
 */
using Pathfinding;
using Dreamteck.Splines;
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization;
using System;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.SocialPlatforms.Impl;
using System.Linq;

[RequireComponent(typeof(PathbuilderModule))]
public class PowerlineBuilder : MonoBehaviour, IPathBuilder
{
    /// <summary>
    /// Holds only the callback from the latest CalculatePathStart or UpdatePath; a newer request
    /// replaces it, and it is invoked after every path result, including one that threw.
    /// </summary>
    private System.Action OnPowerlineFinished;

    public PathbuilderModule pathbuilder;
    private PathController pathController;
    [Header("Power Line Info")]
    public Vector3 powerLineDetectionRange;
    public GameObject powerSplinePrefab;
    /// <summary>
    /// Limits those box casts to colliders on these layers.
    /// </summary>
    [SerializeField] private LayerMask powerLineBuildingModuleLayerMask;
    /// <summary>
    /// Spline object instantiated by StartPath; it is also the first entry of the path module's
    /// spline object list.
    /// </summary>
    public GameObject starterPowerline;
    /// <summary>
    /// When true, CalculatePathPowerlinePositions throws at once, so the error log and callback run
    /// without the spline being touched.
    /// </summary>
    public bool forceThrow = false;
    /// <summary>
    /// Added to the sampled terrain height of every node, so each node sits this far above the
    /// ground.
    /// </summary>
    public float powerlineHeightOffset = 1.0f;
    /// <summary>
    /// Range passed with the final node when it is checked against working area lights in Validate
    /// and CompletePath.
    /// </summary>
    public float darknessBuildRange = 120f;
    /// <summary>
    /// The cost multiplier is Max(1, (node count + 2) / this) in integer division: 10 nodes with 4
    /// gives 12 / 4 = 3, while 1 node gives 3 / 4 = 0, which is raised to 1. A value of zero makes
    /// that division throw.
    /// </summary>
    public int divideNodeLengthForResourceCost = 4;

    public Transform PathStartTransform => pathbuilder.pathStartTransform;
    public Transform PathEndTransform => pathbuilder.pathEndTransform;
    /// <summary>
    /// Reads and writes the array held by the PathbuilderModule, so assigning a new array here
    /// replaces the module's own.
    /// </summary>
    public Vector3[] NodePositions { get => pathbuilder.nodePositions; set => pathbuilder.nodePositions = value; }

    /// <summary>
    /// Undoes a path in progress. It frees spline objects and claimed graph nodes, clears the
    /// controller's drawing state and hides the grid, then destroys the starter spline and any
    /// unfinished PowerLineModule before running the callback.
    /// </summary>
    public void CancelPath(System.Action callback = null)
    {
        SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleDraggableObjectCostingUI(BuildingTypesEnum.ConnectingTunnel, false);
        ResetSplineObjects();
        pathbuilder.ReleaseEditedGraphNodes();
        SceneReferenceController.SR.powerManager.PowerLinesOff();
        pathController.pathType = PathType.None;
        pathController.activePathBuilder = null;
        pathController.isDrawingPath = false;
        pathController.objectPlacement.SetTerrainGrid(false);
        if (starterPowerline != null)
        {
            Destroy(starterPowerline.gameObject);
        }
        // If the player has already created a power line for a power plant, that is still in the building phase, delete it
        if (pathController.currentPowerLineModule != null)
        {
            pathController.currentPowerLineModule.buildingModule.savableEntity.isReadyToSave = true;
            Destroy(pathController.currentPowerLineModule.gameObject);
        }
        callback?.Invoke();
    }

    /// <summary>
    /// Destroys each spline computer's object, which Unity carries out at the end of the frame, and
    /// empties the computer and collider lists; the other spline lists stay as they are until
    /// StartPath replaces them.
    /// </summary>
    public void ResetSplineObjects()
    {
        if(pathbuilder.currentSplineComputers != null)
        {
            for (int i = 0; i < pathbuilder.currentSplineComputers.Count; i++)
            {
                Destroy(pathbuilder.currentSplineComputers[i].gameObject);
            }
        }

        pathbuilder.currentSplineComputers.Clear();
        pathbuilder.currentSplineMeshColliders.Clear();
    }   

    /// <summary>
    /// Calls when we complete path (right click/press B second time)
    /// </summary>
    /// <param name="pathTarget"></param>
    public void CompletePath(System.Object pathTarget)
    {
        // This list and the one below apply the same filter to the same collection in the same
        // order, so entry k of each describes the same light.
        List<float> lightRanges = pathController.areaLightManager.areaLightBuildingModules
            .Where(x => x.FullyFunctional)
            .Select(x => x.lightModule.lightSettingsSC.lightSettings.placeableRange)
            .ToList();

        List<Vector3> lightPositions = pathController.areaLightManager.areaLightBuildingModules
            .Where(x => x.FullyFunctional)
            .Select(x => x.transform.position)
            .ToList();

        // Rejects the path when IsPlaceableObjectInRangeOfOthers finds the last node out of range
        // of those lights, given darknessBuildRange; nothing has been charged yet, so the preview
        // is left as it was.
        if (!pathController.objectPlacement.IsPlaceableObjectInRangeOfOthers(NodePositions.Last(), darknessBuildRange, lightPositions, lightRanges))
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_PowerLineTooFarFromLight"), OutcomePanels.Invalid);
            return;
        }
        // Charges with the same node-count multiplier that GetPowerLineCost and Validate use; on
        // failure the path is not committed.
        if(!pathController.objectPlacement.DeductPlayerResourcesForBuilding((int)BuildingTypesEnum.PowerLine, true, Mathf.Max(1, (NodePositions.Length + 2) / divideNodeLengthForResourceCost)))
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_NotEnoughSteelForPowerLineAlert"), OutcomePanels.Negative);
            return;
        }

        // Reparents every spline object under the current PowerLineModule, so from here on they
        // belong to the placed power line.
        for (int i = 0; i < pathbuilder.currentSplinesGameObjects.Count; i++)
        {
            pathbuilder.currentSplinesGameObjects[i].transform.SetParent(pathController.currentPowerLineModule.transform);
        }

        pathController.currentPowerLineModule.powerLineMeshRenderers.AddRange(pathbuilder.currentSplineMeshRenderers);

        //Save path for reloading
        pathController.currentPowerLineModule.nodesToSave = new List<Vector3>();
        for (int i = 0; i < NodePositions.Length; i++)
        {
            pathController.currentPowerLineModule.nodesToSave.Add(NodePositions[i]);
        }

        // Colours the terrain grid squares under the saved nodes with the valid power line colour.
        pathController.objectPlacement.terrainGridHandler.SetTerrainGridSquaresPower(pathController.currentPowerLineModule.nodesToSave, pathController.objectPlacement.terrainGridHandler.validPowerlineGridColour);

        // Runs after the spline points are final, so the box casts follow the committed shape.
        PowerCableOverlap(pathController.currentPowerLineModule, pathbuilder.currentSplineComputers);

        pathController.objectPlacement.soundEffectController.placePowerLineAudio.Play();
        
        // Disabling the computer and turning off mesh auto-update freezes the committed spline and
        // its mesh.
        pathbuilder.currentSplineComputers[0].enabled = false;
        pathbuilder.currentSplineMeshs[0].autoUpdate = false;
        pathController.pathType = PathType.Power;
        pathController.currentPowerLineModule.OnPowerLineComplete();

        //Place power source LAST so it has a powerGridRef to add buildings from power lines to
        SceneReferenceController.SR.objectPlacement.SpawnBuildingAndPlaceAtLocation(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.PowerLine), PathEndTransform.position);
    }

    
    /// <summary>
    /// Used to check every spline, see which buildings their spline is intersecting, and add
    /// the modules to the cableModule.  
    /// </summary>
    /// <param name="powerLineModule">The main cableModule created by the builder to manage all buildings affected by the power lines</param>
    /// <param name="currentSplineComputers"></param>
    public void PowerCableOverlap(PowerLineModule powerLineModule, List<SplineComputer> currentSplineComputers)
    {   
        // Only active spline objects are scanned. Each consecutive pair of their world-space
        // points is one segment, so 4 points give 3 casts (0-1, 1-2, 2-3), and fewer than 2 points
        // give none.
        for (int splineIndex = 0; splineIndex < currentSplineComputers.Count; splineIndex++)
        {            
            if(currentSplineComputers[splineIndex].gameObject.activeSelf == true)
            {
                SplinePoint[] splinePoints = currentSplineComputers[splineIndex].GetPoints(SplineComputer.Space.World);
                
                for (int i = 0; i < splinePoints.Length; i++)
                {
                    if (splinePoints.Length < 2)
                        break;

                    int currentIndex = i;
                    int nextIndex = i + 1;

                    if (nextIndex > splinePoints.Length - 1)
                        break;

                    var sPointStart = new Vector3(splinePoints[currentIndex].position.x, splinePoints[currentIndex].position.y +2, splinePoints[currentIndex].position.z);
                    var sPointEnd = new Vector3(splinePoints[nextIndex].position.x, splinePoints[nextIndex].position.y + 2, splinePoints[nextIndex].position.z);

                    var direction = (sPointEnd - sPointStart).normalized;
                    var distance = Vector3.Distance(sPointEnd, sPointStart);                   
                
                    // Sweeps an unrotated box with half-extents powerLineDetectionRange from the
                    // segment start along its full length, returning every hit on the chosen
                    // layers.
                    var hits = Physics.BoxCastAll(sPointStart, powerLineDetectionRange, direction, Quaternion.identity, distance, (int)powerLineBuildingModuleLayerMask);

                    // Collects the grids touched by this segment only; because the list is new for
                    // each segment, CombineGrids merges only grids met on the same segment.
                    List<PowerGrid> foundPowerGrids = new List<PowerGrid>();
                    for (int j = 0; j < hits.Length; j++)
                    {
                        // Any collider under a BuildingModule counts, and every such hit passes
                        // that module to AddBuildingModule, even when it was hit before.
                        BuildingModule componentInParent = hits[j].collider.GetComponentInParent<BuildingModule>();
                        if (componentInParent != null)
                        {
                            powerLineModule.AddBuildingModule(componentInParent);
                            // Projects the building's position onto the whole spline (percent 0 to
                            // 1) and stores the nearest spline position as its cable attach point.
                            var point = currentSplineComputers[splineIndex].Project(componentInParent.transform.position, 0, 1);                            
                            componentInParent.powerSplineConnectorTargetPosition = point.position;
                            if(componentInParent.powerGridRef != null && !foundPowerGrids.Contains(componentInParent.powerGridRef))
                            {
                                foundPowerGrids.Add(componentInParent.powerGridRef);
                            }
                        }
                    }

                    // If we didn't connect to an existing grid. If we did then the next for loops won't execute cause they are dependent on null ref
                    if (powerLineModule.buildingModule.powerGridRef == null)
                    {
                        // When the line has no grid, it tries to join one in this order: the grid
                        // of a linked power line module, then the grid of an in-range building,
                        // then through an in-range generator. Each stage runs only if the earlier
                        // ones left powerGridRef null, and each loop stops at its first match.
                        for (int g = 0; g < powerLineModule.powerLineModules.Count; g++)
                        {
                            if (powerLineModule.powerLineModules[g].buildingModule.powerGridRef != null)
                            {
                                SceneReferenceController.SR.powerGridManager.AddBuildingToGrid(powerLineModule.powerLineModules[g].buildingModule.powerGridRef,
                                    powerLineModule.buildingModule, true);
                                break;
                            }
                        }
                    }
                    if (powerLineModule.buildingModule.powerGridRef == null)
                    {
                        // Second choice: any in-range building that already has a grid.
                        for (int g = 0; g < powerLineModule.inRangeBuildingModules.Count; g++)
                        {
                            if (powerLineModule.inRangeBuildingModules[g].powerGridRef != null)
                            {                                
                                SceneReferenceController.SR.powerGridManager.AddBuildingToGrid(powerLineModule.inRangeBuildingModules[g].powerGridRef,
                                    powerLineModule.buildingModule, true);
                                break;
                            }
                        }
                    }
                    if (powerLineModule.buildingModule.powerGridRef == null)
                    {
                        // Last choice: an in-range building with a generator module; the line is
                        // added through that building's grid reference and its grid information is
                        // refreshed.
                        for (int g = 0; g < powerLineModule.inRangeBuildingModules.Count; g++)
                        {
                            if (powerLineModule.inRangeBuildingModules[g].powerGeneratorModule != null)
                            {                                
                                SceneReferenceController.SR.powerGridManager.AddBuildingToGrid(powerLineModule.inRangeBuildingModules[g].powerGridRef,
                                    powerLineModule.buildingModule, true);
                                SceneReferenceController.SR.powerGridManager.RefreshPowerlineGridInformation(powerLineModule);
                                break;
                            }
                        }
                    }

                    // Refreshed for every segment, whether or not a join happened.
                    SceneReferenceController.SR.powerGridManager.RefreshPowerlineGridInformation(powerLineModule);

                    //Combine dicovered grids, if any
                    if (foundPowerGrids.Count > 1)
                    {
                        // Merges only when this segment touched two or more distinct grids.
                        SceneReferenceController.SR.powerGridManager.CombineGrids(foundPowerGrids);
                    }
                }
            }
                       
        } // end for loop
    }

    /// <summary>
    /// Triggers when the player creates a starting point for the path
    /// </summary>
    /// <param name="startPos"></param>
    public void StartPath(Vector3 startPos)
    {
        // Start and end both begin at the click point, so the first path request spans zero
        // length.
        pathController.isDrawingPath = true;
        PathStartTransform.position = startPos;
        PathEndTransform.position = startPos;

        //Grab the first spline instance of the path builder
        pathbuilder.currentSplinesGameObjects = new List<GameObject>();
        // Fresh lists drop any references from a previous path; the path module and the other
        // methods here read these lists later.
        pathbuilder.currentSplineMeshRenderers = new List<MeshRenderer>();
        pathbuilder.currentSplineComputers = new List<SplineComputer>();
        pathbuilder.currentSplineMeshs = new List<SplineMesh>();
        pathbuilder.currentSplineMeshColliders = new List<MeshCollider>();
        starterPowerline = Instantiate(powerSplinePrefab, new Vector3(0,-20,0), Quaternion.identity);
        pathbuilder.currentSplinesGameObjects.Add(starterPowerline);
        // Requires pathController.currentPowerLineModule to be set before this call, otherwise the
        // member access throws.
        starterPowerline.GetComponent<TunnelSplineModule>().parentPowerLineBuildingModule = pathController.currentPowerLineModule.buildingModule;

        // Renderers are collected only for power paths; Validate reads entry 0 and CompletePath
        // copies the list, so both depend on this branch having run.
        if (pathController.pathType == PathType.Power)
        {
            pathbuilder.currentSplineMeshRenderers.AddRange(pathbuilder.currentSplinesGameObjects[0].GetComponents<MeshRenderer>());
        }

        pathbuilder.currentSplineComputers.Add(pathbuilder.currentSplinesGameObjects[0].GetComponent<SplineComputer>());
        pathbuilder.currentSplineMeshs.Add(pathbuilder.currentSplinesGameObjects[0].GetComponent<SplineMesh>());

        // Start costing ui widget
        SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleDraggableObjectCostingUI(BuildingTypesEnum.PowerLine, true);

        //Apply preview material to all spline objects
        for (int g = 0; g < pathbuilder.currentSplineMeshRenderers.Count; g++)
        {
            // Every material slot of each renderer is set to the powered material; a new array is
            // assigned because editing the array returned by sharedMaterials does not change the
            // renderer.
            Material[] materialsarray = new Material[pathbuilder.currentSplineMeshRenderers[g].sharedMaterials.Length];
            for (int i = 0; i < pathbuilder.currentSplineMeshRenderers[g].sharedMaterials.Length; i++)
            {
                materialsarray[i] = SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial;
            }
            pathbuilder.currentSplineMeshRenderers[g].sharedMaterials = materialsarray;
        }

        SetPathStart(startPos);
        // No callback is passed, so any previously stored callback is cleared.
        CalculatePathStart();

        //Store current mouse position so we know what angle the path is coming from
        pathController.originalMousePosition = startPos;
    }

    /// <summary>
    /// Needs to be called whenever the builder wants to start a path and microtask the starting point.
    /// </summary>
    /// <param name="startPoint">The point where the powerline should start.</param>
    public void SetPathStart(Vector3 startPoint)
    {
        // Shows the terrain grid and turns on its power shader flag before placing the start
        // transform.
        SceneReferenceController.SR.objectPlacement.SetTerrainGrid(true);
        SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetGridMaterialFloat("_PowerGridActive", 1);
        PathStartTransform.position = startPoint;
    }

    /// <summary>
    /// This is meant to act as a 'monitor' that will recalculate the path whenever the ending point of the powerline changes. For instance whenever the player moves the mouse.
    /// </summary>
    /// <param name="callback">Meant to call any optional code after the graph path has been calculated</param>
    public void UpdatePath(System.Action callback = null)
    {
        // Behaves exactly like CalculatePathStart; the new callback replaces any pending one.
        CalculatePathStart(callback);
    }

    /// <summary>
    /// Used to calculate the path from the start point to the end point currently being moved by the player
    /// </summary>
    /// <param name="callback">Optional code to run after the path has been calculated</param>
    public void CalculatePathStart(System.Action callback = null)
    {
        this.OnPowerlineFinished = callback;
        // Sends the current end point to the grid shader, then requests a path from start to end;
        // the result is handled in OnPowerlinePathComplete, and after that the stored callback
        // fires.
        SceneReferenceController.SR.objectPlacement.terrainGridHandler.SetGridMaterialVector("_ObjPos", PathEndTransform.position);
        pathbuilder.StartPath(PathStartTransform.position, PathEndTransform.position, OnPowerlinePathComplete);
    }    

    private void OnPowerlinePathComplete(Path p)
    {
       // Uses the controller's current path type and this builder's start and end transforms.
       CalculatePathPowerlinePositions(p, pathController.pathType, PathStartTransform, PathEndTransform);
    }
    public void CalculatePathPowerlinePositions(Path p, PathType pathType, Transform pathStartTransform, Transform pathEndTransform)
    {
        // Any exception inside is logged with the spline list sizes and then swallowed. The
        // callback below still runs, and NodePositions may already hold the new nodes while the
        // spline keeps its old points.
        try
        {
            //      Make this code run while in testing
            int counter = 0;
            if (forceThrow == true)
            {
                throw new System.ArgumentOutOfRangeException();
            }
            NodePositions = new UnityEngine.Vector3[p.path.Count];
            List<SplinePoint> splinePointsList = new List<SplinePoint>();
            foreach (GraphNode node in p.path)
            {
                float sampleTerrainHeight = SceneReferenceController.SR.terrainUtilities.SampleTerrainHeight((Vector3)node.position);
                // GraphNode.position uses integer units at 1000 per world unit, so x and z are
                // divided by 1000; y is the terrain height at that node plus
                // powerlineHeightOffset.
                NodePositions[counter] = new UnityEngine.Vector3(node.position.x / 1000f, sampleTerrainHeight + powerlineHeightOffset, node.position.z / 1000f);
                counter++;
            }

            for (int i = 0; i < NodePositions.Length; i++)
            {
                // The defaults -1 and 0 differ, so the first and last nodes, which skip the angle
                // test, always become spline points.
                float currentAngle = -1;
                float targetAngle = 0;
                float twoPointsHeightTest = 2;
                float previousNodeHeight = 0;
                float currentNodeHeight = 0;

                // For interior nodes only, computes the headings in degrees of the incoming and
                // outgoing steps in the XZ plane, using Atan2.
                if (i > 0 && NodePositions.Length > i + 1)
                {
                    Vector2 prevTargetVector = new Vector2(NodePositions[i].x, NodePositions[i].z) - new Vector2(NodePositions[i - 1].x, NodePositions[i - 1].z);
                    currentAngle = Mathf.Atan2(prevTargetVector.y, prevTargetVector.x) * Mathf.Rad2Deg;

                    Vector2 targetVector2 = new Vector2(NodePositions[i + 1].x, NodePositions[i + 1].z) - new Vector2(NodePositions[i].x, NodePositions[i].z);
                    targetAngle = Mathf.Atan2(targetVector2.y, targetVector2.x) * Mathf.Rad2Deg;

                    previousNodeHeight = NodePositions[i - 1].y;
                    currentNodeHeight = NodePositions[i].y;
                }

                // The end nodes take the exact x and z of the start and end transforms instead of
                // the node's position, and keep their sampled height.
                if (i == 0)
                {
                    NodePositions[i] = new Vector3(pathStartTransform.position.x, NodePositions[i].y, pathStartTransform.position.z);
                }

                if (i == NodePositions.Length - 1)
                {
                    NodePositions[i] = new Vector3(pathEndTransform.position.x, NodePositions[i].y, pathEndTransform.position.z);
                }

                // A node becomes a point when the heading turns. For example, nodes (0,0), (1,0),
                // (2,0), (2,1), (2,2) in x,z turn only at (2,0), so on flat ground points are made
                // for nodes 0, 2 and 4.
                if (currentAngle != targetAngle)
                {
                    splinePointsList.Add(pathbuilder.CreateSplinePoint(new Vector3(NodePositions[i].x, NodePositions[i].y, NodePositions[i].z)));
                    continue;
                }

                // On a straight run, a height change of 2 or more from the previous node adds both
                // nodes, so a slope keeps its foot and top; the previous node then appears twice
                // if it was already added. Straight, level nodes are dropped.
                if (currentNodeHeight - previousNodeHeight >= twoPointsHeightTest || currentNodeHeight - previousNodeHeight <= -twoPointsHeightTest)
                {
                    splinePointsList.Add(pathbuilder.CreateSplinePoint(new Vector3(NodePositions[i - 1].x, NodePositions[i - 1].y, NodePositions[i - 1].z)));
                    splinePointsList.Add(pathbuilder.CreateSplinePoint(new Vector3(NodePositions[i].x, NodePositions[i].y, NodePositions[i].z)));
                    continue;
                }


            }
            // The mesh is repeated once per span between points, so count is points minus one;
            // autoUpdate is off while the count and points change and is turned back on
            // afterwards.
            pathbuilder.currentSplineMeshs[0].autoUpdate = false;
            pathbuilder.currentSplineMeshs[0].GetChannel(0).count = splinePointsList.Count - 1;

            pathbuilder.currentSplineComputers[0].SetPoints(splinePointsList.ToArray(), SplineComputer.Space.World);
            pathbuilder.currentSplineMeshs[0].autoUpdate = true;
            // Refreshes the cost widget for the new end point.
            SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateDraggableCostingUI(BuildingTypesEnum.PowerLine, PathEndTransform.position);



        }
        catch (Exception)
        {
            Debug.LogError($"Error in CalculatePathPowerlinePositions. currentSplineMeshs count: {pathbuilder.currentSplineMeshs.Count}  currentSplineComputers count: {pathbuilder.currentSplineComputers.Count}");

        }
        this.OnPowerlineFinished?.Invoke();
    }

    public int GetPowerLineCost()
    {
        // Multiplies the first entry of the power line's cost list by the node multiplier: an
        // amount of 5 with 10 nodes gives 5 * 3 = 15.
        return SceneReferenceController.SR.buildingManager.GetBuildingCostList(BuildingTypesEnum.PowerLine)[0].amount * Mathf.Max(1, (NodePositions.Length + 2)/ divideNodeLengthForResourceCost);
    }

    public bool Validate(bool displayErrorMessage, bool currentPathValid, BuildingModule connectionOriginBuilding)
    {
        // valid ends up true only when the hovered building requires power and has less
        // CurrentPower than RequiredPower; the light and resource check below can still force it
        // to false.
        bool valid = false;
        string error = "";
        // Resources are checked for objectPlacement's current building type, using the same node
        // multiplier as CompletePath.
        bool hasEnoughResources = SceneReferenceController.SR.objectPlacement.CheckPlayerResourcesForBuilding((int)pathController.objectPlacement.currentBuildingType, Mathf.Max(1, (NodePositions.Length + 2) / divideNodeLengthForResourceCost));
        if (pathController.clickController.hoveredBuildingModule)
        {

            if (pathController.clickController.hoveredBuildingModule.requiresPower)
            {
                if (pathController.clickController.hoveredBuildingModule.CurrentPower < pathController.clickController.hoveredBuildingModule.RequiredPower)
                {
                    valid = true;
                }
                else
                {
                    valid = false;
                }
            }
            else
            {
                valid = false;
            }
        }
        else
        {
            valid = false;
        }

        //Set the material to have a preview shader
        Material[] previewMaterials = pathbuilder.currentSplineMeshRenderers[0].sharedMaterials;
        previewMaterials[0] = pathController.buildingManager.powerLinePoweredMaterial;
        previewMaterials[1] = pathController.buildingManager.powerLinePoweredMaterial;
        pathbuilder.currentSplineMeshRenderers[0].sharedMaterials = previewMaterials;

        if (displayErrorMessage && (valid == false) && error != "")
        {
            if (!hasEnoughResources)
            {
                string name = LocalizationManager.Localize($"_{pathController.objectPlacement.currentBuildingType}NameText");
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize(error, name), OutcomePanels.Negative);
            }
            else
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize(error), OutcomePanels.Invalid);
            }
        }

        List<float> lightRanges = pathController.areaLightManager.areaLightBuildingModules
            .Where(x => x.FullyFunctional)
            .Select(x => x.lightModule.lightSettingsSC.lightSettings.placeableRange)
            .ToList();

        List<Vector3> lightPositions = pathController.areaLightManager.areaLightBuildingModules
            .Where(x => x.FullyFunctional)
            .Select(x => x.transform.position)
            .ToList();

        // Being out of light range or short of resources turns the preview red and forces false;
        // otherwise the preview is set back to the powered material.
        if (!pathController.objectPlacement.IsPlaceableObjectInRangeOfOthers(NodePositions.Last(), darknessBuildRange, lightPositions, lightRanges) 
            || !hasEnoughResources)
        {
            Material[] splineMaterials = pathbuilder.currentSplineMeshRenderers[0].sharedMaterials;
            //Set the material to have a red preview shader. sharedMaterials is the way to get the mats that are actually applied.
            splineMaterials[0] = pathController.buildingManager.powerLineInvalidMaterial;
            splineMaterials[1] = pathController.buildingManager.powerLineInvalidMaterial;
            pathbuilder.currentSplineMeshRenderers[0].sharedMaterials = splineMaterials;
            valid = false;
        }
        else
        {
            Material[] splineMaterials = pathbuilder.currentSplineMeshRenderers[0].sharedMaterials;
            splineMaterials[0] = pathController.buildingManager.powerLinePoweredMaterial;
            splineMaterials[1] = pathController.buildingManager.powerLinePoweredMaterial;
            pathbuilder.currentSplineMeshRenderers[0].sharedMaterials = splineMaterials;

        }
        return valid;
    }

    public void OnBuildingHit(BuildingModule building)
    {

    }
    public void ClaimGraphNodes()
    {
        pathbuilder.ClaimGraphNodes();
    }
    // Start is called before the first frame update
    void Start()
    {
        // Caches the path module and the controller, overwriting any pathbuilder set in the
        // Inspector; every other method uses these, so none may run before Start.
        pathbuilder = GetComponent<PathbuilderModule>();
        pathController = SceneReferenceController.SR.pathController;

    }
    public void KeyPress(KeyCode key)
    {
        // Power lines have no key handling; a call only logs an error.
        Debug.LogError("No key press functionality for powerline builder");
    }

    public void PartialComplete()
    {
        // Power lines have no partial completion; a call only logs an error.
        Debug.LogError("No partial complete functionality for powerline builder");
    }
}
