using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Crew life, assignment, relations, cloning and the scenario's starting crew, through the
/// managers of the game scene as GameController joins them.
/// </summary>
[Collection("Engine")]
public class CrewTests
{
    [Fact]
    public void HungryCrewEatTheColonysFood()
    {
        SceneReferenceController sr = Colony(1);
        sr.resourceController.allResources[(int)ResourceType.LowQualityFood] = 20;
        sr.crewManager.Initialise(false);
        Crew member = Assert.Single(sr.crewManager.allCrew);
        VitalInstance hunger = member.vitalValues[CrewManager.HUNGER];

        // Every 4 s hunger falls by 10; under 50 the crew member asks for food and eats back to full.
        float lowest = hunger.currentValue;
        for (int i = 0; i < 40; i++)
        {
            EngineHost.Step(1f);
            lowest = Mathf.Min(lowest, hunger.currentValue);
        }

        Assert.True(lowest < 50f, "hunger fell under the hungry threshold");
        Assert.True(hunger.currentValue > lowest, "the crew member ate");
        Assert.True(sr.resourceController.allResources[(int)ResourceType.LowQualityFood] < 20f, "the colony's food was eaten");
        Assert.Contains(member, sr.crewManager.allCrew);
    }

    [Fact]
    public void ANewCrewMemberTakesOneHoldingRoleInTheHub()
    {
        SceneReferenceController sr = Colony(2);
        BuildingModule hub = sr.buildingManager.centralHubModule;

        sr.crewManager.Initialise(false);

        Crew member = Assert.Single(sr.crewManager.allCrew);
        Assert.Same(hub.buildingRoles[0], member.crewHoldingRole);
        Assert.Same(member, hub.buildingRoles[0].crewMemberInRole);
        Assert.Null(hub.buildingRoles[1].crewMemberInRole);
    }

    [Fact]
    public void ACrewMemberWhoDiesInHospitalLeavesNoRoleInTheHub()
    {
        SceneReferenceController sr = Colony(2);
        BuildingModule hub = sr.buildingManager.centralHubModule;
        BuildingRole bed = Hospital(sr).secondaryBuildingRoles[0];
        sr.crewManager.numberOfStartingCrew = 2;
        sr.crewManager.Initialise(false);
        Crew member = sr.crewManager.allCrew[0];

        // Taken to hospital: the bed replaces the holding role; then the patient dies.
        sr.crewManager.crewAssignmentManager.OnSuccessfullCrewAssignment(member, bed, false);
        member.IsCrewMemberIncapacitated = true;
        sr.crewManager.crewDeathManager.KillCrew(member, CrewDeathType.Illness, true);

        Assert.DoesNotContain(member, sr.crewManager.allCrew);
        Assert.Null(bed.crewMemberInRole);
        Assert.Null(member.crewHoldingRole);
        Assert.DoesNotContain(hub.buildingRoles, role => role.crewMemberInRole == member);
    }

    [Fact]
    public void ACrewBodyWalksToItsWanderPointAndGoesIdle()
    {
        SceneReferenceController sr = Colony(1);
        sr.crewManager.Initialise(false);
        Crew member = Assert.Single(sr.crewManager.allCrew);
        CrewStateManager states = sr.crewManager.crewStateManager;

        // New crew walk into the hub, wander to a point on its floor, then idle there.
        bool wandered = false;
        bool idled = false;
        for (int i = 0; i < 30 && !idled; i++)
        {
            EngineHost.Step(1f);
            wandered |= member.iCurrentState == states.crewWanderState;
            idled = wandered && member.iCurrentState == states.crewIdleState;
        }

        Assert.True(idled, "the crew member reached the wander point");
        Assert.NotEqual(Vector3.zero, member.crewObject.transform.position);
    }

    [Fact]
    public void AWorkerAddedByHandWalksToTheWorkplaceAndIsRemovedByHand()
    {
        SceneReferenceController sr = Colony(1);
        BuildingModule hub = sr.buildingManager.centralHubModule;
        // The farm's entry in the prefab list gives its icon in the crew list.
        GameAssets.AddBuilding(sr.prefabManager.prefabManagerScriptableObject, BuildingTypesEnum.LowQualityFarm, BuildingCategoryEnum.LifeSupport);
        BuildingModule farm = Building(sr, "Farm", BuildingTypesEnum.LowQualityFarm, new Vector3(20, 0, 0));
        farm.objectName = "_AdvancedLowQualityFarmNameText";
        BuildingRole job = new BuildingRole();
        job.roleType = RoleType.Workplace;
        job.buildingModule = farm;
        farm.buildingRoles.Add(job);
        farm.connectedAdjacentBuildings.Add(hub);
        hub.connectedAdjacentBuildings.Add(farm);
        sr.crewManager.Initialise(false);
        Crew member = Assert.Single(sr.crewManager.allCrew);
        CrewAssignmentManager assignment = sr.crewManager.crewAssignmentManager;

        // The crew list's row handler: refused while the farm is only placed, taken once it is built.
        Assert.False(assignment.AssignCrewToBuilding(member, job, true));
        Assert.Null(job.crewMemberInRole);
        TestWorld.Set(farm, "buildingStage", BuildingModule.BuildingConstructionStage.ConstructionComplete);
        Assert.True(assignment.AssignCrewToBuilding(member, job, true));
        Assert.Same(farm, member.workplaceBuildingModule);
        Assert.Null(member.crewHoldingRole);
        Assert.Null(hub.buildingRoles[0].crewMemberInRole);

        // The walk over: the body arrives in the farm, and the crew member wanders there.
        for (int i = 0; i < 30 && member.iCurrentState != sr.crewManager.crewStateManager.crewWanderState; i++)
        {
            EngineHost.Step(1f);
        }
        Assert.Same(farm, member.currentBuildingModule);
        Assert.InRange(member.crewObject.transform.position.x, 19.9f, 24.1f);

        // Removed by hand: the slot is freed and the crew member goes back to the hub.
        assignment.RemoveCrewFromBuilding(member, farm, true, true);
        Assert.Null(job.crewMemberInRole);
        Assert.Null(member.workplaceBuildingModule);
        Assert.Same(hub.buildingRoles[0], member.crewHoldingRole);
    }

    [Fact]
    public void ACrewMemberAtLowHealthIsTakenToHospitalAndHealed()
    {
        SceneReferenceController sr = Colony(1);
        BuildingModule hospital = Hospital(sr);
        BuildingRole bed = hospital.secondaryBuildingRoles[0];
        TestWorld.Set(hospital, "buildingStage", BuildingModule.BuildingConstructionStage.ConstructionComplete);
        hospital.ignoreEfficiency = true;
        hospital.medicalBayModule.buildingModule = hospital;
        hospital.medicalBayModule.affectorDecreaseRate = 30;
        hospital.medicalBayModule.numberOfTreatmentsPerDay = 12;
        sr.crewManager.crewIncapacitatedHealthThreshold = 40;
        sr.resourceController.allResources[(int)ResourceType.HighQualityFood] = 50;
        sr.crewManager.Initialise(false);
        Crew member = Assert.Single(sr.crewManager.allCrew);

        // Injured to 33 health: on the next vitals tick the crew member is incapacitated and given
        // the bed; every 5 s (a 60 s day, 12 treatments) the injury falls by 30.
        member.InjuryHealthAffector = 67;
        bool admitted = false;
        for (int i = 0; i < 60 && !(admitted && !member.isPatient); i++)
        {
            EngineHost.Step(1f);
            admitted |= member.isPatient && bed.crewMemberInRole == member;
        }

        Assert.True(admitted, "the crew member became a patient");
        Assert.False(member.isPatient);
        Assert.False(member.IsCrewMemberIncapacitated);
        Assert.Equal(0f, member.InjuryHealthAffector);
        Assert.Null(bed.crewMemberInRole);
        Assert.Empty(hospital.medicalBayModule.patientsInHospital);
    }

    [Fact]
    public void LowCrewRelationsQueueTheLastDitchEventWithItsDemands()
    {
        SceneReferenceController sr = Colony(1, typeof(CrewRelationsManager), typeof(EventManager), typeof(EventTriggerManager),
            typeof(MenuControllerCrewRelations));
        Game.current = new Game();
        CrewRelationsManager relations = sr.crewRelationsManager;
        relations.crewRelationTick = 1;
        relations.baseCrewRelationValue = 20;
        relations.individualCrewUnhousedAffector = Affector(1, -15);
        relations.individualCrewDeathAffector = Affector(2, 0);
        relations.individualCrewNoLightAffector = Affector(3, 0);
        relations.individualCrewUnemployedAffector = Affector(4, 0);
        relations.individualCrewHungryAffector = Affector(5, 0);
        relations.individualCrewStarvingAffector = Affector(6, 0);

        // The event asset: no food for the crew member is one demand; building materials make up
        // the three.
        LastDitchEvent lastDitch = ScriptableObject.CreateInstance<LastDitchEvent>();
        lastDitch.eventID = 40;
        lastDitch.eventActivateMessage = ScriptableObject.CreateInstance<MessageObject>();
        TestWorld.Set(lastDitch, "introText", "_AcknowledgeMessageText");
        TestWorld.Set(lastDitch, "outroText", "_AcknowledgeMessageText");
        ResourceStockpileTaskBase food = ScriptableObject.CreateInstance<ResourceStockpileTaskBase>();
        food.taskResourceType = ResourceType.LowQualityFood;
        TestWorld.Set(lastDitch, "foodTask", food);
        TestWorld.Set(lastDitch, "foodText", "_AlertNotEnoughResourcesForBuildingText");
        string[] materials = { "Concrete", "Steel", "Glass" };
        ResourceType[] types = { ResourceType.Concrete, ResourceType.Steel, ResourceType.QuartzGlass };
        for (int i = 0; i < 3; i++)
        {
            ResourceStockpileTaskBase task = ScriptableObject.CreateInstance<ResourceStockpileTaskBase>();
            task.taskResourceType = types[i];
            TestWorld.Set(lastDitch, "buildingMaterials" + materials[i] + "Task", task);
            TestWorld.Set(lastDitch, "buildingMaterials" + materials[i] + "Text", "_AlertNotEnoughResourcesForBuildingText");
        }
        TestWorld.Set(sr.eventTriggerManager, "lastDitchEvent", lastDitch);
        sr.resourceController.allResources[(int)ResourceType.Steel] = 100;

        sr.crewManager.Initialise(false);
        relations.Initialise(false);
        // One unhoused crew member: 20 - 15 = 5, under the last-ditch threshold of 10.
        for (int i = 0; i < 5 && sr.eventManager.currentQueuedEvents.Count == 0; i++)
        {
            EngineHost.Step(1f);
        }

        Assert.Equal(5f, relations.CurrentCrewRelationValue);
        LastDitchEvent queued = Assert.IsType<LastDitchEvent>(sr.eventManager.currentQueuedEvents[0]);
        Assert.NotSame(lastDitch, queued);
        Assert.Equal(3, queued.allObjectiveTasks.Count);
        Assert.Equal(20, ((ResourceStockpileTaskBase)queued.allObjectiveTasks[0]).stockpileAmount);
        ResourceStockpileTaskBase steel = Assert.IsType<ResourceStockpileTaskBase>(queued.allObjectiveTasks[2]);
        Assert.Same(queued, steel.parentObjective);
        Assert.InRange(steel.stockpileAmount, 100 + 30, 100 + 88);
        Assert.Contains(steel.stockpileAmount.ToString(), steel.shortDescriptionKey);
        Assert.Contains(steel.shortDescriptionKey, queued.eventActivateMessage.messageBodyTextKey);
    }

    [Fact]
    public void AGenomeBatchIsStartedCancelledAndClonesCrewOfTheGenomesTypeAndLifespan()
    {
        SceneReferenceController sr = Colony(1, typeof(GeneticModificationController), typeof(TerrainGenerator3), typeof(CineMachineManager),
            typeof(WildlifeManager));
        sr.wildlifeManager.enabled = false;
        MenuControllerCloning panel = sr.menuController.menuControllerCloning;
        panel.Initialise(false);
        int specialistTypes = System.Enum.GetValues(typeof(CrewSpecialistType)).Length;
        foreach (string colours in new[] { "specialistImages", "fullGenomeColours", "mutedGenomeColours", "positiveColours", "neutralColours", "negativeColours" })
        {
            Wiring.Sized(panel, colours, specialistTypes);
        }
        Rows(panel.fishInventoryBase, "Genome row", "buttons", 2, "gameObjects", 3, "imagesItems", 13, "textItems", 4);
        Rows(panel.selectedFishForBatchInventory.inventoryBase, "Batch genome row", "buttons", 2, "gameObjects", 3, "imagesItems", 13, "textItems", 4);
        Rows(panel.skillListInventory.inventoryBase, "Skill row", "imagesItems", 1, "textItemsTMP", 2);
        Rows(panel.specialistPieChartInventory.inventoryBase, "Pie slice", "imagesItems", 1);
        Rows(panel.cloneBatchInventory.inventoryBase, "Clone row", "gameObjects", 4, "imagesItems", 5, "textItems", 2);
        Wiring.Sized(panel.cloneBatchInventory, "textColours", 4);
        Wiring.Sized(panel, "cloningButtons", 2);
        Wiring.Sized(panel, "selectedFishCategoryButtonObjects", specialistTypes + 1);
        Wiring.Sized(panel, "batchingTextColours", 2);
        sr.upgradeController.cloningPotencyUpgrades = new float[specialistTypes];
        sr.upgradeController.cloningMutationUpgrades = new float[specialistTypes];
        TestWorld.Set(sr.crewManager, "maxMutatedLifespan", 200f);

        // A cloning lab beside the hub, built and staffed.
        BuildingModule lab = Building(sr, "Cloning lab", BuildingTypesEnum.CloningLab, new Vector3(20, 0, 0));
        lab.cloningLabModule = lab.gameObject.AddComponent<CloningLabModule>();
        lab.connectedAdjacentBuildings.Add(sr.buildingManager.centralHubModule);
        sr.cloningManager.listOfCloningLabs = new List<BuildingModule> { lab };
        lab.buildingEfficiencyScore = 100;
        TestWorld.Set(sr.cloningManager, "defaultTimeToClone", 3f);
        sr.crewManager.Initialise(false);
        Crew donor = Assert.Single(sr.crewManager.allCrew);

        // Starting with no genomes in the sequence is refused.
        panel.OnClickStartCloning();
        Assert.False(sr.cloningManager.creatingBatch);

        // Two scientist genomes, one use each, a mutation of 25: the lifespan is 200 * 0.75.
        sr.wildlifeManager.wildlifeSCManager = GameAssets.Create<WildlifeSCManager>("Wildlife");
        AnimalInstance[] genomes = new AnimalInstance[2];
        for (int i = 0; i < 2; i++)
        {
            genomes[i] = new AnimalInstance();
            genomes[i].animalDefinition = GameAssets.Create<AnimalDefinition>("Fish " + i);
            genomes[i].animalDefinition.animalID = i;
            genomes[i].animalDefinition.animalNameLocalisationKey = "NO DESCRIPTION";
            sr.wildlifeManager.wildlifeSCManager.animalDefinitions.Add(genomes[i].animalDefinition);
            genomes[i].animalDefinition.genomeData = new GenomeData { genomeSpecialistType = CrewSpecialistType.Scientist, genomePotency = 100, numberOfuses = 1, mutation = 25 - 25 * i };
            sr.cloningManager.capturedAnimalList.Add(genomes[i]);
            panel.AddGenomeToList(genomes[i]);
        }
        Assert.Equal(2, sr.cloningManager.remainingUses);

        panel.OnClickStartCloning();
        Assert.True(sr.cloningManager.creatingBatch);
        panel.CancelCloning();
        Assert.False(sr.cloningManager.creatingBatch);
        Assert.Empty(sr.cloningManager.selectedGenomesList);

        for (int i = 0; i < 2; i++)
        {
            sr.cloningManager.capturedAnimalList.Add(genomes[i]);
            panel.AddGenomeToList(genomes[i]);
        }
        sr.cloningManager.cloneToCreate = donor;
        panel.OnClickStartCloning();
        for (int i = 0; i < 20 && sr.cloningManager.creatingBatch; i++)
        {
            EngineHost.Step(1f);
        }

        Assert.False(sr.cloningManager.creatingBatch);
        Assert.Equal(3, sr.crewManager.allCrew.Count);
        foreach (Crew clone in sr.crewManager.allCrew.Skip(1))
        {
            Assert.Equal(CrewSpecialistType.Scientist, clone.crewSpecialistType);
            Assert.Equal(150, clone.crewLifespan);
            Assert.True(clone.hasLifespan);
        }
    }

    [Fact]
    public void TheScenarioSavedInTheMainMenuStartsTheNewGameWithItsCrew()
    {
        TestWorld.Reset();
        try
        {
            Host host = new Host(new HostOptions());
            host.Start();
            Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up");

            // The customise-scenario panel's buttons: two crew instead of the default twelve, saved
            // and started.
            PersistantController menu = Object.FindObjectOfType<PersistantController>();
            menu.scenarioManager.IncrementStartingCrew(-10);
            menu.OnClickSaveScenarioSettingsAndStartNewGame();

            GameController game = null;
            Assert.True(host.RunUntil(() => (game = Object.FindObjectOfType<GameController>()) != null && game.isGameLoopReady, 300),
                "GameController.isGameLoopReady");
            Assert.Equal(2, Game.current.scenarioSettings.scenarioStartingCrew);
            Assert.Equal(2, SceneReferenceController.SR.crewManager.allCrew.Count);
        }
        finally
        {
            TestWorld.Reset();
        }
    }

    /// <summary>
    /// The game scene's crew managers and a central hub with food, air and the given number of
    /// holding roles; one starting crew member.
    /// </summary>
    private static SceneReferenceController Colony(int holdingRoles, params System.Type[] more)
    {
        SceneReferenceController sr = TestScene.Hub(new[] { typeof(CrewManager), typeof(CrewDeathManager), typeof(CrewStateManager),
            typeof(CrewAssignmentManager), typeof(CrewObjectPoolManager), typeof(CrewNavigationManager), typeof(CrewManagerUtilities),
            typeof(ObjectPoolController), typeof(CrewObjectPoolFunctionality), typeof(CriticalCrewController), typeof(HospitalManager),
            typeof(BuildingManager), typeof(UpgradeController), typeof(PrefabManager), typeof(ResourceController), typeof(ProductionManager),
            typeof(OxygenManager), typeof(PowerManager), typeof(PowerPriorityManager), typeof(ControllableUnitManager), typeof(CloningManager),
            typeof(ThreatManager), typeof(TechTreeController), typeof(ObjectiveController), typeof(GameController), typeof(LuaController),
            typeof(DayCycleController), typeof(DeveloperMode), typeof(MenuController), typeof(MenuControllerNotification),
            typeof(SimpleObjectPooler), typeof(MenuControllerHUD), typeof(MenuControllerClickableObject), typeof(MenuControllerCrewManagement),
            typeof(MenuControllerToolTip), typeof(ToolTipManager), typeof(MenuControllerCloning), typeof(MenuControllerResources),
            typeof(MenuControllerBuilding), typeof(MenuGenerator), typeof(GameAudioController) }.Concat(more).ToArray());
        sr.gameController.enabled = false;
        sr.controllableUnitManager.enabled = false;
        sr.dayCycleController.lengthOfDayInSeconds = 60;
        TestScene.Alerts();
        sr.prefabManager.prefabManagerScriptableObject = GameAssets.Prefabs;
        // The persistent controller comes from the main menu; only its new-game flags are read here.
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();

        Assets.SimpleLocalization.LocalizationManager.Read();

        // The crew windows' filter drop-downs: the "all crew" option.
        TestWorld.Set(sr.menuController.menuControllerClickableObject, "crewFilterLocalisation", new[] { "_AllCrewCrewAssignment" });
        sr.menuController.menuControllerClickableObject.crewFilter.captionText = TestWorld.Add<UnityEngine.UI.Text>("Crew filter caption");
        sr.menuController.menuControllerCrewManagement.crewFilter.options.Add(new TMPro.TMP_Dropdown.OptionData("_AllCrewCrewAssignment"));
        sr.menuController.menuControllerCrewManagement.crewFilter.captionText = TestWorld.Add<TMPro.TextMeshProUGUI>("Crew management filter caption");
        CrewAssignmentExternal tabs = sr.menuController.menuControllerClickableObject.crewAssignmentExternal;
        Wiring.Sized(tabs, "crewCategories", 6);
        Wiring.Sized(tabs, "buttonHighlights", 6);
        Wiring.Sized(tabs, "selectedButtonHighlights", 6);
        Wiring.Sized(sr.menuController.menuControllerCrewManagement, "selectedButtonHighlights", 6);
        // The crew assignment window's crew list: a row prefab, its colours and icons.
        ExternalCrewListingInventory listing = (ExternalCrewListingInventory)GameAssets.GetField(sr.menuController.menuControllerClickableObject, "externalCrewListingInventory");
        InventoryItem row = GameAssets.ViewPrefab<InventoryItem>("Crew row");
        Wiring.Sized(row, "buttons", 1);
        Wiring.Sized(row, "textItems", 3);
        Wiring.Sized(row, "imagesItems", 8);
        Wiring.Sized(row, "textItemsTMP", 1);
        listing.inventoryBase.specificInventoryObject = row.gameObject;
        // Its pool is made again from this row, as Awake makes it from the scene's row.
        TestWorld.Set(listing.inventoryBase, "pooler", null);
        Wiring.Sized(listing, "crewAssignmentColours", 12);
        Wiring.Sized(listing, "buildingIcons", 4);

        // The central hub: a stockpile, its floor, and no need for oxygen.
        BuildingModule hub = Building(sr, "Central hub", BuildingTypesEnum.CentralHub, Vector3.zero);
        hub.objectName = "_CentralHubNameText";
        hub.stockpileModule = hub.gameObject.AddComponent<StockpileModule>();
        for (int i = 0; i < holdingRoles; i++)
        {
            BuildingRole holding = new BuildingRole();
            holding.roleType = RoleType.HoldingArea;
            holding.buildingModule = hub;
            hub.buildingRoles.Add(holding);
        }
        sr.buildingManager.centralHubModule = hub;

        // One crew body prefab for each body type.
        CrewObjectPoolManager bodies = sr.crewManager.crewObjectPoolManager;
        for (int i = 0; i < 3; i++)
        {
            CrewClickableObject body = GameAssets.Prefab<CrewClickableObject>("Crew body " + i);
            ObjectToPool pooled = body.gameObject.AddComponent<ObjectToPool>();
            pooled.crewClickableObject = body;
            // The body walks on its own agent.
            body.navMeshAgent = body.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            bodies.allCrewOjectPrefabs.Add(pooled);
        }

        CrewManager crew = sr.crewManager;
        crew.numberOfStartingCrew = 1;
        crew.hungryThreshold = 50;
        crew.hungerDepleteBaseAmount = 10;
        crew.foodEatenHungerBaseAmount = 10;
        crew.noFoodHealthDecrease = 10;
        crew.crewDeathManager.currentAllowedDeaths = 1;
        crew.crewDeathManager.maxAllowedDeaths = 1;
        sr.resourceController.Initialise(false);
        sr.menuController.menuControllerToolTip.toolTipManager.InitialiseToolTips();
        sr.resourceController.allResources[(int)ResourceType.Coal] = 10;
        // Crew assignment listens for the crew and buildings added from here on.
        crew.crewAssignmentManager.Initialise(false);
        return sr;
    }

    /// <summary>The inventory's row prefab, with as many views of each kind as the rows fill.</summary>
    private static void Rows(InventoryBase inventory, string name, params object[] sizes)
    {
        InventoryItem row = GameAssets.ViewPrefab<InventoryItem>(name);
        for (int i = 0; i < sizes.Length; i += 2)
        {
            Wiring.Sized(row, (string)sizes[i], (int)sizes[i + 1]);
        }
        inventory.specificInventoryObject = row.gameObject;
        // Its pool is made again from this row, as Awake makes it from the scene's row.
        TestWorld.Set(inventory, "pooler", null);
    }

    private static Affector Affector(int id, float amount)
    {
        Affector affector = ScriptableObject.CreateInstance<Affector>();
        affector.id = id;
        affector.type = AffectorType.Cumulative;
        affector.baseAffectAmount = amount;
        return affector;
    }

    /// <summary>A completed building of the type at the position, with a triangle of floor.</summary>
    private static BuildingModule Building(SceneReferenceController sr, string name, BuildingTypesEnum type, Vector3 position)
    {
        BuildingModule building = TestScene.Component<BuildingModule>(name);
        building.transform.position = position;
        building.buildingType = type;
        building.buildingAssets = new GameObject(name + " assets");
        building.childBuildingPrefab = TestScene.Component<ChildBuildingPrefab>(name + " model");
        building.childBuildingPrefab.transform.position = position;
        building.childBuildingPrefab.navMeshFilter = building.childBuildingPrefab.gameObject.AddComponent<MeshFilter>();
        Mesh floor = new Mesh();
        floor.vertices = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 4) };
        floor.triangles = new[] { 0, 1, 2 };
        building.childBuildingPrefab.navMeshFilter.mesh = floor;
        sr.buildingManager.buildingModules.Add(building);
        return building;
    }

    /// <summary>A hospital joined to the hub with one patient bed.</summary>
    private static BuildingModule Hospital(SceneReferenceController sr)
    {
        BuildingModule hospital = Building(sr, "Hospital", BuildingTypesEnum.Hospital, new Vector3(20, 0, 0));
        hospital.medicalBayModule = hospital.gameObject.AddComponent<HospitalModule>();
        BuildingRole bed = new BuildingRole();
        bed.roleType = RoleType.Patient;
        bed.buildingModule = hospital;
        hospital.secondaryBuildingRoles.Add(bed);
        hospital.connectedAdjacentBuildings.Add(sr.buildingManager.centralHubModule);
        sr.buildingManager.centralHubModule.connectedAdjacentBuildings.Add(hospital);
        sr.hospitalManager.hospitalBuildings.Add(hospital);
        return hospital;
    }
}
