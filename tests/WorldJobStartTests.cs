using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Lights in the dark, tentacles and the HUD's numbers from the start, as the start's stdin gives them: a light set out in
/// the dark, a building refused destruction while a tentacle holds it, the HUD's floating numbers.
/// </summary>
[Collection("Engine")]
public class WorldJobStartTests : StartTest
{
    SceneReferenceController sr;
    Vector3 hub;

    /// <summary>A new game from the engine's seed 16 (it fixes where the deposits lie).</summary>
    void Start()
    {
        UnityEngine.Random.InitState(16);
        NewGame();
        sr = SceneReferenceController.SR;
        hub = sr.buildingManager.centralHubModule.transform.position;
    }

    BuildingModule[] Placed(BuildingTypesEnum type)
    {
        return UnityEngine.Object.FindObjectsOfType<BuildingModule>().Where(x => x.buildingType == type && x.gameObject != sr.objectPlacement.instantiatedObject).ToArray();
    }

    bool Alerted(string text)
    {
        return UnityEngine.Object.FindObjectsOfType<InventoryItem>().Any(x => x.gameObject.activeInHierarchy && x.textItemsTMP.Any(t => t != null && t.text == text));
    }

    [Fact]
    public void ALightOutInTheDarkGetsPowerByItsLineLightsTheDepositThereAndABuildingIsAcceptedBesideIt()
    {
        Start();
        // The deposit nearest the hub lies in the dark; a grid spot 150 units out towards it is
        // beyond the hub's light (80) but within reach of it for a light (80 + 120). Zoomed out.
        Resource deposit = UnityEngine.Object.FindObjectsOfType<Resource>().OrderBy(x => Vector3.Distance(x.transform.position, hub)).First();
        Vector3 way = Vector3.ProjectOnPlane(deposit.transform.position - hub, Vector3.up).normalized;
        Vector3 spot = hub + way * 150;
        spot = new Vector3(Mathf.Round((spot.x - 4) / 8) * 8 + 4, hub.y, Mathf.Round((spot.z - 4) / 8) * 8 + 4);
        Vector3 beside = spot + new Vector3(way.z, 0, -way.x) * 32;
        Lines("scroll -19");

        // An oxygen generator there is refused in the dark, with its alert.
        Lines("press BuildingSelectionBehaviour[buildingType=OxygenGenerator].SetSpawnBuilding", At(beside), "key Mouse0");
        Assert.Empty(Placed(BuildingTypesEnum.OxygenGenerator));
        Assert.True(Alerted("You cannot build in the darkness"));

        // A light beyond the hub's reach (80 + 120) is refused, with the invalid-placement alert.
        Lines("key Mouse1", "press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", At(hub + way * 260), "key Mouse0");
        Assert.True(Alerted("Invalid placement location"));

        // The light out there, a power line from the hub's side to it, the developer speed: the
        // drone builds both, the hub's grid powers the light and it lights the deposit.
        Lines(At(spot), "key Mouse0", "key Mouse1");
        BuildingModule light = Assert.Single(Placed(BuildingTypesEnum.IncandescentLight));
        Assert.False(light.Lit);
        Lines("key P", At(hub + way * 14), "key Mouse0", At(light.transform.position - way * 2), "key Mouse0", "key Mouse1", "key Mouse1", "key 9+0");
        Assert.True(host.RunUntil(() => deposit.Lit, 4000), "the light, built and powered, lit the deposit");
        Assert.Equal(light.RequiredPower, light.CurrentPower);
        Assert.True(light.FullyFunctional);

        // Now the oxygen generator is accepted there.
        Lines("press BuildingSelectionBehaviour[buildingType=OxygenGenerator].SetSpawnBuilding", At(beside), "key Mouse0", "key Mouse1");
        Assert.Single(Placed(BuildingTypesEnum.OxygenGenerator));
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void ALightHeldByATentacleIsNotDestroyedFromItsPanelAndTheAlertSaysWhy()
    {
        Start();
        // A light in front of the hub, selected, built at the developer speed.
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1", "mouse 960 420", "key Mouse0", "key 9+0");
        BuildingModule light = Assert.Single(Placed(BuildingTypesEnum.IncandescentLight));
        Assert.True(host.RunUntil(() => light.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 3000), "the drone built the light");

        // A threat wave from the console; the waves come until a tentacle holds the light.
        Lines("key BackQuote", "threatattack", "key BackQuote");
        Assert.True(host.RunUntil(() => sr.threatManager.buildingsToReceiveDOT.Contains(light), 6000), "a tentacle holds the light");

        // Its panel's destroy button: refused, with the alert, and the light stands.
        Assert.Same(light, sr.menuController.menuControllerClickableObject.currentBuildingModule);
        Assert.True(((UnityEngine.UI.Button)GameAssets.GetField(sr.menuController.menuControllerClickableObject, "destroyBuildingButton")).gameObject.activeSelf);
        Lines("press MenuControllerClickableObject.OnClickDestroyBuilding");
        Assert.True(Alerted("Cannot destroy building being attacked"));
        Assert.Contains(light, sr.buildingManager.buildingModules);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void TheDronesFetchOfALightsCostFloatsOnTheHudsSteelAndGlass()
    {
        Start();
        MenuControllerHUD hud = sr.menuController.menuControllerHUD;
        FloatingNumberUIItem steel = hud.steelStatUIItem.floatingNumberUIItem;
        FloatingNumberUIItem glass = hud.quartzGlassStatUIItem.floatingNumberUIItem;
        // The starting stock floated in as the game began: 80 steel, 40 quartz glass.
        Assert.True(steel.gameObject.activeSelf);
        Assert.Equal(new[] { "80", "40" }, new[] { steel.numberText.text, glass.numberText.text });

        // A light placed, the developer speed: when the drone takes its 5 steel and 5 quartz glass from
        // the stock, each floats as -5 by its HUD counter.
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1", "key 9+0");
        Assert.True(host.RunUntil(() => steel.numberText.text == "-5" && glass.numberText.text == "-5", 600), "the drone's fetch floated on the HUD");
        // The counter itself follows within its two-second refresh.
        Assert.True(host.RunUntil(() => hud.steelStatUIItem.statText.text == "75", 90), "the HUD's steel reads 75");
    }
}
