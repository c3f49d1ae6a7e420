using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>Wildlife and events from the start, driven by a player's input through the start's Host:
/// wildlife, threat waves and UV mode, emergent events and decisions, objectives and tutorials.</summary>
[Collection("Engine")]
public class WildlifeEventStartTests : StartTest
{
    // The engine's seed, as a player's new game would draw it: the console fish's states, as the
    // frames see them, hang on it (unseeded, one run in four missed its first wander count).
    public WildlifeEventStartTests() : base(dataPath => UnityEngine.Random.InitState(16))
    {
        NewGame();
    }

    [Fact]
    public void ConsoleFishEntersWandersAndLeavesAndAnUnknownOneIsRefused()
    {
        WildlifeManager wildlife = SceneReferenceController.SR.wildlifeManager;
        // The colony's biome fills with its own fish up to the manager's number; only the console
        // spawns past it.
        Assert.True(host.RunUntil(() => wildlife.allAnimals.Count == wildlife.maxNumberOfAnimals, 300), "the biome's fish came");
        Lines("key BackQuote");
        Lines("spawnspecificfish nemo");
        Assert.True(wildlife.allAnimals.Count <= wildlife.maxNumberOfAnimals);
        List<AnimalInstance> present = new List<AnimalInstance>(wildlife.allAnimals);
        Lines("spawnspecificfish anglerfish");
        Lines("key BackQuote");
        // The console's fish is the first spawned after the command.
        AnimalInstance fish = wildlife.allAnimals.Except(present).OrderBy(a => a.animalInstanceID).First();
        Assert.Equal("Anglerfish", fish.animalDefinition.name);

        string states = string.Empty;
        host.RunUntil(() =>
        {
            string state = fish.currentStateString + (fish.currentStateString == "Wander" ? fish.wanderPositionsRemaining.ToString() : string.Empty);
            if (!states.EndsWith(state + " ", StringComparison.Ordinal))
            {
                states += state + " ";
            }
            return state == "Pooled";
        }, 9000);
        Assert.Equal("Enter Wander0 Wander3 Wander2 Wander1 Wander0 Leave Pooled ", states);
        // The pooled animal is dropped on the manager's next tick.
        Assert.True(host.RunUntil(() => !wildlife.allAnimals.Contains(fish), 60));
    }

    [Fact]
    public void WaveWithoutACountAttacksTheDarkHubAndUVModeSparesTheLitStockpile()
    {
        SceneReferenceController sr = SceneReferenceController.SR;
        BuildingModule hub = sr.buildingManager.centralHubModule;
        BuildingModule stockpile = sr.buildingManager.buildingModules.First(b => b.buildingType == BuildingTypesEnum.BuildingMaterialStockpile);
        UnityEngine.Audio.AudioMixer mixer = sr.persistantController.settingsManager.audioMixerGroup.audioMixer;
        mixer.GetFloat("SFXVolume", out float sfx);
        Lines("press MenuControllerThreat.SetUVMode");
        Assert.True(sr.threatManager.UVMode);
        // The player's sound-effects volume stays as it was.
        mixer.GetFloat("SFXVolume", out float sfxInUV);
        Assert.Equal(sfx, sfxInUV);
        Lines("key BackQuote");
        Lines("threatattack");
        Lines("key BackQuote");

        Assert.True(host.RunUntil(() => hub.UnderAttackFromThreat, 600), "the wave attacks the hub");
        Assert.False(hub.Lit);
        Assert.True(stockpile.Lit);
        Assert.False(stockpile.UnderAttackFromThreat);
        // The tentacle rises from the hub.
        Assert.Contains(hub.GetComponentsInChildren<Animator>(), a => a.gameObject.name == "TentacleAttackSmall(Clone)");
    }

    [Fact]
    public void ObjectiveStrandRunsInOrderAndTutorialsAreRaisedSelectedAndClosed()
    {
        SceneReferenceController sr = SceneReferenceController.SR;
        EventManager events = sr.eventManager;
        TutorialManager tutorials = sr.tutorialManager;
        MenuControllerTutorialPrompt prompt = sr.menuController.menuControllerTutorialPrompt;

        // A tutorial's button raises it once; an unknown id raises none.
        Lines("press MenuControllerTutorialPrompt.OnClickActivateTutorial 7");
        Assert.Null(tutorials.currentTutorial);
        Lines("press MenuControllerTutorialPrompt.OnClickActivateTutorial 1");
        Assert.Equal("SecondTutorial(Clone)", tutorials.currentTutorial.name);
        // The tutorial log from the full-screen menus opens on it; another is selected; it closes.
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 4");
        Assert.True(prompt.tutorialPromptCanvas.gameObject.activeSelf);
        Lines("press MenuControllerTutorialPrompt.OnClickTutorialSelection 0");
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("_TutorialMainHeader", Assets.SimpleLocalization.LocalizationManager.Localize("_FirstTutorialHeader")), prompt.tutorialHeaderText.text);
        Lines("press MenuControllerFullscreenMenus.CloseFullScreenPanels");
        Lines("press MenuControllerTutorialPrompt.CloseTutorialLogScreen");
        Assert.False(prompt.tutorialPromptCanvas.gameObject.activeSelf);

        // At the developer speed, the strand's first objective comes with its tag; opened from it, it
        // is pinned.
        Lines("key 9+0");
        Assert.True(host.RunUntil(() => events.eventObjectTags.Count > 0, 300), "the first objective is tagged");
        Lines("click ObjectTag");
        EventBase first = Assert.Single(events.currentActiveEvents);
        Assert.Equal(100, first.eventID);
        Assert.Contains(first, events.currentPinnedUIEvents);
        // Its message prompt, which holds the game, is closed.
        Lines("press MenuControllerCrewRelations.DeactivatePromptTextCanvas");
        // The message log shows its strand's description and the next objective, each in its own text.
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 3");
        MenuControllerMessagingSystem log = sr.menuController.menuControllerMessagingSystem;
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize(first.parentObjectiveEventStrand.eventStrandDescriptionKey), log.objectiveStrandDescriptionTMP.text);
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize(first.parentObjectiveEventStrand.objectiveEvents[1].eventActivateMessage.messageHeaderTextKey), log.nextObjectiveTMP.text);
        Lines("press MenuControllerFullscreenMenus.CloseFullScreenPanels");

        // Its 30 s timer completes it; the second is tagged, opened and completed in turn.
        Assert.True(host.RunUntil(() => events.completedEvents.Count == 1 && events.eventObjectTags.Count > 0, 600), "the second objective follows");
        Assert.Equal(100, events.completedEvents[0].eventID);
        Lines("click ObjectTag");
        Assert.Equal(101, Assert.Single(events.currentActiveEvents).eventID);
        Lines("press MenuControllerCrewRelations.DeactivatePromptTextCanvas");
        Assert.True(host.RunUntil(() => events.completedEvents.Count == 2, 600), "the second objective completes");
        Assert.Equal(101, events.completedEvents[1].eventID);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void EmergentEventQueuedFromTheConsoleIsOpenedFromItsTagAndItsDecisionGivesCoal()
    {
        SceneReferenceController sr = SceneReferenceController.SR;
        EventManager events = sr.eventManager;
        Lines("key BackQuote");
        Lines("toggleemergentevents");
        Assert.False(events.emergentEventsActive);
        Lines("event nosuchevent");
        Assert.Empty(events.currentQueuedEvents);
        Lines("event supplycrateevent");
        Lines("toggleemergentevents");
        Assert.True(events.emergentEventsActive);
        Lines("key BackQuote");
        EventBase supplies = Assert.Single(events.currentQueuedEvents);
        Assert.Equal(200, supplies.eventID);
        Assert.Contains(events.eventObjectTags, t => t.associatedEventUID.Contains(supplies.uniqueID));

        // The player opens it from its tag and takes its one decision: 10 coal.
        float coal = sr.resourceController.allResources[(int)ResourceType.Coal];
        Lines("click ObjectTag");
        Assert.Same(supplies, Assert.Single(events.currentActiveEvents));
        Lines("press MenuControllerCrewRelations.OnClickDecision 0");
        Assert.Equal(coal + 10, sr.resourceController.allResources[(int)ResourceType.Coal]);
        Assert.Same(supplies, Assert.Single(events.completedEvents));
        Assert.DoesNotContain(events.eventObjectTags, t => t.associatedEventUID.Contains(supplies.uniqueID));

        // A second one is tagged too (on the hub's tag, with the last-ditch event the first's cost
        // brought) and opens from it in turn.
        Lines("key BackQuote", "event supplycrateevent", "key BackQuote");
        EventBase again = events.currentQueuedEvents.Single(e => e.eventID == 200);
        Assert.Contains(events.eventObjectTags, t => t.associatedEventUID.Contains(again.uniqueID));
        Lines("click ObjectTag");
        for (int i = 0; i < 2 && !events.currentActiveEvents.Contains(again); i++)
        {
            Lines("press MenuControllerCrewRelations.DeactivatePromptTextCanvas", "click ObjectTag");
        }
        Assert.Contains(again, events.currentActiveEvents);

        // The message log opens.
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 3");
        Assert.True(sr.menuController.menuControllerMessagingSystem.messagingSystemCanvasGameObject.activeSelf);
        Assert.Equal(string.Empty, exceptions);
    }
}
