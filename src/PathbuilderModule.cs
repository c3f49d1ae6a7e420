using Pathfinding;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Pathfinding.Util;
using Unity.Mathematics;
using Dreamteck.Splines;

/// <summary>
/// Runs an A* Seeker for one path-drawing session and tracks grid nodes whose diagonal connections
/// were edited for right-angle paths.
/// </summary>
[RequireComponent(typeof(Seeker))]
public class PathbuilderModule : MonoBehaviour
{
    /*
        The seeker component is the algorithm that determines and returns paths 
        in accordance with the settings selected in the cooresponding SeekerConfig object
    */
    [SerializeField]
    private SeekerConfig seekerConfig;
    private Seeker seeker;
    [SerializeField]
    private int nodeSearchLimit;
    private List<GraphNode> editedGraphNodes;

    [HideInInspector]
    public bool pathValid;

    public Transform pathStartTransform;
    public Transform pathEndTransform;

    /*
        A components version of a path that provides individual node positions
    */
    [HideInInspector]
    public Vector3[] nodePositions;

    /*
        Used to store references to all of the dreamteck splines associated with a pathbuilding session.
    */
    [HideInInspector]
    public List<GameObject> currentSplinesGameObjects;
    [HideInInspector]
    public List<MeshRenderer> currentSplineMeshRenderers;
    [HideInInspector]
    public List<SplineMesh> currentSplineMeshs;
    [HideInInspector]
    public List<MeshCollider> currentSplineMeshColliders;
    [HideInInspector]
    public List<SplineComputer> currentSplineComputers;

    /*
        Used to store the index of the currently in use spline. This is used to manage the opening and
        closing of splines.
    */
    [HideInInspector]
    public int numberOfUsedSplines = 0;
    [HideInInspector]
    public int splineComputerIndex = -1;

    // Stores our new path
    [HideInInspector]
    public Path Path;

    private void Start()
    {
        // seeker is assigned only here, so SetupSeeker and StartPath need Start to have run.
        seeker = GetComponent<Seeker>();
    }

    // Used to update our seeker, and link it to a new seeker config
    public void SetupSeeker(SeekerConfig config)
    {
        seekerConfig = config;
        seeker.graphMask = config.graphMask;
        seeker.tagPenalties = config.tagPenalties;
        seeker.traversableTags = config.traversableTags;
        nodeSearchLimit = config.nodeSearchLimit;
    }

    /// <summary>
    /// Must be called before StartPath or ReleaseEditedGraphNodes, which both use editedGraphNodes.
    /// Pair it with ReleaseEditedGraphNodes.
    /// </summary>
    public void ClaimGraphNodes()
    {
        editedGraphNodes = ListPool<GraphNode>.Claim();
    }

    // Create a new path
    public void StartPath(Vector3 start, Vector3 end, OnPathDelegate onPathDelegate)
    {
        // The graph edits are queued as work items before the path request is issued.
        if (SceneReferenceController.SR.pathController.inputController.holding45DegreeTunnelModifier)
        {
            RightAnglesModifier(start, end, true);
        }
        else
        {
            RightAnglesModifier(start, end, false);
        }

        /// ABPath is a path between two points, it is the most common path type to use.
        var abPath = ABPath.Construct(start, end, null);

        abPath.traversalProvider = new CustomTraversalProvider(nodeSearchLimit);
        // Any node may serve as start or end, but only within the maximum nearest-node distance.
        abPath.nnConstraint = NNConstraint.None;
        abPath.nnConstraint.constrainDistance = true;

        /// Pass in the path to the Seeker to calculate it, once the path
        /// has been computed send it to onPathDelegate
        seeker.StartPath(abPath, onPathDelegate);
    }

    // Translate a path to node positions
    public void OnPathCompleteCallback(Path path)
    {
        // If path was not successfully found
        if (path.error || path.vectorPath == null || path.vectorPath.Count <= 0)
        {
            pathValid = false;
            return;
        }

        // Store our path in the path attribute. This allows us to later access it
        Path = path;

        // Create node position array
        nodePositions = new Vector3[path.path.Count];

        // Translate each node to a world position
        int i = 0;
        foreach (GraphNode node in path.path)
        {
            // Node positions are Int3 fixed point at 1000 units per world unit. For example, x =
            // 12500 becomes 12.5.
            nodePositions[i] = new Vector3((((float)node.position.x) / 1000f), (((float)node.position.y) / 1000f), (((float)node.position.z) / 1000f));
            i += 1;
        }

        // Our path is valid!
        pathValid = true;
    }

    private void RightAnglesModifier(Vector3 start, Vector3 end, bool on)
    {
        if (on)
        {
            // Graph changes run inside an A* work item, where editing the graph is allowed between
            // path calculations.
            AstarPath.active.AddWorkItem(new AstarWorkItem(() =>
            {
                Vector3 path = end - start;

                GraphNode midpointNode = AstarData.active.GetNearest(start + (path / 2f)).node;
                float radius = path.magnitude;
                // The radius is the path length in grid cells, truncated by the int cast. Length
                // 45 with a grid size of 10 gives 4.
                radius /= SYLALIAUtilities.GridSpaceSize;

                /*
                    This is the implementation of making graph nodes have no diagonal connections by
                    doing a simple BFS with a cap on the distance that said BFS looks from the center
                    of the path. That radius is coverered in terms of the grid size, and checks for a
                    unique node. If the BFS encounters an already explored node, it returns.
                */
                editedGraphNodes.AddRange(SYLALIAPathUtilities.BFS(midpointNode, (int)radius, 1, node => { return !editedGraphNodes.Contains(node); }));
            }));
        }
        else
        {
            // Turning the modifier off restores diagonals on every edited node and empties the
            // list.
            if (editedGraphNodes.Count > 0)
            {
                AstarPath.active.AddWorkItem(new AstarWorkItem(() =>
                {
                    for (int i = 0; i < editedGraphNodes.Count; i++)
                    {
                        SYLALIAPathUtilities.SetDiagonalConnections((GridNode)editedGraphNodes[i], true);
                    }

                    editedGraphNodes.Clear();
                }));
            }
        }
    }

    /// <summary>
    /// When nodes were edited, the list is released inside the work item, after diagonals are
    /// restored. After this call the list must be claimed again before use.
    /// </summary>
    public void ReleaseEditedGraphNodes()
    {
        List<GraphNode> nodesToRelease = editedGraphNodes;
        if (nodesToRelease.Count > 0)
        {
            AstarPath.active.AddWorkItem(new AstarWorkItem(() =>
            {
                for (int i = 0; i < nodesToRelease.Count; i++)
                {
                    SYLALIAPathUtilities.SetDiagonalConnections((GridNode)nodesToRelease[i], true);
                }

                nodesToRelease.Clear();
                ListPool<GraphNode>.Release(nodesToRelease);
            }));
        }
        else
        {
            ListPool<GraphNode>.Release(editedGraphNodes);
        }
    }

    public SplinePoint CreateSplinePoint(Vector3 position)
    {
        return new SplinePoint() { position = position, normal = Vector3.up, size = 1f, color = Color.white };
    }
}
