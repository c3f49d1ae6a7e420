/*
 * Holds scene references for a building's interior: exterior walls and their renderers, interior
 * and tunnel walls, the floor renderer and an HDRP light.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

public class BuildingInterior : MonoBehaviour
{
    public List<GameObject> exteriorWallsGameObjects;
    public List<MeshRenderer> exteriorWallsMeshRenderers;
    public List<GameObject> interiorWalls;
    public List<GameObject> connectingTunnelWalls;
    public MeshRenderer floorMeshRenderer;

    public HDAdditionalLightData interiorLightHD;
}
