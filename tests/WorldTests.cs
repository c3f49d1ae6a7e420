using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WorldTests
{
    /// <summary>The game scene's terrain, biome and generator data (example's GameSceneData) with the given managers.</summary>
    static SceneReferenceController World(params Type[] managers)
    {
        TestWorld.Reset();
        GameAssets.Reset();
        GameObject scene = new GameObject("Scene");
        SceneReferenceController sr = scene.AddComponent<SceneReferenceController>();
        GameSceneData.Before(scene.transform);
        foreach (Type type in managers)
        {
            GameObject holder = new GameObject(type.Name);
            holder.transform.SetParent(scene.transform, false);
            Wiring.AddComponent(holder, type);
        }
        Wiring.Wire(new List<GameObject> { scene }, scene.transform, null, new HashSet<Type>(), false);
        return sr;
    }

    /// <summary>A new game's world from the given random state; the generator's seed range as the inspector sets one.</summary>
    static float[,] Generate(int state, out SceneReferenceController sr)
    {
        sr = World(typeof(ObjectPlacement), typeof(ExplorationManager), typeof(ResourceManager));
        sr.terrainGenerator.minSeed = 0;
        sr.terrainGenerator.maxSeed = 10000;
        UnityEngine.Random.InitState(state);
        sr.terrainGenerator.Initialise(false);
        TerrainData data = sr.terrainUtilities.terrainDataList[0];
        return data.GetHeights(0, 0, data.heightmapResolution, data.heightmapResolution);
    }

    [Fact]
    public void NewWorldIsRaisedFromItsSeedAroundTheStarterBiome()
    {
        float[,] world = Generate(7, out SceneReferenceController sr);

        // The starter biome: a copy of the scene's default biome at the centre of the world.
        Biome starter = Assert.Single(sr.biomeController.generatedBiomes);
        Assert.NotSame(sr.biomeController.defaultBiome, starter);
        Assert.Equal(sr.biomeController.defaultBiome.biomeType, starter.biomeType);
        Vector3 centre = SYLALIAUtilities.GetCenterOfWorld();
        Assert.Equal(new Vector2(centre.x, centre.z), new Vector2(starter.Position.x, starter.Position.z));
        float[] heights = world.Cast<float>().ToArray();
        Assert.True(heights.Max() > heights.Min(), "the sea floor has relief");

        // The same random state raises the same sea floor; another one, another.
        Assert.Equal(heights, Generate(7, out _).Cast<float>());
        Assert.NotEqual(heights, Generate(8, out _).Cast<float>());
    }
}
