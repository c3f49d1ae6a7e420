using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The world half of the game scene (2): the project's named layers and the inspector masks, the
    /// sea floor tiles (with their colliders) and the grid overlay tiles, the terrain generator's
    /// numbers, the camera rig, the pathfinding graph and the starting stock. Before runs at the end of
    /// GameSceneData.Before (ahead of the generic wiring), After at the end of GameSceneData.After.
    /// </summary>
    public static class WorldSceneData
    {
        // The project's layers (the tag manager's list); 14 and 19 to 24 are the ones the code
        // sets by number (highlight and nav-mesh layers).
        public const int TerrainLayer = 8;
        public const int BuildingVolumeLayer = 9;
        public const int ClickableObjectLayer = 12;
        public const int TunnelLayer = 11;
        public const int CrewLayer = 10;
        public const int EnvironmentLayer = 13;
        public const int GridTerrainLayer = 15;

        // The world: 4 by 4 sea floor tiles of 1024 units, heightmap samples 2 units apart, 200 units
        // of height (a normalised 1).
        const int TilesPerSide = 4;
        const float TileSize = 1024f;
        const float TileHeight = 200f;
        // The floor as the tiles are saved: 80 units deep in the water, on a terrace step (0.4 = 5 x 0.08).
        const float BaseHeight = 0.4f;

        public static void NameLayers()
        {
            LayerMask.SetLayerName(TerrainLayer, "Terrain");
            LayerMask.SetLayerName(BuildingVolumeLayer, "BuildingVolume");
            LayerMask.SetLayerName(ClickableObjectLayer, "ClickableObject");
            LayerMask.SetLayerName(TunnelLayer, "Tunnel");
            LayerMask.SetLayerName(CrewLayer, "Crew");
            LayerMask.SetLayerName(EnvironmentLayer, "Environment");
            LayerMask.SetLayerName(14, "NavMesh");
            LayerMask.SetLayerName(GridTerrainLayer, "GridTerrain");
            LayerMask.SetLayerName(ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER, "HighlightOn");
            LayerMask.SetLayerName(20, "HighlightOnNavMesh");
            LayerMask.SetLayerName(ClickableObject.HIGHLIGHT_ON_BUILDINGS_LAYER, "HighlightOnBuildings");
            LayerMask.SetLayerName(ClickableObject.HIGHLIGHT_OFF_BUILDING_VISIBLE_MESH_LAYER, "BuildingVisibleMesh");
            LayerMask.SetLayerName(ClickableObject.HIGHLIGHT_OFF_TUNNEL_VISIBLE_LAYER, "TunnelVisibleMesh");
            LayerMask.SetLayerName(ClickableObject.POWERLINE_LAYER, "PowerLine");
        }

        static int Mask(params int[] layers)
        {
            int mask = 0;
            foreach (int layer in layers)
            {
                mask |= 1 << layer;
            }
            return mask;
        }

        static ResourceCapacity Stock(ResourceType type, int amount)
        {
            ResourceCapacity stock = new ResourceCapacity();
            stock.resourceType = type;
            stock.amount = amount;
            return stock;
        }

        static ResourceSpawnInfo Spawn(ResourceType type, bool large, int min, int max)
        {
            ResourceSpawnInfo spawn = new ResourceSpawnInfo();
            spawn.resourceType = type;
            spawn.isLargeDeposit = large;
            spawn.minimumAmountToSpawn = min;
            spawn.maximumAmountToSpawn = max;
            return spawn;
        }

        public static void Before(Transform scene)
        {
            NameLayers();

            // The sea floor: the tile GameSceneData made becomes the first of 16, each with its collider
            // on the terrain layer, and its own grid overlay tile (same heights, the grid material).
            TerrainUtilities utilities = Object.FindObjectOfType<TerrainUtilities>();
            TerrainGridHandler grid = Object.FindObjectOfType<TerrainGridHandler>();
            Terrain first = utilities.terrainList[0];
            utilities.terrainList = new List<Terrain>();
            utilities.terrainDataList = new List<TerrainData>();
            grid.gridTerrains = new List<Terrain>();
            for (int z = 0; z < TilesPerSide; z++)
            {
                for (int x = 0; x < TilesPerSide; x++)
                {
                    Terrain tile = first;
                    if (x != 0 || z != 0)
                    {
                        tile = new GameObject().AddComponent<Terrain>();
                        tile.terrainData = new TerrainData();
                        tile.terrainData.heightmapResolution = 513;
                        tile.terrainData.alphamapResolution = 512;
                        tile.terrainData.terrainLayers = first.terrainData.terrainLayers;
                    }
                    tile.name = "Terrain_" + x + "_" + z;
                    tile.terrainData.name = tile.name;
                    tile.terrainData.size = new Vector3(TileSize, TileHeight, TileSize);
                    float[,] heights = new float[513, 513];
                    for (int i = 0; i < 513; i++)
                    {
                        for (int j = 0; j < 513; j++)
                        {
                            heights[i, j] = BaseHeight;
                        }
                    }
                    tile.terrainData.SetHeights(0, 0, heights);
                    tile.transform.position = new Vector3(x * TileSize, 0, z * TileSize);
                    tile.gameObject.layer = TerrainLayer;
                    tile.gameObject.AddComponent<TerrainCollider>().terrainData = tile.terrainData;
                    utilities.terrainList.Add(tile);
                    utilities.terrainDataList.Add(tile.terrainData);

                    Terrain gridTile = new GameObject("GridTerrain_" + x + "_" + z).AddComponent<Terrain>();
                    gridTile.terrainData = tile.terrainData;
                    gridTile.transform.position = tile.transform.position;
                    gridTile.gameObject.layer = GridTerrainLayer;
                    gridTile.gameObject.SetActive(false);
                    grid.gridTerrains.Add(gridTile);
                }
            }
            // The grid textures: one pixel per 8-unit cell of the 4096-unit world.
            grid.texMain = new Texture2D(512, 512);
            grid.texPower = new Texture2D(512, 512);
            // Taken cells and resource cells are not free to build on.
            grid.invalidMainGridColours = new[] { grid.invalidMainGridColour, grid.resourceColour };
            grid.invalidPowerlineGridColours = new[] { grid.invalidPowerlineGridColour };
            grid.validPowerlineGridColours = new[] { grid.validPowerlineGridColour };

            // The pathfinding graph: one 8-unit node per grid cell of the world, on the floor as the tiles
            // are saved (scanned when the scene wakes); nearest-node queries reach the floor from above
            // and from the height 0 under it (the animals' destinations).
            AstarPath astar = Scenes.Add<AstarPath>("AstarPath", scene);
            Pathfinding.GridGraph graph = astar.data.AddGraph<Pathfinding.GridGraph>();
            graph.SetDimensions(512, 512, 8);
            graph.center = new Vector3(TileSize * TilesPerSide / 2f, BaseHeight * TileHeight, TileSize * TilesPerSide / 2f);
            astar.maxNearestNodeDistance = 120;

            // The path-builder menu (its power-line button's handler).
            Scenes.Add<MenuControllerPathBuilder>("MenuControllerPathBuilder", scene);

            // The generator: a new seed each game, a gentle floor (the three noise layers vary the
            // floor by a few units over hundreds), the hub's area flattened.
            TerrainGenerator3 generator = Object.FindObjectOfType<TerrainGenerator3>();
            generator.minSeed = 0;
            generator.maxSeed = 100000;
            generator.perlinScale = 0.004f;
            generator.perlinStrength = 0.1f;
            generator.startingAreaFlattenRadius = 96;
            generator.maxResourceChance = 10;
            generator.resourceChance = 1;
            generator.blockingLayers = Mask(BuildingVolumeLayer, ClickableObjectLayer, EnvironmentLayer);
        }

        public static void After(Transform scene)
        {
            // The masks the inspector sets.
            int terrain = Mask(TerrainLayer);
            int volume = Mask(BuildingVolumeLayer);
            int clickable = Mask(ClickableObjectLayer);

            ClickController click = Object.FindObjectOfType<ClickController>();
            click.terrainLayerMask = terrain;
            click.buildingVolumeAndClickableObjectLayerMask = volume | clickable;
            click.terrainBuildingLayerMask = terrain | volume;
            click.terrainBuildingClickableLayerMask = terrain | volume | clickable | Mask(CrewLayer);
            click.crewLayerMask = Mask(CrewLayer);

            ObjectPlacement placement = Object.FindObjectOfType<ObjectPlacement>();
            placement.terrainLayerMask = terrain;
            placement.buildingVolumeLayerMask = volume;
            placement.buildingVolumeAndTunnelLayerMask = volume | Mask(TunnelLayer);
            placement.buildingVolumeAndTerrainLayerMask = volume | terrain;
            placement.hydroThermalVentSnapLayerMask = clickable;
            placement.snapToLayerMask = clickable;
            placement.blockingObjectsLayerMask = volume | clickable | Mask(EnvironmentLayer);
            GameAssets.SetField(placement, "spawnablePointsOfInterest", GameAssets.PointsOfInterest);

            AreaLightManager lights = Object.FindObjectOfType<AreaLightManager>();
            lights.buildingLayer = volume;
            lights.resourceLayer = clickable;
            lights.environmentLayer = Mask(EnvironmentLayer);

            PowerlineBuilder powerlines = Object.FindObjectOfType<PowerlineBuilder>();
            GameAssets.SetField(powerlines, "powerLineBuildingModuleLayerMask", (LayerMask)volume);
            // A building within 8 units of a line's span (16 above it, where the buildings stand) joins it.
            powerlines.powerLineDetectionRange = new Vector3(8, 16, 8);

            Object.FindObjectOfType<BuildingManager>().tunnelConnectionBlockingLayer = volume;

            PathController paths = Object.FindObjectOfType<PathController>();
            if (paths != null)
            {
                paths.buildingVolumeLayerMask = volume;
                paths.buildingVolumeAndTunnelLayerMask = volume | Mask(TunnelLayer);
                paths.clickableObjectAndBuildingVolumeLayerMask = volume | clickable;
                paths.terrainLayerMask = terrain;
            }
            EnvironmentController2 environment = Object.FindObjectOfType<EnvironmentController2>();
            if (environment != null)
            {
                environment.terrainLayerMask = terrain;
            }

            // The starting stock: the stockpile limit per resource, the starting resources, the
            // category colours (resource, fuel by index), the HUD item backgrounds per ResourceType.
            ResourceController resources = Object.FindObjectOfType<ResourceController>();
            resources.startingStockpileLimit = 300;
            resources.nonTutorialResources = new List<ResourceCapacity>
            {
                Stock(ResourceType.Concrete, 100), Stock(ResourceType.Steel, 80), Stock(ResourceType.QuartzGlass, 40),
                Stock(ResourceType.Iron, 40), Stock(ResourceType.Copper, 20), Stock(ResourceType.Coal, 50),
                Stock(ResourceType.LowQualityFood, 60), Stock(ResourceType.HighQualityFood, 20),
            };
            resources.foodResources = new List<ResourceType> { ResourceType.LowQualityFood, ResourceType.HighQualityFood };
            resources.categoryColours = new[] { Color.white, new Color(0f, 1f, 1f, 1f), Color.yellow, Color.green, Color.grey };
            resources.categoryColoursDark = new[] { Color.grey, Color.blue, Color.red, Color.black, Color.black };
            MenuControllerResources resourceMenu = Object.FindObjectOfType<MenuControllerResources>();
            Wiring.Sized(resourceMenu, "resourceHUDStatItemBackgrounds", Enum.GetValues(typeof(ResourceType)).Length);
            // The resources placed around the hub at the start: iron and concrete deposits 100 to 300
            // units out.
            placement.resourceSpawnMinimumDistanceFromCentralHub = 100;
            placement.resourceSpawnMaximumDistanceFromCentralHub = 300;
            GameAssets.SetField(placement, "startingZoneResouceSpawnWeights", new List<ResourceSpawnInfo>
            {
                Spawn(ResourceType.Iron, false, 1, 3), Spawn(ResourceType.Concrete, false, 1, 3), Spawn(ResourceType.Copper, false, 1, 2),
            });

            // The biomes around the starter one: one tier, each biome once, 400 units across, 600
            // units (give or take 100) from the hub.
            TerrainGenerator3 generator = Object.FindObjectOfType<TerrainGenerator3>();
            generator.listOfBiomeScriptableObjects.AddRange(GameAssets.Biomes);
            Tier tier = new Tier();
            tier.name = "First";
            tier.tierSize = 60;
            tier.relativeMapSize = 60;
            tier.numberOfBiomesToSpawn = GameAssets.Biomes.Count;
            tier.biomeDetails = new List<Tier.BiomeDetails>();
            foreach (Biome biome in GameAssets.Biomes)
            {
                Tier.BiomeDetails details = new Tier.BiomeDetails();
                details.biome = biome;
                details.minimumAmountToSpawn = 1;
                details.chanceOfSpawning = 100 / GameAssets.Biomes.Count;
                details.overrideSize = true;
                details.overrideXDiameter = 400;
                details.overrideZDiameter = 400;
                details.useFixedRadius = true;
                details.fixedRadius = 600;
                details.fixedRadiusVariation = 100;
                if (biome.biomeType == BiomeTypes.Volcanic)
                {
                    // The volcanic biome, with the oil, lies by the starter one: 200 units across, 290
                    // from the hub, so its oil field comes within a light or two of the hub.
                    details.overrideXDiameter = 200;
                    details.overrideZDiameter = 200;
                    details.fixedRadius = 290;
                    details.fixedRadiusVariation = 0;
                }
                tier.biomeDetails.Add(details);
            }
            generator.tiers = new List<Tier> { tier };
            // The habitats: the prefab and one mesh per fauna rarity (by rarity, less one).
            generator.habitatPrefab = GameAssets.HabitatPrefab;
            generator.anomalyHabitatPrefab = GameAssets.HabitatPrefab;
            generator.habitatRarityMeshes = new List<Mesh>();
            foreach (AnimalRarity rarity in Enum.GetValues(typeof(AnimalRarity)))
            {
                generator.habitatRarityMeshes.Add(new Mesh());
            }

            // The fauna the starter and tier biomes' habitats hold: the scene's species (the starter
            // biome's habitats lie just past the hub's light, within reach of one more light).
            WildlifeManager wildlife = Object.FindObjectOfType<WildlifeManager>();
            foreach (Biome biome in new List<Biome>(GameAssets.Biomes) { GameAssets.Biome })
            {
                biome.animalSpecies = new List<AnimalDefinition>(wildlife.wildlifeSCManager.animalDefinitions);
            }

            // Paths: the tunnel and power-line builders search at most this many nodes for a nearby one.
            foreach (PathbuilderModule pathbuilder in Object.FindObjectsOfType<PathbuilderModule>())
            {
                GameAssets.SetField(pathbuilder, "nodeSearchLimit", 2000);
                SeekerConfig config = (SeekerConfig)GameAssets.GetField(pathbuilder, "seekerConfig");
                config.nodeSearchLimit = 2000;
                config.tagPenalties = new int[Enum.GetValues(typeof(SeekerTag)).Length];
                config.traversableTags = ~(1 << (int)SeekerTag.Restricted);
                GameAssets.SetField(pathbuilder, "seekerConfig", config);
            }

            // The spline pieces the tunnel and power-line builders lay.
            Object.FindObjectOfType<TunnelBuilder>().tunnelSplinePrefab = GameAssets.SplinePiece(SplineType.Tunnel);
            powerlines.powerSplinePrefab = GameAssets.SplinePiece(SplineType.Powerline);

            // Units: a construction and a mining drone and an exploration submarine start docked at the
            // hub; the prefabs the factory builds, one per SubmarineType; their climb speed and
            // clearance; refunds and repairs cost half and a quarter of the build cost.
            ControllableUnitManager units = Object.FindObjectOfType<ControllableUnitManager>();
            units.yPositionMovementSpeed = 5;
            units.yHeight = 10;
            units.dronePrefabs = GameAssets.Drones();
            GameAssets.SetField(units, "startingDrones", new List<SubmarineType> { SubmarineType.ConstructionDrone, SubmarineType.MiningDrone, SubmarineType.Exploration });
            units.mineableResources = new List<ResourceType> { ResourceType.Coal, ResourceType.Iron, ResourceType.Concrete, ResourceType.Copper, ResourceType.QuartzGlass };
            BuildingManager buildings = Object.FindObjectOfType<BuildingManager>();
            buildings.resourceReturnDivision = 2;
            buildings.resourceRepairDivision = 4;

            // The crew bodies: the nav-mesh agent on the body itself and a collider on the crew layer
            // (clicked by the crew mask).
            foreach (ObjectToPool body in Object.FindObjectOfType<CrewObjectPoolManager>().allCrewOjectPrefabs)
            {
                UnityEngine.AI.NavMeshAgent agent = body.GetComponent<UnityEngine.AI.NavMeshAgent>();
                if (agent == null)
                {
                    agent = body.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
                }
                agent.speed = 3.5f;
                body.crewClickableObject.navMeshAgent = agent;
                body.gameObject.layer = CrewLayer;
                if (body.GetComponent<Collider>() == null)
                {
                    CapsuleCollider collider = body.gameObject.AddComponent<CapsuleCollider>();
                    collider.height = 2;
                    collider.radius = 0.5f;
                }
            }

            // The terrain culling looks through the main camera.
            Camera mainCamera = Object.FindObjectOfType<CameraController>().GetComponent<Camera>();
            foreach (TerrainCameraCulling culling in Object.FindObjectsOfType<TerrainCameraCulling>())
            {
                GameAssets.SetField(culling, "mainCamera", mainCamera);
                GameAssets.SetField(culling, "currentCamera", mainCamera);
            }

            // The camera rig: the camera sits under its parent, 150 units above and behind the orbit
            // target on the floor at the centre of the world, where the hub is placed.
            CameraController cameraController = Object.FindObjectOfType<CameraController>();
            Vector3 hub = new Vector3(TileSize * TilesPerSide / 2f, BaseHeight * TileHeight, TileSize * TilesPerSide / 2f);
            GameObject rig = new GameObject("CameraRig");
            rig.transform.position = hub;
            cameraController.transform.SetParent(rig.transform, false);
            cameraController.transform.localPosition = new Vector3(0, 150, -150);
            cameraController.transform.localRotation = Quaternion.Euler(45, 0, 0);
            cameraController.cameraParent = rig;
            cameraController.cameraOrbitTarget = new GameObject("CameraOrbitTarget");
            cameraController.cameraOrbitTarget.transform.position = hub;
            cameraController.cameraOrbitRaycaster = new GameObject("CameraOrbitRaycaster");
            cameraController.cameraOrbitRaycaster.transform.position = hub + new Vector3(0, 150, 0);
        }
    }
}
