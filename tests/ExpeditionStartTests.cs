using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Expeditions and sonar played from the start (example/'s host), as a player plays them: an
/// expedition picked and crewed on the expedition screen, and sonar beacons launched from a built
/// tower.
/// </summary>
[Collection("Engine")]
public class ExpeditionStartTests : StartTest
{
    readonly SceneReferenceController sr;

    // The engine's seed, as a player's new game would draw it: it decides whether the sub gets through.
    public ExpeditionStartTests() : base(dataPath => UnityEngine.Random.InitState(17))
    {
        NewGame();
        sr = SceneReferenceController.SR;
    }

    BuildingModule Placed(BuildingTypesEnum type)
    {
        return sr.buildingManager.buildingModules.FirstOrDefault(b => b.buildingType == type);
    }

    [Fact]
    public void AnExpeditionPickedOnTheScreenIsRefusedWithoutCrewThenGoesExploresTheBiomeAndComesBack()
    {
        // A vehicle factory placed first: the flare the sub drops is still placed as a flare.
        Lines("press BuildingSelectionBehaviour[buildingType=VehicleManufacturing].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1");
        ControllableUnit sub = Assert.Single(sr.explorationManager.explorationSubs);
        MenuControllerExpeditionSetup setup = sr.menuController.menuControllerExploration.expeditionSetup;
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 2", "click InventoryItem[expeditionObjectReferance=BiomeExpeditionDestination(Clone)]");
        Biome biome = setup.selectedExpeditionObject.destinationBiomeScriptableObject;
        Assert.Same(sub, setup.selectedSubmarine);
        int explored = biome.biomeUnlockAmount;

        // Started with no crew on board: refused, the button says why.
        Lines("click SharedButtonBehaviour[button=StartExpedition]");
        Assert.False(sub.explorationSubmarineModule.expeditionActive);
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("_NoCrewAssignedText"), ((UnityEngine.UI.Text)GameAssets.GetField(setup, "startExpeditionButtonButtonText")).text);

        // The crew member from the slot's list; started, 5 food for them and the fuel are taken.
        float food = sr.resourceController.allResources[(int)ResourceType.LowQualityFood];
        Lines("click AddExpeditionCrew0", "click AssignExpeditionCrewRow", "click SharedButtonBehaviour[button=StartExpedition]");
        Crew crew = Assert.Single(sr.crewManager.allCrew);
        Assert.Same(crew, sub.explorationSubmarineModule.submarineRoles[0].crewMemberInRole);
        Assert.True(sub.explorationSubmarineModule.expeditionActive);
        Assert.Equal(food - 5, sr.resourceController.allResources[(int)ResourceType.LowQualityFood]);
        // The generalist fills one of the sub's places and counts once in the chance of success;
        // the map's zoom slider at 2.5 reads 25 %.
        Assert.Equal(Mathf.RoundToInt(100f / sub.explorationSubmarineModule.submarineRoles.Count) + "%", ((UnityEngine.UI.Text)GameAssets.GetField(setup, "chanceOfSuccessText")).text);
        Lines("set zoomSlider 2.5");
        Assert.Equal("25%", ((UnityEngine.UI.Text)GameAssets.GetField(sr.menuController.menuControllerExploration.uIZoomImage, "zoomText")).text);

        // Screen closed, the developer speed: the sub gets there, drops its flare, charts the biome
        // once more and comes home with its crew.
        Lines("press MenuControllerFullscreenMenus.CloseFullScreenPanels", "key 9+0");
        Assert.True(host.RunUntil(() => !sub.explorationSubmarineModule.expeditionActive, 3000), "the sub came back");
        Assert.Equal(explored + 1, biome.biomeUnlockAmount);
        Assert.NotNull(Placed(BuildingTypesEnum.Beacon));
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("_ExplorationSubmarineReturnedText"), Alerts());
        Assert.Contains(crew, sr.crewManager.allCrew);
        Assert.True(Vector3.Distance(sr.buildingManager.centralHubModule.transform.position, sub.transform.position) < 50);

        // Docked, it is crewed and launched again (the start button, still selected, is pressed anew),
        // and docks again on its return.
        Assert.True(sub.isDocked, "the sub docks");
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 2", "press MenuControllerExpeditionSetup.OpenPanel ExpeditionObject[destinationBiomeScriptableObject=" + biome.name + "]");
        Lines("click AddExpeditionCrew0", "click AssignExpeditionCrewRow", "click SharedButtonBehaviour[button=StartExpedition]");
        Assert.Same(crew, sub.explorationSubmarineModule.submarineRoles[0].crewMemberInRole);
        Assert.True(sub.explorationSubmarineModule.expeditionActive);
        Lines("press MenuControllerFullscreenMenus.CloseFullScreenPanels");
        Assert.True(host.RunUntil(() => !sub.explorationSubmarineModule.expeditionActive, 3000), "the sub came back again");
        Assert.Equal(explored + 2, biome.biomeUnlockAmount);
        Assert.True(sub.isDocked, "the sub docks again");
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void ABeaconFromABuiltSonarTowerIsRefusedOutOfRangeAndTagsTheFuelDepositInRange()
    {
        Lines("press BuildingSelectionBehaviour[buildingType=SonarTower].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1", "key 9+0");
        BuildingModule tower = Placed(BuildingTypesEnum.SonarTower);
        Assert.True(host.RunUntil(() => tower.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 6000), "the tower is built");

        // Selected, a fuel beacon launched and clicked down far beyond the tower's 300: refused with
        // the invalid-placement alert.
        Lines("mouse 960 420", "key Mouse0", "press MenuControllerClickableObject.OnClickLaunchSonarBeacon 1", "mouse 1900 1070", "key Mouse0");
        Assert.Null(Placed(BuildingTypesEnum.SonarBeacon));
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("_AlertInvalidPlacementLocationText"), Alerts());

        // Halfway from the tower to the nearest fuel deposit in the tower's launch range: placed and
        // built, its pings tag the deposits in its reach; with nothing more to find it reports and goes.
        Resource deposit = Object.FindObjectsOfType<Resource>()
            .Where(r => (r.resourceType == ResourceType.Coal || r.resourceType == ResourceType.Oil) && !r.IsTaggedBySonar && !r.Lit && !r.isDiscovered)
            .OrderBy(r => Vector3.Distance(r.transform.position, tower.transform.position))
            .First(r => Vector3.Distance(r.transform.position, tower.transform.position) < tower.sonarTowerModule.maxSonarBeaconLaunchRange);
        Lines(At(Vector3.Lerp(tower.transform.position, deposit.transform.position, 0.5f)), "key Mouse0", "key Mouse1");
        BuildingModule beacon = Placed(BuildingTypesEnum.SonarBeacon);
        Assert.NotNull(beacon);
        Assert.True(host.RunUntil(() => beacon == null, 6000), "the beacon scanned and went");
        Assert.NotEmpty(sr.sonarTowerManager.scannedResources);
        Assert.All(sr.sonarTowerManager.scannedResources, r => Assert.True(r.IsTaggedBySonar));

        // A deposit's tag: the pointer resting on it opens it, a click opens the deposit's expedition set-up.
        Lines("hover ResourceTag[tagType=Resource]");
        ResourceTag tag = (ResourceTag)Host.Target("ResourceTag[tagType=Resource]");
        Assert.True(tag.isHovered);
        Lines("click ResourceTag[tagType=Resource]");
        Assert.Contains(sr.menuController.menuControllerExploration.expeditionSetup.selectedExpeditionObject.destinationResource, sr.sonarTowerManager.scannedResources);

        // Two beacons launched one right after the other (each line a few frames after the last, at 10x):
        // the tower gets a slot back one full cooldown after the second, not sooner.
        SonarTowerModule sonar = tower.sonarTowerModule;
        Assert.True(host.RunUntil(() => sonar.currentNumberOfSonarBeacons == 0, 3000), "the first beacon's slot is back");
        Lines("press MenuControllerFullscreenMenus.CloseFullScreenPanels");
        foreach (float along in new[] { 0.5f, 0.3f })
        {
            foreach (string line in new[] { At(tower.transform.position), "key Mouse0", "press MenuControllerClickableObject.OnClickLaunchSonarBeacon 1",
                At(Vector3.Lerp(tower.transform.position, deposit.transform.position, along)), "key Mouse0", "key Mouse1" })
            {
                host.Handle(line);
                host.RunUntil(() => !host.Busy, 300);
                host.RunUntil(() => false, 5);
            }
        }
        Assert.Equal(2, sonar.currentNumberOfSonarBeacons);
        float launched = Time.time;
        Assert.True(host.RunUntil(() => sonar.currentNumberOfSonarBeacons < 2, 3000), "a slot comes back");
        // (The last lines take a few seconds of the cooldown; two countdowns would give it back at half.)
        Assert.True(Time.time - launched > sonar.launchBeaconCooldown * 3 / 4, "a slot came back after " + (Time.time - launched) + " s");
    }
}
