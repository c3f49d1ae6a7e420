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

            // The sea floor's first tile (WorldSceneData sizes it and adds the others): 513 heightmap
            // samples a side, the twelve texture layers the generator weights; it raises it, the grid
            // and the culling use it.
            TerrainData terrainData = new TerrainData();
            terrainData.heightmapResolution = 513;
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
            TerrainGridHandler grid = Scenes.Add<TerrainGridHandler>("TerrainGridHandler", scene);
            // The grid shader's spacing sets the placement cell size (0.04: 8-unit cells).
            Material gridMaterial = new Material(new Shader());
            gridMaterial.name = "TerrainGrid";
            gridMaterial.SetFloat("_GridSpacing", 0.04f);
            GameAssets.SetField(grid, "gridMaterial", gridMaterial);

            // One biome: the starter biome every new game is centred on.
            BiomeController biomes = Scenes.Add<BiomeController>("BiomeController", scene);
            biomes.defaultBiome = GameAssets.Biome;
            ExpeditionObject biomeDestination = GameAssets.Prefab<ExpeditionObject>("BiomeExpeditionDestination");
            biomeDestination.expeditionDestinationObjectType = ExpeditionDestinationObjectType.Biome;
            // Each copy has its own id, which the expedition's save names it by.
            SavableEntity biomeDestinationSavable = biomeDestination.gameObject.AddComponent<SavableEntity>();
            biomeDestinationSavable.isInstantiated = true;
            biomeDestinationSavable.PrefabManagerScriptableObject = GameAssets.Prefabs;
            GameAssets.SetField(biomes, "newBiomeExpeditionDestinationGameobject", biomeDestination.gameObject);
            TerrainGenerator3 generator = Scenes.Add<TerrainGenerator3>("TerrainGenerator", scene);
            generator.listOfBiomeScriptableObjects = new List<Biome> { GameAssets.Biome };

            // One expedition set-up menu and one terrain culling, shared by the objects that name them.
            Scenes.Add<MenuControllerExpeditionSetup>("MenuControllerExpeditionSetup", scene);
            Scenes.Add<TerrainCameraCulling>("TerrainCameraCulling", scene);
            WorldSceneData.Before(scene);
        }

        public static void After(Transform scene)
        {
            // The cinematic camera is off until a cutscene.
            CineMachineManager cinemachine = Object.FindObjectOfType<CineMachineManager>();
            cinemachine.cinematicCamera.SetActive(false);

            MenuGenerator menuGenerator = Object.FindObjectOfType<MenuGenerator>();
            menuGenerator.buildingSelectionPrefab = GameAssets.ViewPrefab<BuildingSelectionBehaviour>("BuildingSelection").gameObject;
            // A resource listing's hover (its tooltip) is taken by the listing itself.
            ResourceListingBehaviour listing = GameAssets.ViewPrefab<ResourceListingBehaviour>("ResourceListing");
            listing.resourceEventTrigger = listing.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            menuGenerator.resourceListingPrefab = listing.gameObject;
            menuGenerator.buildingCategoryParents = Parents(menuGenerator.transform, typeof(BuildingCategoryEnum));

            // The grid-movement clicks the placement cycles through.
            ObjectPlacement placement = Object.FindObjectOfType<ObjectPlacement>();
            Wiring.Sized(placement, "buildingGridMovementAudio", 1);

            // The threat menu's two ultraviolet buttons (the second is the one unlocked by research).
            Wiring.Sized(Object.FindObjectOfType<MenuControllerThreat>(), "ultraVioletButtons", 2);

            // The starting crew: one generalist, spawned in the central hub.
            Object.FindObjectOfType<CrewManager>().numberOfStartingCrew = 1;
            // One portrait a new crew member draws from.
            Object.FindObjectOfType<CrewManager>().allCrewSprites = GameAssets.Sprites(1);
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

            // Two tech-tree tiers: the first free and open at start, the second for 20 research data.
            MenuControllerTechTree techTreeMenu = Object.FindObjectOfType<MenuControllerTechTree>();
            techTreeMenu.tierGroupInfos = Scenes.Views<TierGroupInfo>(2, "Tier", techTreeMenu.transform);
            techTreeMenu.tierGroupInfos[1].tierNumber = 1;
            Object.FindObjectOfType<TechTreeController>().tierCosts = new[] { 0, 20 };

            // The UI pools and the prefabs they copy.
            SimpleObjectPooler pooler = Object.FindObjectOfType<SimpleObjectPooler>();
            pooler.itemsToPool = new List<SimpleObjectPooler.Pool>
            {
                Pool("Notification", NotificationPrefab().gameObject),
                Pool("MissionReward", MissionRewardPrefab().gameObject),
            };

            // The status tag prefabs.
            MenuControllerStatusTags statusTags = Object.FindObjectOfType<MenuControllerStatusTags>();
            GameAssets.SetField(statusTags, "objectTagPrefab", GameAssets.ViewPrefab<ObjectTag>("ObjectTag").gameObject);
            // The resource tag's EventTrigger: a click opens its expedition, the pointer resting on it opens the tag.
            ResourceTag resourceTag = GameAssets.ViewPrefab<ResourceTag>("ResourceTag");
            UnityEngine.EventSystems.EventTrigger tagTrigger = resourceTag.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            foreach (UnityEngine.EventSystems.EventTriggerType id in new[] { UnityEngine.EventSystems.EventTriggerType.PointerClick,
                UnityEngine.EventSystems.EventTriggerType.PointerEnter, UnityEngine.EventSystems.EventTriggerType.PointerExit })
            {
                tagTrigger.triggers.Add(new UnityEngine.EventSystems.EventTrigger.Entry { eventID = id });
            }
            UnityEditor.Events.UnityEventTools.AddPersistentListener(tagTrigger.triggers[0].callback, resourceTag.OnClick);
            UnityEditor.Events.UnityEventTools.AddBoolPersistentListener(tagTrigger.triggers[1].callback, resourceTag.IsHovered, true);
            UnityEditor.Events.UnityEventTools.AddBoolPersistentListener(tagTrigger.triggers[2].callback, resourceTag.IsHovered, false);
            GameAssets.SetField(statusTags, "resourceTagPrefab", resourceTag.gameObject);
            GameAssets.SetField(statusTags, "buildingStatusTagPrefab", GameAssets.ViewPrefab<BuildingStatusTag>("BuildingStatusTag").gameObject);
            // Their icons: a blank sprite per SubTagTypes member, per resource category.
            statusTags.objectStatusTagSprites = GameAssets.Sprites(Math.Max(Enum.GetValues(typeof(SubTagTypes)).Length, 23));
            statusTags.allResourceTypeSprites = GameAssets.Sprites(Enum.GetValues(typeof(ResourceCategory)).Length);

            // The time-speed highlights of the pause menu and the exploration menu (pause, 1x, 2x, 3x).
            MenuControllerPause pause = Object.FindObjectOfType<MenuControllerPause>();
            GameAssets.SetField(pause, "buttonSelectedList", Blanks(4, "TimeSpeed", pause.transform));
            GameAssets.SetField(pause, "buttonExplorationSelectedList", Blanks(4, "ExplorationTimeSpeed", pause.transform));

            Hud();
            BuildMenu();
            FullscreenMenus();
            SelectionPanels();
            InventoryRows(scene);
            ToolTips();
            Lenses(pooler);
            Cloning();
            Managers();
            TechTree();
            Wildlife();
            SceneParents();
            Tutorials();
            Threat();
            Events();
            TentaclesAndEventCooldowns();
            CrewListsAndRelations();
            ResearchStockpileAndFactoryValues();
            SavedWorldCameraAndSpeeds(scene);
            TunnelAndPowerLinePieces();
            ManufacturingPanel();
            ControllableUnitPrefabs();
            SonarBeaconPing();
            ExpeditionRows();
            ExpeditionSetup();
            Genomes();
            OilChainAndResourceSink();
            PointOfInterestEvents();
            DestroyedSubmarinePrefab();
            SavableManagers(scene);
            WorldSceneData.After(scene);
        }

        /// <summary>The events: one objective strand of two objectives, each a 30 s timer task (the
        /// main objectives, for the tutorial and the normal game alike); one emergent event with one
        /// decision that gives 10 coal.</summary>
        static void Events()
        {
            ObjectiveEventBase first = Objective(100, "FirstObjective");
            ObjectiveEventBase second = Objective(101, "SecondObjective");
            ObjectiveEventStrand strand = GameAssets.Create<ObjectiveEventStrand>("MainStrand");
            strand.eventStrandNameKey = "_MainStrandName";
            strand.eventStrandDescriptionKey = "_MainStrandDescription";
            strand.objectiveEvents = new List<EventBase> { first, second };
            strand.delayTimeBeforeEventStep = new List<float> { 0, 0 };

            EventTriggerManager triggers = Object.FindObjectOfType<EventTriggerManager>();
            triggers.firstObjectiveEventStrandNormal = strand;
            triggers.firstObjectiveEventStrandTutorial = strand;
            triggers.eventStrandsSCManager = GameAssets.Create<EventStrandsSCManager>("EventStrands");
            triggers.eventStrandsSCManager.allEventStrands = new List<ObjectiveEventStrand> { strand };
            triggers.narrativeObjectiveEvents = new List<EventBase> { first, second };

            EmergentEvent emergent = GameAssets.Create<EmergentEvent>("SupplyCrateEvent");
            emergent.eventID = 200;
            emergent.eventBaseName = "SupplyCrateEvent";
            CoalChoice(emergent, "SupplyCrateEvent", "SupplyCrateCoal");
            triggers.allEmergentEvents = new List<EmergentEvent> { emergent };

            // The event prompt's choice buttons.
            MenuControllerCrewRelations prompt = Object.FindObjectOfType<MenuControllerCrewRelations>();
            Wiring.Sized(prompt, "uIPromptSelections", 2);
            foreach (UIPromptSelection selection in prompt.uIPromptSelections)
            {
                // A button shows itself with its image.
                selection.selectionButton.image = selection.selectionButton.gameObject.AddComponent<UnityEngine.UI.Image>();
            }
            Wiring.Sized(prompt, "eventSelectionPrompts", 2);
            // Their styles: background and text colours, plain and for an option not available.
            Wiring.Sized(prompt.UIPromptStyle, "defaultColours", 2);
            Wiring.Sized(prompt.UIPromptStyle, "negativeColours", 2);
            Wiring.Sized(prompt, "UIPromptInventoryItems", 2);
            foreach (InventoryItem item in prompt.UIPromptInventoryItems)
            {
                Wiring.Sized(item, "textItems", 2);
                Wiring.Sized(item, "imagesItems", 2);
            }
        }

        /// <summary>An objective: its message and tracked header, one 30 s timer task.</summary>
        static ObjectiveEventBase Objective(int id, string name)
        {
            ObjectiveEventBase objective = GameAssets.Create<ObjectiveEventBase>(name);
            objective.eventID = id;
            objective.eventBaseName = name;
            objective.isSingleTimeEvent = true;
            objective.eventActivateMessage = Message(name);
            objective.objectiveSuccessOutcomeMessage = null;
            objective.objectiveFailureOutcomeMessage = null;
            objective.trackedObjectiveInfo.objectiveHeader = "_" + name + "Header";
            TimerTaskBase timer = GameAssets.Create<TimerTaskBase>(name + "Timer");
            timer.shortDescriptionKey = "_" + name + "Task";
            timer.targetDuration = 30;
            objective.allObjectiveTasks = new List<EventTaskBase> { timer };
            return objective;
        }

        /// <summary>A message: its sender, header and body keys.</summary>
        static MessageObject Message(string name)
        {
            MessageObject message = GameAssets.Create<MessageObject>(name + "Message");
            message.messageSenderTextKey = "_EventSenderName";
            message.messageHeaderTextKey = "_" + name + "Header";
            message.messageBodyTextKey = "_" + name + "Body";
            return message;
        }

        /// <summary>An event's message (name: its keys') offering one choice, whose decision, sure to succeed,
        /// gives 10 coal (the outcome asset coalName).</summary>
        static void CoalChoice(EventBase chosen, string name, string coalName)
        {
            chosen.eventActivateMessage = Message(name);
            chosen.eventActivateMessage.messageHasChoices = true;
            chosen.eventActivateMessage.choiceTextList = new List<string> { "_" + name + "Choice" };
            ResourceOutcome coal = GameAssets.Create<ResourceOutcome>(coalName);
            coal.resourceType = ResourceType.Coal;
            coal.outcomeAmount = 10;
            coal.outcomeDescription = "_" + name + "Outcome";
            Decision take = new Decision("_" + name + "Choice", 100, "_" + name + "Success", "_" + name + "Failure");
            take.outcomes = new List<EventOutcome> { coal };
            chosen.decisions = new List<Decision> { take };
        }

        /// <summary>The tutorials: two, each one step without media (ids 0 and 1, by list order), their
        /// selection button prefab and three step slots; no tutorial current at the start; a popup shown
        /// for 5 s; the crew relations prompt closed.</summary>
        static void Tutorials()
        {
            TutorialManager tutorials = Object.FindObjectOfType<TutorialManager>();
            tutorials.tutorialsScriptableObjects = new List<Tutorial> { Tutorial(0, "FirstTutorial"), Tutorial(1, "SecondTutorial") };
            tutorials.currentTutorial = null;
            tutorials.mostRecentTutorial = null;
            tutorials.displayTime = 5;

            MenuControllerTutorialPrompt prompt = Object.FindObjectOfType<MenuControllerTutorialPrompt>();
            prompt.TutorialSelectionButtonPrefab = GameAssets.ViewPrefab<TutorialSelectionItem>("TutorialSelectionButton").gameObject;
            Wiring.Sized(prompt, "tutorialStepUIObjects", 3);
            prompt.tutorialPromptCanvas.gameObject.SetActive(false);
            Object.FindObjectOfType<MenuControllerCrewRelations>().promptTextCanvas.SetActive(false);
        }

        static Tutorial Tutorial(int id, string name)
        {
            Tutorial tutorial = GameAssets.Create<Tutorial>(name);
            TutorialPromptInformation information = tutorial.tutorialPromptInformation;
            information.id = id;
            information.tutorialHeaderKey = "_" + name + "Header";
            information.tutorialDescriptionKey = "_" + name + "Description";
            information.strategyDescriptionLocalisationKey = "_" + name + "StrategyDescription";
            TutorialStep step = new TutorialStep();
            step.descriptionLocalisationKey = "_" + name + "Step1Description";
            information.tutorialSteps = new List<TutorialStep> { step };
            return tutorial;
        }

        /// <summary>The threat: after it is revealed, a wave every 2 minutes (warned 30 s ahead) of 30 s
        /// with up to two attacks 10 s apart, each taking 10 integrity; the same at every stage of the
        /// game. The cloning upgrades (none bought) and the art of rarities.</summary>
        static void Threat()
        {
            ThreatManager threat = Object.FindObjectOfType<ThreatManager>();
            threat.threatInactiveTimePeriod = 120;
            threat.waveWarningTimePeriod = 30;
            threat.baseTimeBetweenWaves = 120;
            threat.baseDuration = 30;
            threat.maxNumberOfAttacksDuringWave = 2;
            threat.baseAttackCooldown = 10;
            threat.attackDamage = 10;
            threat.baseAttackPowerModifier = 1;
            threat.stateMultipliers = new[] { 1f, 1f, 1f };
            threat.attackNumberMultipliers = new[] { 1f, 1f, 1f };

            // By CrewSpecialistType.
            UpgradeController upgrades = Object.FindObjectOfType<UpgradeController>();
            int specialists = Enum.GetValues(typeof(CrewSpecialistType)).Length;
            upgrades.cloningPotencyUpgrades = new float[specialists];
            upgrades.cloningMutationUpgrades = new float[specialists];

            // By AnimalRarity: the fauna rarity icons.
            int rarities = Enum.GetValues(typeof(AnimalRarity)).Length;
            Object.FindObjectOfType<MenuControllerClickableObject>().FaunaRaritySprites = GameAssets.Sprites(rarities);
        }

        /// <summary>The scene's own parents of what the game places (buildings, resources, crew, vehicles,
        /// animals, power lines): objects of their own, not children of the managers that save their
        /// data.</summary>
        static void SceneParents()
        {
            ObjectPlacement placement = Object.FindObjectOfType<ObjectPlacement>();
            placement.buildingSceneParentTransform = new GameObject("Buildings").transform;
            placement.resourceSceneParentTransform = new GameObject("Resources").transform;
            Object.FindObjectOfType<CrewManager>().crewParent = new GameObject("Crew").transform;
            Object.FindObjectOfType<ControllableUnitManager>().controllableUnitParent = new GameObject("ControllableUnits").transform;
            Object.FindObjectOfType<WildlifeManager>().instantiatedAnimalsParent = new GameObject("Animals").transform;
            Object.FindObjectOfType<PathController>().powerlinesParent = new GameObject("Powerlines").transform;
        }

        /// <summary>The tech tree: two items of the life-support category, in tiers 1 and 2 (the second
        /// needs the first, so it starts unavailable), their slots in their tiers and the item prefab
        /// they are shown with.</summary>
        static void TechTree()
        {
            TechTreeController techTree = Object.FindObjectOfType<TechTreeController>();
            TechTreeItem first = TechTreeItem<TechTreeItem>(0, "_TechTreeFirstItemName", 1, 10);
            TechTreeItem second = TechTreeItem<TechTreeItem>(1, "_TechTreeSecondItemName", 2, 50);
            second.prerequisiteTechTreeItems.Add(first);
            second.itemState = ItemState.Unavailable;
            second.techTreeTierNum = 2;
            techTree.techTreeSCManager = GameAssets.Create<TechTreeSCManager>("TechTree");
            techTree.techTreeSCManager.techTreeItems = new List<TechTreeItem> { first, second };

            MenuControllerTechTree techTreeMenu = Object.FindObjectOfType<MenuControllerTechTree>();
            foreach (TechTreeItem item in techTree.techTreeSCManager.techTreeItems)
            {
                TierGroupInfo tier = techTreeMenu.tierGroupInfos[item.techTreeTierNum - 1];
                TechTreeSlot slot = Scenes.Views<TechTreeSlot>(1, "Slot" + item.itemID, tier.transform)[0];
                slot.tierNumber = item.techTreeTierNum;
                slot.rowNumber = item.techTreeRowNumber;
                slot.columnNumber = item.techTreeColumnNumber;
                tier.slotPositions.Add(slot);
            }
            techTreeMenu.techTreeUIObjectPrefab = GameAssets.ViewPrefab<TechTreeUIObject>("TechTreeItem").gameObject;
        }

        static T TechTreeItem<T>(int id, string name, int column, float cost) where T : TechTreeItem
        {
            T item = GameAssets.Create<T>(name);
            item.itemID = id;
            item.itemName = name;
            item.techTreeItemType = TechTreeItemType.Default;
            item.techTreeCategory = TechTreeCategory.LifeSupport;
            item.techTreeTierNum = 1;
            item.techTreeRowNumber = 1;
            item.techTreeColumnNumber = column;
            item.sciencePointCostToUnlock = cost;
            return item;
        }

        /// <summary>The fish: the three species the console spawns by name (anglerfish, Atlantic
        /// torpedo ray, John Dory), one animal body per ObjectPoolableType, the rarity keys; up to two
        /// animals about a biome, 20 to 60 units from its centre.</summary>
        static void Wildlife()
        {
            WildlifeManager wildlife = Object.FindObjectOfType<WildlifeManager>();
            wildlife.wildlifeSCManager = GameAssets.Create<WildlifeSCManager>("Wildlife");
            wildlife.wildlifeSCManager.animalDefinitions = new List<AnimalDefinition>
            {
                // The scientist's and engineer's genomes are potent; the scientist's is mutated by 25.
                Fish(0, "Anglerfish", AnimalRarity.Abundant, CrewSpecialistType.Generalist, 1, 0),
                Fish(1, "AtlanticTorpedoRay", AnimalRarity.Common, CrewSpecialistType.Scientist, 100, 25),
                Fish(2, "JohnDory", AnimalRarity.Uncommon, CrewSpecialistType.Engineer, 100, 0),
            };
            wildlife.animalRarityLocalisationKeys = Object.FindObjectOfType<MenuControllerClickableObject>().FaunaRarityStrings.ToArray();
            wildlife.maxNumberOfAnimals = 2;
            wildlife.spawnMinDistance = 20;
            wildlife.spawnMaxDistance = 60;

            List<ObjectToPool> bodies = new List<ObjectToPool>();
            foreach (string type in Enum.GetNames(typeof(ObjectPoolableType)))
            {
                ObjectToPool body = GameAssets.Prefab<ObjectToPool>("AnimalBody" + type);
                body.animalClickableObject = body.gameObject.AddComponent<AnimalClickableObject>();
                body.animalClickableObject.aIPath = body.gameObject.AddComponent<MovingObjectPathfinding>();
                body.animalClickableObject.movingObjectPathfinding = (MovingObjectPathfinding)body.animalClickableObject.aIPath;
                Wiring.Wire(new List<GameObject> { body.gameObject }, body.transform, null, new HashSet<Type>(), false);
                bodies.Add(body);
            }
            Object.FindObjectOfType<WildlifeObjectPoolManager>().animalObjectPrefabs = bodies;

            Scripts.Developer.DeveloperConsole.SpawnSpecificFish spawnFish = (Scripts.Developer.DeveloperConsole.SpawnSpecificFish)GameAssets.Blank(typeof(Scripts.Developer.DeveloperConsole.SpawnSpecificFish));
            spawnFish.animalDefinitions = wildlife.wildlifeSCManager.animalDefinitions;
        }

        static AnimalDefinition Fish(int id, string name, AnimalRarity rarity, CrewSpecialistType specialist, float potency, int mutation)
        {
            AnimalDefinition fish = GameAssets.Create<AnimalDefinition>(name);
            fish.animalID = id;
            fish.animalNameLocalisationKey = "_" + name + "Name";
            fish.animalNameLatin = "_" + name + "LatinName";
            fish.animalDescriptionLocalisationKey = "_" + name + "Description";
            fish.animalRarity = rarity;
            fish.genomeData.genomeSpecialistType = specialist;
            fish.genomeData.genomePotency = potency;
            fish.genomeData.mutation = mutation;
            fish.genomeData.numberOfuses = 1;
            fish.populationMin = 2;
            fish.populationMax = 4;
            fish.weightedDistribution = 1;
            fish.captureTime = fish.baseCaptureTime;
            return fish;
        }

        /// <summary>A SavableEntity on each of the scene's managers that saves its data, under the
        /// manager's name: the crew and event managers load after the objects they refer to, the rest
        /// (the terrain generator too: the Terrain pass loads only spawned objects) first.</summary>
        static void SavableManagers(Transform scene)
        {
            for (int i = 0; i < scene.childCount; i++)
            {
                GameObject manager = scene.GetChild(i).gameObject;
                if (manager.GetComponent<ISaveable>() == null || manager.GetComponent<SavableEntity>() != null)
                {
                    continue;
                }
                SavableEntity entity = manager.AddComponent<SavableEntity>();
                entity.uniqueID = manager.name;
                entity.isReadyToSave = true;
                entity.savableType = manager.GetComponent<CrewManager>() != null ? SavableType.CrewManager
                    : manager.GetComponent<EventManager>() != null ? SavableType.EventManager
                    : SavableType.Preinstantiated;
            }
        }

        /// <summary>The managers' numbers: crew hunger, food and health, deaths allowed, crew relations
        /// and its affectors, air quality, camera speeds, the intro's length; the photo-mode camera off.</summary>
        static void Managers()
        {
            // Hunger (0 to 100) drops 1 a tick; a crew member is hungry below 50 and eats 10 hunger
            // a food unit; no food costs 10 health, low-quality food 2, high-quality food gives 2
            // back; below 30 health a crew member is incapacitated.
            CrewManager crew = Object.FindObjectOfType<CrewManager>();
            crew.hungryThreshold = 50;
            crew.hungerDepleteBaseAmount = 1;
            crew.foodEatenHungerBaseAmount = 10;
            crew.noFoodHealthDecrease = 10;
            crew.lowQualityFoodHealthDecrease = 2;
            crew.lowQualityFoodHealthIncrease = 2;
            crew.crewIncapacitatedHealthThreshold = 30;
            Object.FindObjectOfType<CrewDeathManager>().maxAllowedDeaths = 1;

            // Crew relations: from 50, recalculated every 5 s, its display following at 10 a second;
            // states from 0 (critical) to 80 (excellent); one affector per cause, each its own id.
            CrewRelationsManager relations = Object.FindObjectOfType<CrewRelationsManager>();
            relations.baseCrewRelationValue = 50;
            relations.crewRelationTick = 5;
            relations.moveTowardsSpeed = 10;
            relations.verylowThresold = 0;
            relations.lowThresold = 20;
            relations.mediumThresold = 40;
            relations.highThresold = 60;
            relations.veryHighThresold = 80;
            relations.individualCrewDeathAffector = Affector(1, "_CrewRelationsDeathAffector", AffectorType.Cumulative, -5);
            relations.individualCrewUnhousedAffector = Affector(2, "_CrewRelationsUnhousedAffector", AffectorType.Cumulative, -2);
            relations.individualCrewNoLightAffector = Affector(3, "_CrewRelationsNoLightAffector", AffectorType.Cumulative, -2);
            relations.individualCrewUnemployedAffector = Affector(4, "_CrewRelationsUnemployedAffector", AffectorType.Cumulative, -1);
            relations.individualCrewHungryAffector = Affector(5, "_CrewRelationsHungryAffector", AffectorType.Cumulative, -2);
            relations.individualCrewStarvingAffector = Affector(6, "_CrewRelationsStarvingAffector", AffectorType.Cumulative, -5);
            GameAssets.SetField(relations, "crewRelationsEventAffector", Affector(7, "_CrewRelationsEventAffector", AffectorType.Event, 0));
            GameAssets.SetField(relations, "persistantRecreationAffector", Affector(8, "_CrewRelationsRecreationAffector", AffectorType.Persistent, 0));

            // Air quality: 70 and above is safe, 40 to 69 unsafe, below 40 dangerous.
            OxygenManager oxygen = Object.FindObjectOfType<OxygenManager>();
            oxygen.SafeThreshold1 = 70;
            oxygen.UnsafeLowerThreshold1 = 40;

            // The camera moves 50 units a second, three times that with shift.
            CameraMovement cameraMovement = Object.FindObjectOfType<CameraMovement>();
            cameraMovement.moveSpeed = 50;
            cameraMovement.maxShiftMult = 3;

            GameAssets.SetField(Object.FindObjectOfType<GameIntro>(), "introLength", 5f);

            // The photo-mode camera is off until photo mode; the game camera is the scene's camera.
            PhotoModeController photoMode = Object.FindObjectOfType<PhotoModeController>();
            CameraController cameraController = Object.FindObjectOfType<CameraController>();
            photoMode.gameCamera = cameraController.gameObject;
            photoMode.gameCameraParent = cameraController.cameraParent;
            photoMode.photoModeCamera.SetActive(false);
            // Its free camera orbits at 30 degrees a second.
            photoMode.photoModeFreeCamera.orbitSpeed = 30;
            // It sits on the photo-mode camera (off outside photo mode) and moves that camera's parent,
            // the rig's; the orbit keys turn it 90 degrees a second, the wheel moves it 10 units a notch.
            photoMode.photoModeCamera.transform.SetParent(photoMode.photomodeCameraParent.transform, false);
            photoMode.photoModeFreeCamera.transform.SetParent(photoMode.photoModeCamera.transform, false);
            photoMode.photoModeFreeCamera.cameraParent = photoMode.photomodeCameraParent.transform;
            photoMode.photoModeFreeCamera.inputOrbitSpeed = 90;
            photoMode.photoModeFreeCamera.zoomSpeed = 10;
            // Photo mode's menu and the cinematic canvas are off until photo mode or a cutscene.
            MenuControllerPhotoMode photoModeMenu = Object.FindObjectOfType<MenuControllerPhotoMode>();
            photoModeMenu.photoModeMenu.SetActive(false);
            photoModeMenu.CinematicCanvas.SetActive(false);
        }

        /// <summary>A crew relations affector: its id, name (a localization key), type and amount; the
        /// cumulative ones count each crew member at the full amount (a flat curve).</summary>
        static Affector Affector(int id, string name, AffectorType type, float amount)
        {
            Affector affector = GameAssets.Create<Affector>(name);
            affector.id = id;
            affector.type = type;
            affector.baseAffectAmount = amount;
            affector.affectorCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
            return affector;
        }

        /// <summary>The HUD: every stat item in allStatUIItem, each with its own id (the floating
        /// numbers find their item by id).</summary>
        static void Hud()
        {
            MenuControllerHUD hud = Object.FindObjectOfType<MenuControllerHUD>();
            hud.allStatUIItem = new List<HUDStatUIItem>();
            foreach (System.Reflection.FieldInfo f in Wiring.InspectorFields(typeof(MenuControllerHUD)))
            {
                if (f.FieldType == typeof(HUDStatUIItem))
                {
                    HUDStatUIItem item = (HUDStatUIItem)f.GetValue(hud);
                    item.id = hud.allStatUIItem.Count + 1;
                    hud.allStatUIItem.Add(item);
                }
            }
        }

        /// <summary>The build menu: one button, highlight, scroll content and title key per building
        /// category, every building type in menu order, the hover panel's cost and crew slots; the entry
        /// prefab spawns by building type (objectToSpawn null).</summary>
        static void BuildMenu()
        {
            MenuControllerBuilding building = Object.FindObjectOfType<MenuControllerBuilding>();
            int categories = Enum.GetValues(typeof(BuildingCategoryEnum)).Length;
            building.buildingTypes = new List<BuildingTypesEnum>((BuildingTypesEnum[])Enum.GetValues(typeof(BuildingTypesEnum)));
            Wiring.Sized(building, "buildingCategoryButtons", categories);
            Wiring.Sized(building, "buildingCategoryHighlight", categories);
            Wiring.Sized(building, "selectedCategoryDetail", categories);
            Wiring.Sized(building, "adviserCategoryHighlight", categories);
            Wiring.Sized(building, "buildingParentRects", categories);
            building.localisationHoverCategoryKeys = new string[categories];
            for (int i = 0; i < categories; i++)
            {
                building.localisationHoverCategoryKeys[i] = "_BuildingCategory" + (BuildingCategoryEnum)i + "Text";
            }
            // The hover panel shows one cost slot per resource a building costs, one crew slot per role.
            Wiring.Sized(building, "buildingCostBehaviours", Enum.GetValues(typeof(ResourceType)).Length);
            int roles = 1;
            foreach (BuildingPrefab prefab in GameAssets.Prefabs.buildings)
            {
                roles = Math.Max(roles, prefab.buildingModule.buildingRoles.Count);
            }
            CrewSlots(building, "crewSlots", roles);
            Wiring.Sized(building, "buildingFunctionUIItems", 2);
            Wiring.Sized(building, "rebuildTransforms", 1);
            building.mainBuildingPanel.SetActive(false);
            building.hoverPanel.SetActive(false);

            MenuGenerator menuGenerator = Object.FindObjectOfType<MenuGenerator>();
            menuGenerator.buildingSelectionPrefab.GetComponent<BuildingSelectionBehaviour>().objectToSpawn = null;
        }

        /// <summary>The full-screen menus (0 cloning, 1 tech tree, 2 exploration, 3 message log,
        /// 4 tutorial log, 5 crew management, 6 objectives): a highlight and header key each, their
        /// canvases closed until opened.</summary>
        static void FullscreenMenus()
        {
            MenuControllerFullscreenMenus fullscreen = Object.FindObjectOfType<MenuControllerFullscreenMenus>();
            Wiring.Sized(fullscreen, "fullscreenButtonHighlights", 7);
            fullscreen.localisationKeys = new List<string>
            {
                "_FullScreenCloningHeaderText", "_FullScreenTechTreeHeaderText", "_FullScreenExplorationHeaderText",
                "_FullScreenMessageLogHeaderText", "_FullScreenTutorialLogHeaderText", "_FullScreenCrewManagementHeaderText",
                "_FullScreenObjectivesHeaderText",
            };
            MenuController menu = Object.FindObjectOfType<MenuController>();
            menu.menuControllerCloning.cloningLabPanel.SetActive(false);
            menu.menuControllerTechTree.techTreeCanvas.SetActive(false);
            menu.menuControllerMessagingSystem.messagingSystemCanvasGameObject.SetActive(false);
            menu.menuControllerExploration.subCommandCanvas.SetActive(false);
            menu.menuControllerTutorialPrompt.tutorialPromptCanvas.gameObject.SetActive(false);
            menu.menuControllerCrewManagement.crewManagementCanvas.enabled = false;
            menu.menuControllerObjective.objectiveCanvas.SetActive(false);
            fullscreen.topBarObject.SetActive(false);
        }

        /// <summary>The selection panel: its main panels (0 building, 1 crew, 2 other objects), the
        /// building function panels at the indices the code selects (0 to 20) and their tab buttons,
        /// the colour, sprite and key lists it indexes by enum.</summary>
        static void SelectionPanels()
        {
            MenuControllerClickableObject clickable = Object.FindObjectOfType<MenuControllerClickableObject>();
            Wiring.Sized(clickable, "mainSelectionPanels", 3);
            Wiring.Sized(clickable, "buildingPanels", 21);
            Wiring.Sized(clickable, "buildingTabButtons", 2);
            Wiring.Sized(clickable, "buildingFunctionButtons", 1);
            // One crew slot per role of the building with the most.
            int roles = 1;
            foreach (BuildingPrefab prefab in GameAssets.Prefabs.buildings)
            {
                roles = Math.Max(roles, prefab.buildingModule.buildingRoles.Count);
            }
            CrewSlots(clickable, "internalCrewSlots", roles);
            // The power toggle's "no toggle" image sits two levels under the panel it hides.
            GameObject powerToggle = new GameObject("PowerToggle");
            powerToggle.transform.SetParent(clickable.transform, false);
            GameObject powerButtons = new GameObject("PowerButtons");
            powerButtons.transform.SetParent(powerToggle.transform, false);
            GameAssets.SetField(clickable, "powerNoToggleImage", Wiring.Placeholder(typeof(UnityEngine.UI.Image), powerButtons.transform, "PowerNoToggleImage"));
            Wiring.Sized(clickable, "allCrewSortingTypes", 1);
            Wiring.Sized(clickable, "allResourceListingBehaviours", 1);
            Wiring.Sized(clickable, "multiselectNameButtons", 2);
            Wiring.Sized(clickable, "multiselectNameTexts", 2);
            Wiring.Sized(clickable, "constructionUI", 1);
            // Building operable (0) and not (1).
            Wiring.Sized(clickable, "operableImageColours", 2);
            Wiring.Sized(clickable, "operableTextColours", 2);
            // By CrewSpecialistType.
            int specialists = Enum.GetValues(typeof(CrewSpecialistType)).Length;
            Wiring.Sized(clickable, "skillColours", specialists);
            Wiring.Sized(clickable, "skillBackgroundColours", specialists);
            clickable.allCrewSkillImages = GameAssets.Sprites(specialists);
            // By Resource.ResourceRarities, AnimalRarity, the crew's state (0 idle, 1 working) and the
            // sonar beacon's scan type (identified, unidentified, both, POI, genome habitat).
            clickable.resourceRarityTypeKeys = new List<string>
            {
                "_ResourceRarityAbundantText", "_ResourceRarityCommonText", "_ResourceRarityUncommonText", "_ResourceRarityRareText",
            };
            clickable.FaunaRarityStrings = new List<string>();
            foreach (string rarity in Enum.GetNames(typeof(AnimalRarity)))
            {
                clickable.FaunaRarityStrings.Add("_FaunaRarity" + rarity + "Text");
            }
            GameAssets.SetField(clickable, "animalRarityTypeKeys", new List<string>(clickable.FaunaRarityStrings));
            GameAssets.SetField(clickable, "crewStateStringLocalisationKeys", new List<string> { "_CrewStateIdleText", "_CrewStateWorkingText" });
            clickable.sonarBeaconDensityKeys = new List<string>
            {
                "_SonarBeaconScanIdentifiedText", "_SonarBeaconScanUnidentifiedText", "_SonarBeaconScanBothText",
                "_SonarBeaconScanPOIText", "_SonarBeaconScanGenomeHabitatText",
            };
            clickable.sonarBeaconNameKeys = new List<string> { "_SonarBeaconNameText" };
        }

        /// <summary>count crew slots (InternalCrewAssignment): the images, add/remove buttons and
        /// switch/lock objects each slot shows by index.</summary>
        static void CrewSlots(Component owner, string field, int count)
        {
            Wiring.Sized(owner, field, count);
            foreach (InternalCrewAssignment slot in (System.Collections.IEnumerable)GameAssets.GetField(owner, field))
            {
                Wiring.Sized(slot, "images", 5);
                Wiring.Sized(slot, "buttons", 2);
                // Each button's image, which the slot colours.
                foreach (UnityEngine.UI.Button button in (List<UnityEngine.UI.Button>)GameAssets.GetField(slot, "buttons"))
                {
                    button.image = button.gameObject.AddComponent<UnityEngine.UI.Image>();
                }
                Wiring.Sized(slot, "gameObjects", 3);
            }
        }

        /// <summary>The cloning menu: the specialist icons and genome colours (by CrewSpecialistType),
        /// the positive, neutral and negative text colours, its start and cancel buttons, the "all" and
        /// per-specialist category highlights, one genome sort option (potency, lowest first) for its
        /// list and the fauna trap's bait list.</summary>
        static void Cloning()
        {
            MenuControllerCloning cloning = Object.FindObjectOfType<MenuControllerCloning>();
            int specialists = Enum.GetValues(typeof(CrewSpecialistType)).Length;
            cloning.specialistImages = GameAssets.Sprites(specialists).ToArray();
            Wiring.Sized(cloning, "fullGenomeColours", specialists);
            Wiring.Sized(cloning, "mutedGenomeColours", specialists);
            Wiring.Sized(cloning, "positiveColours", 2);
            Wiring.Sized(cloning, "neutralColours", 2);
            Wiring.Sized(cloning, "negativeColours", 2);
            Wiring.Sized(cloning, "batchingTextColours", 2);
            Wiring.Sized(cloning, "cloningButtons", 2);
            Wiring.Sized(cloning, "selectedFishCategoryButtonObjects", specialists + 1);
            cloning.genomeLocalisationStrings = new List<string> { "_GenomeSortPotencyLowestText" };
            ((UnityEngine.UI.Dropdown)GameAssets.GetField(cloning, "genomeDropdown")).options =
                new List<UnityEngine.UI.Dropdown.OptionData> { new UnityEngine.UI.Dropdown.OptionData("_GenomeSortPotencyLowestText") };
            Object.FindObjectOfType<MenuControllerClickableObject>().baitListDropdown.options =
                new List<UnityEngine.UI.Dropdown.OptionData> { new UnityEngine.UI.Dropdown.OptionData("_GenomeSortPotencyLowestText") };
        }

        /// <summary>A row's groups of two placeholder images each.</summary>
        static void GroupedImages(InventoryItem row, int groups)
        {
            row.groupedUIItems = new List<InventoryItem.GroupedUIImages>();
            for (int i = 0; i < groups; i++)
            {
                InventoryItem.GroupedUIImages group = new InventoryItem.GroupedUIImages();
                group.groupedImages = new List<UnityEngine.UI.Image>();
                for (int j = 0; j < 2; j++)
                {
                    group.groupedImages.Add((UnityEngine.UI.Image)Wiring.Placeholder(typeof(UnityEngine.UI.Image), row.transform, "Group" + i + "Image" + j));
                }
                row.groupedUIItems.Add(group);
            }
        }

        /// <summary>A list row prefab: an InventoryItem with the texts, images, buttons and objects the
        /// lists fill in by index.</summary>
        static InventoryItem InventoryRow(string name)
        {
            InventoryItem row = GameAssets.ViewPrefab<InventoryItem>(name);
            Wiring.Sized(row, "textItemsTMP", 8);
            Wiring.Sized(row, "textItems", 5);
            Wiring.Sized(row, "imagesItems", 13);
            Wiring.Sized(row, "buttons", 2);
            Wiring.Sized(row, "gameObjects", 4);
            return row;
        }

        /// <summary>The inventory lists' row prefab (InventoryRow), its grouped images.</summary>
        static void InventoryRows(Transform scene)
        {
            InventoryItem row = InventoryRow("InventoryRow");
            GroupedImages(row, 3);
            foreach (GameObject go in Wiring.Hierarchy(new[] { scene.gameObject }))
            {
                foreach (InventoryBase inventory in go.GetComponents<InventoryBase>())
                {
                    inventory.specificInventoryObject = row.gameObject;
                }
                // The colours and icons the lists give their rows by index.
                foreach (ExternalCrewListingInventory crewList in go.GetComponents<ExternalCrewListingInventory>())
                {
                    Wiring.Sized(crewList, "crewAssignmentColours", 12);
                    Wiring.Sized(crewList, "buildingIcons", 4);
                }
                foreach (CloneBatchInventory batches in go.GetComponents<CloneBatchInventory>())
                {
                    Wiring.Sized(batches, "textColours", 4);
                }
            }
        }

        /// <summary>The tooltip panel: one info row per line a tooltip shows (seven at most), its frames
        /// (0 to 4) and header text.</summary>
        static void ToolTips()
        {
            ToolTipManager toolTips = Object.FindObjectOfType<ToolTipManager>();
            Wiring.Sized(toolTips, "toolTipInfoItems", 8);
            foreach (ToolTipInfoUIItem item in toolTips.toolTipInfoItems)
            {
                // A row's frame, background, icon and highlight images, its description and amount texts.
                Wiring.Sized(item, "toolTipItemImageItem", 4);
                Wiring.Sized(item, "toolTipTextItem", 2);
            }
            Wiring.Sized(toolTips, "uiFramesItems", 5);
            Wiring.Sized(toolTips, "uiTextItems", 1);
        }

        /// <summary>The lenses: the power-grid button prefab, the tunnel-connection marker pool and the
        /// placement's tunnel preview line.</summary>
        static void Lenses(SimpleObjectPooler pooler)
        {
            MenuControllerLenses lenses = Object.FindObjectOfType<MenuControllerLenses>();
            UnityEngine.UI.Button gridButton = GameAssets.ViewPrefab<UnityEngine.UI.Button>("PowerGridButton");
            Wiring.Placeholder(typeof(UnityEngine.UI.Text), gridButton.transform, "Text");
            lenses.powerGridButtonPrefab = gridButton.gameObject;
            // Every lens panel and button highlight is off until its lens is on.
            foreach (GameObject lensUI in new[] { lenses.o2LensPanel, lenses.o2LensButtonHighlight, lenses.powerLensPanel, lenses.powerLensButtonHighlight,
                lenses.resourceLensPanel, lenses.resourceLensButtonHighlight, lenses.crewLensPanel, lenses.crewLensButtonHighlight, lenses.recreationLensPanel, lenses.habitatLensPanel })
            {
                lensUI.SetActive(false);
            }

            GameObject marker = EngineHost.CreatePrefab("TCMarker");
            new GameObject("Marker").AddComponent<MeshRenderer>().transform.SetParent(marker.transform, false);
            pooler.itemsToPool.Add(Pool("TCMarker", marker));

            GameObject line = EngineHost.CreatePrefab("TunnelPreviewLine");
            line.AddComponent<LineRenderer>();
            Object.FindObjectOfType<ObjectPlacement>().tunnelPreviewLineRendererPrefab = line;
        }

        /// <summary>The alert pop-up: its panel images and texts, one outcome panel and inventory per OutcomePanels.</summary>
        public static NotificationUIItem NotificationPrefab()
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
            // The rarity icons the fauna alerts show (abundant, common, uncommon, rare).
            GameAssets.SetField(GameAssets.GetField(item, "populateNotification"), "rarityIcons", GameAssets.Sprites(4).ToArray());
            return item;
        }

        /// <summary>The mission reward card: its header (text 0, images 0 to 3), two outcome rows (two
        /// texts and images each), the research and expedition rows, the two highlight colours.</summary>
        static MissionRewardUiItem MissionRewardPrefab()
        {
            MissionRewardUiItem item = GameAssets.ViewPrefab<MissionRewardUiItem>("MissionReward");
            Wiring.Sized(item, "outcomesGameObjects", 2);
            Wiring.Sized(item, "outcomeInventoryItem", 2);
            List<InventoryItem> rows = new List<InventoryItem>(item.outcomeInventoryItem);
            rows.Add((InventoryItem)GameAssets.GetField(item, "headerPanel"));
            rows.Add((InventoryItem)GameAssets.GetField(item, "researchOutcomeInventory"));
            rows.Add((InventoryItem)GameAssets.GetField(item, "expeditionInventory"));
            foreach (InventoryItem row in rows)
            {
                Wiring.Sized(row, "textItemsTMP", 2);
                Wiring.Sized(row, "imagesItems", 4);
            }
            Wiring.Sized(item, "highlightColours", 2);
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

        /// <summary>The deposits, points of interest, habitats and biome markers a game places
        /// are saved (their prefabs ready to save; the biome marker one prefab of the list, loaded with
        /// the resources after the terrain); the camera's orbit, pitch and zoom; the pause menu's speed buttons (pause, 1x, 2x, 3x).</summary>
        static void SavedWorldCameraAndSpeeds(Transform scene)
        {
            // The habitat prefab is made when the world's data first names it.
            GameAssets.HabitatPrefab.GetComponent<SavableEntity>().isReadyToSave = true;
            foreach (GameObject prefab in GameAssets.Prefabs.allPrefabs)
            {
                SavableEntity savable = prefab.GetComponent<SavableEntity>();
                if (savable != null && savable.savableType == SavableType.Resource)
                {
                    savable.isReadyToSave = true;
                }
            }
            BiomeController biomes = Object.FindObjectOfType<BiomeController>();
            GameObject marker = (GameObject)GameAssets.GetField(biomes, "newBiomeExpeditionDestinationGameobject");
            GameObject listed = GameAssets.Prefabs.allPrefabs.Find(p => p.name == marker.name);
            if (listed == null)
            {
                SavableEntity savable = marker.GetComponent<SavableEntity>();
                savable.isReadyToSave = true;
                savable.savableType = SavableType.Resource;
                GameAssets.SetField(savable, "prefabID", GameAssets.Prefabs.allPrefabs.Count.ToString());
                GameAssets.Prefabs.allPrefabs.Add(marker);
                listed = marker;
            }
            GameAssets.SetField(biomes, "newBiomeExpeditionDestinationGameobject", listed);

            // The camera turns 90 degrees a second, between 10 and 80 degrees above the hub, and
            // zooms 10 units a notch, 20 to 400 units from it.
            CameraMovement cameraMovement = Object.FindObjectOfType<CameraMovement>();
            cameraMovement.orbitSpeed = 90;
            cameraMovement.minPitch = 10;
            cameraMovement.maxPitch = 80;
            cameraMovement.zoomSpeed = 10;
            cameraMovement.minZoomDistance = 20;
            cameraMovement.maxZoomDistance = 400;

            MenuControllerPause pause = Object.FindObjectOfType<MenuControllerPause>();
            int[] speeds = { 0, 1, 2, 4 };
            for (int i = 0; i < speeds.Length; i++)
            {
                int speed = speeds[i];
                UnityEngine.UI.Button button = Scenes.Add<UnityEngine.UI.Button>("SpeedButton" + i, pause.transform);
                // Two persistent calls: the speed, then its highlight.
                button.onClick.AddListener(() => pause.SetSpeed(speed));
                button.onClick.AddListener(pause.CheckTimeHighlight);
                Scenes.WiredButtons.Add(button.name);
            }
        }

        /// <summary>The save menu: the autosave every five minutes; SaveMenu also lists the saves (the save inventory, 0); the list
        /// (one content parent for the save and load inventories) of entries SavedGame (select it) and
        /// DeleteSave; NewSave, Overwrite (the selected save), LoadSave and DeleteAllSaves; the
        /// confirmation panel's buttons named Confirm and Cancel.</summary>
        static void SaveMenuLists(GameObject root)
        {
            SaveGameController saves = root.GetComponentInChildren<SaveGameController>(true);
            // A game saves itself every five minutes of play.
            GameAssets.SetField(saves, "isAutoSave", true);
            saves.autoSaveTimer = 300;
            MenuControllerGameStart menu = root.GetComponentInChildren<MenuControllerGameStart>(true);
            GameObject savePanel = menu.secondLevelMenuObjects[1];
            GameObject list = new GameObject("SaveList");
            list.transform.SetParent(savePanel.transform, false);
            GameAssets.SetField(saves, "saveGameInventories", new[] { list, list });
            GameAssets.SetField(saves, "scrollViewContentParents", new[] { list, list });
            GameAssets.SetField(saves, "savedGameBehaviours", new List<SavedGameButtonBehaviour>());
            GameAssets.SetField(saves, "noPreviousSavesPrefab", EngineHost.CreatePrefab("NoPreviousSaves"));
            SavedGameButtonBehaviour entry = GameAssets.ViewPrefab<SavedGameButtonBehaviour>("PreviousSave");
            entry.button = Scenes.Add<UnityEngine.UI.Button>("SavedGame", entry.transform);
            entry.button.onClick.AddListener(entry.OnClickSaveGameButton);
            Scenes.Add<UnityEngine.UI.Button>("DeleteSave", entry.transform).onClick.AddListener(entry.DeleteSaveFile);
            GameAssets.SetField(saves, "previousSavePrefab", entry.gameObject);
            menu.openSaveMenuButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                SaveGameController live = Object.FindObjectOfType<SaveGameController>();
                live.InitialiseSaveLoadMenu(0);
                live.OnClickDisplayPreviousSaves(false);
            });

            SaveGameButtonBehaviour newSave = Scenes.Add<SaveGameButtonBehaviour>("NewSave", savePanel.transform);
            newSave.saveGameController = saves;
            newSave.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(newSave.SaveGame);
            Scenes.Add<UnityEngine.UI.Button>("Overwrite", savePanel.transform).onClick.AddListener(saves.OnClickSaveGame);
            // LoadSave closes the secondary menus first, as Continue does.
            UnityEngine.UI.Button loadSave = Scenes.Add<UnityEngine.UI.Button>("LoadSave", savePanel.transform);
            loadSave.onClick.AddListener(menu.CloseSecondaryMenus);
            loadSave.onClick.AddListener(saves.OnClickLoadGame);
            Scenes.Add<UnityEngine.UI.Button>("DeleteAllSaves", savePanel.transform).onClick.AddListener(saves.DeleteAllSavesConfirmation);
            GlobalConfirmationPanel confirmation = root.GetComponentInChildren<GlobalConfirmationPanel>(true);
            // Off until a dialog opens it.
            confirmation.gameObject.SetActive(false);
            confirmation.primaryConfirmationButton.gameObject.name = "Confirm";
            confirmation.secondaryConfirmationButton.gameObject.name = "Cancel";
            confirmation.primaryInputField.gameObject.name = "SaveName";
            if (confirmation.primaryInputField.placeholder == null)
            {
                confirmation.primaryInputField.placeholder = Scenes.Add<UnityEngine.UI.Text>("Placeholder", confirmation.primaryInputField.transform);
            }
            foreach (string name in new[] { "SavedGame", "DeleteSave", "NewSave", "Overwrite", "LoadSave", "DeleteAllSaves", "Confirm", "Cancel" })
            {
                Scenes.WiredButtons.Add(name);
            }
        }

        /// <summary>The persistent controller: the key bindings tab's row for the pause action
        /// (RebindUIObject, rebound with its DoRebind, kept with the tab's confirm) and a language button
        /// for each language of the localization sheet (English), and the settings' Back button.</summary>
        public static void SettingsBindingsAndLanguages(GameObject root)
        {
            SettingsManager settings = root.GetComponentInChildren<SettingsManager>(true);
            RebindController rebindController = root.GetComponentInChildren<RebindController>(true);
            RebindUIObject row = Scenes.Add<RebindUIObject>("PauseBinding", settings.fullscreenSettingsMenus[2].transform);
            row.actionName = "Pause";
            row.rebindController = rebindController;
            row.bindingText = row.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            rebindController.rebindObjects = new List<RebindUIObject> { row };

            // The buttons call the live objects (a closure over the prefab's would not follow
            // Instantiate): SetLocalization (the texts, and the game's menus refreshed); Back closes
            // the settings (asking first to keep unconfirmed changes) and shows the menu's buttons again.
            UnityEngine.UI.Button english = Scenes.Add<UnityEngine.UI.Button>("English", settings.transform);
            english.onClick.AddListener(() => Object.FindObjectOfType<Assets.SimpleLocalization.SetLocalizationLanguage>().SetLocalization("English"));
            Scenes.WiredButtons.Add(english.name);
            UnityEngine.UI.Button back = Scenes.Add<UnityEngine.UI.Button>("Back", settings.transform.parent);
            back.onClick.AddListener(() => Object.FindObjectOfType<PersistantController>().settingsManager.OnClickCloseSettingsWindow());
            Scenes.WiredButtons.Add(back.name);
            // Each settings control's change marks the settings modified (persistent calls: Awake drops
            // the controls' runtime listeners).
            UnityEngine.Events.UnityAction modified = () => Object.FindObjectOfType<PersistantController>().settingsManager.SetSettingsModfied(true);
            foreach (System.Reflection.FieldInfo field in typeof(SettingsManager).GetFields())
            {
                object control = field.GetValue(settings);
                if (control is UnityEngine.UI.Slider slider)
                {
                    UnityEditor.Events.UnityEventTools.AddPersistentListener(slider.onValueChanged, value => modified());
                }
                else if (control is UnityEngine.UI.Toggle toggle)
                {
                    UnityEditor.Events.UnityEventTools.AddPersistentListener(toggle.onValueChanged, value => modified());
                }
                else if (control is UnityEngine.UI.Dropdown dropdown)
                {
                    UnityEditor.Events.UnityEventTools.AddPersistentListener(dropdown.onValueChanged, value => modified());
                }
            }
            SaveMenuLists(root);
        }

        /// <summary>The threat's tentacles (small and large), each an Animator whose one
        /// clip, 3 s long, sends the hit event TentacleAnimationEventReceiver(1) at 1.5 s; the events'
        /// cooldowns. The tentacle's ThreatTentacle hands the hit on to the ThreatManager.</summary>
        static void TentaclesAndEventCooldowns()
        {
            // A strand's next objective comes 10 s after the last; an emergent event every 60 s.
            EventManager events = Object.FindObjectOfType<EventManager>();
            events.objectiveEventCoolDownTimeThreshold = 10;
            events.emergentEventCoolDownTimeThreshold = 60;

            ThreatManager threat = Object.FindObjectOfType<ThreatManager>();
            threat.tentacleAttackSmallPrefab = Tentacle("TentacleAttackSmall");
            threat.tentacleAttackLargePrefab = Tentacle("TentacleAttackLarge");
            // UV mode makes the generators on a lit grid burn twice their fuel.
            Object.FindObjectOfType<PowerGridManager>().uvModeFuelConsumptionMultiplier = 2;
        }

        static GameObject Tentacle(string name)
        {
            GameObject tentacle = EngineHost.CreatePrefab(name);
            OneClipAnimator(tentacle, name + "Controller", "Attack", 3, false, new AnimationEvent { functionName = "TentacleAnimationEventReceiver", time = 1.5f, intParameter = 1 });
            tentacle.AddComponent<ThreatTentacle>();
            return tentacle;
        }

        /// <summary>An Animator on target whose controller has one clip, carrying one event.</summary>
        static void OneClipAnimator(GameObject target, string controllerName, string clipName, float length, bool looping, AnimationEvent clipEvent)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = clipName;
            clip.length = length;
            clip.isLooping = looping;
            clip.events = new[] { clipEvent };
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.name = controllerName;
            controller.animationClips = new[] { clip };
            target.AddComponent<Animator>().runtimeAnimatorController = controller;
        }

        /// <summary>Crew life, relations and the crew list: the external crew list's row, its
        /// button named for the click that assigns its crew member, the building panel's slot buttons named;
        /// the emergent event's decision also
        /// costs 50 crew relations; the events the console's `event` command finds by name; the
        /// last-ditch event, its texts and one task per demand; crew relations at their base value.</summary>
        static void CrewListsAndRelations()
        {
            CrewList(Object.FindObjectOfType<MenuControllerClickableObject>(), "Crew", "CrewListRow");

            EventTriggerManager triggers = Object.FindObjectOfType<EventTriggerManager>();
            CrewRelationsOutcome relationsCost = GameAssets.Create<CrewRelationsOutcome>("SupplyCrateRelations");
            relationsCost.crewRelationsAmount = -50;
            triggers.allEmergentEvents[0].decisions[0].outcomes.Add(relationsCost);

            LastDitchEvent lastDitch = GameAssets.Create<LastDitchEvent>("LastDitchEvent");
            lastDitch.eventID = 102;
            lastDitch.eventBaseName = "LastDitchEvent";
            lastDitch.isSingleTimeEvent = true;
            lastDitch.eventActivateMessage = Message("LastDitchEvent");
            lastDitch.objectiveSuccessOutcomeMessage = null;
            lastDitch.objectiveFailureOutcomeMessage = null;
            lastDitch.trackedObjectiveInfo.objectiveHeader = "_LastDitchEventHeader";
            GameAssets.SetField(lastDitch, "introText", "_LastDitchEventIntro");
            GameAssets.SetField(lastDitch, "outroText", "_LastDitchEventOutro");
            string[] demands = { "food", "o2", "lights", "recreation", "livingQuarters", "crewNumber", "buildingMaterialsConcrete", "buildingMaterialsSteel", "buildingMaterialsGlass" };
            Type[] tasks = { typeof(ResourceStockpileTaskBase), typeof(ConstructionTaskBase), typeof(PowerGenModuleBuildingTask), typeof(RecreationModuleBuildingTask),
                typeof(ResidentialModuleBuildingTask), typeof(AddNumberOfCrewTask), typeof(ResourceStockpileTaskBase), typeof(ResourceStockpileTaskBase), typeof(ResourceStockpileTaskBase) };
            ResourceType[] resources = { ResourceType.LowQualityFood, 0, 0, 0, 0, 0, ResourceType.Concrete, ResourceType.Steel, ResourceType.QuartzGlass };
            BuildingTypesEnum[] buildings = { 0, BuildingTypesEnum.OxygenGenerator, BuildingTypesEnum.FuelBurningGenerator, BuildingTypesEnum.MessHall, BuildingTypesEnum.LivingQuarters, 0, 0, 0, 0 };
            for (int i = 0; i < demands.Length; i++)
            {
                EventTaskBase task = (EventTaskBase)ScriptableObject.CreateInstance(tasks[i]);
                task.name = "LastDitch" + demands[i] + "Task";
                if (task is ResourceStockpileTaskBase stockpile)
                {
                    stockpile.taskResourceType = resources[i];
                }
                if (task is ConstructionTaskBase construction)
                {
                    construction.taskBuildingType = buildings[i];
                }
                GameAssets.SetField(lastDitch, demands[i] + "Task", task);
                GameAssets.SetField(lastDitch, demands[i] + "Text", "_LastDitchEvent" + char.ToUpperInvariant(demands[i][0]) + demands[i].Substring(1) + "Demand");
            }
            GameAssets.SetField(triggers, "lastDitchEvent", lastDitch);

            triggers.eventSCManager = GameAssets.Create<EventSCManager>("Events");
            // Every event a save can hold, found by id on load: the objectives, the emergent one, the last ditch.
            triggers.eventSCManager.allEvents = new List<EventBase> { triggers.narrativeObjectiveEvents[0], triggers.narrativeObjectiveEvents[1], triggers.allEmergentEvents[0], lastDitch };

            // Crew relations start at their base value (50, above the low threshold) before the first tick.
            CrewRelationsManager relations = Object.FindObjectOfType<CrewRelationsManager>();
            relations.currentCrewRelationValue = relations.baseCrewRelationValue;
            relations.currentDisplayCrewRelationValue = relations.baseCrewRelationValue;
        }

        /// <summary>The research lab's daily science (5), the stockpiles' limit
        /// increase (50), the factory's submarines and the mining submarine's entry in its panel, the tech
        /// tree's description panel, and a tech-tree upgrade in the exploration tab that doubles the research lab's
        /// output (the lab upgrade's id, 42), costing 20 science points.</summary>
        static void ResearchStockpileAndFactoryValues()
        {
            foreach (BuildingPrefab entry in GameAssets.Prefabs.buildings)
            {
                // The factory's submarines (in SubmarineType order, as vehicleID indexes them) and
                // the point they leave from.
                VehicleManufacturingModule factory = entry.gameObject.GetComponent<VehicleManufacturingModule>();
                if (factory != null)
                {
                    factory.droneTypes = GameAssets.Drones();
                    factory.droneSpawnPoint = new GameObject("DroneSpawnPoint");
                    factory.droneSpawnPoint.transform.SetParent(entry.gameObject.transform, false);
                }
                if (entry.gameObject.GetComponent<ResearchModule>() != null)
                {
                    GameAssets.SetField(entry.gameObject.GetComponent<ResearchModule>(), "baseSciencePerDay", 5f);
                }
                if (entry.gameObject.GetComponent<StockpileModule>() != null)
                {
                    entry.gameObject.GetComponent<StockpileModule>().storageIncrease = 50;
                }
            }

            // The factory panel's vehicle list: the mining submarine's entry.
            MenuControllerClickableObject clickableMenu = Object.FindObjectOfType<MenuControllerClickableObject>();
            VehicleSelectionBehaviour miningSub = Scenes.Views<VehicleSelectionBehaviour>(1, "MiningSubmarineEntry", clickableMenu.vehicleLayoutGroupPanel.transform)[0];
            miningSub.vehicleID = (int)SubmarineType.MiningDrone;
            miningSub.vehicleSelectionName = "_MiningDroneNameText";

            TechTreeUpgradeItem upgrade = TechTreeItem<TechTreeUpgradeItem>(42, "_TechTreeLabUpgradeName", 1, 20);
            upgrade.techTreeItemType = TechTreeItemType.Upgrade;
            upgrade.techTreeCategory = TechTreeCategory.Exploration;
            upgrade.techTreeRowNumber = 2;
            upgrade.techTreeUpgradeType = TechTreeUpgradeType.BuildingEffectivness;
            upgrade.techTreeUpgradeCategory = TechTreeUpgradeCategory.Percentage;
            upgrade.buildingToUpgrade = BuildingTypesEnum.BasicResearchLab;
            upgrade.upgradeMultiplier = 2;
            Object.FindObjectOfType<TechTreeController>().techTreeSCManager.techTreeItems.Add(upgrade);
            // The tech tree's description panel, which shows the clicked item.
            MenuControllerTechTree techTreeMenu = Object.FindObjectOfType<MenuControllerTechTree>();
            techTreeMenu.descriptionPanel = new GameObject("DescriptionPanel");
            techTreeMenu.descriptionPanel.transform.SetParent(techTreeMenu.transform, false);
            techTreeMenu.descriptionNameText = (UnityEngine.UI.Text)Wiring.Placeholder(typeof(UnityEngine.UI.Text), techTreeMenu.descriptionPanel.transform, "Name");
            techTreeMenu.descriptionText = (UnityEngine.UI.Text)Wiring.Placeholder(typeof(UnityEngine.UI.Text), techTreeMenu.descriptionPanel.transform, "Description");
            techTreeMenu.descriptionCostText = (UnityEngine.UI.Text)Wiring.Placeholder(typeof(UnityEngine.UI.Text), techTreeMenu.descriptionPanel.transform, "Cost");
            techTreeMenu.descriptionStatusText = (UnityEngine.UI.Text)Wiring.Placeholder(typeof(UnityEngine.UI.Text), techTreeMenu.descriptionPanel.transform, "Status");
            TierGroupInfo tier = techTreeMenu.tierGroupInfos[0];
            TechTreeSlot slot = Scenes.Views<TechTreeSlot>(1, "Slot42", tier.transform)[0];
            slot.tierNumber = 1;
            slot.rowNumber = 2;
            slot.columnNumber = 1;
            tier.slotPositions.Add(slot);
        }

        /// <summary>A tunnel is drawn from a building, so its prefab snaps to buildings (the
        /// preview finds the building's connection points); a power line's piece has the two material
        /// slots the power line builder colours.</summary>
        static void TunnelAndPowerLinePieces()
        {
            foreach (BuildingPrefab prefab in GameAssets.Prefabs.buildings)
            {
                if (prefab.buildingModule.buildingType == BuildingTypesEnum.ConnectingTunnel)
                {
                    prefab.buildingModule.snapToBuilding = true;
                    GameAssets.SetModdableValues(prefab.buildingModule, false, false, 0, false, 0);
                }
            }
            GameAssets.SplinePiece(SplineType.Powerline).GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(new Shader()), new Material(new Shader()) };
        }

        /// <summary>The manufacturing panel: the three slots (criss-cross, output, second
        /// criss-cross) a food building's layout moves to, and the three (source, criss-cross,
        /// output) of any other.</summary>
        static void ManufacturingPanel()
        {
            MenuControllerManufacturing manufacturing = Object.FindObjectOfType<MenuControllerManufacturing>();
            Wiring.Sized(manufacturing, "foodRects", 3);
            Wiring.Sized(manufacturing, "nonFoodRects", 3);
        }

        /// <summary>The prefab manager's entry per drone prefab (its script and name key), by which the
        /// selected unit's panel finds its picture.</summary>
        static void ControllableUnitPrefabs()
        {
            GameAssets.Prefabs.controllableUnitPrefabs.Clear();
            foreach (GameObject drone in GameAssets.Drones())
            {
                ControllableUnitPrefab entry = new ControllableUnitPrefab();
                entry.gameObject = drone;
                entry.controllableUnitScript = drone.GetComponent<ControllableUnit>();
                entry.localizationKey = entry.controllableUnitScript.objectName;
                GameAssets.Prefabs.controllableUnitPrefabs.Add(entry);
            }
        }
        /// <summary>The sonar beacon's ping: an Animator on the beacon whose one looping clip, 5 s long,
        /// sends InitiateSonarScan at its start (the beacon scans once it is built and working).</summary>
        static void SonarBeaconPing()
        {
            foreach (BuildingPrefab prefab in GameAssets.Prefabs.buildings)
            {
                if (prefab.buildingModule.buildingType == BuildingTypesEnum.SonarBeacon)
                {
                    OneClipAnimator(prefab.gameObject, "SonarBeaconController", "Ping", 5, true, new AnimationEvent { functionName = "InitiateSonarScan", time = 0 });
                }
            }
        }

        /// <summary>The expedition screen's target rows (the list's and the map's): the row itself is the
        /// button that picks its target, with the texts, images and objects the lists fill in by index.</summary>
        static void ExpeditionRows()
        {
            GameObject root = EngineHost.CreatePrefab("ExpeditionRow");
            UnityEngine.UI.Button button = root.AddComponent<UnityEngine.UI.Button>();
            SharedButtonBehaviour buttonBehaviour = root.AddComponent<SharedButtonBehaviour>();
            InventoryItem row = root.AddComponent<InventoryItem>();
            row.inventoryItemSelectionButton = button;
            row.inventoryItemSelectionButtonBehavior = buttonBehaviour;
            Wiring.ApplySerializerDefaults(buttonBehaviour);
            Wiring.ApplySerializerDefaults(row);
            Wiring.AddPlaceholders(row);
            Wiring.Sized(row, "textItems", 4);
            Wiring.Sized(row, "imagesItems", 4);
            Wiring.Sized(row, "gameObjects", 2);
            GroupedImages(row, 2);
            MenuControllerExploration exploration = Object.FindObjectOfType<MenuControllerExploration>();
            exploration.expeditionsItemInventory.inventoryBase.specificInventoryObject = root;
            exploration.expeditionsMapIconInventory.inventoryBase.specificInventoryObject = root;
        }

        /// <summary>A panel's crew slots, their add and remove buttons named by slot ("Add" + kind + slot), and the
        /// row prefab of the crew list its add button opens, the row's button named "Assign" + kind + "Row".</summary>
        static ExternalCrewListingInventory CrewList(Component panel, string kind, string rowName)
        {
            int slot = 0;
            foreach (InternalCrewAssignment crewSlot in (System.Collections.IEnumerable)GameAssets.GetField(panel, "internalCrewSlots"))
            {
                crewSlot.buttons[0].gameObject.name = "Add" + kind + slot;
                crewSlot.buttons[1].gameObject.name = "Remove" + kind + slot;
                slot++;
            }
            InventoryItem crewRow = GameAssets.ViewPrefab<InventoryItem>(rowName);
            Wiring.Sized(crewRow, "textItems", 3);
            Wiring.Sized(crewRow, "imagesItems", 8);
            Wiring.Sized(crewRow, "textItemsTMP", 1);
            Wiring.Sized(crewRow, "buttons", 1);
            crewRow.buttons[0].gameObject.name = "Assign" + kind + "Row";
            ExternalCrewListingInventory crewList = (ExternalCrewListingInventory)GameAssets.GetField(panel, "externalCrewListingInventory");
            crewList.inventoryBase.specificInventoryObject = crewRow.gameObject;
            return crewList;
        }

        /// <summary>The expedition set-up panel: one crew slot per crew member a destination can ask for (five:
        /// ExpeditionObject's difficulty, up to 5; with fewer, a far destination's panel throws on opening),
        /// its add and remove buttons named by slot, the crew list its add button opens (rows that assign
        /// to the submarine, their button named), and the start button (a Button and its
        /// SharedButtonBehaviour on one object, selected by the press).</summary>
        static void ExpeditionSetup()
        {
            MenuControllerExpeditionSetup setup = Object.FindObjectOfType<MenuControllerExpeditionSetup>();
            CrewSlots(setup, "internalCrewSlots", 5);
            foreach (InternalCrewAssignment crewSlot in (System.Collections.IEnumerable)GameAssets.GetField(setup, "internalCrewSlots"))
            {
                GameAssets.SetField(crewSlot, "menuControllerClickableObject", null);
                GameAssets.SetField(crewSlot, "menuControllerExpeditionSetup", setup);
            }
            GameAssets.SetField(CrewList(setup, "ExpeditionCrew", "ExpeditionCrewRow"), "submarineAssignment", true);
            UnityEngine.UI.Button start = Scenes.Add<UnityEngine.UI.Button>("StartExpedition", setup.transform);
            SharedButtonBehaviour startBehaviour = start.gameObject.AddComponent<SharedButtonBehaviour>();
            Wiring.ApplySerializerDefaults(startBehaviour);
            startBehaviour.button = start;
            GameAssets.SetField(setup, "startExpeditionButton", start);
            GameAssets.SetField(setup, "startExpeditionButtonBehaviour", startBehaviour);
        }

        /// <summary>The genomes: a new game starts with one sample of each specialist type the fish
        /// carry (the scientist's and engineer's potent); the cloning menu's panel and its genome rows, which carry their add and remove handlers
        /// (GenomeHoverInfo).</summary>
        static void Genomes()
        {
            GameAssets.SetField(Object.FindObjectOfType<CloningManager>(), "debugNumberOfEachSpecialistOnStart", 1);
            InventoryItem row = InventoryRow("GenomeRow");
            GameAssets.SetField(row.gameObject.AddComponent<GenomeHoverInfo>(), "inventoryItem", row);
            MenuControllerCloning cloning = Object.FindObjectOfType<MenuControllerCloning>();
            cloning.fishInventoryBase.specificInventoryObject = row.gameObject;
            // The list's FishInventory fills the rows; its pool is made again from this row when the
            // list first fills (Awake made it, and found no FishInventory, before this).
            FishInventory fish = cloning.fishInventoryBase.gameObject.AddComponent<FishInventory>();
            fish.inventoryBase = cloning.fishInventoryBase;
            fish.controllerFullScreenResearchPanel = cloning;
            cloning.fishInventoryBase.currentInventory = fish;
            GameAssets.SetField(cloning.fishInventoryBase, "pooler", null);
            // The panel the full-screen menu opens is the lab panel it closes (and lists the genomes in).
            GameAssets.SetField(cloning, "cloningPanel", cloning.cloningLabPanel);
        }

        /// <summary>The oil chain and the resource sink: the oil drill's well slot and the well's refinery
        /// slot (beside them, east), the well and the refinery snapped on (the well pumps without crew, the
        /// refinery is an OilRefineryModule attachment), the oil field 190 to 199 units round its deposit;
        /// the coal research module, a resource sink snapped onto a research lab's one slot (east), which
        /// spends a coal every 5 s for 2 science; the selected deposit's amount text.</summary>
        static void OilChainAndResourceSink()
        {
            foreach (BuildingPrefab prefab in GameAssets.Prefabs.buildings)
            {
                BuildingModule building = prefab.buildingModule;
                if (building.oilThumperModule != null)
                {
                    building.oilThumperModule.oilWellSnapGameObjects = new[] { Slot(building, "OilWellSlot") };
                }
                else if (building.oilWellModule != null)
                {
                    OilWellModule well = building.oilWellModule;
                    well.oilRefinerySnapGameObjects = new[] { Slot(building, "OilRefinerySlot") };
                    GameAssets.SetField(well, "highGatherRateKey", "_HighGatherRateText");
                    GameAssets.SetField(well, "mediumGatherRateKey", "_MediumGatherRateText");
                    GameAssets.SetField(well, "lowGatherRateKey", "_LowGatherRateText");
                    GameAssets.SetField(well, "noGatherRateKey", "_NoGatherRateText");
                    building.buildingRoles.Clear();
                    Snapped(building, false, 1, 2);
                }
                else if (building.buildingType == BuildingTypesEnum.OilRefinery)
                {
                    Attachment(GameAssets.AddModule<OilRefineryModule>(building));
                    Snapped(building, true, 1, 2);
                }
                else if (building.researchModule != null)
                {
                    building.researchModule.researchModuleSnapGameObjects = new List<GameObject> { Slot(building, "ResearchSlot") };
                }
            }
            foreach (ResourcePrefab resource in GameAssets.Prefabs.resourcePrefabs)
            {
                if (resource.resourceScript.oilField != null)
                {
                    GameAssets.SetField(resource.resourceScript.oilField, "minRadius", 190);
                    GameAssets.SetField(resource.resourceScript.oilField, "maxRadius", 200);
                }
            }

            BuildingModule sinkBuilding = GameAssets.AddBuilding(GameAssets.Prefabs, BuildingTypesEnum.CoalResearchModule, BuildingCategoryEnum.Exploration);
            ResourceSinkModule sink = GameAssets.AddModule<ResourceSinkModule>(sinkBuilding);
            Attachment(sink);
            sink.applicableBiomeTypes = new List<BiomeTypes> { BiomeTypes.KelpForest };
            sink.inputResource = new List<ResourceCapacity> { new ResourceCapacity { resourceType = ResourceType.Coal, amount = 1 } };
            sink.maxProgressTime = 5;
            sink.flatRate = 2;
            Snapped(sinkBuilding, false, 0, 0);
            Object.FindObjectOfType<ObjectPlacement>().researchModuleTypes = new List<BuildingTypesEnum> { BuildingTypesEnum.CoalResearchModule };
        }

        /// <summary>The building's attachment: its own building, joined to another only when it is placed.</summary>
        static void Attachment(AttachmentBase attachment)
        {
            BuildingModule building = attachment.GetComponent<BuildingModule>();
            building.attachmentModuleBuilding = attachment;
            attachment.attachmentBuildingModule = building;
            attachment.connectedToBuildingModule = null;
        }

        /// <summary>A snap slot: a blank transform 24 units east of the building (beside it).</summary>
        static GameObject Slot(BuildingModule building, string name)
        {
            GameObject slot = new GameObject(name);
            slot.transform.SetParent(building.transform, false);
            slot.transform.localPosition = new Vector3(24, 0, 0);
            return slot;
        }

        /// <summary>A building placed only snapped onto another, with its crew, oxygen and power needs.</summary>
        static void Snapped(BuildingModule building, bool crew, float oxygen, float power)
        {
            building.snapToBuilding = true;
            building.mustBeSnappedToBuilding = true;
            GameAssets.SetModdableValues(building, crew, oxygen > 0, oxygen, power > 0, power);
        }

        /// <summary>The points of interest's events, one per PointOfInterestTypes member in its order (the
        /// list is indexed by the type): each with one decision that gives 10 coal; the events a save can
        /// hold take them too.</summary>
        static void PointOfInterestEvents()
        {
            EventTriggerManager triggers = Object.FindObjectOfType<EventTriggerManager>();
            List<POIEvent> poiEvents = new List<POIEvent>();
            foreach (PointOfInterestTypes type in Enum.GetValues(typeof(PointOfInterestTypes)))
            {
                POIEvent poiEvent = GameAssets.Create<POIEvent>(type + "PointOfInterestEvent");
                poiEvent.eventID = 300 + (int)type;
                poiEvent.eventBaseName = type + "PointOfInterestEvent";
                CoalChoice(poiEvent, "PointOfInterestEvent", type + "PointOfInterestCoal");
                poiEvents.Add(poiEvent);
            }
            GameAssets.SetField(triggers, "allPOIEvents", poiEvents);
            triggers.eventSCManager.allEvents.AddRange(poiEvents);
        }

        /// <summary>The wreck a lost submarine leaves: a DestroyedSubmarine (20 s, blank effect).</summary>
        static void DestroyedSubmarinePrefab()
        {
            GameAssets.SetField(Object.FindObjectOfType<ControllableUnitManager>(), "destroyedSubPrefab", GameAssets.Prefab<DestroyedSubmarine>("DestroyedSubmarine").gameObject);
        }
    }
}
