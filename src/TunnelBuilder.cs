/*
 * Builds a tunnel while the player drags. StartPath sets up the spline objects and the grid. Each
 * path request goes through PathbuilderModule, and CalculatePathTunnelPositions turns the result
 * into node heights on the terrain, a spline through the turns and one junction piece per corner.
 * Validate checks the path, the cost and the light range, then tints the splines. CompletePath
 * pays, hands the splines and junctions to the current tunnel module, links both end connections,
 * tags the grid and rebuilds the navmesh a frame later. CancelPath destroys everything built and
 * the unfinished tunnel module. PathController holds the shared state: the drawing flag, origin
 * building, hit connection and current tunnel module.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;
using Dreamteck.Splines;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Draws tunnels, the twin of the PowerlineBuilder: the A* path from the starting connection to the
/// cursor becomes a spline, with a junction piece at the start, the end and every turn. On
/// completion the pieces join the tunnel module, the grid under the tunnel is tagged and the crew
/// navigation is rebuilt.
/// </summary>
[RequireComponent(typeof(PathbuilderModule))]
public class TunnelBuilder : MonoBehaviour, IPathBuilder
{
    /// <summary>
    /// Callback of the latest path request; each new request replaces it.
    /// </summary>
    private Action OnTunnelFinished;

    /// <summary>
    /// Runs once the crew navigation has been rebuilt by DelayedCalculateNav.
    /// </summary>
    public Action PathCompleteCallback;

    /// <summary>
    /// Set again in Start from this GameObject, where RequireComponent ensures the module exists.
    /// </summary>
    public PathbuilderModule pathbuilder;
    private PathController pathController;

    [Header("Tunnel Info")]
    public GameObject tunnelSplinePrefab;
    /// <summary>
    /// Added to the sampled terrain height of every node.
    /// </summary>
    public float tunnelHeightOffset = 1.5f;
    /// <summary>
    /// Range passed, with the light positions, to the darkness check in Validate.
    /// </summary>
    public float darknessBuildRange = 120f;

    [Header("Junctions")]
    [Tooltip("Junction shapes, chosen by which faces of a junction are joined.")]
    public List<TunnelJunctionPrefab> tunnelJunctionPrefabs = new List<TunnelJunctionPrefab>();
    [Tooltip("Octagon piece placed where two diagonal connections meet.")]
    public GameObject diagonalConnectionPrefab;

    /// <summary>
    /// Junction pieces of the tunnel being drawn; the tunnel's cost is counted per piece.
    /// </summary>
    [HideInInspector]
    public List<TunnelConnectionPrefab> tunnelConnectionPrefabs = new List<TunnelConnectionPrefab>();

    /// <summary>
    /// First spline object of the current drawing; cleared when the path is completed.
    /// </summary>
    private GameObject starterTunnel;

    public Transform PathStartTransform => pathbuilder.pathStartTransform;
    public Transform PathEndTransform => pathbuilder.pathEndTransform;
    public Vector3[] NodePositions { get => pathbuilder.nodePositions; set => pathbuilder.nodePositions = value; }

    void Start()
    {
        pathbuilder = GetComponent<PathbuilderModule>();
        pathController = SceneReferenceController.SR.pathController;
    }

    public void ClaimGraphNodes()
    {
        pathbuilder.ClaimGraphNodes();
    }

    #region Drawing
    public void StartPath(Vector3 startPos)
    {
        pathController.isDrawingPath = true;
        PathStartTransform.position = startPos;
        PathEndTransform.position = startPos;

        // New lists for each drawing, so the pieces of a completed tunnel, now held by its module,
        // are not touched.
        pathbuilder.currentSplinesGameObjects = new List<GameObject>();
        pathbuilder.currentSplineMeshRenderers = new List<MeshRenderer>();
        pathbuilder.currentSplineComputers = new List<SplineComputer>();
        pathbuilder.currentSplineMeshs = new List<SplineMesh>();
        pathbuilder.currentSplineMeshColliders = new List<MeshCollider>();

        // Spawned below the terrain, out of sight until the first path sets its points.
        starterTunnel = Instantiate(tunnelSplinePrefab, new Vector3(0, -20, 0), Quaternion.identity);
        pathbuilder.currentSplinesGameObjects.Add(starterTunnel);

        TunnelSplineModule splineModule = starterTunnel.GetComponent<TunnelSplineModule>();
        if (splineModule != null)
        {
            // When the spline has a TunnelSplineModule, pathController.currentTunnelModule must
            // already be set before drawing starts.
            splineModule.parentBuildingModule = pathController.currentTunnelModule.buildingModule;
        }

        // All mesh renderers on the object are collected, so Validate can tint every one.
        pathbuilder.currentSplineMeshRenderers.AddRange(starterTunnel.GetComponents<MeshRenderer>());
        pathbuilder.currentSplineComputers.Add(starterTunnel.GetComponent<SplineComputer>());
        pathbuilder.currentSplineMeshs.Add(starterTunnel.GetComponent<SplineMesh>());
        MeshCollider splineCollider = starterTunnel.GetComponent<MeshCollider>();
        if (splineCollider != null)
        {
            pathbuilder.currentSplineMeshColliders.Add(splineCollider);
        }

        SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleDraggableObjectCostingUI(BuildingTypesEnum.ConnectingTunnel, true);

        SceneReferenceController.SR.objectPlacement.SetTerrainGrid(true);
        // The first request runs with the start and end at the same point.
        CalculatePathStart();

        pathController.originalMousePosition = startPos;
    }

    public void UpdatePath(Action callback = null)
    {
        CalculatePathStart(callback);
    }

    /// <summary>
    /// Only the latest request's callback fires.
    /// </summary>
    public void CalculatePathStart(Action callback = null)
    {
        // Whichever request finishes next invokes the callback stored here, so an earlier
        // request's callback is replaced.
        OnTunnelFinished = callback;
        // Passes the cursor end position to the grid material.
        SceneReferenceController.SR.objectPlacement.terrainGridHandler.SetGridMaterialVector("_ObjPos", PathEndTransform.position);
        pathbuilder.StartPath(PathStartTransform.position, PathEndTransform.position, OnTunnelPathComplete);
    }

    private void OnTunnelPathComplete(Path p)
    {
        CalculatePathTunnelPositions(p);
    }

    /// <summary>
    /// Turns the found path into node positions on the terrain, a spline through the start, the end
    /// and every turn, and a junction piece on each of those points.
    /// </summary>
    public void CalculatePathTunnelPositions(Path p)
    {
        try
        {
            // A failed or empty path only marks the path invalid; the spline and junctions keep
            // their last shape.
            if (p == null || p.error || p.path == null || p.path.Count == 0)
            {
                pathbuilder.pathValid = false;
                return;
            }

            NodePositions = new Vector3[p.path.Count];
            for (int i = 0; i < p.path.Count; i++)
            {
                Vector3 nodePosition = (Vector3)p.path[i].position;
                float height = SceneReferenceController.SR.terrainUtilities.SampleTerrainHeight(nodePosition);
                // Each node sits tunnelHeightOffset above the terrain at its x and z, e.g. ground
                // at 10 gives y 11.5 with the default offset.
                NodePositions[i] = new Vector3(nodePosition.x, height + tunnelHeightOffset, nodePosition.z);
            }

            // The ends meet the start and cursor positions rather than the node centres.
            NodePositions[0] = new Vector3(PathStartTransform.position.x, NodePositions[0].y, PathStartTransform.position.z);
            // The last node takes the cursor's x and z but keeps its sampled height.
            NodePositions[NodePositions.Length - 1] = new Vector3(PathEndTransform.position.x, NodePositions[NodePositions.Length - 1].y, PathEndTransform.position.z);
            pathbuilder.pathValid = true;

            // Only the start, the end and the turns are kept, so a straight run of many nodes
            // becomes one segment.
            List<Vector3> cornerPositions = new List<Vector3>();
            for (int i = 0; i < NodePositions.Length; i++)
            {
                if (i == 0 || i == NodePositions.Length - 1)
                {
                    cornerPositions.Add(NodePositions[i]);
                    continue;
                }

                // Turns are found from flattened directions, so changes in height alone never add
                // a corner.
                Vector3 before = NodePositions[i] - NodePositions[i - 1];
                Vector3 after = NodePositions[i + 1] - NodePositions[i];
                // Directions within 0.01 count as the same. E.g. nodes at (0,0), (1,0), (2,1) give
                // flattened directions (1,0) and about (0.71,0.71), so the middle node is a
                // corner.
                if (!SYLALIAUtilities.EqualsWithErrorMargin(new Vector3(before.x, 0f, before.z).normalized, new Vector3(after.x, 0f, after.z).normalized, 0.01f))
                {
                    cornerPositions.Add(NodePositions[i]);
                }
            }

            List<SplinePoint> splinePoints = new List<SplinePoint>(cornerPositions.Count);
            for (int i = 0; i < cornerPositions.Count; i++)
            {
                splinePoints.Add(pathbuilder.CreateSplinePoint(cornerPositions[i]));
            }

            // Changes are made with autoUpdate off, and it is turned back on only after the points
            // and the channel count are both set.
            pathbuilder.currentSplineMeshs[0].autoUpdate = false;
            // One mesh per segment, e.g. four corners give three, with at least one even when
            // there is a single point.
            pathbuilder.currentSplineMeshs[0].GetChannel(0).count = Mathf.Max(1, splinePoints.Count - 1);
            pathbuilder.currentSplineComputers[0].SetPoints(splinePoints.ToArray(), SplineComputer.Space.World);
            pathbuilder.currentSplineMeshs[0].autoUpdate = true;

            // The junctions use the same corner list, so piece i sits on spline point i.
            SetJunctionPieces(cornerPositions);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateDraggableCostingUI(BuildingTypesEnum.ConnectingTunnel, PathEndTransform.position);
        }
        catch (Exception ex)
        {
            // Errors are logged and not rethrown, so a bad result does not stop the drag.
            Debug.LogError($"Error in CalculatePathTunnelPositions: {ex.Message}");
        }

        // Outside the try, so the caller waiting on the path is always told.
        OnTunnelFinished?.Invoke();
    }

    /// <summary>
    /// Keeps one junction piece per corner, spawning or removing pieces as the count changes.
    /// </summary>
    private void SetJunctionPieces(List<Vector3> cornerPositions)
    {
        // Without a Junction building prefab, no pieces are placed or changed.
        int junctionIndex = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.Junction);
        if (junctionIndex == -1)
        {
            return;
        }

        GameObject junctionPrefab = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.buildings[junctionIndex].gameObject;

        // Extra pieces are removed from the end, so the pieces up to the new count are reused
        // where they are.
        while (tunnelConnectionPrefabs.Count > cornerPositions.Count)
        {
            TunnelConnectionPrefab last = tunnelConnectionPrefabs[tunnelConnectionPrefabs.Count - 1];
            tunnelConnectionPrefabs.RemoveAt(tunnelConnectionPrefabs.Count - 1);
            // A piece already destroyed may be null; it is still removed from the list.
            if (last != null)
            {
                Destroy(last.gameObject);
            }
        }

        while (tunnelConnectionPrefabs.Count < cornerPositions.Count)
        {
            // Each new piece spawns at the next corner that has no piece yet.
            GameObject piece = Instantiate(junctionPrefab, cornerPositions[tunnelConnectionPrefabs.Count], Quaternion.identity);
            TunnelConnectionPrefab connectionPrefab = piece.GetComponent<TunnelConnectionPrefab>();
            // The component may be on the prefab's root or on one of its children.
            if (connectionPrefab == null)
            {
                connectionPrefab = piece.GetComponentInChildren<TunnelConnectionPrefab>();
            }

            // New pieces point at the tunnel module being drawn; CompletePath sets this again when
            // the tunnel is finished.
            connectionPrefab.parentTunnelModule = pathController.currentTunnelModule;
            tunnelConnectionPrefabs.Add(connectionPrefab);
        }

        // Every piece is moved on each update, because the corners shift as the cursor moves.
        for (int i = 0; i < cornerPositions.Count; i++)
        {
            tunnelConnectionPrefabs[i].transform.position = cornerPositions[i];
        }
    }

    public void OnBuildingHit(BuildingModule building)
    {
        // Buildings that cannot take tunnels, and the origin building itself, never become the
        // end.
        if (building == null || !building.canConnectTunnels || building == pathController.connectionOriginBuilding)
        {
            return;
        }

        // The nearest free connection facing the cursor becomes the end of the tunnel.
        float closest = float.MaxValue;
        TunnelConnection closestConnection = null;
        for (int i = 0; i < building.tunnelConnections.Count; i++)
        {
            TunnelConnection connection = building.tunnelConnections[i];
            // Only free, unblocked faces that allow Tunnel connections are candidates.
            if (connection.occupied || connection.blocked || !connection.octagonConnectionType.HasFlag(OctagonConnectionTypes.Tunnel))
            {
                continue;
            }

            // A connection's pos is an offset from the footprint collider's position.
            Vector3 connectionPosition = building.buildingFootprintCollider.transform.position + connection.pos;
            float distance = Vector3.Distance(connectionPosition, PathEndTransform.position);
            if (distance < closest)
            {
                closest = distance;
                closestConnection = connection;
            }
        }

        // Set even when no connection qualifies, so a null clears an earlier hit.
        pathController.hitConnection = closestConnection;
        if (closestConnection != null)
        {
            pathController.hitOctFace = closestConnection.dir;
            Vector3 target = building.buildingFootprintCollider.transform.position + closestConnection.pos;
            // The path is requested again only when the end really moves, so repeated hits on the
            // same connection send no new request.
            if (!SYLALIAUtilities.EqualsWithErrorMargin(PathEndTransform.position, target, 0.01f))
            {
                PathEndTransform.position = target;
                UpdatePath(null);
            }
        }
    }

    public void KeyPress(KeyCode key)
    {
        // Tunnels take no key input; any key press is only logged as an error.
        Debug.LogError("No key press functionality for tunnel builder");
    }

    /// <summary>
    /// Completes the tunnel as drawn so far, ending at the cursor.
    /// </summary>
    public void PartialComplete()
    {
        // Passes no target, so only the start connection is linked.
        CompletePath(null);
    }
    #endregion

    #region Completion
    public bool Validate(bool displayErrorMessage, bool currentPathValid, BuildingModule connectionOriginBuilding)
    {
        string error = "";
        // At least two nodes are needed, so a drag that has not moved is invalid.
        bool valid = currentPathValid && pathbuilder.pathValid && NodePositions != null && NodePositions.Length > 1;

        // The junction piece count is passed as the quantity to the resource check.
        if (valid && !SceneReferenceController.SR.objectPlacement.CheckPlayerResourcesForBuilding((int)BuildingTypesEnum.ConnectingTunnel, tunnelConnectionPrefabs.Count))
        {
            valid = false;
            error = "_AlertNotEnoughResourcesForBuildingText";
        }

        if (valid)
        {
            // Only fully functional area lights count. Ranges and positions use the same filter in
            // the same order, so index i of each list refers to the same light.
            List<float> lightRanges = pathController.areaLightManager.areaLightBuildingModules
                .Where(x => x.FullyFunctional)
                .Select(x => x.lightModule.lightSettingsSC.lightSettings.placeableRange)
                .ToList();
            List<Vector3> lightPositions = pathController.areaLightManager.areaLightBuildingModules
                .Where(x => x.FullyFunctional)
                .Select(x => x.transform.position)
                .ToList();

            // Only the tunnel's last node is checked against the lights.
            if (!pathController.objectPlacement.IsPlaceableObjectInRangeOfOthers(NodePositions.Last(), darknessBuildRange, lightPositions, lightRanges))
            {
                valid = false;
                error = "_AlertYouCannotBuildInTheDarknessText";
            }
        }

        // Every material slot of every spline renderer gets the valid or invalid material, and the
        // slot count is kept.
        Material material = valid ? pathController.tunnelMaterial : pathController.lensController.tcMarkerInvalid;
        for (int i = 0; i < pathbuilder.currentSplineMeshRenderers.Count; i++)
        {
            Material[] materials = new Material[pathbuilder.currentSplineMeshRenderers[i].sharedMaterials.Length];
            for (int j = 0; j < materials.Length; j++)
            {
                materials[j] = material;
            }

            pathbuilder.currentSplineMeshRenderers[i].sharedMaterials = materials;
        }

        // Alerts only when asked and when a resource or darkness error was found; an invalid path
        // alone shows no message.
        if (displayErrorMessage && !valid && error != "")
        {
            // The tunnel's localized name is inserted into the alert text.
            string name = LocalizationManager.Localize($"_{BuildingTypesEnum.ConnectingTunnel}NameText");
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize(error, name), OutcomePanels.Invalid);
        }

        return valid;
    }

    /// <summary>
    /// Pays for the tunnel and hands the drawn pieces to the tunnel module: the splines, the
    /// junctions, the connections at both ends and the grid under the path.
    /// </summary>
    public void CompletePath(object pathTarget)
    {
        // Validation runs again with messages on, so a failed completion tells the player why.
        if (!Validate(true, pathController.currentPathValid, pathController.connectionOriginBuilding))
        {
            return;
        }

        // Pays with the same junction count that Validate checked; if payment fails, the drawing
        // is left as it is.
        if (!pathController.objectPlacement.DeductPlayerResourcesForBuilding((int)BuildingTypesEnum.ConnectingTunnel, true, tunnelConnectionPrefabs.Count))
        {
            return;
        }

        TunnelModule tunnelModule = pathController.currentTunnelModule;
        SceneReferenceController.SR.buildingManager.tunnels.Add(tunnelModule);

        for (int i = 0; i < pathbuilder.currentSplinesGameObjects.Count; i++)
        {
            // Splines go under the building's assets object when it has one, otherwise under the
            // tunnel module itself.
            pathbuilder.currentSplinesGameObjects[i].transform.SetParent(tunnelModule.buildingModule.buildingAssets != null ? tunnelModule.buildingModule.buildingAssets.transform : tunnelModule.transform);
            tunnelModule.currentSplines.Add(pathbuilder.currentSplinesGameObjects[i]);
        }

        tunnelModule.currentSplineMeshRenderers.AddRange(pathbuilder.currentSplineMeshRenderers);
        // Stores a copy of the nodes, so later drawing cannot change the saved list.
        tunnelModule.nodesToSave = new List<Vector3>(NodePositions);

        // The junction pieces move from the builder to the module and are registered as connection
        // points.
        for (int i = 0; i < tunnelConnectionPrefabs.Count; i++)
        {
            TunnelConnectionPrefab piece = tunnelConnectionPrefabs[i];
            piece.parentTunnelModule = tunnelModule;
            piece.transform.SetParent(tunnelModule.transform);
            tunnelModule.tunnelConnectionPrefabs.Add(piece);
            tunnelModule.tunnelConnectionBuildingModules.Add(piece.tunnelConnectionBuildingModule);
            SceneReferenceController.SR.buildingManager.tunnelConnectionPointModules.Add(piece.tunnelConnectionBuildingModule);
        }

        // Start: the origin building's connection joins the first junction.
        BuildingModule origin = pathController.connectionOriginBuilding;
        if (origin != null && pathController.startingConnection != null)
        {
            tunnelModule.connectedStartConnection = pathController.startingConnection;
            ConnectToJunction(tunnelModule, origin, pathController.startingConnection, 0);
        }

        // End: a hit building's connection joins the last junction.
        BuildingModule target = pathTarget as BuildingModule;
        // The end is linked only for a building other than the origin whose hit connection is
        // still free.
        if (target != null && target != origin && pathController.hitConnection != null && !pathController.hitConnection.occupied)
        {
            tunnelModule.connectedEndConnection = pathController.hitConnection;
            ConnectToJunction(tunnelModule, target, pathController.hitConnection, tunnelModule.tunnelConnectionPrefabs.Count - 1);
        }

        // Runs after both ends are joined, so each junction's shape matches its occupied faces.
        for (int i = 0; i < tunnelModule.tunnelConnectionBuildingModules.Count; i++)
        {
            UpdateTunnelBasedOnConnections(tunnelModule.tunnelConnectionBuildingModules[i]);
        }

        // The finished spline stops updating automatically, and the builder drops its references
        // so the next drawing starts from nothing.
        pathbuilder.currentSplineMeshs[0].autoUpdate = false;
        tunnelConnectionPrefabs = new List<TunnelConnectionPrefab>();
        starterTunnel = null;

        // The grid squares under the saved nodes get the Tunnel seeker tag.
        SceneReferenceController.SR.objectPlacement.terrainGridHandler.SetTerrainGridSquares(tunnelModule.nodesToSave, SeekerTag.Tunnel, true, null);
        SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleDraggableObjectCostingUI(BuildingTypesEnum.ConnectingTunnel, false);

        pathbuilder.ReleaseEditedGraphNodes();
        pathController.isDrawingPath = false;
        pathController.activePathBuilder = null;
        pathController.pathType = PathType.None;
        pathController.objectPlacement.SetTerrainGrid(false);

        // The navigation is rebuilt in a coroutine, starting after this frame.
        StartCoroutine(DelayedCalculateNav());
    }

    /// <summary>
    /// Joins a building's connection to the nearest connection of the junction at the given index
    /// and records the building on the tunnel.
    /// </summary>
    private void ConnectToJunction(TunnelModule tunnelModule, BuildingModule building, TunnelConnection buildingConnection, int junctionIndex)
    {
        // An index out of range, e.g. Count - 1 on a tunnel with no junctions, does nothing.
        if (junctionIndex < 0 || junctionIndex >= tunnelModule.tunnelConnectionBuildingModules.Count)
        {
            return;
        }

        BuildingModule junction = tunnelModule.tunnelConnectionBuildingModules[junctionIndex];
        Vector3 buildingConnectionPosition = building.buildingFootprintCollider.transform.position + buildingConnection.pos;

        // The junction's free connection nearest to the building's connection is chosen.
        TunnelConnection nearest = null;
        float closest = float.MaxValue;
        for (int i = 0; i < junction.tunnelConnections.Count; i++)
        {
            if (junction.tunnelConnections[i].occupied)
            {
                continue;
            }

            float distance = Vector3.Distance(junction.buildingFootprintCollider.transform.position + junction.tunnelConnections[i].pos, buildingConnectionPosition);
            if (distance < closest)
            {
                closest = distance;
                nearest = junction.tunnelConnections[i];
            }
        }

        buildingConnection.CreateConnection(nearest);
        building.hasTunnelConnected = true;
        tunnelModule.AddConnectedBuilding(building);

        // When the building already belongs to another tunnel, each tunnel records the other once
        // and the building's junction shape is refreshed.
        if (building.tunnelConnectionModule != null && building.tunnelConnectionModule.parentTunnelModule != null &&
            building.tunnelConnectionModule.parentTunnelModule != tunnelModule)
        {
            TunnelModule otherTunnel = building.tunnelConnectionModule.parentTunnelModule;
            if (!tunnelModule.connectedTunnelModules.Contains(otherTunnel))
            {
                tunnelModule.connectedTunnelModules.Add(otherTunnel);
            }

            if (!otherTunnel.connectedTunnelModules.Contains(tunnelModule))
            {
                otherTunnel.connectedTunnelModules.Add(tunnelModule);
            }

            UpdateTunnelBasedOnConnections(building);
        }
    }

    public void CancelPath(Action callback = null)
    {
        SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleDraggableObjectCostingUI(BuildingTypesEnum.ConnectingTunnel, false);

        for (int i = 0; i < tunnelConnectionPrefabs.Count; i++)
        {
            if (tunnelConnectionPrefabs[i] != null)
            {
                Destroy(tunnelConnectionPrefabs[i].gameObject);
            }
        }

        tunnelConnectionPrefabs.Clear();

        if (pathbuilder.currentSplineComputers != null)
        {
            // Destroying each spline computer's GameObject also removes the mesh and collider on
            // that object.
            for (int i = 0; i < pathbuilder.currentSplineComputers.Count; i++)
            {
                Destroy(pathbuilder.currentSplineComputers[i].gameObject);
            }

            pathbuilder.currentSplineComputers.Clear();
        }

        pathbuilder.ReleaseEditedGraphNodes();
        pathController.pathType = PathType.None;
        pathController.activePathBuilder = null;
        pathController.isDrawingPath = false;
        pathController.objectPlacement.SetTerrainGrid(false);

        // A tunnel that was never completed is removed with its building.
        if (pathController.currentTunnelModule != null)
        {
            pathController.currentTunnelModule.buildingModule.savableEntity.isReadyToSave = true;
            Destroy(pathController.currentTunnelModule.gameObject);
            pathController.currentTunnelModule = null;
        }

        // The callback runs only after all cleanup is done.
        callback?.Invoke();
    }
    #endregion

    #region Junction Shapes
    /// <summary>
    /// Swaps the junction's visual piece for the shape that matches its joined faces. A shape's
    /// orientation lists the joined faces (dir values) in order, comma separated, e.g. "0,4".
    /// </summary>
    public void UpdateTunnelBasedOnConnections(BuildingModule connectionPoint)
    {
        if (connectionPoint == null)
        {
            return;
        }

        // Collects the dir values of occupied connections only.
        List<int> joinedFaces = new List<int>();
        for (int i = 0; i < connectionPoint.tunnelConnections.Count; i++)
        {
            if (connectionPoint.tunnelConnections[i].occupied)
            {
                joinedFaces.Add(connectionPoint.tunnelConnections[i].dir);
            }
        }

        // Sorting makes the key independent of connection order, e.g. occupied dirs 4 and 0 give
        // "0,4".
        joinedFaces.Sort();
        string orientation = string.Join(",", joinedFaces);

        // Old pieces are removed first, so a junction whose faces match no shape is left without a
        // piece.
        connectionPoint.DestroyAdditionalTunnelPieces();

        for (int i = 0; i < tunnelJunctionPrefabs.Count; i++)
        {
            TunnelJunctionPrefab junction = tunnelJunctionPrefabs[i];
            if (junction.info == null)
            {
                continue;
            }

            for (int j = 0; j < junction.info.Count; j++)
            {
                // The first info entry whose text matches exactly is used.
                if (junction.info[j].orientation != orientation)
                {
                    continue;
                }

                Transform parent = connectionPoint.buildingAssets != null ? connectionPoint.buildingAssets.transform : connectionPoint.transform;
                // The rotation is newRotation plus rotationOffset around y, e.g. (0,90,0) with an
                // offset of 45 gives 135 degrees.
                GameObject piece = Instantiate(junction.prefab, connectionPoint.transform.position,
                    Quaternion.Euler(junction.info[j].newRotation + new Vector3(0f, junction.info[j].rotationOffset, 0f)), parent);
                // A zero newScale keeps the prefab's own scale.
                if (junction.info[j].newScale != Vector3.zero)
                {
                    piece.transform.localScale = junction.info[j].newScale;
                }

                connectionPoint.AddAdditionalTunnelPiece(piece);
                return;
            }
        }
    }

    /// <summary>
    /// Places the octagon piece between two diagonal connections that meet.
    /// </summary>
    public void CreateDiagonalConnection(BuildingModule placedBuilding, BuildingModule targetBuilding, TunnelConnection origTc, TunnelConnection targetTc)
    {
        if (diagonalConnectionPrefab == null)
        {
            return;
        }

        Vector3 origPosition = placedBuilding.buildingFootprintCollider.transform.position + origTc.pos;
        Vector3 targetPosition = targetBuilding.buildingFootprintCollider.transform.position + targetTc.pos;
        // The piece sits halfway between the two connection points.
        Vector3 midpoint = (origPosition + targetPosition) / 2f;
        // Faces the origin connection's direction flattened onto the ground; a zero direction
        // gives no rotation.
        Quaternion rotation = origTc.dirVector != Vector3.zero ? Quaternion.LookRotation(new Vector3(origTc.dirVector.x, 0f, origTc.dirVector.z)) : Quaternion.identity;

        Transform parent = placedBuilding.buildingAssets != null ? placedBuilding.buildingAssets.transform : placedBuilding.transform;
        GameObject piece = Instantiate(diagonalConnectionPrefab, midpoint, rotation, parent);
        placedBuilding.AddAdditionalTunnelPiece(piece);
    }
    #endregion

    #region Navigation
    /// <summary>
    /// Waits a frame, so destroyed pieces are gone, then rebuilds the crew navigation mesh and runs
    /// PathCompleteCallback when it is done.
    /// </summary>
    public IEnumerator DelayedCalculateNav()
    {
        yield return null;

        var navMeshSurface = SceneReferenceController.SR.clickController.navMeshSurface;
        AsyncOperation operation = navMeshSurface.UpdateNavMesh(navMeshSurface.navMeshData);
        // Polls the async update once per frame; a null operation skips the wait.
        while (operation != null && !operation.isDone)
        {
            yield return null;
        }

        // Cleared before invoking, so the callback runs once per completion, and a callback set
        // from inside it is kept for the next completion.
        Action callback = PathCompleteCallback;
        PathCompleteCallback = null;
        callback?.Invoke();
    }
    #endregion
}
