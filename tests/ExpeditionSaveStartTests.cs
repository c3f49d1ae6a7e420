using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// An expedition with a save between: an expedition quick-saved while under way and continued from
/// the main menu, and a far destination's set-up panel (more crew than a near one asks for).
/// </summary>
[Collection("Engine")]
public class ExpeditionSaveStartTests : StartTest
{
    string errors = string.Empty;

    public ExpeditionSaveStartTests()
    {
        // The engine's seed, as a player's new game would draw it: the world's destinations and the sub's luck.
        UnityEngine.Random.InitState(17);
        NewGame();
    }

    void OnError(string message, string stack, LogType type)
    {
        if (type == LogType.Error)
        {
            errors += message + "\n";
        }
    }

    [Fact]
    public void AnExpeditionQuickSavedUnderWayAndContinuedFromTheMenuGoesOnToItsBiomeAndComesBack()
    {
        ControllableUnit sub = Assert.Single(SceneReferenceController.SR.explorationManager.explorationSubs);
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 2", "click InventoryItem[expeditionObjectReferance=BiomeExpeditionDestination(Clone)]");
        Biome biome = SceneReferenceController.SR.menuController.menuControllerExploration.expeditionSetup.selectedExpeditionObject.destinationBiomeScriptableObject;
        int explored = biome.biomeUnlockAmount;
        Lines("click AddExpeditionCrew0", "click AssignExpeditionCrewRow", "click SharedButtonBehaviour[button=StartExpedition]", "press MenuControllerFullscreenMenus.CloseFullScreenPanels");
        Assert.True(sub.explorationSubmarineModule.expeditionActive);

        // Quick-saved on the way, then Exit to Menu and Continue: the sub, its crew and its target come back.
        Application.logMessageReceived += OnError;
        Lines("key F5", "key Escape", "click ExitToMenu");
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("Continue"), 300), "the main menu came up again");
        host.Handle("click Continue");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController != null && SceneReferenceController.SR.gameController.isGameLoopReady, 600), "the save loads");
        Lines("key Space", "key 9+0");
        SceneReferenceController sr = SceneReferenceController.SR;
        sub = Assert.Single(sr.explorationManager.explorationSubs);
        Assert.True(sub.explorationSubmarineModule.expeditionActive);
        Biome loaded = sub.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject;
        Assert.Equal(biome.Position, loaded.Position);
        Assert.Equal(sr.crewManager.allCrew.Single(), sub.explorationSubmarineModule.submarineRoles[0].crewMemberInRole);
        Application.logMessageReceived -= OnError;
        Assert.DoesNotContain("Could not find", errors);

        // The loaded expedition gets there, charts the biome once more and comes home.
        Assert.True(host.RunUntil(() => !sub.explorationSubmarineModule.expeditionActive, 3000), "the sub came back");
        Assert.Equal(explored + 1, loaded.biomeUnlockAmount);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void AFarDestinationsSetUpPanelOpensWithASlotForEachCrewMemberItAsksFor()
    {
        // A far destination (difficulty 4 or 5: four or five crew), as its row of the expedition screen opens
        // it once the sonar or a charted biome has tagged it. Few worlds hold one (the far biomes lie 500-700
        // from the centre, 400 across), so while this world has none a new game is begun with a next seed
        // (17's has none; of those after it, 24's is the first to hold one, a deposit 884 out).
        int difficulty = FarthestDifficulty();
        for (int seed = 24; difficulty < 4 && seed < 60; seed++)
        {
            Lines("key Escape", "click ExitToMenu");
            Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up again");
            UnityEngine.Random.InitState(seed);
            NewGame();
            difficulty = FarthestDifficulty();
        }
        Assert.True(difficulty >= 4, "a world holds a destination asking for more than three crew");
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 2", "press MenuControllerExpeditionSetup.OpenPanel ExpeditionObject[ExpeditionDifficulty=" + difficulty + "]");
        MenuControllerExpeditionSetup setup = SceneReferenceController.SR.menuController.menuControllerExploration.expeditionSetup;
        Assert.Equal(string.Empty, exceptions);
        Assert.Equal(difficulty, setup.selectedSubmarine.explorationSubmarineModule.submarineRoles.Count);

        // Its slots take crew: the first, the crew member.
        Lines("click AddExpeditionCrew0", "click AssignExpeditionCrewRow");
        Assert.Equal(SceneReferenceController.SR.crewManager.allCrew.Single(), setup.selectedSubmarine.explorationSubmarineModule.submarineRoles[0].crewMemberInRole);
    }

    /// <summary>The highest difficulty among the world's active destinations.</summary>
    static int FarthestDifficulty()
    {
        return Object.FindObjectsOfType<ExpeditionObject>().Where(e => e.gameObject.activeInHierarchy).Max(e => e.ExpeditionDifficulty);
    }
}
