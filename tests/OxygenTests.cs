using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OxygenTests
{
    static BuildingModule Building(string name, BuildingManager buildings, float requiredOxygen, int airQuality)
    {
        BuildingModule building = TestScene.Component<BuildingModule>(name);
        building.requiresOxygen = requiredOxygen > 0;
        building.RequiredOxygen = requiredOxygen;
        building.airQualityModifier = airQuality;
        building.isDiscovered = true;
        building.builtOrderID = buildings.buildingModules.Count;
        buildings.buildingModules.Add(building);
        return building;
    }

    [Fact]
    public void GeneratorTickSuppliesTheBuildingsOnItsGridOnly()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(UpgradeController), typeof(BuildingManager), typeof(PowerManager),
            typeof(PowerPriorityManager), typeof(PowerGridManager), typeof(OxygenGridManager), typeof(OxygenManager), typeof(GameController));
        sr.gameController.enabled = false;
        BuildingManager buildings = sr.buildingManager;
        OxygenGridManager grids = sr.oxygenGridManager;
        OxygenManager oxygen = sr.oxygenManager;
        oxygen.SafeThreshold1 = 70;
        oxygen.UnsafeLowerThreshold1 = 40;

        BuildingModule lab = Building("Lab", buildings, 4, 50);
        BuildingModule dorm = Building("Dorm", buildings, 4, 10);
        BuildingModule farAway = Building("Far lab", buildings, 4, 0);
        foreach (BuildingModule b in new[] { lab, dorm, farAway })
        {
            b.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        }

        // A generator placed next to the lab, which is joined to the dorm.
        BuildingModule generator = Building("O2 generator", buildings, 0, 0);
        generator.ignoreEfficiency = true;
        OxygenGeneratorModule module = generator.gameObject.AddComponent<OxygenGeneratorModule>();
        module.buildingModule = generator;
        module.MaxOxygenOutput = 10;
        generator.oxygenGeneratorModule = module;
        generator.connectedAdjacentBuildings.Add(lab);
        lab.connectedAdjacentBuildings.Add(generator);
        lab.connectedAdjacentBuildings.Add(dorm);
        dorm.connectedAdjacentBuildings.Add(lab);
        generator.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        generator.CalculateBuildingSkillScore();
        grids.CreateNewGrid(generator);

        oxygen.Initialise(false);
        for (int i = 0; i < 30; i++)
        {
            EngineHost.Step(0.1f);
        }

        OxygenGrid grid = Assert.Single(grids.allOxygenGrids);
        Assert.Equal(new[] { lab, dorm, generator }.Length, grid.BuildingModules.Count);
        Assert.Equal(10, oxygen.TotalOxygenOutput);
        Assert.Equal(12f, oxygen.totalRequiredOxygen);
        Assert.Equal(4f, lab.CurrentOxygen);
        Assert.Equal(4f, dorm.CurrentOxygen);
        Assert.Equal(0f, farAway.CurrentOxygen);
        Assert.Equal(2f, module.oxygenRemaining);
        Assert.Equal(60, lab.CurrentAirQuality);
        Assert.Equal(10, grid.totalOxygenOutput);
        Assert.Equal(8, grid.totalOxygenDemand);
        Assert.Equal(OxygenManager.AirQualityThresholds.Unsafe, oxygen.CalculateAirQualityThreshold(dorm.CurrentAirQuality));
    }
}
