/*
 * Checks that a placed resource deposit marks its grid cells so that a building footprint
 * overlapping them is refused. FootprintObject builds a footprint whose mesh-collider bounds set
 * its world size, with its cell count set to size/8. The test sets up an 8 by 8 cell grid over a
 * terrain and places an iron deposit through ObjectPlacement. It then probes CheckValidByFootprint
 * at several building centres and clearances.
 */
using System.Collections.Generic;
using SYLALIA.Buildings;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PlacementGridTests
{
    /// <summary>A footprint plane of size x size world units over size/8 by size/8 grid cells.</summary>
    static Footprint FootprintObject(string name, float size, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        Footprint footprint = go.AddComponent<Footprint>();
        // The integer division truncates: a size of 16 gives a 2 by 2 footprint, and any size
        // below 8 gives 0 cells.
        TestWorld.Set(footprint, "width", (int)(size / 8));
        TestWorld.Set(footprint, "height", (int)(size / 8));
        GameObject plane = new GameObject("FootprintPlane");
        // Passing false keeps the plane at zero local offset, so the collider bounds stay centred
        // on the footprint object's position.
        plane.transform.SetParent(go.transform, false);
        footprint.footprintPlaneMeshCollider = plane.AddComponent<MeshCollider>();
        Mesh mesh = new Mesh();
        mesh.bounds = new Bounds(Vector3.zero, new Vector3(size, 0, size));
        footprint.footprintPlaneMeshCollider.sharedMesh = mesh;
        return footprint;
    }

    [Fact]
    public void PlacedResourceTakesItsCellsSoABuildingThereIsRefused()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(ObjectPlacement), typeof(ResourceManager), typeof(TerrainGridHandler));
        TerrainGridHandler grid = sr.objectPlacement.terrainGridHandler;
        // A 64 x 64 terrain under an 8 x 8 cell grid (8 world units a cell).
        Terrain terrain = TestWorld.Add<Terrain>("Terrain");
        terrain.terrainData = new TerrainData();
        terrain.terrainData.size = new Vector3(64, 100, 64);
        grid.gridTerrains.Add(terrain);
        grid.texMain = new Texture2D(8, 8);
        grid.texPower = new Texture2D(8, 8);
        // Listing resourceColour as invalid makes cells painted for a resource fail the check, not
        // only cells already marked invalid.
        grid.invalidMainGridColours = new[] { grid.invalidMainGridColour, grid.resourceColour };
        grid.ResetTexture();
        sr.objectPlacement.resourcesOnGrid = ResourceTypeMask.Iron;

        Footprint ore = FootprintObject("Iron deposit", 16, Vector3.zero);
        Resource resource = ore.gameObject.AddComponent<Resource>();
        resource.resourceType = ResourceType.Iron;
        resource.resourceLensRenderer = ore.gameObject.AddComponent<MeshRenderer>();
        resource.minDepositThreshold = 50;
        resource.maxDepositThreshold = 50;
        TestWorld.Set(resource, "resourceVisualObjects", new GameObject[0]);
        // The 16-unit deposit centred at 24 spans world 16 to 32, which is cells 2 and 3 on each
        // axis.
        sr.objectPlacement.PlaceResource(new Vector3(24, 0, 24), ore.gameObject, true, false);

        Footprint building = FootprintObject("Building", 16, Vector3.zero);
        // The building sits at the origin, so each check below passes its own centre and uses
        // these bounds for the footprint's extent.
        Bounds area = building.footprintPlaneMeshCollider.bounds;
        List<Vector2Int> takenCells = new List<Vector2Int>();

        Assert.Contains(resource, sr.resourceManager.resourceList);
        Assert.False(grid.CheckValidByFootprint(new Vector3(24, 0, 24), area, 0, grid.texMain, grid.invalidMainGridColours, null, building));
        // Centred at 32, the building spans 24 to 40, which is cells 3 to 4; only cell (3,3)
        // overlaps the deposit, and the supplied list collects it.
        Assert.False(grid.CheckValidByFootprint(new Vector3(32, 0, 32), area, 0, grid.texMain, grid.invalidMainGridColours, takenCells, building));
        Assert.Equal(new[] { new Vector2Int(3, 3) }, takenCells);
        // Centred at 40, the building spans cells 4 to 5, which touches no deposit cell.
        Assert.True(grid.CheckValidByFootprint(new Vector3(40, 0, 40), area, 0, grid.texMain, grid.invalidMainGridColours, null, building));
        // One cell of clearance around the building reaches the deposit again.
        Assert.False(grid.CheckValidByFootprint(new Vector3(40, 0, 40), area, 1, grid.texMain, grid.invalidMainGridColours, null, building));
    }
}
