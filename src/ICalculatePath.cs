/*
 * Declares three spline-path builders over Pathfinding paths and Dreamteck spline computers and
 * meshes. All three take lists owned by the caller, so anything an implementation adds to them is
 * visible to the caller.
 */
using System.Collections.Generic;
using Dreamteck.Splines;
using Pathfinding;
using UnityEngine;

public interface ICalculatePath
{
    /// <summary>
    /// General variant chosen by PathType; it takes only the spline computer and mesh lists.
    /// </summary>
    void CalculatePathNodePositions(Path p, PathType pathType, Transform pathStartTransform, Transform pathInteriorStartTransform,
        Transform pathEndTransform, Transform pathInteriorEndTransform, List<SplineComputer> currentSplineComputers,
        List<SplineMesh> currentSplineMeshs);

    /// <summary>
    /// Tunnel variant with no PathType; it adds renderers, stored graph nodes, the origin building,
    /// the tunnel connection lists and the TunnelModule.
    /// </summary>
    void CalculatePathNodePositionsTunnels(Path p, Transform pathStartTransform, Transform pathInteriorStartTransform,
        Transform pathEndTransform, Transform pathInteriorEndTransform, List<SplineComputer> currentSplineComputers,
        List<SplineMesh> currentSplineMeshs, List<MeshRenderer> currentSplineMeshRenderers, int splineComputerIndex,
        List<GraphNode> storedGraphNodes, BuildingModule connectionOriginBuilding, List<GameObject> tunnelConnectionObjs,
        List<MeshRenderer> tunnelConnectionMeshRenderers, List<TunnelConnectionPrefab> tunnelConnectionPrefabs,
        TunnelModule currentTunnelModule);

    /// <summary>
    /// Takes no Path but does take x and z end offsets; splineComputerIndex is an int passed by
    /// value, so changes an implementation makes to it stay local.
    /// </summary>
    void CalculatePathStart(Transform pathStartTransform, Transform pathInteriorStartTransform, Transform pathEndTransform,
        Transform pathInteriorEndTransform, PathType pathType, BuildingModule connectionOriginBuilding,
        List<SplineComputer> currentSplineComputers, List<SplineMesh> currentSplineMeshs,
        List<MeshRenderer> currentSplineMeshRenderers, int splineComputerIndex, List<GraphNode> storedGraphNodes,
        float xOffsetEnd, float zOffsetEnd, float xOffsetEndExterior, float zOffsetEndExterior,
        List<GameObject> tunnelConnectionObjs, List<MeshRenderer> tunnelConnectionMeshRenderers,
        List<TunnelConnectionPrefab> tunnelConnectionPrefabs, TunnelModule currentTunnelModule);
}
