using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// The oil chain and resource sink played from the start: a light carried toward the oil
/// field of the volcanic biome by the hub, the drill on the field, its well and the refinery on the
/// well, joined by a tunnel and power lines, oil coming in; a coal research module on a research lab
/// spending coal for science.
/// </summary>
[Collection("Engine")]
public class OilStartTests : StartTest
{
    SceneReferenceController sr;

    // The engine's seed, as a player's new game would draw it: it fixes where the oil lies.
    public OilStartTests() : base(_ => UnityEngine.Random.InitState(16))
    {
    }

    bool Built(BuildingModule building)
    {
        return building.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete;
    }

    [Fact]
    public void ADrillOnTheOilFieldItsWellAndARefineryOnTheWellBringInOilARefineryOnTheDrillIsRefused()
    {
        NewGame();
        sr = SceneReferenceController.SR;
        Vector3 hub = sr.buildingManager.centralHubModule.transform.position;
        Resource oil = Assert.Single(sr.resourceManager.resourceList, r => r.oilField != null);
        Vector3 way = Vector3.ProjectOnPlane(oil.transform.position - hub, Vector3.up).normalized;

        // A light in the hub's light on the side of the oil, powered by a line from the hub.
        Vector3[] grid = Enumerable.Range(-30, 61).SelectMany(i => Enumerable.Range(-30, 61).Select(j => hub + new Vector3(8 * i, 0, 8 * j))).ToArray();
        Vector3 spot = grid.Where(x => Vector3.Distance(x, hub) < 78).OrderBy(x => Vector3.Distance(x, oil.transform.position)).First();
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", At(spot), "key Mouse0", "key Mouse1");
        BuildingModule light = Assert.Single(Placed(BuildingTypesEnum.IncandescentLight));
        Lines("key P", At(hub + way * 14), "key Mouse0", At(light.transform.position - way * 2), "key Mouse0", "key Mouse1", "key Mouse1", "key 9+0");
        Assert.True(host.RunUntil(() => light.FullyFunctional, 4000), "the light works");

        // The drill beyond it, in its light and on the oil field; the well on the drill.
        Vector3 drillSpot = grid.Where(x => Vector3.Distance(x, light.transform.position) < 100 && Vector3.Distance(x, oil.transform.position) < oil.oilField.radius - 40
            && Vector3.Distance(x, hub) > Vector3.Distance(light.transform.position, hub) + 32 && Vector3.Distance(x, light.transform.position) > 30).OrderBy(x => Vector3.Distance(x, hub)).First();
        Lines("press BuildingSelectionBehaviour[buildingType=OilDrill].SetSpawnBuilding", At(drillSpot), "key Mouse0", "key Mouse1");
        BuildingModule drill = Assert.Single(Placed(BuildingTypesEnum.OilDrill));
        Assert.NotEqual(OilField.GatheringRateZone.none, drill.oilThumperModule.currentGatherRateZone);
        Lines("press BuildingSelectionBehaviour[buildingType=OilWell].SetSpawnBuilding", At(drill.transform.position), "key Mouse0", "key Mouse1");
        BuildingModule well = Assert.Single(Placed(BuildingTypesEnum.OilWell));
        Assert.Equal(drill.transform.position + new Vector3(24, 0, 0), well.transform.position);
        Assert.True(well.oilWellModule.maxGatheringRate > 0);

        // A refinery on the drill is refused, with its alert; on the well it snaps on.
        Lines("press BuildingSelectionBehaviour[buildingType=OilRefinery].SetSpawnBuilding", At(drill.transform.position), "key Mouse0");
        Assert.Empty(Placed(BuildingTypesEnum.OilRefinery));
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("_AlertInvalidPlacementLocationText"), Alerts());
        Lines(At(well.transform.position), "key Mouse0", "key Mouse1");
        BuildingModule refinery = Assert.Single(Placed(BuildingTypesEnum.OilRefinery));
        Assert.True(host.RunUntil(() => Built(drill) && Built(well) && Built(refinery), 8000), "the drone built all three");
        // The finished refinery joins the well's list (its attachment completed).
        Assert.Equal(new[] { refinery }, well.oilWellModule.oilRefineryBuildingModules);

        // A tunnel from the hub to the refinery (the crew member goes to work there), power lines
        // from the light to the drill and from the drill through the well to the refinery.
        Lines("key T", "mouse 1000 640", "key Mouse0", At(refinery.transform.position), "key Mouse0", "key Mouse1", "key Mouse1");
        Lines("key P", At(light.transform.position + way * 2), "key Mouse0", At(drill.transform.position), "key Mouse0", "key Mouse1", "key Mouse1");
        Lines("key P", At(drill.transform.position + Vector3.right * 2), "key Mouse0", At(refinery.transform.position), "key Mouse0", "key Mouse1", "key Mouse1");
        Func<float> stock = () => sr.resourceController.allResources[(int)ResourceType.Oil];
        Assert.True(host.RunUntil(() => stock() > 0, 3000), "oil came in");
        Assert.Equal(ProductionModuleState.Producing, refinery.productionModule.currentState);
        Assert.True(host.RunUntil(() => stock() > 2, 3000), "more oil came in");
        host.RunUntil(() => false, 30);
        Assert.Equal(((int)stock()).ToString(), sr.menuController.menuControllerHUD.oilStatUIItem.statText.text);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void ACoalResearchModuleOnAStaffedLabSpendsCoalForScience()
    {
        NewGame();
        sr = SceneReferenceController.SR;
        Lines("key 9+0", "press BuildingSelectionBehaviour[buildingType=BasicResearchLab].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1");
        BuildingModule lab = Assert.Single(Placed(BuildingTypesEnum.BasicResearchLab));
        Assert.True(host.RunUntil(() => Built(lab), 6000), "the drone built the lab");
        Lines("key T", "mouse 1000 640", "key Mouse0", "mouse 960 420", "key Mouse0", "key Mouse1", "key Mouse1");
        Lines("key P", "mouse 1000 600", "key Mouse0", "mouse 960 420", "key Mouse0", "key Mouse1", "key Mouse1");
        Assert.True(host.RunUntil(() => lab.FullyFunctional, 6000), "the lab is staffed and powered");

        // The module on the lab's slot, beside it; under construction it spends nothing.
        Func<float> coal = () => sr.resourceController.allResources[(int)ResourceType.Coal];
        float start = coal();
        Lines("press BuildingSelectionBehaviour[buildingType=CoalResearchModule].SetSpawnBuilding", "mouse 980 460", "key Mouse0", "key Mouse1");
        BuildingModule module = Assert.Single(Placed(BuildingTypesEnum.CoalResearchModule));
        Assert.Equal(lab.transform.position + new Vector3(24, 0, 0), module.transform.position);
        Assert.Same(lab, module.attachmentModuleBuilding.connectedToBuildingModule);
        host.RunUntil(() => false, 150);
        Assert.False(Built(module));
        Assert.Equal(start, coal());
        Assert.True(host.RunUntil(() => Built(module), 6000), "the drone built the module");

        // Each 5 s cycle: a coal spent, 2 science gained (the lab's own daily science aside).
        float before = coal();
        float science = sr.techTreeController.TotalResearchData;
        int day = sr.dayCycleController.CurrentNumberedDay;
        Assert.True(host.RunUntil(() => coal() < before, 600), "coal was spent");
        Assert.Equal(before - 1, coal());
        Assert.Equal(science + 2 + (sr.dayCycleController.CurrentNumberedDay - day) * lab.researchModule.CurrentScienceOutput, sr.techTreeController.TotalResearchData);
        Assert.Equal(string.Empty, exceptions);
    }
}
