using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The economy's jobs played from the start (example/'s host), as a player would.</summary>
[Collection("Engine")]
public class EconomyStartTests : StartTest
{
    static BuildingModule Placed(BuildingTypesEnum type)
    {
        return SceneReferenceController.SR.buildingManager.buildingModules.FirstOrDefault(b => b.buildingType == type);
    }

    [Fact]
    public void TheTechTreeFromTheHudResearchesTheLabUpgradeAndALabPlacedAfterHoldsTheUpgrade()
    {
        NewGame();
        TechTreeController techTree = SceneReferenceController.SR.techTreeController;
        Assert.Equal(30f, techTree.TotalResearchData);
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 1", "press MenuControllerTechTree.OnClickCategoryTab 4",
            "press TechTreeUIObject[ItemNameString=_TechTreeLabUpgradeName].ActivateSelected true", "press MenuControllerTechTree.OnClickCategoryTab 2",
            "press TechTreeUIObject[ItemNameString=_TechTreeFirstItemName].ActivateSelected true");

        Assert.True(SceneReferenceController.SR.menuController.menuControllerTechTree.techTreeCanvas.activeSelf);
        Assert.True(techTree.isUpgradeUnlocked(42));
        Assert.Equal(ItemState.Unlocked, techTree.allTechTreeItems.First(i => i.itemID == 0).itemState);
        Assert.Equal(0f, techTree.TotalResearchData);

        Lines("press MenuControllerFullscreenMenus.CloseFullScreenPanels", "press BuildingSelectionBehaviour[buildingType=BasicResearchLab].SetSpawnBuilding",
            "mouse 960 400", "key Mouse0", "key Mouse1");

        // The lab placed after the upgrade holds it: its maximum (1 before any calculation) doubled.
        Assert.Equal(2f, Placed(BuildingTypesEnum.BasicResearchLab).researchModule.maxSciencePerDay);
    }

    [Fact]
    public void ASecondTierItemWaitsForItsPrerequisiteAndItsTierThenIsRefusedWhatItCannotPay()
    {
        NewGame();
        TechTreeController techTree = SceneReferenceController.SR.techTreeController;
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 1", "press MenuControllerTechTree.OnClickCategoryTab 2",
            "press TechTreeUIObject[ItemNameString=_TechTreeSecondItemName].ActivateSelected true", "press TechTreeUIObject[ItemNameString=_TechTreeFirstItemName].ActivateSelected true");
        // Its prerequisite researched, the second item still waits for its locked tier.
        Assert.Equal(ItemState.Unavailable, techTree.allTechTreeItems.First(i => i.itemID == 1).itemState);
        Assert.Equal(20f, techTree.TotalResearchData);

        Lines("press TechTreeController.UnlockTechTreeTier 1", "press TechTreeUIObject[ItemNameString=_TechTreeSecondItemName].ActivateSelected true");
        Assert.True(SceneReferenceController.SR.menuController.menuControllerTechTree.tierGroupInfos[1].TierUnlocked);
        Assert.Equal(0f, techTree.TotalResearchData);
        // Now available, the second item (50 points) is refused with the alert.
        Assert.Equal(ItemState.Available, techTree.allTechTreeItems.First(i => i.itemID == 1).itemState);
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("_NotEnoughSciencePointsText"), Alerts());
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void AFuelStockpileBuiltFromTheBuildMenuIsPaidForAndRaisesTheFuelLimits()
    {
        NewGame();
        ResourceController stock = SceneReferenceController.SR.resourceController;
        Lines("press BuildingSelectionBehaviour[buildingType=FuelStockpile].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1");
        BuildingModule stockpile = Placed(BuildingTypesEnum.FuelStockpile);
        Assert.Equal((300f, 300f, 350f), (stock.allResourcesMaxStorage[(int)ResourceType.Coal], stock.allResourcesMaxStorage[(int)ResourceType.Oil],
            stock.allResourcesMaxStorage[(int)ResourceType.Iron]));

        // The construction drone builds it, at the developer speed.
        Lines("key 9+0");
        Assert.True(host.RunUntil(() => stockpile.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 2000), "the stockpile is built");

        Assert.Equal((90f, 75f), (stock.allResources[(int)ResourceType.Concrete], stock.allResources[(int)ResourceType.Steel]));
        Assert.Equal((350f, 350f, 350f), (stock.allResourcesMaxStorage[(int)ResourceType.Coal], stock.allResourcesMaxStorage[(int)ResourceType.Oil],
            stock.allResourcesMaxStorage[(int)ResourceType.Iron]));
    }

    [Fact]
    public void ASubmarineAskedOfTheFactoryIsRefusedAtTheCapThenPaidForBuiltAndSentFromARelayToMineADepositDry()
    {
        // The engine's seed, as a player's new game would draw it: it fixes where the deposits lie.
        UnityEngine.Random.InitState(16);
        NewGame();
        ControllableUnitManager units = SceneReferenceController.SR.controllableUnitManager;
        Lines("press BuildingSelectionBehaviour[buildingType=VehicleManufacturing].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1",
            "mouse 960 420", "key Mouse0", "press VehicleSelectionBehaviour[vehicleID=0].SetSpawnVehicle");
        // The factory is selected; the cap (3) is met by the two starting drones and the exploration submarine.
        Assert.Equal(Placed(BuildingTypesEnum.VehicleManufacturing), SceneReferenceController.SR.menuController.menuControllerClickableObject.currentVehicleManufacturingBuilding);
        Assert.Equal((3, 3), (units.controllableUnits.Count, units.CurrentMaxSubmarineAmount));
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("_SubCapacityMetAlertText"), Alerts());

        Lines("press BuildingSelectionBehaviour[buildingType=Docks].SetSpawnBuilding", "mouse 1100 450", "key Mouse0", "key Mouse1", "key 9+0");
        BuildingModule docks = Placed(BuildingTypesEnum.Docks);
        Assert.True(host.RunUntil(() => docks.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 3000), "the docks are built");
        Assert.Equal(5, units.CurrentMaxSubmarineAmount);
        ResourceController stock = SceneReferenceController.SR.resourceController;
        float[] before = stock.allResources.ToArray();
        Lines("press VehicleSelectionBehaviour[vehicleID=0].SetSpawnVehicle");

        // Below the cap now: the mining submarine's 5 copper and 20 steel are paid and the factory
        // starts it (it builds while the factory works: powered and crewed).
        Assert.Equal((before[(int)ResourceType.Copper] - 5, before[(int)ResourceType.Steel] - 20), (stock.allResources[(int)ResourceType.Copper], stock.allResources[(int)ResourceType.Steel]));
        Assert.True(Placed(BuildingTypesEnum.VehicleManufacturing).vehicleManufacturingModule.isProducing);

        // A tunnel and a power line from the hub: the crew member goes to work there and the factory
        // builds the submarine.
        Lines("key T", "mouse 1000 640", "key Mouse0", "mouse 960 420", "key Mouse0", "key Mouse1", "key Mouse1",
            "key P", "mouse 1000 600", "key Mouse0", "mouse 960 420", "key Mouse0", "key Mouse1", "key Mouse1");
        Assert.True(host.RunUntil(() => units.controllableUnits.Count == 4, 3000), "the factory built the submarine");
        ControllableUnit[] miners = units.controllableUnits.Where(u => u.submarineType == SubmarineType.MiningDrone).ToArray();
        Assert.Equal(2, miners.Length);

        // A mining relay 16 units short of the deposit nearest the hub, zoomed out, and selected (the
        // pointer on its side); its panel sends both mining submarines to the deposit, which they
        // mine dry, each bringing its hold (10; the deposit's 97 leave one a part load) to the stockpile.
        Vector3 hub = SceneReferenceController.SR.buildingManager.centralHubModule.transform.position;
        Resource deposit = Object.FindObjectsOfType<Resource>().Where(r => !r.isLargeResourceDeposit).OrderBy(r => Vector3.Distance(r.transform.position, hub)).First();
        Vector3 spot = deposit.transform.position - (deposit.transform.position - hub).normalized * 16;
        Lines("scroll -19");
        Lines("press BuildingSelectionBehaviour[buildingType=MiningRelay].SetSpawnBuilding", At(spot), "key Mouse0", "key Mouse1");
        BuildingModule relay = Placed(BuildingTypesEnum.MiningRelay);
        Vector3 side = SceneReferenceController.SR.cameraController.GetComponent<Camera>().WorldToScreenPoint(relay.transform.position + Vector3.up * 6);
        Lines("mouse " + (int)side.x + " " + (int)side.y, "key Mouse0");
        Assert.Equal(deposit, relay.miningRelayModule.miningRelayListings[0].resource);
        int amount = deposit.ResourceAmount;
        int type = (int)deposit.resourceType;
        float ore = stock.allResources[type];
        Lines("press MenuControllerClickableObject.AssignAllAvailableSubsToResource 0");
        bool[] full = new bool[2];
        Assert.True(host.RunUntil(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                full[i] |= miners[i].allHoldingResources.Sum(r => r.amount) == 10;
            }
            return deposit == null && miners.All(m => m.allHoldingResources.Count == 0);
        }, 3000), "the deposit was mined dry");
        Assert.Equal(new[] { true, true }, full);
        Assert.DoesNotContain(deposit, SceneReferenceController.SR.resourceManager.resourceList);
        Assert.Equal(ore + amount, stock.allResources[type]);
    }

    [Fact]
    public void ABeaconAskedOfASonarTowerUnderConstructionIsRefused()
    {
        NewGame();
        Lines("press BuildingSelectionBehaviour[buildingType=SonarTower].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1",
            "mouse 960 420", "key Mouse0", "press MenuControllerClickableObject.OnClickLaunchSonarBeacon 0");
        // The tower (selected, still waiting for its construction) launches nothing.
        Assert.NotEqual(BuildingModule.BuildingConstructionStage.ConstructionComplete, Placed(BuildingTypesEnum.SonarTower).BuildingStage);
        Assert.Null(Placed(BuildingTypesEnum.SonarBeacon));
        Assert.Equal(ObjectToPlaceState.NoPlacement, SceneReferenceController.SR.objectPlacement.ObjectToPlaceState);
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("_AlertSonarTowerNotFullyFunctional"), Alerts());
    }

    [Fact]
    public void TheHubsPanelPowerToggleTurnsItOffAndOn()
    {
        NewGame();
        BuildingModule hub = SceneReferenceController.SR.buildingManager.centralHubModule;
        // A light for the drone to build, at the developer speed.
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1", "key 9+0");
        string errors = string.Empty;
        Application.LogCallback onError = (message, stack, type) => errors += type == LogType.Error ? message : string.Empty;
        Application.logMessageReceived += onError;
        Lines("mouse 1000 640", "key Mouse0", "press MenuControllerClickableObject.OnClickPowerToggle false");
        Assert.Same(hub, SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule);
        Assert.True(hub.buildingManuallyPoweredDown);
        Assert.False(hub.FullyFunctional);

        // With the only dock off, the drone builds the light and docks at the hub it has, with no error.
        ControllableUnit drone = SceneReferenceController.SR.controllableUnitManager.controllableUnits.First(u => u.submarineType == SubmarineType.ConstructionDrone);
        Assert.True(host.RunUntil(() => Placed(BuildingTypesEnum.IncandescentLight).BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete && drone.isDocked, 3000), "the light is built and the drone docked");
        Application.logMessageReceived -= onError;
        Assert.Equal(string.Empty, errors);

        Lines("press MenuControllerClickableObject.OnClickPowerToggle true");
        Assert.False(hub.buildingManuallyPoweredDown);
        Assert.True(hub.FullyFunctional);
    }

    [Fact]
    public void ALightWaitingForItsGlassListsOnlyTheGlassItLacks()
    {
        NewGame();
        SceneReferenceController sr = SceneReferenceController.SR;
        Vector3 hub = sr.buildingManager.centralHubModule.transform.position;
        // Two cloning labs and two hospitals take all 40 quartz glass and 70 of the 80 steel; the light
        // placed after them waits for its 5 glass, its 5 steel in stock.
        Lines("key 9+0");
        foreach ((BuildingTypesEnum type, float x, float z) in new[] { (BuildingTypesEnum.CloningLab, -60f, -40f), (BuildingTypesEnum.CloningLab, 60f, -40f),
            (BuildingTypesEnum.Hospital, -60f, 40f), (BuildingTypesEnum.Hospital, 60f, 40f), (BuildingTypesEnum.IncandescentLight, 0f, -70f) })
        {
            Lines("press BuildingSelectionBehaviour[buildingType=" + type + "].SetSpawnBuilding", At(hub + new Vector3(x, 0, z)), "key Mouse0", "key Mouse1");
        }
        BuildingModule light = Placed(BuildingTypesEnum.IncandescentLight);
        Assert.True(host.RunUntil(() => sr.buildingManager.buildingModules.All(b => b == light || b.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete), 20000), "the labs and hospitals are built");

        // Selected, its panel's red list holds the glass alone.
        Lines(At(light.transform.position + new Vector3(0, 0, 5)), "key Mouse0");
        InventoryItem[] rows = sr.menuController.menuControllerClickableObject.waitingConstructionInventory.inventoryBase.queuedSlots.Where(r => r.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { "QuartzGlass 5" }, rows.Select(r => r.textItemsTMP[0].text + " " + r.textItemsTMP[1].text));
    }
}
