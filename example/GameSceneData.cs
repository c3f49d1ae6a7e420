using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The inspector values of the game scene (2) without which the code cannot run: the assets its
    /// managers point to, the UI item prefabs they instantiate and the few numbers they need.
    /// Before runs ahead of the generic wiring (it makes the managers that carry data), After on the
    /// wired objects.
    /// </summary>
    public static class GameSceneData
    {
        public static void Before(Transform scene)
        {
            DayCycleController days = Scenes.Add<DayCycleController>("DayCycleController", scene);
            days.lengthOfDayInSeconds = 60;
            days.workStartTime = 8;
            days.workEndTime = 18;

            ControllableUnitManager units = Scenes.Add<ControllableUnitManager>("ControllableUnitManager", scene);
            SubmarineResourceCostCSVImporter costs = units.gameObject.AddComponent<SubmarineResourceCostCSVImporter>();
            costs.submarineResourceCost = GameAssets.CostSheet("SubmarineResourceCost", typeof(SubmarineType));
            BuildingManager buildings = Scenes.Add<BuildingManager>("BuildingManager", scene);
            buildings.gameObject.AddComponent<BuildingResourceCostCSVImporter>().buildingResourceCost =
                GameAssets.CostSheet("BuildingResourceCost", typeof(BuildingTypesEnum));

            PrefabManager prefabManager = Scenes.Add<PrefabManager>("PrefabManager", scene);
            prefabManager.prefabManagerScriptableObject = GameAssets.Prefabs;

            // The sea floor: one terrain tile, 1024 units square, heightmap samples 2 units apart, the
            // twelve texture layers the generator weights; it raises it, the grid and the culling use it.
            TerrainData terrainData = new TerrainData();
            terrainData.name = "TerrainData";
            terrainData.heightmapResolution = 513;
            terrainData.size = new Vector3(1024, 600, 1024);
            terrainData.alphamapResolution = 512;
            TerrainLayer[] layers = new TerrainLayer[12];
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i] = new TerrainLayer();
            }
            terrainData.terrainLayers = layers;
            Terrain terrain = Scenes.Add<Terrain>("Terrain", null);
            terrain.terrainData = terrainData;
            TerrainUtilities terrainUtilities = Scenes.Add<TerrainUtilities>("TerrainUtilities", scene);
            terrainUtilities.terrainList = new List<Terrain> { terrain };
            terrainUtilities.terrainDataList = new List<TerrainData> { terrainData };
            TerrainGridHandler grid = Scenes.Add<TerrainGridHandler>("TerrainGridHandler", scene);
            grid.gridTerrains = new List<Terrain> { terrain };
            // The grid shader's spacing sets the placement cell size (0.04: 8-unit cells).
            Material gridMaterial = new Material(new Shader());
            gridMaterial.name = "TerrainGrid";
            gridMaterial.SetFloat("_GridSpacing", 0.04f);
            GameAssets.SetField(grid, "gridMaterial", gridMaterial);
            // The grid textures: one pixel per 8-unit cell of the 1024-unit world.
            grid.texMain = new Texture2D(128, 128);
            grid.texPower = new Texture2D(128, 128);

            // One biome: the starter biome every new game is centred on.
            BiomeController biomes = Scenes.Add<BiomeController>("BiomeController", scene);
            biomes.defaultBiome = GameAssets.Biome;
            ExpeditionObject biomeDestination = GameAssets.Prefab<ExpeditionObject>("BiomeExpeditionDestination");
            biomeDestination.expeditionDestinationObjectType = ExpeditionDestinationObjectType.Biome;
            GameAssets.SetField(biomes, "newBiomeExpeditionDestinationGameobject", biomeDestination.gameObject);
            TerrainGenerator3 generator = Scenes.Add<TerrainGenerator3>("TerrainGenerator", scene);
            generator.listOfBiomeScriptableObjects = new List<Biome> { GameAssets.Biome };
            WorldSceneData.Before(scene);
        }

        public static void After(Transform scene)
        {
            // The cinematic camera is off until a cutscene.
            CineMachineManager cinemachine = Object.FindObjectOfType<CineMachineManager>();
            cinemachine.cinematicCamera.SetActive(false);

            MenuGenerator menuGenerator = Object.FindObjectOfType<MenuGenerator>();
            menuGenerator.buildingSelectionPrefab = GameAssets.ViewPrefab<BuildingSelectionBehaviour>("BuildingSelection").gameObject;
            menuGenerator.resourceListingPrefab = GameAssets.ViewPrefab<ResourceListingBehaviour>("ResourceListing").gameObject;
            menuGenerator.buildingCategoryParents = Parents(menuGenerator.transform, typeof(BuildingCategoryEnum));

            // The grid-movement clicks the placement cycles through.
            ObjectPlacement placement = Object.FindObjectOfType<ObjectPlacement>();
            Wiring.Sized(placement, "buildingGridMovementAudio", 1);

            // The threat menu's two ultraviolet buttons (the second is the one unlocked by research).
            Wiring.Sized(Object.FindObjectOfType<MenuControllerThreat>(), "ultraVioletButtons", 2);

            // The starting crew: one generalist, spawned in the central hub.
            Object.FindObjectOfType<CrewManager>().numberOfStartingCrew = 1;
            // The crew bodies the pool copies, one per body type a new crew member draws (0 to 2): an
            // ObjectToPool with its clickable crew object.
            List<ObjectToPool> crewBodies = new List<ObjectToPool>();
            for (int i = 0; i < 3; i++)
            {
                ObjectToPool crewBody = GameAssets.Prefab<ObjectToPool>("CrewBody" + i);
                crewBody.crewClickableObject = crewBody.gameObject.AddComponent<CrewClickableObject>();
                Wiring.Wire(new List<GameObject> { crewBody.gameObject }, crewBody.transform, null, new HashSet<Type>(), false);
                crewBodies.Add(crewBody);
            }
            Object.FindObjectOfType<CrewObjectPoolManager>().allCrewOjectPrefabs = crewBodies;

            // The crew list: the "all" highlight and one per specialist type, and one sort option (its
            // text a localization key, as the list localizes it on every refresh).
            MenuControllerCrewManagement crewMenu = Object.FindObjectOfType<MenuControllerCrewManagement>();
            Wiring.Sized(crewMenu, "selectedButtonHighlights", Enum.GetValues(typeof(CrewSpecialistType)).Length + 1);
            TMPro.TMP_Dropdown crewFilter = (TMPro.TMP_Dropdown)GameAssets.GetField(crewMenu, "crewFilter");
            crewFilter.options = new List<TMPro.TMP_Dropdown.OptionData> { new TMPro.TMP_Dropdown.OptionData("Health") };
            crewFilter.captionText = (TMPro.TMP_Text)Wiring.Placeholder(typeof(TMPro.TextMeshProUGUI), crewFilter.transform, "Caption");

            // The building menu's external crew list: one sort option (0, vitals highest first), with
            // the localization key it is captioned by (as the crew list's own sort option).
            MenuControllerClickableObject clickableMenu = Object.FindObjectOfType<MenuControllerClickableObject>();
            string[] sortKeys = { "Health" };
            List<UnityEngine.UI.Dropdown.OptionData> sortOptions = new List<UnityEngine.UI.Dropdown.OptionData>();
            foreach (string key in sortKeys)
            {
                sortOptions.Add(new UnityEngine.UI.Dropdown.OptionData(key));
            }
            clickableMenu.crewFilter.options = sortOptions;
            GameAssets.SetField(clickableMenu, "crewFilterLocalisation", sortKeys);
            if (clickableMenu.crewFilter.captionText == null)
            {
                clickableMenu.crewFilter.captionText = (UnityEngine.UI.Text)Wiring.Placeholder(typeof(UnityEngine.UI.Text), clickableMenu.crewFilter.transform, "Caption");
            }

            // Its category tabs: all crew, one per specialist (generalist to explorer) and the ultimate
            // tab, each with a hover and a selected highlight.
            CrewAssignmentExternal assignmentTabs = Object.FindObjectOfType<CrewAssignmentExternal>();
            Wiring.Sized(assignmentTabs, "buttonHighlights", 6);
            Wiring.Sized(assignmentTabs, "selectedButtonHighlights", 6);

            // The module upgrade table, as the inspector's "Reset Module Upgrades" fills it (one entry
            // per building type, every multiplier at its default).
            UpgradeController upgrades = Object.FindObjectOfType<UpgradeController>();
            upgrades.ResetModuleUpgrades();
            foreach (UpgradeController.ModuleUpgrades entry in upgrades.allModuleUpgrades)
            {
                Wiring.ApplySerializerDefaults(entry);
            }

            // One tech-tree tier, free to unlock.
            MenuControllerTechTree techTreeMenu = Object.FindObjectOfType<MenuControllerTechTree>();
            techTreeMenu.tierGroupInfos = Scenes.Views<TierGroupInfo>(1, "Tier", techTreeMenu.transform);
            Object.FindObjectOfType<TechTreeController>().tierCosts = new[] { 0 };

            // The UI pools and the prefabs they copy.
            SimpleObjectPooler pooler = Object.FindObjectOfType<SimpleObjectPooler>();
            pooler.itemsToPool = new List<SimpleObjectPooler.Pool>
            {
                Pool("Notification", NotificationPrefab().gameObject),
                Pool("MissionReward", GameAssets.ViewPrefab<MissionRewardUiItem>("MissionReward").gameObject),
            };

            // The status tag prefabs.
            MenuControllerStatusTags statusTags = Object.FindObjectOfType<MenuControllerStatusTags>();
            GameAssets.SetField(statusTags, "objectTagPrefab", GameAssets.ViewPrefab<ObjectTag>("ObjectTag").gameObject);
            GameAssets.SetField(statusTags, "resourceTagPrefab", GameAssets.ViewPrefab<ResourceTag>("ResourceTag").gameObject);
            GameAssets.SetField(statusTags, "buildingStatusTagPrefab", GameAssets.ViewPrefab<BuildingStatusTag>("BuildingStatusTag").gameObject);
            // Their icons: a blank sprite per SubTagTypes member, per resource category.
            statusTags.objectStatusTagSprites = GameAssets.Sprites(Math.Max(Enum.GetValues(typeof(SubTagTypes)).Length, 23));
            statusTags.allResourceTypeSprites = GameAssets.Sprites(Enum.GetValues(typeof(ResourceCategory)).Length);

            // The time-speed highlights of the pause menu and the exploration menu (pause, 1x, 2x, 3x).
            MenuControllerPause pause = Object.FindObjectOfType<MenuControllerPause>();
            GameAssets.SetField(pause, "buttonSelectedList", Blanks(4, "TimeSpeed", pause.transform));
            GameAssets.SetField(pause, "buttonExplorationSelectedList", Blanks(4, "ExplorationTimeSpeed", pause.transform));
            WorldSceneData.After(scene);
        }

        /// <summary>The alert pop-up: its panel images and texts, one outcome panel and inventory per OutcomePanels.</summary>
        static NotificationUIItem NotificationPrefab()
        {
            NotificationUIItem item = GameAssets.ViewPrefab<NotificationUIItem>("Notification");
            int outcomes = Enum.GetValues(typeof(OutcomePanels)).Length;
            Wiring.Sized(item, "outcomePanels", outcomes);
            Wiring.Sized(item, "outcomePanelInventories", outcomes);
            foreach (InventoryItem inventory in (InventoryItem[])GameAssets.GetField(item, "outcomePanelInventories"))
            {
                // The texts and images the outcome panels fill in by index.
                Wiring.Sized(inventory, "textItemsTMP", 4);
                Wiring.Sized(inventory, "imagesItems", 8);
            }
            Wiring.Sized(item, "notificationPanelImages", 3);
            Wiring.Sized(item, "notificationPanelTexts", 2);
            return item;
        }

        static SimpleObjectPooler.Pool Pool(string tag, GameObject prefab)
        {
            SimpleObjectPooler.Pool pool = new SimpleObjectPooler.Pool();
            pool.tag = tag;
            pool.objectToPool = prefab;
            pool.amountToPool = 1;
            pool.shouldExpand = true;
            return pool;
        }

        /// <summary>count blank objects under parent.</summary>
        static List<GameObject> Blanks(int count, string name, Transform under)
        {
            List<GameObject> blanks = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                GameObject go = new GameObject(name + i);
                go.transform.SetParent(under, false);
                blanks.Add(go);
            }
            return blanks;
        }

        /// <summary>One blank parent per member of the enum (lists the code indexes by it).</summary>
        static List<Transform> Parents(Transform under, Type enumType)
        {
            List<Transform> parents = new List<Transform>();
            foreach (string name in Enum.GetNames(enumType))
            {
                GameObject go = new GameObject(name);
                go.transform.SetParent(under, false);
                parents.Add(go.transform);
            }
            return parents;
        }
    }
}
