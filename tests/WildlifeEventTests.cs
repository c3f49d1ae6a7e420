using System.Collections.Generic;
using Example;
using Scripts.Developer.DeveloperConsole;
using UnityEditor.Events;
using UnityEngine;
using Xunit;

/// <summary>Wildlife and the stabiliser, threat waves, events and messages, objectives and tutorials (issue 19).</summary>
[Collection("Engine")]
public class WildlifeEventTests
{
    /// <summary>A species asset and the wildlife manager's list that holds it.</summary>
    private static AnimalDefinition Species(SceneReferenceController sr, string name, int id)
    {
        AnimalDefinition fish = GameAssets.Create<AnimalDefinition>(name);
        fish.animalID = id;
        fish.animalRarity = AnimalRarity.Abundant;
        fish.animalNameLocalisationKey = "NO DESCRIPTION";
        fish.maxAnimalSpeed = 20;
        if (sr.wildlifeManager.wildlifeSCManager == null)
        {
            sr.wildlifeManager.wildlifeSCManager = GameAssets.Create<WildlifeSCManager>("Wildlife");
        }
        sr.wildlifeManager.wildlifeSCManager.animalDefinitions.Add(fish);
        return fish;
    }

    [Fact]
    public void ConsoleSpawnedFishEntersWandersItsCountAndLeaves()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(WildlifeManager), typeof(WildlifeObjectPoolManager), typeof(ObjectPoolController),
            typeof(BiomeController), typeof(CameraController), typeof(AreaLightManager));
        // The sea floor's path graph: a flat 200 x 200 grid.
        AstarPath astar = TestWorld.Add<AstarPath>("AstarPath");
        Pathfinding.GridGraph grid = astar.data.AddGraph<Pathfinding.GridGraph>();
        grid.SetDimensions(100, 100, 2);
        astar.Scan();

        Biome biome = GameAssets.Create<Biome>("Biome");
        biome.bounds = new Bounds(Vector3.zero, new Vector3(60, 10, 60));
        sr.biomeController.generatedBiomes.Add(biome);
        sr.cameraController.cameraOrbitTarget = new GameObject("Orbit target");
        sr.wildlifeManager.maxNumberOfAnimals = 0;
        sr.wildlifeManager.stateUpdateInterval = 0.5f;
        AnimalDefinition anglerfish = Species(sr, "Anglerfish", 0);
        biome.animalSpecies.Add(anglerfish);

        // The animal body prefab for the species' depth band.
        GameObject body = EngineHost.CreatePrefab("Animal body");
        ObjectToPool pooled = body.AddComponent<ObjectToPool>();
        body.AddComponent<Pathfinding.Seeker>();
        MovingObjectPathfinding pathfinding = body.AddComponent<MovingObjectPathfinding>();
        pathfinding.maxSpeed = 20;
        AnimalClickableObject clickable = body.AddComponent<AnimalClickableObject>();
        clickable.movingObjectPathfinding = pathfinding;
        clickable.aIPath = pathfinding;
        pooled.animalClickableObject = clickable;
        sr.wildlifeManager.wildlifeObjectPoolManager.animalObjectPrefabs.Add(pooled);

        DeveloperConsole console = new DeveloperConsole("/", new ConsoleCommand[] { Command<SpawnSpecificFish>("spawnspecificfish", c => c.animalDefinitions = new List<AnimalDefinition> { anglerfish }) });
        // The manager finds the biome under the camera on its first tick.
        EngineHost.Step(1f);
        EngineHost.Step(1f);
        Assert.Same(biome, sr.wildlifeManager.currentBiome);
        console.ExecuteCommand("/spawnspecificfish nemo");
        Assert.Empty(sr.wildlifeManager.allAnimals);
        console.ExecuteCommand("/spawnspecificfish anglerfish");
        AnimalInstance animal = Assert.Single(sr.wildlifeManager.allAnimals);

        List<string> states = new List<string>();
        List<int> wanderCounts = new List<int>();
        for (int i = 0; i < 60 * 40 && sr.wildlifeManager.allAnimals.Count > 0; i++)
        {
            EngineHost.Step(1f / 60);
            if (animal.currentStateString != null && (states.Count == 0 || states[states.Count - 1] != animal.currentStateString))
            {
                states.Add(animal.currentStateString);
            }
            if (animal.currentStateString == "Wander" && animal.wanderPositionsRemaining > 0 && !wanderCounts.Contains(animal.wanderPositionsRemaining))
            {
                wanderCounts.Add(animal.wanderPositionsRemaining);
            }
        }

        Assert.Equal(new List<string> { "Enter", "Wander", "Leave", "Pooled" }, states);
        Assert.Equal(new List<int> { 3, 2, 1 }, wanderCounts);
        Assert.Empty(sr.wildlifeManager.allAnimals);
    }

    private static T Command<T>(string actionWord, System.Action<T> set) where T : ConsoleCommand
    {
        T command = ScriptableObject.CreateInstance<T>();
        TestWorld.Set(command, "actionWord", actionWord);
        set(command);
        return command;
    }

    [Fact]
    public void StabiliserRaisesThePopulationOfTheHabitatInItsArea()
    {
        LayerMask.SetLayerName(12, "ClickableObject");
        SceneReferenceController sr = TestScene.Hub(typeof(WildlifeManager), typeof(MenuController), typeof(MenuControllerClickableObject),
            typeof(BuildingManager), typeof(PowerManager), typeof(PowerPriorityManager), typeof(PowerGridManager), typeof(OxygenGridManager),
            typeof(OxygenManager), typeof(AreaLightManager), typeof(UpgradeController), typeof(GameController));
        sr.gameController.enabled = false;
        AnimalDefinition fish = Species(sr, "Fish", 0);
        Habitat habitat = TestScene.Component<Habitat>("Habitat");
        habitat.gameObject.layer = 12;
        habitat.gameObject.AddComponent<BoxCollider>();
        habitat.transform.position = new Vector3(10, 0, 0);
        habitat.habitants.Add(new Habitat.Habitant(fish.animalID, 3, 10));

        // The stabiliser prefab: its area of effect hands the habitats to the stabiliser through
        // the listener set in the inspector.
        GameObject building = new GameObject("Marine stabiliser");
        building.SetActive(false);
        BuildingModule module = building.AddComponent<BuildingModule>();
        Wiring.ApplySerializerDefaults(module);
        module.buildingEfficiencyScore = 100;
        StabiliserModule stabiliser = building.AddComponent<StabiliserModule>();
        stabiliser.buildingModule = module;
        stabiliser.baseProductionTime = 2;
        AreaOfEffectModule area = building.AddComponent<AreaOfEffectModule>();
        Wiring.ApplySerializerDefaults(area);
        TestWorld.Set(area, "moddableValues", new AreaOfEffectModule.ModdableValues { tickRate = 1, radius = 30 });
        stabiliser.areaOfEffectModule = area;
        UnityEventTools.AddPersistentListener(area.AOEHabitatEvent, stabiliser.GetAllAOEHabitats);
        module.stabiliserModule = stabiliser;
        building.SetActive(true);
        module.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;

        for (int i = 0; i < 3; i++)
        {
            EngineHost.Step(1f);
        }

        Assert.Equal(new List<Habitat> { habitat }, stabiliser.aoeHabitats);
        Assert.True(habitat.habitants[0].Population > 3);
    }

    /// <summary>The status tag prefabs and their icons, as the scene holds them.</summary>
    private static void StatusTags()
    {
        MenuControllerStatusTags statusTags = Object.FindObjectOfType<MenuControllerStatusTags>();
        GameAssets.SetField(statusTags, "objectTagPrefab", GameAssets.ViewPrefab<ObjectTag>("ObjectTag").gameObject);
        GameAssets.SetField(statusTags, "buildingStatusTagPrefab", GameAssets.ViewPrefab<BuildingStatusTag>("BuildingStatusTag").gameObject);
        statusTags.objectStatusTagSprites = GameAssets.Sprites(System.Math.Max(System.Enum.GetValues(typeof(SubTagTypes)).Length, 23));
    }

    /// <summary>A finished building of the given name key, as placement leaves it, in the building manager's list.</summary>
    private static BuildingModule Building(SceneReferenceController sr, string name, Vector3 position)
    {
        GameObject building = new GameObject(name);
        building.SetActive(false);
        building.transform.position = position;
        BuildingModule module = building.AddComponent<BuildingModule>();
        Wiring.ApplySerializerDefaults(module);
        module.objectName = "_LivingQuartersNameText";
        ChildBuildingPrefab child = TestScene.Component<ChildBuildingPrefab>("Child");
        child.exteriorMeshes = new[] { child.gameObject.AddComponent<MeshRenderer>() };
        module.childBuildingPrefab = child;
        building.SetActive(true);
        module.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        module.attackable = true;
        sr.buildingManager.buildingModules.Add(module);
        return module;
    }

    [Fact]
    public void ThreatAttackWithoutACountStartsTheWaveThatSparesLitBuildingsInUVMode()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(ThreatManager), typeof(BuildingManager), typeof(PowerManager), typeof(PowerPriorityManager),
            typeof(PowerGridManager), typeof(OxygenGridManager), typeof(OxygenManager), typeof(AreaLightManager), typeof(UpgradeController),
            typeof(GameController), typeof(GameAudioController), typeof(MenuController), typeof(MenuControllerThreat), typeof(MenuControllerNotification),
            typeof(SimpleObjectPooler), typeof(MenuControllerToolTip), typeof(ToolTipManager), typeof(StatusTagController), typeof(ResourceController),
            typeof(MenuControllerResources), typeof(MenuControllerBuilding), typeof(MenuGenerator), typeof(MenuControllerHUD), typeof(MenuControllerStatusTags), typeof(SonarTowerManager), typeof(WildlifeAcquisitionManager));
        StatusTags();
        sr.statusTagController.Initialise(false);
        sr.gameController.enabled = false;
        TestScene.Alerts();
        Assets.SimpleLocalization.LocalizationManager.Read();
        Wiring.Sized(sr.menuController.menuControllerThreat, "ultraVioletButtons", 2);
        sr.buildingManager.damageParticleSystem = new GameObject("Damage particles");
        ThreatManager threat = sr.threatManager;
        threat.attackDamage = 30;
        threat.baseDuration = 60;
        threat.baseTimeBetweenWaves = 600;
        threat.maxNumberOfAttacksDuringWave = 3;
        threat.baseAttackCooldown = 2;
        threat.tentacleAttackSmallPrefab = EngineHost.CreatePrefab("Tentacle");
        threat.attackLightGameObject = new GameObject("Attack light");

        BuildingModule lit = Building(sr, "Lit", new Vector3(0, 0, 0));
        BuildingModule dark = Building(sr, "Dark", new Vector3(50, 0, 0));
        lit.Lit = true;
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();
        sr.resourceController.Initialise(false);
        threat.Initialise(false);
        threat.UVMode = true;

        DeveloperConsole console = new DeveloperConsole("/", new ConsoleCommand[] { Command<ThreatAttackCommand>("threatattack", c => { }) });
        console.ExecuteCommand("/threatattack");
        for (int i = 0; i < 10; i++)
        {
            EngineHost.Step(1f);
        }

        Assert.Equal(0, threat.wave.waveNumber);
        Assert.True(dark.UnderAttackFromThreat);
        Assert.False(lit.UnderAttackFromThreat);
        Assert.Equal("Tentacle(Clone)", dark.transform.GetChild(dark.transform.childCount - 1).name);
        Assert.Equal(new List<BuildingModule> { dark }, threat.buildingsToReceiveDOT);

        // The tentacle clip's hit event (its receiver is the threat manager's).
        threat.TentacleAnimationEventReceiver(1);
        Assert.Equal(70, dark.BuildingIntegrity);
        Assert.Equal(100, lit.BuildingIntegrity);
    }

    /// <summary>A list of the message log with its slot prefab (four texts, two marks, a button).</summary>
    private static T Inventory<T>(string name) where T : Component
    {
        GameObject holder = new GameObject(name);
        holder.SetActive(false);
        T inventory = holder.AddComponent<T>();
        InventoryBase inventoryBase = holder.AddComponent<InventoryBase>();
        Wiring.ApplySerializerDefaults(inventoryBase);
        InventoryItem item = GameAssets.ViewPrefab<InventoryItem>(name + " slot");
        Wiring.Sized(item, "textItemsTMP", 4);
        Wiring.Sized(item, "gameObjects", 2);
        inventoryBase.specificInventoryObject = item.gameObject;
        inventoryBase.inventoryParent = new GameObject(name + " content");
        TestWorld.Set(inventory, "inventoryBase", inventoryBase);
        holder.SetActive(true);
        return inventory;
    }

    /// <summary>An objective asset with its activation message (sheet keys) and tasks.</summary>
    private static ObjectiveEventBase Objective(int id, string header, params EventTaskBase[] tasks)
    {
        ObjectiveEventBase objective = GameAssets.Create<ObjectiveEventBase>("Objective " + id);
        objective.eventID = id;
        objective.eventActivateMessage = GameAssets.Create<MessageObject>("Message " + id);
        objective.eventActivateMessage.messageHeaderTextKey = header;
        objective.eventActivateMessage.messageBodyTextKey = "_MessagingObjectiveLockedBody";
        objective.allObjectiveTasks.AddRange(tasks);
        objective.successEventOutcomes = new List<EventOutcome>();
        objective.failureEventOutcomes = new List<EventOutcome>();
        objective.objectiveSuccessOutcomeMessage = null;
        objective.objectiveFailureOutcomeMessage = null;
        return objective;
    }

    [Fact]
    public void ObjectiveStrandPinsItsFirstObjectiveCountsItsTimerAndQueuesTheNext()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(EventManager), typeof(EventTriggerManager), typeof(MessageManager), typeof(DayCycleController),
            typeof(BuildingManager), typeof(StatusTagController), typeof(SonarTowerManager), typeof(WildlifeAcquisitionManager), typeof(GameAudioController),
            typeof(ObjectPlacement), typeof(GameController), typeof(MenuController), typeof(MenuControllerStatusTags), typeof(MenuControllerMessagingSystem),
            typeof(MenuControllerObjective), typeof(MenuControllerCrewRelations), typeof(MenuControllerTutorial), typeof(MenuControllerMissionRewards),
            typeof(MenuControllerNotification), typeof(SimpleObjectPooler));
        sr.gameController.enabled = false;
        sr.dayCycleController.lengthOfDayInSeconds = 60;
        sr.dayCycleController.enabled = false;
        MenuControllerMessagingSystem log = sr.menuController.menuControllerMessagingSystem;
        MessagesInventory messages = Inventory<MessagesInventory>("Messages");
        messages.menuControllerMessaging = log;
        TestWorld.Set(log, "messagesInventory", messages);
        StrandsInventory strands = Inventory<StrandsInventory>("Strands");
        strands.menuControllerMessaging = log;
        TestWorld.Set(log, "strandInventory", strands);
        log.objectiveTasksInventory = Inventory<ObjectiveTasksInventory>("Tasks");
        sr.objectPlacement.enabled = false;
        TestScene.Alerts();
        StatusTags();
        sr.statusTagController.Initialise(false);
        Assets.SimpleLocalization.LocalizationManager.Read();
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();
        sr.buildingManager.centralHubModule = TestScene.Component<BuildingModule>("Central hub");
        sr.eventManager.objectiveEventCoolDownTimeThreshold = 1;

        // The strand: a timed objective, then a second one.
        TimerTaskBase wait = GameAssets.Create<TimerTaskBase>("Wait");
        wait.targetDuration = 5;
        wait.shortDescriptionKey = "_ObjectiveWinDescriptionText";
        ObjectiveEventBase first = Objective(1, "_ObjectiveWinTitleText", wait);
        ObjectiveEventBase second = Objective(2, "_ObjectiveLoseTitleText");
        ObjectiveEventStrand strand = GameAssets.Create<ObjectiveEventStrand>("Strand");
        strand.eventStrandNameKey = "_MessagingCompletedTotalObjectivesHeader";
        strand.eventStrandDescriptionKey = "_MessagingCompletedTotalObjectivesBody";
        strand.objectiveEvents = new List<EventBase> { first, second };
        strand.delayTimeBeforeEventStep = new List<float> { 0, 0 };
        strand.unlockedStrandsPerStep = new List<UnlockedStrandsPerStep>();
        sr.eventTriggerManager.firstObjectiveEventStrandNormal = strand;
        sr.eventTriggerManager.firstObjectiveEventStrandTutorial = GameAssets.Create<ObjectiveEventStrand>("Tutorial strand");

        // A new game starts the strand after 12 s; its first objective is queued and tagged on the hub.
        sr.eventTriggerManager.Initialise(false);
        for (int i = 0; i < 16; i++)
        {
            EngineHost.Step(1f);
        }
        ObjectTag tag = Assert.Single(sr.eventManager.eventObjectTags);

        // The player opens it from its tag: it is pinned and its timer counts, shown in the log.
        tag.OnClickCrewTag();
        EventBase active = Assert.Single(sr.eventManager.currentActiveEvents);
        Assert.Equal(1, active.eventID);
        Assert.Contains(active, sr.eventManager.currentPinnedUIEvents);
        EngineHost.Step(1f);
        EngineHost.Step(1f);
        EventTaskBase counting = ((ObjectiveEventBase)active).allObjectiveTasks[0];
        // One second is counted as it starts, then one a second.
        Assert.Equal(3, counting.trackedCurrentAmount);
        Assert.Equal(5, counting.trackedRequiredAmount);

        // Done, the next objective of the strand is queued; the message log opens on it.
        for (int i = 0; i < 8; i++)
        {
            EngineHost.Step(1f);
        }
        Assert.Equal(1, Assert.Single(sr.eventManager.completedEvents).eventID);
        Assert.Equal(2, Assert.Single(sr.eventManager.currentQueuedEvents).eventID);
        sr.menuController.menuControllerMessagingSystem.ToggleMessagingCanvas();
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("_NoFurtherObjectivesMIssionLog"), sr.menuController.menuControllerMessagingSystem.nextObjectiveTMP.text);
    }

    [Fact]
    public void EmergentEventIsTaggedAfterItsCooldownAndTheDecisionTakenAppliesItsOutcome()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(EventManager), typeof(EventTriggerManager), typeof(MessageManager), typeof(DayCycleController),
            typeof(BuildingManager), typeof(StatusTagController), typeof(SonarTowerManager), typeof(WildlifeAcquisitionManager), typeof(GameAudioController),
            typeof(ObjectPlacement), typeof(GameController), typeof(CrewManager), typeof(ResourceController), typeof(PhotoModeController), typeof(PrefabManager),
            typeof(PowerPriorityManager), typeof(PowerManager), typeof(MenuController), typeof(MenuControllerStatusTags), typeof(MenuControllerMessagingSystem),
            typeof(MenuControllerObjective), typeof(MenuControllerCrewRelations), typeof(MenuControllerTutorial), typeof(MenuControllerMissionRewards),
            typeof(MenuControllerNotification), typeof(SimpleObjectPooler), typeof(MenuControllerResources), typeof(MenuControllerBuilding),
            typeof(MenuGenerator), typeof(MenuControllerHUD), typeof(MenuControllerConsole));
        // The alerts are the notification controller itself, not the mission rewards one derived from it.
        sr.menuController.menuControllerAlerts = System.Array.Find(Object.FindObjectsOfType<MenuControllerNotification>(), n => n.GetType() == typeof(MenuControllerNotification));
        sr.gameController.enabled = false;
        sr.objectPlacement.enabled = false;
        sr.crewManager.enabled = false;
        sr.dayCycleController.enabled = false;
        sr.dayCycleController.lengthOfDayInSeconds = 60;
        TestScene.Alerts();
        StatusTags();
        sr.statusTagController.Initialise(false);
        Assets.SimpleLocalization.LocalizationManager.Read();
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();
        // The persistent event system the message log hands the focus back to.
        EventSystemPersistentController focus = persistent.AddComponent<EventSystemPersistentController>();
        TestWorld.Set(focus, "eventSystem", persistent.AddComponent<UnityEngine.EventSystems.EventSystem>());
        sr.persistantController.persistentEventSystem = focus;
        sr.prefabManager.prefabManagerScriptableObject = GameAssets.Prefabs;
        GameAssets.AddResource(GameAssets.Prefabs, ResourceType.Coal, false);
        sr.resourceController.startingStockpileLimit = 100;
        sr.resourceController.Initialise(false);
        sr.photoModeController.photoModeCamera.SetActive(false);
        sr.buildingManager.centralHubModule = TestScene.Component<BuildingModule>("Central hub");
        Game.current = new Game();
        // Nine crew, the fewest for which emergent events come.
        for (int i = 0; i < 9; i++)
        {
            sr.crewManager.allCrew.Add(new Crew());
        }

        // The event: one decision, which gives coal.
        ResourceOutcome coal = GameAssets.Create<ResourceOutcome>("Coal");
        coal.resourceType = ResourceType.Coal;
        coal.outcomeAmount = 5;
        EmergentEvent emergent = GameAssets.Create<EmergentEvent>("Supply drop");
        emergent.eventID = 7;
        emergent.eventActivateMessage = GameAssets.Create<MessageObject>("Supply drop message");
        emergent.eventActivateMessage.messageHeaderTextKey = "_ObjectiveWinTitleText";
        emergent.eventActivateMessage.messageBodyTextKey = "_ObjectiveWinDescriptionText";
        emergent.decisions = new List<Decision> { new Decision("_IsSelectableOutcomes", 100, null, null, new List<EventOutcome> { coal }) };
        sr.eventTriggerManager.allEmergentEvents = new List<EmergentEvent> { emergent };
        sr.eventManager.emergentEventCoolDownTimeThreshold = 3;

        // Stopped from the console, nothing comes; resumed, the event is queued and tagged.
        DeveloperConsole console = new DeveloperConsole("/", new ConsoleCommand[] { Command<ToggleEmergentEvents>("toggleemergentevents", c => { }) });
        console.ExecuteCommand("/toggleemergentevents");
        for (int i = 0; i < 5; i++)
        {
            EngineHost.Step(1f);
        }
        Assert.Empty(sr.eventManager.currentQueuedEvents);
        console.ExecuteCommand("/toggleemergentevents");
        for (int i = 0; i < 5; i++)
        {
            EngineHost.Step(1f);
        }
        ObjectTag tag = Assert.Single(sr.eventManager.eventObjectTags);

        // The player opens it from its tag and takes the decision.
        tag.OnClickCrewTag();
        EventBase active = Assert.Single(sr.eventManager.currentActiveEvents);
        sr.menuController.menuControllerMessagingSystem.SelectOption(active.uniqueID, 0);

        Assert.Equal(5, sr.resourceController.allResources[(int)ResourceType.Coal]);
        Assert.Equal(7, Assert.Single(sr.eventManager.completedEvents).eventID);
        Assert.Empty(sr.eventManager.eventObjectTags);
    }

    [Fact]
    public void TutorialRaisedByItsButtonShowsOnceAndTheLogSelectsIt()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(MenuController), typeof(MenuControllerTutorialPrompt), typeof(RebindController));
        Assets.SimpleLocalization.LocalizationManager.Read();
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();
        sr.persistantController.persistentEventSystem = persistent.AddComponent<EventSystemPersistentController>();
        InputController input = TestWorld.Add<InputController>("InputController");
        TestWorld.Set(input, "sceneReferenceController", sr);
        TestWorld.Set(input, "playerInput", TestWorld.Add<UnityEngine.InputSystem.PlayerInput>("PlayerInput"));
        input.Initialise(true);
        input.enabled = false;
        sr.inputController = input;

        // Two tutorials of one step each.
        List<Tutorial> tutorials = new List<Tutorial>();
        foreach (string header in new[] { "_FaunaTrapBaitHeader", "_CloningLockedSlotsHeader" })
        {
            Tutorial tutorial = GameAssets.Create<Tutorial>(tutorials.Count == 0 ? "FaunaTrap" : "Cloning");
            tutorial.tutorialPromptInformation.id = tutorials.Count;
            tutorial.tutorialPromptInformation.tutorialHeaderKey = header;
            tutorial.tutorialPromptInformation.tutorialDescriptionKey = "_MessagingObjectiveLockedBody";
            tutorial.tutorialPromptInformation.strategyDescriptionLocalisationKey = "_MessagingObjectiveLockedBody";
            tutorial.tutorialPromptInformation.tutorialSteps.Add(new TutorialStep { descriptionLocalisationKey = "_ObjectiveWinDescriptionText" });
            tutorials.Add(tutorial);
        }
        GameObject managerObject = new GameObject("TutorialManager");
        managerObject.SetActive(false);
        TutorialManager manager = managerObject.AddComponent<TutorialManager>();
        manager.tutorialsScriptableObjects = tutorials;
        manager.tutorialsRuntimeInstances = new List<Tutorial>();
        manager.displayTime = 5;
        manager.timer = 5;
        managerObject.SetActive(true);
        sr.tutorialManager = manager;

        // The log's selection button and its three step panels (the layout rebuilds three).
        MenuControllerTutorialPrompt prompt = sr.menuController.menuControllerTutorialPrompt;
        prompt.TutorialSelectionButtonPrefab = GameAssets.ViewPrefab<TutorialSelectionItem>("TutorialSelectionButton").gameObject;
        prompt.tutorialStepUIObjects = new List<TutorialStepUIObject>();
        for (int i = 0; i < 3; i++)
        {
            TutorialStepUIObject panel = TestScene.Component<TutorialStepUIObject>("Step " + i);
            Wiring.AddPlaceholders(panel);
            prompt.tutorialStepUIObjects.Add(panel);
        }
        TutorialStepUIObject step = prompt.tutorialStepUIObjects[0];
        Wiring.AddPlaceholders(prompt.overviewStepUIObject);
        prompt.tutorialPromptCanvas.gameObject.SetActive(false);
        EngineHost.Step(0.1f);

        // A button raises its tutorial once; an unknown id raises nothing.
        prompt.OnClickActivateTutorial(7);
        prompt.OnClickActivateTutorial(1);
        prompt.OnClickActivateTutorial(1);
        EngineHost.Step(0.1f);
        Assert.Equal("Cloning", manager.currentTutorial.name.Replace("(Clone)", ""));
        Assert.Empty(manager.tutorialPromptQueue);
        Assert.Equal("New Tutorial Available: " + Assets.SimpleLocalization.LocalizationManager.Localize("_CloningLockedSlotsHeader"), prompt.tutorialPopUpText.text);

        // The log opens on it; the other one is selected; the log closes.
        prompt.OpenTutorialLogScreen();
        Assert.True(prompt.tutorialPromptCanvas.gameObject.activeSelf);
        prompt.OnClickTutorialSelection(0);
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("_TutorialMainHeader", Assets.SimpleLocalization.LocalizationManager.Localize("_FaunaTrapBaitHeader")), prompt.tutorialHeaderText.text);
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("_ObjectiveWinDescriptionText"), step.descriptionText.text);
        prompt.CloseTutorialLogScreen();
    }
}
