using Example;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CrewVitalsTests
{
    [Fact]
    public void CrewWithNoFoodAndNoAirStarveToDeathAndAreRemoved()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(CrewManager), typeof(CrewDeathManager), typeof(CrewStateManager),
            typeof(CrewAssignmentManager), typeof(CrewObjectPoolManager), typeof(CrewNavigationManager), typeof(CrewManagerUtilities),
            typeof(ObjectPoolController), typeof(CrewObjectPoolFunctionality), typeof(CriticalCrewController), typeof(HospitalManager),
            typeof(BuildingManager), typeof(UpgradeController), typeof(PrefabManager), typeof(ResourceController), typeof(ProductionManager),
            typeof(OxygenManager), typeof(PowerManager), typeof(PowerPriorityManager), typeof(ControllableUnitManager), typeof(CloningManager),
            typeof(ThreatManager), typeof(TechTreeController), typeof(ObjectiveController), typeof(GameController), typeof(LuaController),
            typeof(DayCycleController), typeof(DeveloperMode), typeof(MenuController), typeof(MenuControllerNotification),
            typeof(SimpleObjectPooler), typeof(MenuControllerHUD), typeof(MenuControllerClickableObject), typeof(MenuControllerCrewManagement),
            typeof(MenuControllerToolTip), typeof(ToolTipManager), typeof(MenuControllerCloning), typeof(MenuControllerResources),
            typeof(MenuControllerBuilding), typeof(MenuGenerator));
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

        // The crew assignment window's six category tabs.
        CrewAssignmentExternal tabs = sr.menuController.menuControllerClickableObject.crewAssignmentExternal;
        Wiring.Sized(tabs, "crewCategories", 6);
        Wiring.Sized(tabs, "buttonHighlights", 6);
        Wiring.Sized(tabs, "selectedButtonHighlights", 6);
        Wiring.Sized(sr.menuController.menuControllerCrewManagement, "selectedButtonHighlights", 6);

        // The central hub: a stockpile with no food, and no oxygen while it needs some.
        BuildingModule hub = TestScene.Component<BuildingModule>("Central hub");
        hub.buildingType = BuildingTypesEnum.CentralHub;
        hub.objectName = "_CentralHubNameText";
        hub.stockpileModule = hub.gameObject.AddComponent<StockpileModule>();
        hub.requiresOxygen = true;
        hub.RequiredOxygen = 4;
        hub.CurrentAirQuality = 100;
        hub.buildingAssets = new GameObject("Hub assets");
        hub.childBuildingPrefab = TestScene.Component<ChildBuildingPrefab>("Hub model");
        hub.childBuildingPrefab.navMeshFilter = hub.childBuildingPrefab.gameObject.AddComponent<MeshFilter>();
        Mesh floor = new Mesh();
        floor.vertices = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 4) };
        floor.triangles = new[] { 0, 1, 2 };
        hub.childBuildingPrefab.navMeshFilter.mesh = floor;
        BuildingRole holding = new BuildingRole();
        holding.roleType = RoleType.HoldingArea;
        holding.buildingModule = hub;
        hub.buildingRoles.Add(holding);
        sr.buildingManager.centralHubModule = hub;
        sr.buildingManager.buildingModules.Add(hub);
        sr.oxygenManager.SafeThreshold1 = 70;
        sr.oxygenManager.UnsafeLowerThreshold1 = 40;

        // One crew body prefab for each body type.
        CrewObjectPoolManager bodies = sr.crewManager.crewObjectPoolManager;
        for (int i = 0; i < 3; i++)
        {
            CrewClickableObject body = GameAssets.Prefab<CrewClickableObject>("Crew body " + i);
            ObjectToPool pooled = body.gameObject.AddComponent<ObjectToPool>();
            pooled.crewClickableObject = body;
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
        // Coal in stock keeps the empty-coal alert out of this job.
        sr.resourceController.allResources[(int)ResourceType.Coal] = 10;
        // A new game's crew: one member in the hub; every 4 s hunger drops and then starvation
        // takes health, while the hub's missing oxygen drains the oxygen vital.
        crew.Initialise(false);
        Crew member = Assert.Single(crew.allCrew);

        for (int i = 0; i < 200 && crew.allCrew.Count > 0; i++)
        {
            EngineHost.Step(1f);
        }

        Assert.Empty(crew.allCrew);
        Assert.Same(member, Assert.Single(crew.allDeadCrew));
        Assert.Equal(0f, member.vitalValues[CrewManager.HEALTH].currentValue);
        Assert.Equal(0f, member.vitalValues[CrewManager.HUNGER].currentValue);
        Assert.True(member.vitalValues[CrewManager.OXYGEN].currentValue < 100f);
        Assert.Equal("_AlertHasDiedFoodText", member.crewDeathTypeLocalizationKey);
        Assert.Null(member.crewObject);
    }
}
