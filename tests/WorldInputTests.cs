using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// The world's jobs played from the start as a player plays them: the lines a scripted stdin gives
/// the start's Host (the build menu's items, the pointer over the start's camera view, the mouse
/// buttons and keys, the panels' buttons), then the state the game shows.
/// </summary>
[Collection("Engine")]
public class WorldInputTests : StartTest
{
    readonly SceneReferenceController sr;
    readonly Vector3 hub;

    // The engine's seed, as a player's new game would draw it: it fixes where the deposits lie.
    public WorldInputTests() : base(dataPath => UnityEngine.Random.InitState(16))
    {
        NewGame();
        sr = SceneReferenceController.SR;
        Assert.True(sr.gameIntro.introOver, "Space skipped the intro");
        hub = sr.buildingManager.centralHubModule.transform.position;
    }

    float Stock(ResourceType type)
    {
        return sr.resourceController.allResources[(int)type];
    }

    BuildingModule[] Placed(BuildingTypesEnum type)
    {
        return UnityEngine.Object.FindObjectsOfType<BuildingModule>().Where(x => x.buildingType == type && x.gameObject != sr.objectPlacement.instantiatedObject).ToArray();
    }

    [Fact]
    public void APreviewTurnsIsRefusedInTheDarkIsPlacedInTheLightAndTheDroneFetchesItsSheetCost()
    {
        float steel = Stock(ResourceType.Steel);
        float glass = Stock(ResourceType.QuartzGlass);

        // The pointer on the build menu's oxygen generator: its cost from the sheet, 5 quartz glass
        // and 10 steel.
        Lines("hover BuildingSelectionBehaviour[buildingType=OxygenGenerator]", "hover");
        Assert.Equal(new[] { "5", "10" }, sr.menuController.menuControllerBuilding.buildingCostBehaviours.Where(x => x.gameObject.activeSelf).Select(x => x.resourceAmountText.text));

        // The oxygen generator's preview, turned right twice and left once, clicked 152 units out.
        Lines("press BuildingSelectionBehaviour[buildingType=OxygenGenerator].SetSpawnBuilding", "key F", "key F", "key R", "mouse 960 900", "key Mouse0");
        Assert.Empty(Placed(BuildingTypesEnum.OxygenGenerator));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<InventoryItem>(), x => x.gameObject.activeInHierarchy && x.textItemsTMP.Any(t => t != null && t.text.StartsWith("You cannot build in the darkness")));

        // In the hub's light: placed on the grid, turned; the right button ends placing.
        Lines("mouse 1100 400", "key Mouse0", "key Mouse1");
        BuildingModule generator = Assert.Single(Placed(BuildingTypesEnum.OxygenGenerator));
        Assert.Equal(new Vector3(hub.x + 24, hub.y, hub.z - 48), generator.transform.position);
        Assert.Equal(270f, generator.buildingAssets.transform.rotation.eulerAngles.y, 3);
        Assert.Equal(ObjectToPlaceState.NoPlacement, sr.objectPlacement.ObjectToPlaceState);

        // The construction drone fetches the sheet's 10 steel and 5 quartz glass and starts building.
        Assert.True(host.RunUntil(() => generator.BuildingStage == BuildingModule.BuildingConstructionStage.UnderConstruction, 900), "the drone started building");
        Assert.Equal(steel - 10, Stock(ResourceType.Steel));
        Assert.Equal(glass - 5, Stock(ResourceType.QuartzGlass));
    }
    [Fact]
    public void TheDroneBuildsTheLightAndItsPanelSetsPriorityRepairsAndDestroysIt()
    {
        // A light in front of the hub, selected, its construction put first; the developer speed.
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1", "mouse 960 420", "key Mouse0", "press MenuControllerClickableObject.OnClickConstructionPrioirty 2", "key 9+0");
        BuildingModule light = Assert.Single(Placed(BuildingTypesEnum.IncandescentLight));
        Assert.Equal(BuildingModule.BuildingConstructionPrioirty.High, light.constructionPrioirty);
        Assert.True(host.RunUntil(() => light.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 3000), "the drone built the light");

        // Worn to half (the panel shows Repair only below 100), repaired with no steel in stock: the
        // shortfall is alerted and the light waits; with the steel back, repair fetches a quarter of
        // the sheet's cost and restores the hull.
        light.BuildingIntegrity = 50;
        float steel = Stock(ResourceType.Steel);
        sr.resourceController.allResources[(int)ResourceType.Steel] = 0;
        Lines("press MenuControllerClickableObject.OnClickRepairBuilding");
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("_InsufficientRepairResources"), Alerts());
        Assert.Equal(BuildingModule.BuildingIntegrityState.MarkedForRepair, light.currentBuildingIntegrityState);
        sr.resourceController.allResources[(int)ResourceType.Steel] = steel;
        Assert.True(host.RunUntil(() => light.BuildingIntegrity == 100, 3000), "the light was repaired");
        Assert.Equal(steel - 1, Stock(ResourceType.Steel));

        // Destroy: the light is gone and half its 5 steel comes back.
        Lines("press MenuControllerClickableObject.OnClickDestroyBuilding");
        Assert.Empty(Placed(BuildingTypesEnum.IncandescentLight));
        Assert.Equal(steel - 1 + 2, Stock(ResourceType.Steel));
    }
    [Fact]
    public void ABuiltMiningRelayIsMovedFromItsPanel()
    {
        Lines("press BuildingSelectionBehaviour[buildingType=MiningRelay].SetSpawnBuilding", "mouse 1100 400", "key Mouse0", "key Mouse1", "mouse 1100 420", "key Mouse0");
        BuildingModule relay = Assert.Single(Placed(BuildingTypesEnum.MiningRelay));

        // Move: the relay's preview follows the pointer; the left button sets the relay down there.
        Lines("press MenuControllerClickableObject.OnClickMoveBuilding", "mouse 960 400");
        Assert.Equal(ObjectToPlaceState.Preview, sr.objectPlacement.ObjectToPlaceState);
        Lines("key Mouse0");
        Assert.Equal(new Vector3(hub.x, hub.y, hub.z - 48), relay.transform.position);
        Assert.Equal(ObjectToPlaceState.NoPlacement, sr.objectPlacement.ObjectToPlaceState);
        Assert.Same(relay, Assert.Single(Placed(BuildingTypesEnum.MiningRelay)));

        // Its new cells refuse an oxygen generator; its old ones take it.
        Lines("press BuildingSelectionBehaviour[buildingType=OxygenGenerator].SetSpawnBuilding", "mouse 960 400", "key Mouse0");
        Assert.Empty(Placed(BuildingTypesEnum.OxygenGenerator));
        Lines("mouse 1100 400", "key Mouse0", "key Mouse1");
        Assert.Equal(new Vector3(hub.x + 24, hub.y, hub.z - 48), Assert.Single(Placed(BuildingTypesEnum.OxygenGenerator)).transform.position);
    }

    [Fact]
    public void AClickSelectsTheHubAndFillsItsPanelAClickOnTheFloorDeselectsAndTheLensButtonsColourIt()
    {
        MenuControllerClickableObject panel = sr.menuController.menuControllerClickableObject;
        Lines("mouse 1000 640", "key Mouse0");
        Assert.Same(sr.buildingManager.centralHubModule, sr.clickController.clickedBuildingModule);
        Assert.Same(sr.buildingManager.centralHubModule, panel.currentBuildingModule);
        Lines("mouse 700 400", "key Mouse0");
        Assert.Null(sr.clickController.clickedObject);

        // The HUD's steel reads the stock.
        Assert.Equal(((int)Stock(ResourceType.Steel)).ToString(), sr.menuController.menuControllerHUD.steelStatUIItem.statText.text);

        // Living quarters set flush against the hub's side join it face to face, with no octagon piece
        // between them.
        Lines("press BuildingSelectionBehaviour[buildingType=LivingQuarters].SetSpawnBuilding", At(hub + new Vector3(24, 0, 0)), "key Mouse0", "key Mouse1");
        Assert.Contains(sr.buildingManager.centralHubModule, Assert.Single(Placed(BuildingTypesEnum.LivingQuarters)).connectedAdjacentBuildings);

        // The oxygen lens's button colours the hub (which needs air) by its air, and the quarters
        // without an exception; off again, the hub has its own materials back. The power, resource
        // and crew lens buttons turn theirs on.
        Renderer hubMesh = sr.buildingManager.centralHubModule.childBuildingPrefab.exteriorMeshes[0];
        MenuControllerLenses lenses = sr.menuController.menuControllerLenses;
        Assert.False(lenses.o2LensPanel.activeSelf || lenses.powerLensButtonHighlight.activeSelf || lenses.habitatLensPanel.activeSelf, "no lens panel before a lens");
        Lines("press MenuControllerLenses.ToggleO2Lens true");
        Assert.True(sr.lensController.o2LensActive);
        Assert.Contains(hubMesh.sharedMaterial, new[] { sr.lensController.o2GeneratorMaterial, sr.lensController.o2WarningMaterial });
        Assert.Equal(string.Empty, exceptions);
        Lines("press MenuControllerLenses.ToggleO2Lens false");
        Assert.Same(sr.buildingManager.centralHubModule.childBuildingPrefab.buildingOriginalMaterials[0], hubMesh.sharedMaterial);
        Lines("press MenuControllerLenses.TogglePowerLens true", "press MenuControllerLenses.ToggleResourceLens true", "press MenuControllerLenses.ToggleCrewLens true");
        Assert.True(sr.lensController.powerLensActive && sr.lensController.resourceLensActive && sr.lensController.crewLensActive, "the lens buttons turned their lenses on");
    }
    [Fact]
    public void ATunnelAndAPowerLineAreDrawnFromTheHubToTheStockpileAndPaid()
    {
        float steel = Stock(ResourceType.Steel);
        float concrete = Stock(ResourceType.Concrete);
        float copper = Stock(ResourceType.Copper);

        // T, and a click on bare floor: a tunnel starts only from a building's side.
        Lines("key T", "mouse 700 400", "key Mouse0");
        Assert.False(sr.pathController.isDrawingPath, "no tunnel starts on bare floor");
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<InventoryItem>(), x => x.gameObject.activeInHierarchy && x.textItemsTMP.Any(t => t != null && t.text.StartsWith("Invalid placement")));

        // Its preview snaps to the hub's side; a click starts the path, a click on the stockpile
        // ends it: one tunnel, paid at the sheet's 1 steel and 2 concrete per junction.
        Lines("mouse 1000 640", "key Mouse0");
        Assert.True(sr.pathController.isDrawingPath, "the tunnel's path is being drawn");
        Lines("mouse 1300 640", "key Mouse0");
        TunnelModule tunnel = Assert.Single(sr.buildingManager.tunnels);
        Assert.Equal(steel - 5, Stock(ResourceType.Steel));
        Assert.Equal(concrete - 10, Stock(ResourceType.Concrete));

        // The construction drone builds the tunnel (the developer speed) without fetching its cost
        // a second time.
        Lines("key 9+0");
        Assert.True(host.RunUntil(() => tunnel.buildingModule.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 3000), "the drone built the tunnel");
        Assert.Equal(steel - 5, Stock(ResourceType.Steel));
        Assert.Equal(concrete - 10, Stock(ResourceType.Concrete));

        // T again, the pointer over the built tunnel: nothing throws; the right button ends placing.
        Lines("key T", "mouse 1040 600", "key Mouse1");
        Assert.Equal(string.Empty, exceptions);

        // P: the power line starts on the floor by the hub and ends on the stockpile, paid at the
        // sheet's 1 steel and 1 copper per four nodes.
        Lines("key P", "mouse 1000 600", "key Mouse0", "mouse 1300 600", "key Mouse0");
        Assert.Single(sr.powerManager.powerLineBuildingModules);
        Assert.Equal(steel - 5 - 2, Stock(ResourceType.Steel));
        Assert.Equal(copper - 2, Stock(ResourceType.Copper));
    }

    [Fact]
    public void AClickSelectsTheDroneAndALitDepositAndFillsTheirPanelAClickOnTheFloorDeselects()
    {
        SelectedObjectUI panel = UnityEngine.Object.FindObjectOfType<SelectedObjectUI>();

        // The construction drone docked at the hub: its panel shows its name and what it does.
        Lines("mouse 939 637", "key Mouse0");
        Assert.Equal(SubmarineType.ConstructionDrone, sr.clickController.clickedControllableUnit.submarineType);
        Assert.Equal("Construction drone", panel.objectName.text);
        Assert.Equal("Controllable unit idle state", panel.objectStatus.text);
        Lines("mouse 700 400", "key Mouse0");
        Assert.Null(sr.clickController.clickedControllableUnit);

        // The deposit nearest the hub lies in the dark. Zoomed out: a light on the spot of the grid
        // nearest it in the hub's light, a power line from the hub's side to the light.
        Resource deposit = UnityEngine.Object.FindObjectsOfType<Resource>().OrderBy(x => Vector3.Distance(x.transform.position, hub)).First();
        Vector3 spot = Enumerable.Range(-9, 19).SelectMany(i => Enumerable.Range(-9, 19).Select(j => hub + new Vector3(8 * i, 0, 8 * j)))
            .Where(x => Vector3.Distance(x, hub) < 78).OrderBy(x => Vector3.Distance(x, deposit.transform.position)).First();
        Vector3 way = Vector3.ProjectOnPlane(spot - hub, Vector3.up).normalized;
        Lines("scroll -19");
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", At(spot), "key Mouse0", "key Mouse1");
        BuildingModule light = Assert.Single(Placed(BuildingTypesEnum.IncandescentLight));
        Lines("key P", At(hub + way * 14), "key Mouse0", At(light.transform.position - way * 2), "key Mouse0", "key Mouse1", "key Mouse1", "key 9+0");
        Assert.True(host.RunUntil(() => deposit.Lit, 4000), "the light, built and powered, lit the deposit");

        // The deposit clicked: its panel shows its name and amount.
        Lines(At(deposit.transform.position), "key Mouse0");
        Assert.Same(deposit, sr.clickController.clickedResource);
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize(deposit.objectName), panel.objectName.text);
        Assert.Equal(deposit.ResourceAmount + "/" + deposit.resourceMaxAmount, panel.resourceAmount.text);
    }

    [Fact]
    public void ThePointerOnTheHudsCoalAndOnTheBuildMenusLightShowsTheirTooltips()
    {
        MenuControllerToolTip tooltip = sr.menuController.menuControllerToolTip;
        Lines("hover ResourceListingBehaviour[resourceName=_CoalResource]");
        Assert.True(tooltip.tooltip.activeSelf);
        Assert.Equal("Coal", tooltip.tooltipHeaderText.text);
        Lines("hover");
        Assert.False(tooltip.tooltip.activeSelf);

        MenuControllerBuilding menu = sr.menuController.menuControllerBuilding;
        Lines("hover BuildingSelectionBehaviour[buildingType=IncandescentLight]");
        Assert.Equal("Incandescent light", menu.buildingHeaderText.text);
        Assert.Equal("Lights the area around it.", menu.buildingDescriptionText.text);
        Lines("hover");
        Assert.False(menu.hoverPanel.activeSelf);
    }

    [Fact]
    public void TheDpadAndTheLensButtonsColourTheHubAndAnUnpoweredLightByTheirAirAndPower()
    {
        // A light in the hub's light, joined to no power line.
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1");
        Renderer lightMesh = Assert.Single(Placed(BuildingTypesEnum.IncandescentLight)).childBuildingPrefab.exteriorMeshes[0];
        Renderer hubMesh = sr.buildingManager.centralHubModule.childBuildingPrefab.exteriorMeshes[0];
        LensController lens = sr.lensController;

        // D-pad left: the oxygen lens colours the hub by its air; the panel counts the hub.
        Lines("key <Gamepad>/dpad/left");
        Assert.True(lens.o2LensActive);
        Assert.Contains(hubMesh.sharedMaterial, new[] { lens.o2GeneratorMaterial, lens.o2WarningMaterial });
        Assert.Equal("1", sr.menuController.menuControllerLenses.oxygenatedBuildingsText.text);
        Lines("key <Gamepad>/dpad/left");
        Assert.False(lens.o2LensActive);

        // D-pad right: the power lens colours the hub as a generator and the light, short of its
        // power, in warning; its button turns it off and both have their own materials back.
        Lines("key <Gamepad>/dpad/right");
        Assert.True(lens.powerLensActive);
        Assert.Same(lens.powerGeneratorMaterial, hubMesh.sharedMaterial);
        Assert.Same(lens.powerWarningMaterial, lightMesh.sharedMaterial);
        Lines("press MenuControllerLenses.TogglePowerLens false");
        Assert.False(lens.powerLensActive);
        Assert.DoesNotContain(hubMesh.sharedMaterial, new[] { lens.powerGeneratorMaterial, lens.powerWarningMaterial });
        Assert.DoesNotContain(lightMesh.sharedMaterial, new[] { lens.powerGeneratorMaterial, lens.powerWarningMaterial });
    }
}
