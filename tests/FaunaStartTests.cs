using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>Fauna and genome hunting from the start, driven by a player's input through the
/// start's Host: animals and habitats by the colony, a fauna trap on a lit habitat catching its animals
/// as genomes, the marine stabiliser raising the habitat's population again.</summary>
[Collection("Engine")]
public class FaunaStartTests : StartTest
{
    // The engine's seed, as a player's new game would draw it: it fixes where the habitats lie.
    public FaunaStartTests() : base(_ => UnityEngine.Random.InitState(16))
    {
        NewGame();
    }

    /// <summary>The pointer over that point, where the start's camera shows it.</summary>
    static string Mouse(Vector3 world)
    {
        Vector3 screen = SceneReferenceController.SR.cameraController.GetComponent<Camera>().WorldToScreenPoint(world);
        return FormattableString.Invariant($"mouse {screen.x:0} {screen.y:0}");
    }

    static BuildingModule Placed(BuildingTypesEnum type)
    {
        return SceneReferenceController.SR.buildingManager.buildingModules.SingleOrDefault(b => b.buildingType == type);
    }

    [Fact]
    public void ATrapOnALitHabitatCatchesItsFishAsGenomesAndTheStabiliserRefillsIt()
    {
        SceneReferenceController sr = SceneReferenceController.SR;
        Vector3 hub = sr.buildingManager.centralHubModule.transform.position;
        Biome starter = sr.biomeController.generatedBiomes[0];
        // Fish swim about the colony, and its habitats lie past the hub's light but within a light's
        // reach of it; a trap without bait catches abundant fish (anglerfish).
        Assert.True(host.RunUntil(() => sr.wildlifeManager.allAnimals.Any(a => a.currentBiome == starter), 300), "fish came to the colony");
        Habitat habitat = sr.wildlifeAcquisitionManager.GetAllHabitatsInBiome(starter).First(h => h.habitants[0].AnimalDefinition.animalRarity == AnimalRarity.Abundant);
        Habitat.Habitant anglerfish = Assert.Single(habitat.habitants);
        Assert.Equal("Anglerfish", anglerfish.AnimalDefinition.name);
        Assert.InRange((habitat.transform.position - hub).magnitude, 80, 200);
        Assert.False(habitat.Lit);
        int population = anglerfish.Population;
        int genomes = sr.cloningManager.capturedAnimalList.Count;

        // A trap on the bare floor in the hub's light is refused: it stands only on a habitat.
        Lines("press BuildingSelectionBehaviour[buildingType=AdvancedFaunaTrap].SetSpawnBuilding", At(hub + new Vector3(0, 0, -40)), "key Mouse0");
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<InventoryItem>(), x => x.gameObject.activeInHierarchy && x.textItemsTMP.Any(t => t != null && t.text == "Invalid placement location"));
        Lines("key Mouse1");
        Assert.Null(Placed(BuildingTypesEnum.AdvancedFaunaTrap));

        // A light in the hub's light, towards the habitat, powered by a line from the hub, lights it;
        // the habitat lies within the light's placeable range (120), so a trap can stand on it.
        Vector3 lightSpot = habitat.transform.position + (hub - habitat.transform.position).normalized * 100;
        lightSpot.y = sr.terrainUtilities.SampleTerrainHeight(lightSpot);
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", Mouse(lightSpot), "key Mouse0", "key Mouse1",
            "key P", At(hub + new Vector3(8, 0, 16)), "key Mouse0", Mouse(lightSpot), "key Mouse0", "key Mouse1", "key Mouse1", "key 9+0");
        BuildingModule light = Placed(BuildingTypesEnum.IncandescentLight);
        Assert.True(host.RunUntil(() => habitat.Lit, 6000), "the light lit the habitat");

        // The trap on the lit habitat, powered by a line from the light, catches its fish one by one.
        Lines("press BuildingSelectionBehaviour[buildingType=AdvancedFaunaTrap].SetSpawnBuilding", Mouse(habitat.transform.position), "key Mouse0", "key Mouse1",
            "key P", Mouse(lightSpot), "key Mouse0", Mouse(habitat.transform.position), "key Mouse0", "key Mouse1", "key Mouse1");
        BuildingModule trap = Placed(BuildingTypesEnum.AdvancedFaunaTrap);
        Assert.Same(habitat, trap.genomeHuntingModule.targetHabitat);
        Assert.True(host.RunUntil(() => anglerfish.Population == 0, 6000), "the trap emptied the habitat");
        Assert.Equal(genomes + population, sr.cloningManager.capturedAnimalList.Count);
        Assert.All(sr.cloningManager.capturedAnimalList.Skip(genomes), a => Assert.Equal(CrewSpecialistType.Generalist, a.animalDefinition.genomeData.genomeSpecialistType));

        // The trap, selected, is switched off; a stabiliser by the habitat refills it.
        Lines(Mouse(trap.transform.position + new Vector3(0, 11, 0)), "key Mouse0", "press MenuControllerClickableObject.OnClickPowerToggle false");
        Assert.False(trap.FullyFunctional);
        Vector3 stabiliserSpot = habitat.transform.position + new Vector3(-44, 0, -8);
        stabiliserSpot.y = sr.terrainUtilities.SampleTerrainHeight(stabiliserSpot);
        Lines("press BuildingSelectionBehaviour[buildingType=MarineStabiliser].SetSpawnBuilding", Mouse(stabiliserSpot), "key Mouse0", "key Mouse1");
        StabiliserModule stabiliser = Placed(BuildingTypesEnum.MarineStabiliser).stabiliserModule;
        // Its 60-unit area takes in the habitat (and the starter biome's habitats next to it).
        Assert.Contains(habitat, stabiliser.aoeHabitats);
        Assert.True(host.RunUntil(() => anglerfish.Population == population, 9000), "the stabiliser refilled the habitat");
        Assert.Equal(genomes + population, sr.cloningManager.capturedAnimalList.Count);
        Assert.Equal(string.Empty, exceptions);
    }
}
