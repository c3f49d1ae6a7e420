/*
 * Links a tunnel to the shared PathController and its TunnelBuilder, joins it to buildings and
 * their oxygen grids, makes nearby buildings recheck their blocked connections, and swaps its
 * spline meshes' material and layer for selection and hover. StartTunnelPlacement points the
 * controller at this tunnel before it asks the builder to claim nodes and start the path.
 * Highlight state is shared with the tunnel's own BuildingModule through lockObjectHighlight.
 * Selection sets that lock, so hover events leave the highlight alone until the tunnel is
 * deselected.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A placed (or being placed) tunnel: its spline pieces, its junction pieces, the buildings and
/// tunnels it joins, and the grid nodes it runs over. Placement itself is done by the TunnelBuilder.
/// </summary>
public class TunnelModule : MonoBehaviour
{
    /// <summary>
    /// The tunnel's own BuildingModule. Its oxygen grid and highlight lock are used below, and
    /// UpdateSurroundingBMConnections skips it.
    /// </summary>
    public BuildingModule buildingModule;

    [HideInInspector]
    public PathController pathController;
    [HideInInspector]
    public TunnelBuilder tunnelBuilder;

    [Header("Connections")]
    public List<TunnelConnectionPrefab> tunnelConnectionPrefabs = new List<TunnelConnectionPrefab>();
    public List<BuildingModule> tunnelConnectionBuildingModules = new List<BuildingModule>();
    public List<BuildingModule> connectedBuildingModules = new List<BuildingModule>();
    public List<TunnelModule> connectedTunnelModules = new List<TunnelModule>();
    [HideInInspector]
    public TunnelConnection connectedStartConnection;
    [HideInInspector]
    public TunnelConnection connectedEndConnection;

    [HideInInspector]
    public List<Vector3> nodesToSave = new List<Vector3>();

    [Header("Splines")]
    public List<GameObject> currentSplines = new List<GameObject>();
    public List<MeshRenderer> currentSplineMeshRenderers = new List<MeshRenderer>();

    [Header("Placement Preview")]
    public GameObject tunnelVisualRepresentationObject;
    public MeshRenderer tunnelVisualRepresentationMeshRenderer;

    /// <summary>
    /// Begins drawing this tunnel from a free connection of the origin building.
    /// </summary>
    public void StartTunnelPlacement(BuildingModule origin, int connectionIndex)
    {
        // These controller fields are set before ClaimGraphNodes and StartPath run, so those calls
        // already see this tunnel as the controller's current one.
        pathController.currentTunnelModule = this;
        pathController.pathType = PathType.Tunnel;
        pathController.connectionOriginBuilding = origin;

        // Fallback: with no origin, or an index out of range (for example -1, or 3 on a building
        // with three connections), the path starts at this object's position. The controller's
        // starting connection and face then keep whatever values they had before.
        Vector3 startPosition = transform.position;
        if (origin != null && connectionIndex >= 0 && connectionIndex < origin.tunnelConnections.Count)
        {
            TunnelConnection connection = origin.tunnelConnections[connectionIndex];
            pathController.startingConnection = connection;
            pathController.startingOctFace = connection.dir;
            // connection.pos is an offset from the footprint collider's position, not from the
            // building's root transform.
            startPosition = origin.buildingFootprintCollider.transform.position + connection.pos;
        }

        if (tunnelVisualRepresentationObject != null)
        {
            tunnelVisualRepresentationObject.SetActive(false);
        }

        tunnelBuilder.ClaimGraphNodes();
        tunnelBuilder.StartPath(startPosition);
    }

    /// <summary>
    /// Records the link on both sides.
    /// </summary>
    public void AddConnectedBuilding(BuildingModule building)
    {
        if (!connectedBuildingModules.Contains(building))
        {
            connectedBuildingModules.Add(building);
        }

        // This runs on every call, even if the building was already listed, because the Contains
        // check above guards only this tunnel's own list.
        building.AddToConnectedTunnelsList(this);

        // The tunnel carries an oxygen grid from either side to the other (a finished building
        // joins; the grid spreads on from it).
        OxygenGrid oxygenGrid = buildingModule.oxygenGridRef ?? building.oxygenGridRef;
        // The tunnel's grid is used first. A tunnel with no grid that joins a building on grid G
        // takes G. The tunnel's module is added even if it is already on that grid. The other
        // building is added only when it is finished and on a different grid.
        if (oxygenGrid != null)
        {
            SceneReferenceController.SR.oxygenGridManager.AddBuildingToGrid(oxygenGrid, buildingModule);
            if (building.oxygenGridRef != oxygenGrid && building.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                SceneReferenceController.SR.oxygenGridManager.AddBuildingToGrid(oxygenGrid, building);
            }
        }
    }

    /// <summary>
    /// Buildings around the given positions (the tunnel's junctions, usually) recalculate which of
    /// their connections are blocked.
    /// </summary>
    public void UpdateSurroundingBMConnections(Vector3[] positions)
    {
        // OverlapBox takes half extents, so each position is tested with a box four grid spaces
        // wide on every axis.
        float reach = SYLALIAUtilities.GridSpaceSize * 2f;
        // This list keeps a building that is found at several positions, or through several
        // colliders, to a single SetBlockedConnections call.
        List<BuildingModule> updated = new List<BuildingModule>();

        for (int i = 0; i < positions.Length; i++)
        {
            Collider[] colliders = Physics.OverlapBox(positions[i], new Vector3(reach, reach, reach), Quaternion.identity,
                SceneReferenceController.SR.buildingManager.tunnelConnectionBlockingLayer);
            for (int j = 0; j < colliders.Length; j++)
            {
                BuildingModule building = colliders[j].GetComponentInParent<BuildingModule>();
                if (building != null && building != buildingModule && !updated.Contains(building))
                {
                    SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetBlockedConnections(building);
                    updated.Add(building);
                }
            }
        }
    }

    /// <summary>
    /// Puts one material in every slot of the tunnel's spline meshes (lens colours, glass).
    /// </summary>
    public void SetMaterial(Material material)
    {
        for (int i = 0; i < currentSplineMeshRenderers.Count; i++)
        {
            if (currentSplineMeshRenderers[i] == null)
            {
                continue;
            }

            // A new array with the renderer's current slot count keeps every submesh slot and
            // fills each one with the same material. Assigning sharedMaterials does not create
            // per-renderer material instances. Null renderers were skipped above.
            Material[] materials = new Material[currentSplineMeshRenderers[i].sharedMaterials.Length];
            for (int j = 0; j < materials.Length; j++)
            {
                materials[j] = material;
            }

            currentSplineMeshRenderers[i].sharedMaterials = materials;
        }
    }

    public void OnSelect()
    {
        SetSplineLayers(ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER);
        // The lock is set after the layer change. While it is set, HoverExit cannot drop the
        // highlight of a selected tunnel.
        buildingModule.lockObjectHighlight = true;
    }

    public void OnDeselect()
    {
        // The lock is released first, and the highlight is turned off even if the pointer is still
        // over the tunnel.
        buildingModule.lockObjectHighlight = false;
        SetSplineLayers(ClickableObject.HIGHLIGHT_OFF_TUNNEL_VISIBLE_LAYER);
    }

    public void HoverEnter()
    {
        if (!buildingModule.lockObjectHighlight)
        {
            SetSplineLayers(ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER);
        }
    }

    public void HoverExit()
    {
        if (!buildingModule.lockObjectHighlight)
        {
            SetSplineLayers(ClickableObject.HIGHLIGHT_OFF_TUNNEL_VISIBLE_LAYER);
        }
    }

    private void SetSplineLayers(int layer)
    {
        for (int i = 0; i < currentSplineMeshRenderers.Count; i++)
        {
            if (currentSplineMeshRenderers[i] != null)
            {
                currentSplineMeshRenderers[i].gameObject.layer = layer;
            }
        }

        for (int i = 0; i < tunnelConnectionPrefabs.Count; i++)
        {
            if (tunnelConnectionPrefabs[i] != null)
            {
                // Junction pieces get a bool that is true only for HIGHLIGHT_ON_DEFAULT_LAYER, so
                // every other layer turns their highlight off.
                tunnelConnectionPrefabs[i].SelectionHighlight(layer == ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER);
            }
        }
    }
}
