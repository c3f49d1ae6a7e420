using System;
using System.Collections.Generic;
using System.Linq;
using Dreamteck.Splines;
using Example;
using Pathfinding;
using SYLALIA.Buildings;
using UnityEngine;
using Xunit;

/// <summary>
/// World generation, placement, construction, paths and lights, through
/// the game's classes joined as the game scene joins them.
/// </summary>
[Collection("Engine")]
public class WorldPlacementTests
{
    /// <summary>The game scene's terrain, biome and generator data (example's GameSceneData) with the given managers.</summary>
    static SceneReferenceController World(params Type[] managers)
    {
        TestWorld.Reset();
        GameAssets.Reset();
        SceneReferenceController sr = null;
        // Built as a scene load builds it: Awake runs once the inspector values are in place.
        EngineHost.Build(() =>
        {
            GameObject scene = new GameObject("Scene");
            sr = scene.AddComponent<SceneReferenceController>();
            GameSceneData.Before(scene.transform);
            foreach (Type type in managers)
            {
                GameObject holder = new GameObject(type.Name);
                holder.transform.SetParent(scene.transform, false);
                Wiring.AddComponent(holder, type);
            }
            Wiring.Wire(new List<GameObject> { scene }, scene.transform, null, new HashSet<Type>(), false);
        });
        // The grid-movement clicks the placement cycles through (GameSceneData.After).
        Wiring.Sized(sr.objectPlacement, "buildingGridMovementAudio", 1);
        sr.terrainGenerator.minSeed = 0;
        sr.terrainGenerator.maxSeed = 10000;
        return sr;
    }

    /// <summary>The biome's sunken ships: the point of interest prefab with its expedition destination, count of them a new game.</summary>
    static void SunkenShips(SceneReferenceController sr, int count)
    {
        PointOfInterest ship = GameAssets.Prefab<PointOfInterest>("SunkenShip");
        ship.pointOfInterestType = PointOfInterestTypes.SunkenShip;
        ExpeditionObject destination = ship.gameObject.AddComponent<ExpeditionObject>();
        destination.expeditionDestinationObjectType = ExpeditionDestinationObjectType.PointOfInterest;
        destination.destinationPointOfInterest = ship;
        GameObject[] prefabs = new GameObject[Enum.GetValues(typeof(PointOfInterestTypes)).Length];
        prefabs[(int)PointOfInterestTypes.SunkenShip] = ship.gameObject;
        sr.objectPlacement.spawnablePointsOfInterest = prefabs.ToList();
        PointOfInterestSpawnInfo info = new PointOfInterestSpawnInfo();
        info.pointOfInterestType = PointOfInterestTypes.SunkenShip;
        info.minimumAmountToSpawn = count;
        info.maximumAmountToSpawn = count + 1;
        GameAssets.Biome.pointOfInterestSpawnInfo.Add(info);
    }

    static SceneReferenceController NewWorld(int state, int ships)
    {
        SceneReferenceController sr = World(typeof(ObjectPlacement), typeof(ExplorationManager), typeof(ResourceManager), typeof(PointOfInterestController));
        SunkenShips(sr, ships);
        UnityEngine.Random.InitState(state);
        sr.terrainGenerator.Initialise(false);
        EngineHost.Step(0.02f);
        return sr;
    }

    static float DistanceFromHub(SceneReferenceController sr, Vector3 position)
    {
        Vector3 hub = SYLALIAUtilities.GetCenterOfWorld();
        return Vector2.Distance(new Vector2(hub.x, hub.z), new Vector2(position.x, position.z));
    }

    [Fact]
    public void NewWorldPlacesItsPointsOfInterestInTheStarterBiomesOuterRing()
    {
        SceneReferenceController sr = NewWorld(7, 2);

        // Both ships found a spot more than 160 units from the hub and inside the biome's rim.
        Biome starter = Assert.Single(sr.biomeController.generatedBiomes);
        List<PointOfInterest> ships = UnityEngine.Object.FindObjectsOfType<PointOfInterest>().ToList();
        Assert.Equal(2, ships.Count);
        Assert.Equal(ships.OrderBy(x => x.name), sr.pointOfInterestController.pointsOfInterest.OrderBy(x => x.name));
        foreach (PointOfInterest ship in ships)
        {
            float distance = DistanceFromHub(sr, ship.transform.position);
            Assert.InRange(distance, 160f, starter.bounds.extents.x);
            Assert.Contains(ship.GetComponent<ExpeditionObject>(), sr.explorationManager.expeditionObjects);
        }
    }

    [Fact]
    public void PointOfInterestWithNoRoomInItsBiomeIsRemoved()
    {
        // A starter biome 150 units across has no point 160 units from the hub.
        SceneReferenceController sr = World(typeof(ObjectPlacement), typeof(ExplorationManager), typeof(ResourceManager), typeof(PointOfInterestController));
        SunkenShips(sr, 2);
        sr.terrainGenerator.firstTierInnerRadius = 60;
        UnityEngine.Random.InitState(7);
        sr.terrainGenerator.Initialise(false);
        EngineHost.Step(0.02f);

        Assert.Empty(sr.pointOfInterestController.pointsOfInterest);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<PointOfInterest>());
    }

    [Fact]
    public void TierRollPastItsChancesSpawnsNoBiomeAndGenerationGoesOn()
    {
        // A tier of two entries of the starter biome's asset (no point of interest), each
        // guaranteed once, then four rolls on chances of 10 each (ranges 0-10 and 10-20).
        SceneReferenceController sr = World(typeof(ObjectPlacement), typeof(ExplorationManager), typeof(ResourceManager), typeof(PointOfInterestController));
        Tier tier = new Tier { name = "First", tierSize = 60, relativeMapSize = 60, numberOfBiomesToSpawn = 6 };
        for (int i = 0; i < 2; i++)
        {
            tier.biomeDetails.Add(new Tier.BiomeDetails
            {
                biome = GameAssets.Biome, minimumAmountToSpawn = 1, chanceOfSpawning = 10, lowLim = i * 10, hiLim = i * 10 + 10,
                overrideSize = true, overrideXDiameter = 200, overrideZDiameter = 200, useFixedRadius = true, fixedRadius = 600, fixedRadiusVariation = 100
            });
        }
        sr.terrainGenerator.tiers = new List<Tier> { tier };
        UnityEngine.Random.InitState(7);
        sr.terrainGenerator.Initialise(false);

        // A roll above 20 spawns nothing; the others each add one biome beside the starter one.
        Assert.InRange(sr.biomeController.generatedBiomes.Count, 3, 5);
    }

    [Fact]
    public void ResourcesWithAFootprintKeepTheirDistanceFromTheHub()
    {
        SceneReferenceController sr = World(typeof(ObjectPlacement), typeof(ExplorationManager), typeof(ResourceManager), typeof(PointOfInterestController));
        GameAssets.AddResource(GameAssets.Prefabs, ResourceType.Iron, false);
        UnityEngine.Random.InitState(7);
        sr.terrainGenerator.Initialise(false);
        Biome starter = sr.biomeController.generatedBiomes[0];

        // Small deposits are kept 150 units from the hub; the biome's square holds many closer spots.
        for (int i = 0; i < 6; i++)
        {
            Resource iron = sr.terrainGenerator.TryToPlaceResourceInBounds(ResourceType.Iron, false, starter.bounds);
            Assert.True(DistanceFromHub(sr, iron.transform.position) >= 150f, "iron at " + iron.transform.position);
            Assert.Contains(iron, sr.resourceManager.resourceList);
        }
    }

    /// <summary>Starts the program, lets prepare add to the prefab lists, clicks New Game and plays until the loop runs.</summary>
    static Host NewGame(Action prepare)
    {
        string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "placement-test-" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Host host = new Host(new HostOptions());
        host.Start();
        prepare();
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up");
        host.Handle("click NewGame");
        Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<GameController>()?.isGameLoopReady == true, 300), "the new game runs");
        host.Handle("key Space");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR.gameIntro.introOver, 30), "Space skipped the intro");
        return host;
    }

    [Fact]
    public void MovingAnOilDrillPicksUpItsPreviewWithoutTheRelayPanel()
    {
        try
        {
            NewGame(() => GameAssets.AddModule<OilDrillModule>(GameAssets.AddBuilding(GameAssets.Prefabs, BuildingTypesEnum.OilDrill, BuildingCategoryEnum.Power)).oilWellSnapGameObjects = new GameObject[0]);
            SceneReferenceController sr = SceneReferenceController.SR;
            int drillIndex = sr.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.OilDrill);
            BuildingModule drill = sr.objectPlacement.SpawnBuildingAndPlaceAtLocation(drillIndex, SYLALIAUtilities.GetCenterOfWorld() + new Vector3(-64, 0, 0));

            sr.menuController.menuControllerClickableObject.currentBuildingModule = drill;
            sr.menuController.menuControllerClickableObject.OnClickMoveBuilding();

            Assert.Equal(ObjectToPlaceState.Preview, sr.objectPlacement.ObjectToPlaceState);
            Assert.Equal(BuildingTypesEnum.OilDrill, sr.objectPlacement.buildingModule.buildingType);
            Assert.NotSame(drill, sr.objectPlacement.buildingModule);
        }
        finally
        {
            EngineHost.Reset();
        }
    }

    /// <summary>A building cost sheet as the importer reads it: a header, then one row per building type, a column per resource type.</summary>
    static TextAsset CostSheet(BuildingTypesEnum type, ResourceType resource, int amount)
    {
        System.Text.StringBuilder csv = new System.Text.StringBuilder("Name," + string.Join(",", Enum.GetNames(typeof(ResourceType))));
        foreach (BuildingTypesEnum row in Enum.GetValues(typeof(BuildingTypesEnum)))
        {
            csv.Append("\r\n").Append(row);
            foreach (ResourceType column in Enum.GetValues(typeof(ResourceType)))
            {
                csv.Append(',').Append(row == type && column == resource ? amount : 0);
            }
        }
        return new TextAsset(csv.ToString());
    }

    [Fact]
    public void PowerLineCostsItsSheetPricePerFourNodesAndIsRefusedWithoutTheSteel()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(UpgradeController), typeof(BuildingManager), typeof(ObjectPlacement), typeof(ResourceController),
            typeof(PathController), typeof(ClickController), typeof(AreaLightManager), typeof(BiomeController), typeof(PowerlineBuilder),
            typeof(PowerPriorityManager), typeof(PowerManager), typeof(PowerGridManager), typeof(OxygenManager), typeof(OxygenGridManager), typeof(DeveloperMode), typeof(GameController));
        sr.gameController.enabled = false;
        // The cost sheet: a power line costs 2 steel a stretch of four nodes.
        BuildingResourceCostCSVImporter importer = sr.buildingManager.gameObject.AddComponent<BuildingResourceCostCSVImporter>();
        importer.buildingManager = sr.buildingManager;
        importer.buildingResourceCost = CostSheet(BuildingTypesEnum.PowerLine, ResourceType.Steel, 2);
        importer.GenerateCSVResourceCost();
        sr.resourceController.allResources = new System.Collections.ObjectModel.ObservableCollection<float>(new float[Enum.GetValues(typeof(ResourceType)).Length]);
        sr.resourceController.allResources[(int)ResourceType.Steel] = 6;
        sr.objectPlacement.currentBuildingType = BuildingTypesEnum.PowerLine;

        // A working lamp at the line's end, and the lab the line is drawn to (it needs power).
        BuildingModule lamp = TestScene.Component<BuildingModule>("Lamp");
        LightModule light = lamp.gameObject.AddComponent<LightModule>();
        light.lightSettingsSC = ScriptableObject.CreateInstance<LightSettingsSC>();
        light.lightSettingsSC.lightSettings.placeableRange = 40;
        lamp.lightModule = light;
        TestWorld.Set(light, "buildingModule", lamp);
        lamp.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        sr.areaLightManager.AddAreaLight(lamp);
        BuildingModule lab = TestScene.Component<BuildingModule>("Lab");
        lab.requiresPower = true;
        lab.RequiredPower = 5;
        sr.clickController.hoveredBuildingModule = lab;

        // Ten nodes drawn: (10 + 2) / 4 = 3 stretches.
        PowerlineBuilder builder = sr.objectPlacement.powerlineBuilder;
        builder.pathbuilder = builder.GetComponent<PathbuilderModule>();
        TestWorld.Set(builder, "pathController", sr.pathController);
        builder.NodePositions = Enumerable.Range(0, 10).Select(i => new Vector3(i * 8, 0, 0)).ToArray();
        MeshRenderer line = new GameObject("Line").AddComponent<MeshRenderer>();
        line.sharedMaterials = new[] { new Material(new Shader()), new Material(new Shader()) };
        builder.pathbuilder.currentSplineMeshRenderers = new List<MeshRenderer> { line };

        Assert.Equal(new List<int> { 2 }, sr.buildingManager.GetBuildingCostList(BuildingTypesEnum.PowerLine).Select(x => x.amount).ToList());
        Assert.Equal(6, builder.GetPowerLineCost());
        Assert.True(builder.Validate(false, true, null));
        sr.resourceController.allResources[(int)ResourceType.Steel] = 5;
        Assert.False(builder.Validate(false, true, null));
        Assert.Same(sr.buildingManager.powerLineInvalidMaterial, line.sharedMaterials[0]);
    }

    /// <summary>Points the camera straight down on the spot, the cursor at the screen's centre, and clicks there.</summary>
    static void ClickOn(Host host, Vector3 spot)
    {
        Camera camera = SceneReferenceController.SR.mainCamera;
        camera.transform.position = spot + new Vector3(0, 500, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        host.Handle(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", camera.pixelWidth / 2f, camera.pixelHeight / 2f));
        host.RunUntil(() => false, 3);
        host.Handle("key Mouse0");
        host.RunUntil(() => false, 3);
    }

    [Fact]
    public void PlacedBuildingIsPaidBeforeTheNextPreviewSoTheOneTooManyIsRefused()
    {
        try
        {
            // A building paid for when placed (no construction).
            Host host = NewGame(() => GameAssets.AddBuilding(GameAssets.Prefabs, BuildingTypesEnum.TowerFoundation, BuildingCategoryEnum.Infrastructure).buildingRequiresConstruction = false);
            SceneReferenceController sr = SceneReferenceController.SR;
            ObjectPlacement placement = sr.objectPlacement;
            // A tower foundation costs 10 steel; 15 in stock.
            BuildingResourceCostCSVImporter importer = UnityEngine.Object.FindObjectOfType<BuildingResourceCostCSVImporter>();
            importer.buildingResourceCost = CostSheet(BuildingTypesEnum.TowerFoundation, ResourceType.Steel, 10);
            importer.GenerateCSVResourceCost();
            sr.resourceController.allResourcesMaxStorage[(int)ResourceType.Steel] = 100;
            sr.resourceController.allResources[(int)ResourceType.Steel] = 15;
            // What the scene gives placing (not in the start yet): the sea floor's collider on the
            // terrain layer; the hub's light reaching 80 units.
            Terrain terrain = sr.terrainUtilities.terrainList[0];
            terrain.gameObject.layer = WorldSceneData.TerrainLayer;
            terrain.gameObject.AddComponent<TerrainCollider>().terrainData = terrain.terrainData;
            placement.terrainLayerMask = 1 << WorldSceneData.TerrainLayer;
            sr.buildingManager.centralHubModule.lightModule.lightSettingsSC.lightSettings.placeableRange = 80;
            Vector3 hub = SYLALIAUtilities.GetCenterOfWorld();
            Func<int> foundations = () => UnityEngine.Object.FindObjectsOfType<BuildingModule>().Count(x => x.buildingType == BuildingTypesEnum.TowerFoundation && x.gameObject != placement.instantiatedObject);

            // The build menu's tower foundation: its preview.
            int index = sr.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(BuildingTypesEnum.TowerFoundation);
            placement.SpawnGameObject(index);
            Assert.Equal(ObjectToPlaceState.ObjectToPlace, placement.ObjectToPlaceState);

            // A click 96 units out, in the dark: refused, nothing paid.
            ClickOn(host, hub + new Vector3(0, 0, 96));
            Assert.Equal(0, foundations());
            Assert.Equal(15f, sr.resourceController.allResources[(int)ResourceType.Steel]);
            Assert.Equal(ObjectToPlaceState.ObjectToPlace, placement.ObjectToPlaceState);

            // A click 24 units north of the hub, in its light: placed on the grid and paid; the 5
            // steel left buy no second one, so no new preview.
            ClickOn(host, hub + new Vector3(0, 0, 24));
            BuildingModule placed = Assert.Single(UnityEngine.Object.FindObjectsOfType<BuildingModule>(), x => x.buildingType == BuildingTypesEnum.TowerFoundation);
            Assert.Equal(new Vector2(hub.x + 4, hub.z + 28), new Vector2(placed.transform.position.x, placed.transform.position.z));
            Assert.Equal(5f, sr.resourceController.allResources[(int)ResourceType.Steel]);
            Assert.Equal(ObjectToPlaceState.NoPlacement, placement.ObjectToPlaceState);
        }
        finally
        {
            EngineHost.Reset();
        }
    }
}
