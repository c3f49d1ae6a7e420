using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FaunaTrapTests
{
    [Fact]
    public void TrapNextToAHabitatCatchesOneOfItsAnimals()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(WildlifeAcquisitionManager), typeof(WildlifeManager), typeof(CloningManager),
            typeof(ResearchManager), typeof(BiomeController), typeof(ThreatManager), typeof(UpgradeController), typeof(BuildingManager), typeof(PowerManager),
            typeof(PowerPriorityManager), typeof(PowerGridManager), typeof(OxygenGridManager), typeof(OxygenManager), typeof(GameController), typeof(MenuController),
            typeof(MenuControllerNotification), typeof(SimpleObjectPooler), typeof(MenuControllerCloning));
        sr.gameController.enabled = false;
        // The wildlife in the water (the camera's biome) is another job; the cloning lab is closed.
        sr.wildlifeManager.enabled = false;
        sr.menuController.menuControllerCloning.cloningLabPanel.SetActive(false);
        TestScene.Alerts();
        // The cloning upgrades, one per specialist type, none bought.
        int specialistTypes = System.Enum.GetValues(typeof(CrewSpecialistType)).Length;
        sr.upgradeController.cloningPotencyUpgrades = new float[specialistTypes];
        sr.upgradeController.cloningMutationUpgrades = new float[specialistTypes];
        Assets.SimpleLocalization.LocalizationManager.Read();

        // One abundant species (the rarity a trap without bait catches) in the biome's list.
        AnimalDefinition fish = GameAssets.Create<AnimalDefinition>("Fish");
        fish.animalID = 0;
        fish.animalRarity = AnimalRarity.Abundant;
        fish.animalNameLocalisationKey = "NO DESCRIPTION"; // the sheet names no species
        fish.captureTime = 3;
        WildlifeSCManager species = GameAssets.Create<WildlifeSCManager>("Wildlife");
        species.animalDefinitions.Add(fish);
        sr.wildlifeManager.wildlifeSCManager = species;
        Biome biome = GameAssets.Create<Biome>("Biome");
        biome.animalSpecies.Add(fish);
        sr.biomeController.generatedBiomes.Add(biome);

        // A habitat of three on the habitat layer.
        const int habitatLayer = 9;
        Habitat habitat = TestScene.Component<Habitat>("Habitat");
        habitat.gameObject.layer = habitatLayer;
        habitat.gameObject.AddComponent<BoxCollider>();
        habitat.transform.position = new Vector3(20, 0, 0);
        habitat.biomeIndex = 0;
        habitat.habitants.Add(new Habitat.Habitant(fish.animalID, 3, 3));

        // A finished fauna trap beside it, as placement starts it.
        GameObject trapObject = new GameObject("Fauna trap");
        trapObject.SetActive(false);
        BuildingModule trap = trapObject.AddComponent<BuildingModule>();
        Wiring.ApplySerializerDefaults(trap);
        trap.buildingType = BuildingTypesEnum.GenomeHunter;
        GenomeHuntingModule hunter = trapObject.AddComponent<GenomeHuntingModule>();
        Wiring.ApplySerializerDefaults(hunter);
        hunter.buildingModule = trap;
        hunter.habitatRadius = 30;
        hunter.habitatLayer = 1 << habitatLayer;
        trap.genomeHuntingModule = hunter;
        trap.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        trapObject.SetActive(true);
        hunter.DelayedStart();

        AnimalInstance announced = null;
        sr.wildlifeAcquisitionManager.CaptureNotification += (sender, animal) => announced = animal;
        for (int i = 0; i < 4; i++)
        {
            EngineHost.Step(1f);
        }

        AnimalInstance caught = Assert.Single(sr.cloningManager.capturedAnimalList);
        Assert.Same(fish, caught.animalDefinition);
        Assert.Same(caught, announced);
        Assert.True(fish.DatabaseEntry.hasBeenCaptured);
        Assert.Equal(2, habitat.habitants[0].Population);
        // The alert the pool handed out.
        NotificationUIItem alert = System.Array.Find(UnityEngine.Object.FindObjectsOfType<NotificationUIItem>(), n => n.name == "Notification(Clone)");
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("_FaunaCapturedNotification"), alert.notificationPanelTexts[1].text);
        Assert.Equal(new List<GenomeHuntingModule> { hunter }, sr.wildlifeAcquisitionManager.genomeHuntingModules);
    }
}
