/*
 * Builds a game scene by hand from the crew, building, resource and menu managers, and checks how
 * crew take the central hub's holding roles. Colony assembles the scene, gives the hub the
 * requested number of empty holding roles and sets one starting crew member, but leaves the crew
 * manager's Initialise to each test, which may first change the starting count. Building makes a
 * positioned building with a small floor mesh and registers it. Hospital uses Building to add a
 * patient bed joined to the hub, after Colony has started crew assignment listening for new
 * buildings.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Crew holding roles in the hub, through the managers of the game scene as GameController
/// joins them.
/// </summary>
[Collection("Engine")]
public class CrewTests
{
    [Fact]
    public void ANewCrewMemberTakesOneHoldingRoleInTheHub()
    {
        // Two holding roles against one starting crew member, so the test can tell that the member
        // takes only the first role and leaves the second empty.
        SceneReferenceController sr = Colony(2);
        BuildingModule hub = sr.buildingManager.centralHubModule;

        // Initialise runs here rather than inside Colony, so the starting count Colony set (1) is
        // what it creates.
        sr.crewManager.Initialise(false);

        // Assert.Single also checks that the starting count of 1 produced exactly one member.
        Crew member = Assert.Single(sr.crewManager.allCrew);
        Assert.Same(hub.buildingRoles[0], member.crewHoldingRole);
        Assert.Same(member, hub.buildingRoles[0].crewMemberInRole);
        // The second role staying empty shows that one member is bound to one holding role, not to
        // each free one.
        Assert.Null(hub.buildingRoles[1].crewMemberInRole);
    }

    [Fact]
    public void ACrewMemberWhoDiesInHospitalLeavesNoRoleInTheHub()
    {
        SceneReferenceController sr = Colony(2);
        BuildingModule hub = sr.buildingManager.centralHubModule;
        // The hospital is added after Colony returns, and so after crew assignment was initialised
        // to listen for buildings added from then on.
        BuildingRole bed = Hospital(sr).secondaryBuildingRoles[0];
        // Raised to two before Initialise; allCrew[0], the first one made, is the member taken to
        // hospital and killed.
        sr.crewManager.numberOfStartingCrew = 2;
        sr.crewManager.Initialise(false);
        Crew member = sr.crewManager.allCrew[0];

        // Taken to hospital: the bed replaces the holding role; then the patient dies.
        sr.crewManager.crewAssignmentManager.OnSuccessfullCrewAssignment(member, bed, false);
        // Marked incapacitated before KillCrew, as a patient in a bed would be.
        member.IsCrewMemberIncapacitated = true;
        sr.crewManager.crewDeathManager.KillCrew(member, CrewDeathType.Illness, true);

        // The asserts check every place the member could still be held: the crew list, the bed,
        // the member's own holding-role field and each of the hub's roles.
        Assert.DoesNotContain(member, sr.crewManager.allCrew);
        Assert.Null(bed.crewMemberInRole);
        Assert.Null(member.crewHoldingRole);
        Assert.DoesNotContain(hub.buildingRoles, role => role.crewMemberInRole == member);
    }

    /// <summary>
    /// The game scene's crew managers and a central hub with food, air and the given number of
    /// holding roles; one starting crew member.
    /// </summary>
    private static SceneReferenceController Colony(int holdingRoles, params System.Type[] more)
    {
        // The fixed list of manager and menu types is joined with more, so a caller can add
        // further components to the same scene; both tests here pass none.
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
        // Disabled components get no Update calls from Unity, so the tests drive the crew and
        // building managers by calling them directly.
        sr.gameController.enabled = false;
        sr.controllableUnitManager.enabled = false;
        sr.dayCycleController.lengthOfDayInSeconds = 60;
        TestScene.Alerts();
        sr.prefabManager.prefabManagerScriptableObject = GameAssets.Prefabs;
        // The persistent controller comes from the main menu; only its new-game flags are read here.
        GameObject persistent = new GameObject("PersistantController");
        // Deactivated before AddComponent, so Unity does not run the controller's Awake or other
        // start-up methods on it.
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();

        Assets.SimpleLocalization.LocalizationManager.Read();

        // The crew windows' filter drop-downs: the "all crew" option.
        TestWorld.Set(sr.menuController.menuControllerClickableObject, "crewFilterLocalisation", new[] { "_AllCrewCrewAssignment" });
        sr.menuController.menuControllerClickableObject.crewFilter.captionText = TestWorld.Add<UnityEngine.UI.Text>("Crew filter caption");
        sr.menuController.menuControllerCrewManagement.crewFilter.options.Add(new TMPro.TMP_Dropdown.OptionData("_AllCrewCrewAssignment"));
        sr.menuController.menuControllerCrewManagement.crewFilter.captionText = TestWorld.Add<TMPro.TextMeshProUGUI>("Crew management filter caption");
        CrewAssignmentExternal tabs = sr.menuController.menuControllerClickableObject.crewAssignmentExternal;
        // Each tab array gets six entries, the same count given to the crew management window's
        // highlights below.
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
        // One HoldingArea role per requested count, each pointing back to the hub; with
        // holdingRoles 2 the hub's buildingRoles holds exactly two, at indices 0 and 1 as the
        // first test reads them.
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
        // One starting crew member by default; a test wanting more, as the second does with 2,
        // sets numberOfStartingCrew again before calling Initialise itself.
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
        // One right triangle with legs of 4 along x and z, relative to the model; for the hospital
        // at (20, 0, 0) it covers x 20 to 24 and z 0 to 4, apart from the hub's triangle at the
        // origin.
        floor.vertices = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 4) };
        floor.triangles = new[] { 0, 1, 2 };
        building.childBuildingPrefab.navMeshFilter.mesh = floor;
        // Registered in the building manager's list only; a caller joins it to other buildings
        // itself, as Hospital does.
        sr.buildingManager.buildingModules.Add(building);
        return building;
    }

    /// <summary>A hospital joined to the hub with one patient bed.</summary>
    private static BuildingModule Hospital(SceneReferenceController sr)
    {
        // Twenty units along x from the hub, which Colony places at the origin.
        BuildingModule hospital = Building(sr, "Hospital", BuildingTypesEnum.Hospital, new Vector3(20, 0, 0));
        hospital.medicalBayModule = hospital.gameObject.AddComponent<HospitalModule>();
        BuildingRole bed = new BuildingRole();
        bed.roleType = RoleType.Patient;
        bed.buildingModule = hospital;
        // The bed goes into secondaryBuildingRoles rather than buildingRoles, and is the role the
        // second test hands to OnSuccessfullCrewAssignment.
        hospital.secondaryBuildingRoles.Add(bed);
        // Adjacency is recorded on both sides, hospital to hub and hub to hospital, giving the
        // pair a link in each direction.
        hospital.connectedAdjacentBuildings.Add(sr.buildingManager.centralHubModule);
        sr.buildingManager.centralHubModule.connectedAdjacentBuildings.Add(hospital);
        // Listed with the hospital manager as well, since Building adds it only to the building
        // manager's list.
        sr.hospitalManager.hospitalBuildings.Add(hospital);
        return hospital;
    }
}
