using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// The power, oxygen, production and daily-science jobs played from the start as a player
/// plays them: a building placed from the build menu and built by the drone, a tunnel and a power
/// line drawn to it from the hub, the crew going to work there, the panel's buttons.
/// </summary>
[Collection("Engine")]
public class ProductionStartTests : StartTest
{
    readonly SceneReferenceController sr;

    public ProductionStartTests()
    {
        NewGame();
        sr = SceneReferenceController.SR;
        // The developer speed.
        Lines("key 9+0");
    }

    bool Built(BuildingModule building)
    {
        return building.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete;
    }

    float Oxygen(Crew crew)
    {
        return crew.vitalValues[CrewManager.OXYGEN].currentValue;
    }

    /// <summary>The building of that type placed 48 units south of the hub and built by the drone,
    /// joined to the hub by a tunnel (and a power line); the crew member goes to work there.</summary>
    BuildingModule PlaceJoined(BuildingTypesEnum type, bool powerLine)
    {
        Lines("press BuildingSelectionBehaviour[buildingType=" + type + "].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1");
        BuildingModule building = Placed(type).Last();
        Assert.True(host.RunUntil(() => Built(building), 6000), "the drone built it");
        Lines("key T", "mouse 1000 640", "key Mouse0", "mouse 960 420", "key Mouse0", "key Mouse1", "key Mouse1");
        if (powerLine)
        {
            Lines("key P", "mouse 1000 600", "key Mouse0", "mouse 960 420", "key Mouse0", "key Mouse1", "key Mouse1");
        }
        Crew crew = sr.crewManager.allCrew[0];
        Assert.True(host.RunUntil(() => crew.workplaceBuildingModule == building && crew.currentBuildingModule == building, 6000), "the crew member went to work there");
        return building;
    }

    [Fact]
    public void ATunnelJoinsABuildingToTheHubsOxygenGridAnUnjoinedOneGetsNoneAndWithTheHubOffTheCrewLoseAir()
    {
        // Two cafeterias: one joined to the hub by a tunnel, one not.
        Lines("press BuildingSelectionBehaviour[buildingType=Cafeteria].SetSpawnBuilding", "mouse 1250 400", "key Mouse0", "key Mouse1");
        BuildingModule unjoined = Assert.Single(Placed(BuildingTypesEnum.Cafeteria));
        BuildingModule joined = PlaceJoined(BuildingTypesEnum.Cafeteria, false);
        Assert.True(host.RunUntil(() => Built(unjoined) && joined.CurrentOxygen == joined.RequiredOxygen, 3000), "both built, the joined one has air");
        BuildingModule hub = sr.buildingManager.centralHubModule;

        // The hub's grid: the hub, the tunnel and the joined cafeteria, its air the hub's 100 less
        // the cafeteria's 10.
        OxygenGrid grid = hub.oxygenGridRef;
        Assert.Equal(new[] { hub, sr.buildingManager.tunnels[0].buildingModule, joined }.OrderBy(b => b.GetInstanceID()), grid.BuildingModules.OrderBy(b => b.GetInstanceID()));
        Assert.Equal((1f, 90), (joined.CurrentOxygen, joined.CurrentAirQuality));
        Assert.Null(unjoined.oxygenGridRef);
        Assert.Equal(0f, unjoined.CurrentOxygen);

        // The hub powered down from its panel: no air in the grid, and the crew member's falls.
        Crew crew = sr.crewManager.allCrew[0];
        float air = Oxygen(crew);
        Lines("mouse 1000 640", "key Mouse0", "press MenuControllerClickableObject.OnClickPowerToggle false");
        Assert.True(host.RunUntil(() => Oxygen(crew) < air, 1200), "the crew member's oxygen fell");
        Assert.Equal((0f, 0f), (hub.CurrentOxygen, joined.CurrentOxygen));
        Assert.Same(joined, crew.currentBuildingModule);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void ACoalGeneratorsLinePowersABuildingBurningCoalAndSwitchedOffLeavesItUnpowered()
    {
        // A cafeteria east of the hub, then the coal generator south, joined by a tunnel (its crew
        // member goes there), and a power line from the generator to the cafeteria.
        Lines("press BuildingSelectionBehaviour[buildingType=Cafeteria].SetSpawnBuilding", "mouse 1250 400", "key Mouse0", "key Mouse1");
        BuildingModule cafeteria = Assert.Single(Placed(BuildingTypesEnum.Cafeteria));
        BuildingModule generator = PlaceJoined(BuildingTypesEnum.FuelBurningGenerator, false);
        Assert.True(host.RunUntil(() => Built(cafeteria), 3000), "the cafeteria is built");
        Lines("key P", "mouse 960 420", "key Mouse0", "mouse 1250 420", "key Mouse0", "key Mouse1", "key Mouse1");

        // One grid of the generator and the cafeteria, apart from the hub's; the cafeteria powered,
        // the coal burnt.
        PowerGrid grid = generator.powerGridRef;
        Assert.Same(grid, cafeteria.powerGridRef);
        Assert.NotSame(grid, sr.buildingManager.centralHubModule.powerGridRef);
        float coal = sr.resourceController.allResources[(int)ResourceType.Coal];
        Assert.True(host.RunUntil(() => cafeteria.CurrentPower == cafeteria.RequiredPower && sr.resourceController.allResources[(int)ResourceType.Coal] < coal, 3000), "the cafeteria powered, coal burnt");
        Assert.Equal((20f, 2f), (grid.totalGridPowerOutput, grid.totalGridPowerDemand));

        // The generator switched off from its panel: the cafeteria has no power.
        Lines("mouse 980 460", "key Mouse0", "press MenuControllerClickableObject.OnClickPowerToggle false");
        Assert.Same(generator, sr.menuController.menuControllerClickableObject.currentBuildingModule);
        Assert.True(host.RunUntil(() => cafeteria.CurrentPower == 0, 600), "the cafeteria lost its power");
        Assert.Equal((0f, 2f), (grid.totalGridPowerOutput, grid.totalGridPowerDemand));
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void UVModeMakesACoalGeneratorOnTheHubsLitGridBurnTwiceItsCoal()
    {
        // The power line puts the generator on the hub's grid, which the hub's light lights.
        BuildingModule generator = PlaceJoined(BuildingTypesEnum.FuelBurningGenerator, true);
        Assert.Same(sr.buildingManager.centralHubModule.powerGridRef, generator.powerGridRef);
        Func<float> coal = () => sr.resourceController.allResources[(int)ResourceType.Coal];
        Lines("press MenuControllerThreat.SetUVMode");
        float before = coal();
        Assert.True(host.RunUntil(() => coal() != before, 1200), "the generator burnt coal");
        Assert.Equal(before - 2, coal());
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void TheCircuitMakersPanelStopsAndStartsItsProductionAndTheHudCountsTheCopper()
    {
        BuildingModule maker = PlaceJoined(BuildingTypesEnum.CircuitMaker, true);
        ProductionModule production = maker.productionModule;
        Func<float> copper = () => sr.resourceController.allResources[(int)ResourceType.Copper];
        float start = copper();
        Assert.True(host.RunUntil(() => copper() > start, 1200), "the circuit maker made copper");

        // Selected; its panel's stop: paused, no more copper.
        Lines("mouse 980 460", "key Mouse0", "press MenuControllerManufacturing.OnClickStopProduction");
        float stopped = copper();
        host.RunUntil(() => false, 90);
        Assert.Equal((ProductionModuleState.Paused, stopped), (production.currentState, copper()));

        // Start: copper again, two a cycle, and the HUD shows it.
        Lines("press MenuControllerManufacturing.OnClickStartProduction");
        Assert.True(host.RunUntil(() => copper() > stopped, 1200), "the circuit maker made copper again");
        Assert.Equal(stopped + 2, copper());
        host.RunUntil(() => false, 30);
        Assert.Equal(((int)copper()).ToString(), sr.menuController.menuControllerHUD.copperStatUIItem.statText.text);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void AStaffedPoweredLabAddsItsScienceEachDay()
    {
        BuildingModule lab = PlaceJoined(BuildingTypesEnum.BasicResearchLab, true);
        TechTreeController techTree = sr.techTreeController;
        Assert.True(host.RunUntil(() => lab.researchModule.CurrentScienceOutput > 0, 600), "the lab works");

        // Five a day at full staff; one of two places filled (efficiency 50) gives 0.6 of it.
        Assert.Equal(3, lab.researchModule.CurrentScienceOutput);
        float before = techTree.TotalResearchData;
        int day = sr.dayCycleController.CurrentNumberedDay;
        Assert.True(host.RunUntil(() => sr.dayCycleController.CurrentNumberedDay > day, 3000), "a day passed");
        Assert.Equal(before + 3, techTree.TotalResearchData);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void ACrewMemberPickedForALabStillUnderConstructionIsRefused()
    {
        // The lab placed and selected at once, before the drone has built it; its first slot's add
        // button, then the crew member from the list.
        Lines("press BuildingSelectionBehaviour[buildingType=BasicResearchLab].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1", "mouse 980 460", "key Mouse0", "click AddCrew0");
        BuildingModule lab = Assert.Single(Placed(BuildingTypesEnum.BasicResearchLab));
        Lines("click AssignCrewRow");
        Assert.False(Built(lab));
        Crew crew = Assert.Single(sr.crewManager.allCrew);
        Assert.Null(crew.workplaceBuildingModule);
        Assert.Null(lab.buildingRoles[0].crewMemberInRole);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<InventoryItem>(), x => x.gameObject.activeInHierarchy && x.textItemsTMP.Any(t => t != null && t.text == Assets.SimpleLocalization.LocalizationManager.Localize("_AlertCrewPlacedInBuildingUnderConstruction")));
        Assert.Equal(string.Empty, exceptions);
    }
}
