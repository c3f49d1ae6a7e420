using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// An expedition to a point of interest, from the start: the exploration sub goes to an undiscovered
/// site, its event comes up on arrival and is opened from the site's tag, and its decision sends the sub home.
/// </summary>
[Collection("Engine")]
public class PoiExpeditionStartTests : StartTest
{
    // The engine's seed, as a player's new game would draw it: the world's sites and the sub's luck.
    public PoiExpeditionStartTests() : base(dataPath => UnityEngine.Random.InitState(18))
    {
        NewGame();
    }

    [Fact]
    public void ASubAtASunkenShipBringsUpItsEventWhoseDecisionGivesCoalAndSendsTheSubHome()
    {
        SceneReferenceController sr = SceneReferenceController.SR;
        EventManager events = sr.eventManager;
        ControllableUnit sub = Assert.Single(sr.explorationManager.explorationSubs);
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 2", "press MenuControllerExpeditionSetup.OpenPanel ExpeditionObject[pointOfInterestType=SunkenShip]");
        PointOfInterest ship = sr.menuController.menuControllerExploration.expeditionSetup.selectedExpeditionObject.destinationPointOfInterest;
        Assert.Equal(PointOfInterestTypes.SunkenShip, ship.pointOfInterestType);
        Lines("click AddExpeditionCrew0", "click AssignExpeditionCrewRow", "click SharedButtonBehaviour[button=StartExpedition]", "press MenuControllerFullscreenMenus.CloseFullScreenPanels", "key 9+0");
        Assert.True(sub.explorationSubmarineModule.expeditionActive);
        Crew crew = Assert.Single(sr.crewManager.allCrew);

        // There: the ship's event is queued and its tag set on the site; the sub waits for it.
        Assert.True(host.RunUntil(() => events.currentPOIEvents.Count > 0, 3000), "the site's event came up");
        POIEvent found = Assert.Single(events.currentPOIEvents);
        Assert.Equal(300 + (int)PointOfInterestTypes.SunkenShip, found.eventID);
        Assert.Same(ship, found.pointOfInterest);
        Assert.Contains(events.eventObjectTags, t => t.associatedEventUID.Contains(found.uniqueID));
        host.RunUntil(() => false, 300);
        Assert.True(sub.explorationSubmarineModule.expeditionActive);
        Assert.False(sub.explorationSubmarineModule.expeditionCompleted);

        // Opened from its tag (the hub's tag holds the strand's first objective: opened and closed).
        Lines("click ObjectTag");
        for (int i = 0; i < 2 && !events.currentActiveEvents.Contains(found); i++)
        {
            Lines("press MenuControllerCrewRelations.DeactivatePromptTextCanvas", "click ObjectTag");
        }
        Assert.Contains(found, events.currentActiveEvents);

        // Its decision gives 10 coal, completes the site and sends the sub home.
        float coal = sr.resourceController.allResources[(int)ResourceType.Coal];
        Lines("press MenuControllerCrewRelations.OnClickDecision 0");
        Assert.Equal(coal + 10, sr.resourceController.allResources[(int)ResourceType.Coal]);
        Assert.Contains(found, events.completedEvents);
        Assert.Empty(events.currentPOIEvents);
        Assert.True(ship.poiCompleted);
        Assert.True(sub.explorationSubmarineModule.expeditionCompleted);
        Assert.True(host.RunUntil(() => !sub.explorationSubmarineModule.expeditionActive, 3000), "the sub came back");
        Assert.Contains(crew, sr.crewManager.allCrew);
        Assert.True(Vector3.Distance(sr.buildingManager.centralHubModule.transform.position, sub.transform.position) < 50);
        Assert.Equal(string.Empty, exceptions);
    }
}
