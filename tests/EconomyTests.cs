using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Power, oxygen, resources and production, research, vehicles, expeditions and sonar.</summary>
[Collection("Engine")]
public class EconomyTests
{
    /// <summary>The hub with the stock (a new game's limits of 100) and the managers a finished building reaches.</summary>
    static SceneReferenceController Colony(params System.Type[] more)
    {
        List<System.Type> managers = new List<System.Type> { typeof(ResourceController), typeof(BuildingManager), typeof(UpgradeController),
            typeof(PowerManager), typeof(PowerPriorityManager), typeof(PowerGridManager), typeof(OxygenGridManager), typeof(OxygenManager),
            typeof(ClickController), typeof(ObjectPlacement), typeof(MenuController), typeof(MenuControllerClickableObject), typeof(MenuControllerHUD),
            typeof(MenuControllerResources), typeof(MenuControllerBuilding), typeof(MenuGenerator), typeof(GameController) };
        managers.AddRange(more);
        SceneReferenceController sr = TestScene.Hub(managers.ToArray());
        sr.gameController.enabled = false;
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();
        // The HUD's stat items, which play the floating change numbers.
        MenuControllerHUD hud = sr.menuController.menuControllerHUD;
        hud.allStatUIItem.AddRange(new[] { hud.coalStatUIItem, hud.ironStatUIItem, hud.oilStatUIItem });
        sr.resourceController.startingStockpileLimit = 100;
        sr.resourceController.Initialise(false);
        return sr;
    }

    static BuildingModule Building(string name, BuildingTypesEnum type)
    {
        BuildingModule building = TestScene.Component<BuildingModule>(name);
        building.buildingType = type;
        building.isDiscovered = true;
        return building;
    }

    [Fact]
    public void ABuiltMaterialStockpileRaisesTheLimitsOfBuildingMaterialsOnly()
    {
        SceneReferenceController sr = Colony();
        ResourceController stock = sr.resourceController;
        BuildingModule building = Building("Building material stockpile", BuildingTypesEnum.BuildingMaterialStockpile);
        StockpileModule stockpile = building.gameObject.AddComponent<StockpileModule>();
        stockpile.stockpileType = StockpileTypeEnum.BuildingMaterial;
        stockpile.storageIncrease = 50;
        building.stockpileModule = stockpile;
        sr.buildingManager.buildingModules.Add(building);

        // The construction sub's last tick finishes the building; a delivery then fills past the old limit of 100.
        building.CompleteConstruction(null, false);
        stock.AddResource((int)ResourceType.Iron, 140);

        Assert.Equal(140f, stock.allResources[(int)ResourceType.Iron]);
        Assert.Equal((150f, 150f, 100f), (stock.allResourcesMaxStorage[(int)ResourceType.Iron], stock.allResourcesMaxStorage[(int)ResourceType.Steel],
            stock.allResourcesMaxStorage[(int)ResourceType.Coal]));
    }

    [Fact]
    public void AFinishedRefineryJoinsItsOilWellAndTakesItsPowerAndOxygen()
    {
        SceneReferenceController sr = Colony();
        BuildingModule well = Building("Oil well", BuildingTypesEnum.OilWell);
        OilWellModule wellModule = well.gameObject.AddComponent<OilWellModule>();
        wellModule.buildingModule = well;
        well.oilWellModule = wellModule;
        well.RequiredPower = 2;
        BuildingModule refinery = Building("Oil refinery", BuildingTypesEnum.OilRefinery);
        OilRefineryModule attachment = refinery.gameObject.AddComponent<OilRefineryModule>();
        attachment.attachmentBuildingModule = refinery;
        refinery.attachmentModuleBuilding = attachment;
        sr.buildingManager.buildingModules.Add(well);
        sr.buildingManager.buildingModules.Add(refinery);
        // Placement snapped it onto the well.
        refinery.snapToBuilding = true;
        attachment.connectedToBuildingModule = well;
        well.attachmentModules.Add(attachment);

        refinery.CompleteConstruction(null, false);

        Assert.Equal(refinery, Assert.Single(wellModule.oilRefineryBuildingModules));
        Assert.Equal((3f, 1f), (well.RequiredPower, well.RequiredOxygen));
    }

    [Fact]
    public void ASubHoldingAPartLoadWhenItsDepositRunsOutDeliversItToTheStockpile()
    {
        SceneReferenceController sr = Colony(typeof(ResourceManager), typeof(ControllableUnitManager), typeof(LensController),
            typeof(SonarTowerManager), typeof(TerrainUtilities), typeof(TerrainGridHandler));
        sr.controllableUnitManager.enabled = false;
        sr.terrainUtilities.terrainGridHandler.texMain = new Texture2D(8, 8);
        BuildingModule stockpile = Building("Building material stockpile", BuildingTypesEnum.BuildingMaterialStockpile);
        stockpile.stockpileModule = stockpile.gameObject.AddComponent<StockpileModule>();
        stockpile.buildingVolumeCollider = stockpile.gameObject.AddComponent<BoxCollider>();
        sr.buildingManager.buildingModules.Add(stockpile);

        Resource deposit = TestScene.Component<Resource>("Iron deposit");
        deposit.resourceType = ResourceType.Iron;
        deposit.resourceAmount = 9;
        deposit.resourcePerTick = 10;
        deposit.resourceMineTime = 1;
        deposit.mineTimeRemaining = 1;
        sr.resourceManager.resourceList.Add(deposit);
        ControllableUnit sub = TestScene.Component<ControllableUnit>("Mining submarine");
        sub.enabled = false;
        sub.controllableUnitManager = sr.controllableUnitManager;
        sub.movingObjectPathfinding = sub.gameObject.AddComponent<MovingObjectPathfinding>();
        sub.transform.position = new Vector3(40, 0, 0);
        MiningSubmarineModule mining = sub.gameObject.AddComponent<MiningSubmarineModule>();
        mining.controllableUnit = sub;
        mining.maxReourceCapacity = 50;
        sub.miningSubmarineModule = mining;
        mining.targetResourceToMine = deposit;
        ControllableUnitManager units = sr.controllableUnitManager;

        IControllable state = units.controllableUnitMiningState;
        state.OnEnterState(sub);
        for (int i = 0; i < 5; i++)
        {
            EngineHost.Step(1f);
        }
        Assert.Equal(9, Assert.Single(sub.allHoldingResources).amount);
        Assert.True(deposit == null);

        state = state.OnUpdateState(sub);

        Assert.Same(units.controllableUnitMovingToDestinationState, state);
        Assert.Same(stockpile, sub.targetStockPile);
        Assert.Same(units.controllableUnitDeliverResourceState, sub.onDestinationReachedState);
        sub.onDestinationReachedState.OnUpdateState(sub);
        Assert.Equal(9f, sr.resourceController.allResources[(int)ResourceType.Iron]);
    }

    [Fact]
    public void ATechTreeCategoryTabShowsTheItemsOfItsCategory()
    {
        TestWorld.Reset();
        TestWorld.Add<DeveloperMode>("DeveloperMode");
        SceneReferenceController sr = TestWorld.Add<SceneReferenceController>("SceneReferenceController");
        sr.menuController = TestWorld.Add<MenuController>("MenuController");
        MenuControllerTechTree screen = sr.menuController.menuControllerTechTree = TestWorld.Add<MenuControllerTechTree>("TechTreeCanvas");
        TierGroupInfo tier = TestWorld.Add<TierGroupInfo>("Tier1");
        tier.UnlockTierParent = new GameObject("UnlockTier");
        tier.insufficientResearchObject = new GameObject("InsufficientResearch");
        TechTreeSlot slot = TestWorld.Add<TechTreeSlot>("Slot");
        slot.tierNumber = 1;
        slot.rowNumber = 1;
        slot.columnNumber = 1;
        tier.slotPositions = new List<TechTreeSlot> { slot };
        screen.tierGroupInfos.Add(tier);
        screen.techTreeUIObjectPrefab = Example.GameAssets.ViewPrefab<TechTreeUIObject>("TechTreeItem").gameObject;
        TechTreeController techTree = sr.techTreeController = TestWorld.Add<TechTreeController>("TechTreeController");
        techTree.tierCosts = new[] { 0 };
        techTree.techTreeSCManager = ScriptableObject.CreateInstance<TechTreeSCManager>();
        TechTreeItem generator = ScriptableObject.CreateInstance<TechTreeItem>();
        generator.itemName = "Steam generator";
        generator.techTreeTierNum = 1;
        generator.techTreeItemType = TechTreeItemType.Default;
        generator.techTreeCategory = TechTreeCategory.Power;
        generator.prerequisiteTechTreeItems = new List<TechTreeItem>();
        generator.techTreeUnlock = new TechTreeUnlock[0];
        techTree.techTreeSCManager.techTreeItems = new List<TechTreeItem> { generator };
        // The tree opens on LifeSupport.
        techTree.TechTreeSetup();
        generator = techTree.allTechTreeItems[0];
        Assert.Null(slot.techTreeUIObject);

        screen.OnClickCategoryTab((int)TechTreeCategory.Power);

        Assert.Same(generator, slot.techTreeUIObject.currentItem);
        Assert.Same(slot.techTreeUIObject, generator.techTreeUIObjectRef);
    }

    [Fact]
    public void AGeneratorPowersItsLineInBuildOrderAndAShortfallLeavesTheLastUnpowered()
    {
        SceneReferenceController sr = Colony(typeof(DeveloperMode), typeof(MenuControllerLenses), typeof(ResearchManager), typeof(DayCycleController),
            typeof(GameAudioController), typeof(CrewManager), typeof(CrewAssignmentManager));
        // The lens panel lists each grid as a button.
        GameObject gridButton = Example.GameAssets.ViewPrefab<UnityEngine.UI.Button>("PowerGridButton").gameObject;
        new GameObject("Text").AddComponent<UnityEngine.UI.Text>().transform.SetParent(gridButton.transform, false);
        sr.menuController.menuControllerLenses.powerGridButtonPrefab = gridButton;
        BuildingModule generator = Building("Steam generator", BuildingTypesEnum.SteamGenerator);
        generator.ignoreEfficiency = true;
        PowerGeneratorModule power = generator.gameObject.AddComponent<PowerGeneratorModule>();
        power.buildingModule = generator;
        power.MaxPowerOutput = 10;
        power.requiresFuel = true;
        power.resourceType = ResourceType.Coal;
        power.amountOfResourceToUse = 5;
        TestWorld.Set(power, "fuelBurnTime", 60f);
        power.powerLineModules = new List<PowerLineModule>();
        generator.powerGeneratorModule = power;
        BuildingModule pylon = Building("Power line", BuildingTypesEnum.PowerLine);
        PowerLineModule line = pylon.gameObject.AddComponent<PowerLineModule>();
        line.buildingModule = pylon;
        line.powerLineModules = new List<PowerLineModule>();
        new GameObject("Spline").AddComponent<Dreamteck.Splines.SplineComputer>().transform.SetParent(pylon.transform, false);
        pylon.powerLineModule = line;
        power.AddPowerLineModule(line);
        BuildingModule lab = Building("Lab", BuildingTypesEnum.BasicResearchLab);
        BuildingModule farm = Building("Farm", BuildingTypesEnum.LowQualityFarm);
        BuildingModule farAway = Building("Far lab", BuildingTypesEnum.BasicResearchLab);
        line.inRangeBuildingModules = new List<BuildingModule> { lab, farm };
        foreach (BuildingModule b in new[] { lab, farm, farAway })
        {
            b.requiresPower = true;
            b.RequiredPower = 6;
        }
        foreach (BuildingModule b in new[] { generator, pylon, lab, farm, farAway })
        {
            b.builtOrderID = sr.buildingManager.buildingModules.Count;
            sr.buildingManager.buildingModules.Add(b);
            b.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        }
        generator.CalculateBuildingSkillScore();
        sr.resourceController.AddResource((int)ResourceType.Coal, 20);
        sr.powerGridManager.CreateNewGrid(generator);

        sr.powerPriorityManager.Initialise(false);
        for (int i = 0; i < 40; i++)
        {
            EngineHost.Step(0.1f);
        }

        PowerGrid grid = Assert.Single(sr.powerGridManager.allPowerGrids);
        Assert.Equal(4, grid.buildingModules.Count);
        Assert.Equal((6f, 0f, 0f), (lab.CurrentPower, farm.CurrentPower, farAway.CurrentPower));
        Assert.Equal(-2f, sr.powerPriorityManager.netPower);
        Assert.Equal(15f, sr.resourceController.allResources[(int)ResourceType.Coal]);

        // The lab's panel: power off; its share goes to the farm on the next update.
        MenuControllerClickableObject panel = sr.menuController.menuControllerClickableObject;
        panel.currentBuildingModule = lab;
        panel.OnClickPowerToggle(false);
        for (int i = 0; i < 30; i++)
        {
            EngineHost.Step(0.1f);
        }

        Assert.Equal((0f, 6f), (lab.CurrentPower, farm.CurrentPower));
    }

    [Fact]
    public void ASubmarineBoughtAtTheFactoryIsPaidForBuiltAndTheCapRefusesTheNext()
    {
        SceneReferenceController sr = Colony(typeof(DeveloperMode), typeof(ControllableUnitManager), typeof(TechTreeController),
            typeof(SubmarineResourceCostCSVImporter), typeof(SimpleObjectPooler), typeof(MenuControllerNotification), typeof(AreaLightManager), typeof(GameAudioController));
        TestScene.Alerts();
        Assets.SimpleLocalization.LocalizationManager.Read();
        ControllableUnitManager units = sr.controllableUnitManager;
        TestWorld.Set(units, "currentMaxSubmarineAmount", 1);
        // The cost sheet: a mining submarine costs 30 iron.
        string sheet = "Submarine";
        foreach (string type in System.Enum.GetNames(typeof(SubmarineType)))
        {
            sheet += "\r" + type;
            for (int i = 0; i < System.Enum.GetNames(typeof(ResourceType)).Length; i++)
            {
                sheet += i == (int)ResourceType.Iron && type == nameof(SubmarineType.MiningDrone) ? ",30" : ",0";
            }
        }
        SubmarineResourceCostCSVImporter importer = Object.FindObjectOfType<SubmarineResourceCostCSVImporter>();
        importer.submarineResourceCost = new TextAsset(sheet);
        importer.GenerateCSVResourceCost();
        ControllableUnit miningSub = Example.GameAssets.Prefab<ControllableUnit>("Mining submarine");
        miningSub.miningSubmarineModule = miningSub.gameObject.AddComponent<MiningSubmarineModule>();
        units.dronePrefabs = new List<GameObject> { miningSub.gameObject };
        units.controllableUnitParent = new GameObject("Submarines").transform;

        BuildingModule factory = Building("Vehicle factory", BuildingTypesEnum.VehicleManufacturing);
        factory.ignoreEfficiency = true;
        factory.childBuildingPrefab = Example.GameAssets.Prefab<ChildBuildingPrefab>("Factory model");
        VehicleManufacturingModule manufacturing = factory.gameObject.AddComponent<VehicleManufacturingModule>();
        manufacturing.buildingModule = factory;
        manufacturing.controllableUnitManager = units;
        manufacturing.droneTypes = new List<GameObject> { miningSub.gameObject };
        manufacturing.droneSpawnPoint = new GameObject("Spawn point");
        factory.vehicleManufacturingModule = manufacturing;
        sr.buildingManager.buildingModules.Add(factory);
        factory.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        factory.CalculateBuildingSkillScore();
        sr.resourceController.AddResource((int)ResourceType.Iron, 50);
        VehicleSelectionBehaviour entry = TestScene.Component<VehicleSelectionBehaviour>("Mining submarine entry");
        entry.vehicleID = (int)SubmarineType.MiningDrone;

        // The factory's panel: the mining submarine's entry.
        sr.menuController.menuControllerClickableObject.currentVehicleManufacturingBuilding = factory;
        entry.SetSpawnVehicle();
        Assert.Equal(20f, sr.resourceController.allResources[(int)ResourceType.Iron]);
        for (int i = 0; i < 400 && units.controllableUnits.Count == 0; i++)
        {
            EngineHost.Step(0.5f);
        }

        ControllableUnit built = Assert.Single(units.controllableUnits);
        Assert.NotNull(built.miningSubmarineModule);
        Assert.Equal(1, manufacturing.NumOfProducedVehicles);
        entry.SetSpawnVehicle();
        Assert.Equal(20f, sr.resourceController.allResources[(int)ResourceType.Iron]);
        Assert.False(manufacturing.isProducing);
        NotificationUIItem alert = System.Array.Find(Object.FindObjectsOfType<NotificationUIItem>(), n => n.name == "Notification(Clone)");
        InventoryItem invalid = ((InventoryItem[])Example.GameAssets.GetField(alert, "outcomePanelInventories"))[(int)OutcomePanels.Invalid];
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("_SubCapacityMetAlertText"), invalid.textItemsTMP[1].text);
    }

    [Fact]
    public void ABeaconFromAFinishedTowerTagsTheFuelDepositInRange()
    {
        // The project's layer for clickable things of the world (its tag manager).
        LayerMask.SetLayerName(12, "ClickableObject");
        try
        {
            SonarBeaconScan();
        }
        finally
        {
            LayerMask.SetLayerName(12, "");
        }
    }

    static void SonarBeaconScan()
    {
        SceneReferenceController sr = Colony(typeof(SonarTowerManager), typeof(ResourceManager), typeof(GameAudioController));
        BuildingModule tower = Building("Sonar tower", BuildingTypesEnum.SonarTower);
        SonarTowerModule towerModule = tower.gameObject.AddComponent<SonarTowerModule>();
        towerModule.buildingModule = tower;
        tower.sonarTowerModule = towerModule;
        sr.buildingManager.buildingModules.Add(tower);
        tower.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        tower.CalculateBuildingSkillScore();
        Resource coal = TestScene.Component<Resource>("Coal deposit");
        coal.resourceType = ResourceType.Coal;
        coal.gameObject.layer = LayerMask.NameToLayer("ClickableObject");
        coal.gameObject.AddComponent<BoxCollider>();
        coal.transform.position = new Vector3(30, 0, 0);
        Resource iron = TestScene.Component<Resource>("Iron deposit");
        iron.resourceType = ResourceType.Iron;
        iron.gameObject.layer = LayerMask.NameToLayer("ClickableObject");
        iron.gameObject.AddComponent<BoxCollider>();

        // The beacon launched from the tower (ObjectPlacement hands it the tower and the scan type).
        BuildingModule beacon = Building("Sonar beacon", BuildingTypesEnum.SonarBeacon);
        SonarModule sonar = beacon.gameObject.AddComponent<SonarModule>();
        Example.Wiring.AddPlaceholders(sonar);
        TestWorld.Set(sonar, "sonarBeaconBuildingModule", beacon);
        AreaOfEffectModule area = beacon.gameObject.AddComponent<AreaOfEffectModule>();
        Example.Wiring.ApplySerializerDefaults(area);
        area.radius = 100;
        TestWorld.Set(sonar, "areaOfEffectModule", area);
        beacon.sonarModule = sonar;
        sonar.sonarTowerManager = sr.sonarTowerManager;
        sonar.parentSonarTowerModule = towerModule;
        sonar.sonarScanType = SonarScanType.Fuel;
        sonar.OnPrePlacement();
        area.FindAllInRadius();
        sonar.OnPlacementComplete();
        sr.buildingManager.buildingModules.Add(beacon);
        beacon.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        beacon.CalculateBuildingSkillScore();

        // The beacon's ping (an animation event).
        sonar.InitiateSonarScan();

        Assert.True(coal.IsTaggedBySonar);
        Assert.False(iron.IsTaggedBySonar);
        Assert.Equal(coal, Assert.Single(sr.sonarTowerManager.scannedResources));
        Assert.Equal(1, towerModule.currentNumberOfSonarBeacons);
    }

    [Fact]
    public void AFarmProducesFoodUntilItsPanelStopsItAndResumesWhenStarted()
    {
        SceneReferenceController sr = Colony(typeof(ProductionManager), typeof(MenuControllerManufacturing), typeof(MathUtilities), typeof(PrefabManager));
        // The mouse is another job; the manufacturing panel's colours come from the UI style.
        sr.clickController.enabled = false;
        Example.GameAssets.Reset();
        Assert.NotNull(Example.GameAssets.UIStyle);
        Assets.SimpleLocalization.LocalizationManager.Read();
        Example.Wiring.Sized(sr.menuController.menuControllerManufacturing, "foodRects", 3);
        // The food's resource prefab, whose sprite the panel shows.
        PrefabManagerScriptableObject prefabs = Example.GameAssets.Create<PrefabManagerScriptableObject>("Prefab Manager");
        Example.GameAssets.AddResource(prefabs, ResourceType.LowQualityFood, false);
        sr.prefabManager.prefabManagerScriptableObject = prefabs;
        MenuControllerHUD hud = sr.menuController.menuControllerHUD;
        hud.allStatUIItem.Add(hud.foodStatUIItem);
        BuildingModule farm = Building("Farm", BuildingTypesEnum.LowQualityFarm);
        farm.ignoreEfficiency = true;
        ProductionModule production = farm.gameObject.AddComponent<ProductionModule>();
        production.buildingModule = farm;
        production.resource = ResourceType.LowQualityFood;
        production.productionRate = 4;
        production.resourcesToMine = new List<ResourceType>();
        production.allAvailableProductionIDs.Add(0);
        TestWorld.Set(production, "baseProductionTime", 2f);
        farm.productionModule = production;
        sr.buildingManager.buildingModules.Add(farm);
        sr.productionManager.productionModules.Add(farm);
        farm.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        farm.CalculateBuildingSkillScore();
        sr.clickController.clickedBuildingModule = farm;
        float Food() => sr.resourceController.allResources[(int)ResourceType.LowQualityFood];

        for (int i = 0; i < 50; i++)
        {
            EngineHost.Step(0.1f);
        }
        float produced = Food();
        Assert.True(produced >= 8, "food after 5 s: " + produced);

        // The farm's panel: stop, then start.
        sr.menuController.menuControllerManufacturing.OnClickStopProduction();
        for (int i = 0; i < 50; i++)
        {
            EngineHost.Step(0.1f);
        }
        Assert.Equal(produced, Food());
        Assert.Equal(ProductionModuleState.Paused, production.currentState);
        sr.menuController.menuControllerManufacturing.OnClickStartProduction();
        for (int i = 0; i < 50; i++)
        {
            EngineHost.Step(0.1f);
        }
        Assert.True(Food() > produced);
    }

    [Fact]
    public void AnExplorationSubReachesItsDepositDropsABeaconAndIsBackAtItsDock()
    {
        SceneReferenceController sr = Colony(typeof(ControllableUnitManager), typeof(ExplorationManager), typeof(SonarTowerManager),
            typeof(ResourceManager), typeof(CrewManager), typeof(GameAudioController), typeof(SimpleObjectPooler), typeof(MenuControllerNotification),
            typeof(PrefabManager), typeof(TerrainUtilities), typeof(TerrainGridHandler), typeof(DeveloperMode), typeof(AreaLightManager),
            typeof(BiomeController), typeof(LensController));
        TestScene.Alerts();
        Assets.SimpleLocalization.LocalizationManager.Read();
        sr.controllableUnitManager.enabled = false;
        sr.clickController.enabled = false;
        sr.terrainUtilities.terrainGridHandler.texMain = new Texture2D(8, 8);
        sr.terrainUtilities.terrainGridHandler.SetGridMaterialFloat("_GridSpacing", 0.04f);
        sr.objectPlacement.SetUpGridSpacing();
        // The flare an arriving sub drops.
        PrefabManagerScriptableObject prefabs = Example.GameAssets.Create<PrefabManagerScriptableObject>("Prefab Manager");
        Example.GameAssets.AddBuilding(prefabs, BuildingTypesEnum.Beacon, BuildingCategoryEnum.LifeSupport);
        sr.prefabManager.prefabManagerScriptableObject = prefabs;
        BuildingModule hub = Building("Central hub", BuildingTypesEnum.CentralHub);
        DockModule dock = hub.gameObject.AddComponent<DockModule>();
        DockingPoint point = new DockingPoint();
        point.pos = new GameObject("Dock point").transform;
        point.isFree = true;
        dock.dockingPoints = new List<DockingPoint> { point };
        hub.dockModule = dock;
        sr.buildingManager.centralHubModule = hub;

        Resource deposit = TestScene.Component<Resource>("Large coal deposit");
        deposit.resourceType = ResourceType.Coal;
        deposit.transform.position = new Vector3(200, 0, 0);
        sr.sonarTowerManager.scannedResources.Add(deposit);
        ExpeditionObject expedition = TestScene.Component<ExpeditionObject>("Expedition");
        expedition.expeditionDestinationObjectType = ExpeditionDestinationObjectType.LargeResouceDeposit;
        expedition.destinationResource = deposit;
        expedition.transform.position = deposit.transform.position;
        ControllableUnit sub = TestScene.Component<ControllableUnit>("Exploration submarine");
        sub.enabled = false;
        sub.submarineType = SubmarineType.Exploration;
        sub.controllableUnitManager = sr.controllableUnitManager;
        sub.explorationSubmarineModule = sub.gameObject.AddComponent<ExplorationSubmarineModule>();
        sub.movingObjectPathfinding = sub.gameObject.AddComponent<MovingObjectPathfinding>();
        sub.aIPath = sub.gameObject.AddComponent<Pathfinding.AIPath>();
        sub.aIPath.speed = 10;
        sub.homeBuildingModule = hub;
        ControllableUnitManager units = sr.controllableUnitManager;

        // The expedition screen's start button, then the submarine's states as its manager runs them.
        sr.explorationManager.SendSubOnExpedition(sub, expedition);
        IControllable state = units.controllableUnitIdleState.OnUpdateState(sub);
        Assert.Same(units.controllableUnitMovingToDestinationState, state);
        Assert.Equal(deposit.transform.position, sub.destinationPosition);
        sub.transform.position = sub.destinationPosition;
        units.controllableUnitWaitAtPositionState.OnEnterState(sub);
        Assert.True(sub.explorationSubmarineModule.expeditionCompleted);
        Assert.Contains(sr.buildingManager.buildingModules, b => b.buildingType == BuildingTypesEnum.Beacon);
        Assert.Empty(sr.sonarTowerManager.scannedResources);
        Assert.Equal(point.pos.position, sub.destinationPosition);
        state = units.controllableUnitWaitAtPositionState.OnUpdateState(sub);
        Assert.Same(units.controllableUnitIdleState, sub.onDestinationReachedState);
        state = units.controllableUnitIdleState.OnUpdateState(sub);

        Assert.False(sub.explorationSubmarineModule.expeditionActive);
        Assert.Null(sub.explorationSubmarineModule.expeditionObjectReferance);
        NotificationUIItem alert = System.Array.Find(Object.FindObjectsOfType<NotificationUIItem>(), n => n.name == "Notification(Clone)");
        Assert.NotNull(alert);
    }

    [Fact]
    public void AWorkingLabAddsItsDailyScienceWhenTheClockReachesScienceTime()
    {
        SceneReferenceController sr = Colony(typeof(DayCycleController), typeof(TechTreeController), typeof(MenuControllerTechTree));
        MenuControllerHUD hud = sr.menuController.menuControllerHUD;
        hud.allStatUIItem.Add(hud.sciencePointsUIItem);
        BuildingModule lab = Building("Research lab", BuildingTypesEnum.BasicResearchLab);
        lab.ignoreEfficiency = true;
        ResearchModule research = lab.gameObject.AddComponent<ResearchModule>();
        research.buildingModule = lab;
        TestWorld.Set(research, "baseSciencePerDay", 5f);
        lab.researchModule = research;
        sr.buildingManager.buildingModules.Add(lab);
        lab.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        lab.CalculateBuildingSkillScore();
        DayCycleController days = sr.dayCycleController;
        days.lengthOfDayInSeconds = 24;
        TestWorld.Set(days, "scienceGenerationTime", 12);
        float before = sr.techTreeController.TotalResearchData;

        // Half a day: the clock passes noon.
        for (int i = 0; i < 13; i++)
        {
            EngineHost.Step(1f);
        }

        Assert.Equal(5, research.CurrentScienceOutput);
        Assert.Equal(before + 5, sr.techTreeController.TotalResearchData);
        Assert.Equal((before + 5).ToString(), sr.menuController.menuControllerTechTree.currentSciencePointCountText.text);
    }

    [Fact]
    public void ALabUpgradeResearchedWhileTheLabIsBuiltDoublesItsScienceOnceItWorks()
    {
        SceneReferenceController sr = Colony(typeof(TechTreeController), typeof(MenuControllerTechTree));
        BuildingModule lab = Building("Research lab", BuildingTypesEnum.BasicResearchLab);
        lab.ignoreEfficiency = true;
        ResearchModule research = lab.gameObject.AddComponent<ResearchModule>();
        research.buildingModule = lab;
        TestWorld.Set(research, "baseSciencePerDay", 5f);
        lab.researchModule = research;
        sr.buildingManager.buildingModules.Add(lab);
        lab.BuildingStage = BuildingModule.BuildingConstructionStage.UnderConstruction;
        Assert.Equal(0, research.CurrentScienceOutput);

        // The lab upgrade researched (building effectiveness, x2) multiplies every placed lab; each
        // read of the output recalculates it from the base rate, the upgrade applied.
        TechTreeUpgradeItem upgrade = ScriptableObject.CreateInstance<TechTreeUpgradeItem>();
        upgrade.itemID = 42;
        upgrade.techTreeItemType = TechTreeItemType.Upgrade;
        upgrade.techTreeUpgradeType = TechTreeUpgradeType.BuildingEffectivness;
        upgrade.techTreeUpgradeCategory = TechTreeUpgradeCategory.Percentage;
        upgrade.buildingToUpgrade = BuildingTypesEnum.BasicResearchLab;
        upgrade.upgradeMultiplier = 2;
        sr.techTreeController.allTechTreeItems.Add(upgrade);
        sr.techTreeController.TechnologyUnlockedEffect(upgrade);
        lab.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        lab.CalculateBuildingSkillScore();

        Assert.Equal(10, research.CurrentScienceOutput);
        Assert.Equal(10, research.CurrentScienceOutput);
    }
}
