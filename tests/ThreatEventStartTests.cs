using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Threat damage and repair, fauna traps and the stabiliser, and emergent events, each from
/// the start through the start's Host as a player's input drives them.</summary>
[Collection("Engine")]
public class ThreatEventStartTests : StartTest
{
    [Fact]
    public void ATentacleHitLowersTheHubsIntegrityAndItsRepairRestoresIt()
    {
        NewGame();
        SceneReferenceController sr = SceneReferenceController.SR;
        BuildingModule hub = sr.buildingManager.centralHubModule;
        UnityEngine.UI.Text integrity = (UnityEngine.UI.Text)GameAssets.GetField(sr.menuController.menuControllerClickableObject, "buildingIntegrityText");
        // UV mode spares the lit stockpile; the dark hub's panel is open while the wave comes, and
        // the tentacle's hit, 10 a time, shows in it.
        Lines("press MenuControllerThreat.SetUVMode", "mouse 1000 640", "key Mouse0", "key BackQuote", "threatattack", "key BackQuote");
        Assert.Equal("100%", integrity.text);
        Lines("key 9+0");
        Assert.True(host.RunUntil(() => integrity.text == "90%", 180), "the tentacle's hit lowers the hub's integrity");
        Assert.True(host.RunUntil(() => sr.threatManager.buildingsToReceiveDOT.Count == 0, 300), "the wave ends");
        // The wave's two attacks (its most), each a tentacle rising from the building it attacks.
        Assert.Equal(2, Object.FindObjectsOfType<Animator>().Count(a => a.gameObject.name.StartsWith("TentacleAttack")));

        // The panel's repair button: a construction drone repairs the hub.
        host.Handle("press MenuControllerClickableObject.OnClickRepairBuilding");
        Assert.Equal(BuildingModule.BuildingIntegrityState.MarkedForRepair, hub.currentBuildingIntegrityState);
        Assert.True(host.RunUntil(() => integrity.text == "100%", 600), "the repair restores the hub");
        Assert.Equal(BuildingModule.BuildingIntegrityState.Normal, hub.currentBuildingIntegrityState);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void TheScenariosTwelveCrewBringAnEmergentEventAfterItsCooldownUnlessEventsAreStopped()
    {
        // The scenario's default crew, twelve: emergent events need more than eight.
        Lines("press PersistantController.OnClickOpenCustomiseScenarioPanel");
        host.Handle("press PersistantController.OnClickSaveScenarioSettingsAndStartNewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Lines("key Space");
        SceneReferenceController sr = SceneReferenceController.SR;
        EventManager events = sr.eventManager;
        Assert.Equal(12, sr.crewManager.allCrew.Count);

        // A mistyped command does nothing. Stopped, none comes in twice the 60 s cooldown (at the
        // developer speed); resumed, one does.
        Lines("key BackQuote", "toggleemergentevent", "toggleemergentevents", "key BackQuote", "key 9+0");
        Assert.False(events.emergentEventsActive);
        host.RunUntil(() => false, 360);
        Assert.Empty(events.currentEmergentEvents);
        Lines("key BackQuote", "toggleemergentevents", "key BackQuote");
        Assert.True(host.RunUntil(() => events.currentEmergentEvents.Count > 0, 400), "the event comes after its cooldown");
        EmergentEvent supplies = Assert.Single(events.currentEmergentEvents);
        Assert.Equal(200, supplies.eventID);
        Assert.Contains(events.eventObjectTags, t => t.associatedEventUID.Contains(supplies.uniqueID));

        // The hub's tag holds the strand's first objective (and, once crew relations fall to 10,
        // the last-ditch event) before it: each is opened in turn and its prompt closed.
        float coal = sr.resourceController.allResources[(int)ResourceType.Coal];
        Lines("click ObjectTag");
        Assert.Equal(100, events.currentActiveEvents[0].eventID);
        for (int i = 0; i < 2 && !events.currentActiveEvents.Contains(supplies); i++)
        {
            Lines("press MenuControllerCrewRelations.DeactivatePromptTextCanvas", "click ObjectTag");
        }
        // Its decision gives 10 coal.
        Assert.Contains(supplies, events.currentActiveEvents);
        Lines("press MenuControllerCrewRelations.OnClickDecision 0");
        Assert.Equal(coal + 10, sr.resourceController.allResources[(int)ResourceType.Coal]);
        Assert.Same(supplies, Assert.Single(events.completedEvents));
        Assert.Equal(string.Empty, exceptions);
    }
}
