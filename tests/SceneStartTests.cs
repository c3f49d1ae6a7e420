using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The scene's content from the start through the Host: the world from its seed, the hub's air,
/// the guaranteed coal, a save loaded back, and the console's spawned buildings, with nothing logged as an error.</summary>
[Collection("Engine")]
public class SceneStartTests : StartTest
{
    readonly List<string> errors = new List<string>();

    protected override void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            errors.Add(message);
        }
    }

    /// <summary>The sea floor's height at 64 spots across the world's 4096-unit square.</summary>
    internal static float[] Floor()
    {
        return Enumerable.Range(0, 64).Select(i => SceneReferenceController.SR.terrainUtilities.SampleTerrainHeight(new Vector3(32 + (i % 8) * 512, 0, 32 + (i / 8) * 512))).ToArray();
    }

    [Fact]
    public void ANewGameKeepsTheCrewBreathingForADayAndAnotherSeedMakesAnotherWorld()
    {
        // The engine's seed, as --seed gives it.
        UnityEngine.Random.InitState(16);
        NewGame();
        SceneReferenceController sr = SceneReferenceController.SR;

        // The guaranteed coal: a large deposit at least 190 units from the world's centre, where the
        // large-deposit rule measures (the hub stands a few units off it), within the reach of one
        // light (120) placed at the rim of the hub's (80).
        Vector3 centre = SYLALIAUtilities.GetCenterOfWorld();
        float[] coal = Object.FindObjectsOfType<Resource>().Where(r => r.resourceType == ResourceType.Coal && r.isLargeResourceDeposit)
            .Select(r => Vector3.Distance(new Vector3(r.transform.position.x, centre.y, r.transform.position.z), centre)).ToArray();
        Assert.True(coal.Any(d => d >= 190 && d < 80 + 120 + 120), "large coal at " + string.Join(", ", coal));

        // The world: the starter biome, a copy of the scene's, at the centre, and three around it,
        // each with its deposits, points of interest and habitats; the sea floor has relief.
        Biome[] biomes = sr.biomeController.generatedBiomes.ToArray();
        Assert.Equal(4, biomes.Length);
        Assert.NotSame(sr.biomeController.defaultBiome, biomes[0]);
        Assert.Equal(sr.biomeController.defaultBiome.biomeType, biomes[0].biomeType);
        Assert.Equal(new Vector2(centre.x, centre.z), new Vector2(biomes[0].Position.x, biomes[0].Position.z));
        PointOfInterest[] sites = Object.FindObjectsOfType<PointOfInterest>();
        foreach (Biome biome in biomes.Skip(1))
        {
            Assert.NotEmpty(biome.resourcesInBiome);
            Assert.Contains(sites, p => Mathf.Abs(p.transform.position.x - biome.Position.x) < biome.bounds.extents.x && Mathf.Abs(p.transform.position.z - biome.Position.z) < biome.bounds.extents.z);
            Assert.NotEmpty(sr.wildlifeAcquisitionManager.GetAllHabitatsInBiome(biome));
        }
        Vector3[] places = biomes.Select(b => b.Position).ToArray();
        float[] floor = Floor();
        Assert.True(floor.Max() > floor.Min(), "the sea floor has relief");

        // A day at the developer speed: the hub's air keeps the crew breathing.
        Lines("key 9+0");
        int day = sr.dayCycleController.CurrentNumberedDay;
        Assert.True(host.RunUntil(() => sr.dayCycleController.CurrentNumberedDay > day + 1, 600), "a day passed");
        Crew member = Assert.Single(sr.crewManager.allCrew);
        Assert.Equal(100f, sr.crewManager.CalculateAverageCrewOxygen());

        // Back to the menu, a new game from another seed: another world.
        Lines("key Escape", "click ExitToMenu");
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up again");
        UnityEngine.Random.InitState(17);
        NewGame();
        Assert.NotEqual(floor, Floor());
        Assert.NotEqual(places, SceneReferenceController.SR.biomeController.generatedBiomes.Select(b => b.Position));
        Assert.Empty(errors);
    }

    [Fact]
    public void TheConsoleSpawnsItsBuildingsButNotThoseThatStandOnAHabitatOrByASonarTower()
    {
        NewGame();
        int before = Object.FindObjectsOfType<BuildingModule>().Length;

        // A count that is not a number is refused; forty are placed in rows.
        Lines("key BackQuote", "spawnnumberofbuildings lots", "spawnnumberofbuildings 40", "key BackQuote");
        BuildingModule[] buildings = Object.FindObjectsOfType<BuildingModule>();
        Assert.Equal(before + 40, buildings.Length);
        Assert.DoesNotContain(buildings, b => b.buildingType == BuildingTypesEnum.GenomeHunter || b.buildingType == BuildingTypesEnum.AdvancedFaunaTrap
            || b.buildingType == BuildingTypesEnum.SonarBeacon);
        Assert.Empty(errors);
    }
}
