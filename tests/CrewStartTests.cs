using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The crew jobs run from the start through the Host, as a player's scripted input drives
/// them: relations, the scenario's crew, crew life, assignment and cloning.</summary>
[Collection("Engine")]
public class CrewStartTests : StartTest
{
    // A mod's vitals hook prints the crew's average hunger and oxygen on each vitals tick.
    public CrewStartTests() : base(dataPath =>
    {
        Directory.CreateDirectory(dataPath + "/mods/CrewWatch/Scripts");
        File.WriteAllText(dataPath + "/mods/CrewWatch/BuildingData.json", "{\"modID\":\"1\"}");
        File.WriteAllText(dataPath + "/mods/CrewWatch/Scripts/hooks.lua",
            "function PopulationConsumeFoodExit() print('hunger ' .. crewManager:CalculateAverageCrewHunger() .. ', oxygen ' .. crewManager:CalculateAverageCrewOxygen()) end");
    })
    {
    }

    [Fact]
    public void ADecisionCostingRelationsQueuesTheLastDitchEventWithItsDemands()
    {
        // A scenario of three crew, none housed.
        Lines("press PersistantController.OnClickOpenCustomiseScenarioPanel", "press ScenarioManager.IncrementStartingCrew -9");
        host.Handle("press PersistantController.OnClickSaveScenarioSettingsAndStartNewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Lines("key Space");
        SceneReferenceController sr = SceneReferenceController.SR;
        float before = sr.crewRelationsManager.CurrentCrewRelationValue;
        Assert.True(before > sr.crewRelationsManager.lowThresold);

        // No event open: the decision does nothing.
        Lines("press MenuControllerCrewRelations.OnClickDecision 0");
        Assert.Equal(before, sr.crewRelationsManager.CurrentCrewRelationValue);

        Lines("key BackQuote", "event supplycrateevent", "key BackQuote", "hover", "press ObjectTag.OnClickCrewTag", "hover");
        Lines("press MenuControllerCrewRelations.OnClickDecision 0", "hover", "hover", "hover", "hover", "hover", "hover");
        Assert.Contains(sr.crewRelationsManager.allActiveAffectors, a => a.baseAffectAmount == -50);
        Assert.True(sr.crewRelationsManager.CurrentCrewRelationValue <= 10);
        LastDitchEvent lastDitch = (LastDitchEvent)sr.eventManager.currentActiveEvents.Concat(sr.eventManager.currentQueuedEvents).First(e => e is LastDitchEvent);
        Assert.Equal(3, lastDitch.allObjectiveTasks.Count);
        Assert.Contains("They demand:", lastDitch.eventActivateMessage.messageBodyTextKey);

        // Its tag opens the prompt with the demands (its body already localized); at 0 for five
        // minutes (the developer speed) the game is lost.
        Lines("press ObjectTag.OnClickCrewTag");
        Assert.StartsWith("The crew will not go on like this. They demand:", sr.menuController.menuControllerCrewRelations.promptDescriptionTMP.text);
        Assert.Contains("Build 1 living quarters", sr.menuController.menuControllerCrewRelations.promptDescriptionTMP.text);
        Lines("press MenuControllerCrewRelations.OnClickDecision 0", "key 9+0");
        Assert.Equal(0f, sr.crewRelationsManager.CurrentCrewRelationValue);
        Assert.False(sr.objectiveController.isFailedObjctive);
        host.RunUntil(() => sr.objectiveController.isFailedObjctive, 1200);
        Assert.True(sr.objectiveController.isFailedObjctive);
        Assert.Equal(string.Empty, exceptions);
    }
    [Fact]
    public void TheCustomisedScenarioStartsTheNewGameWithItsCrew()
    {
        // The panel opens, twelve crew become three.
        Lines("press PersistantController.OnClickOpenCustomiseScenarioPanel");
        MenuControllerGameStart menu = Object.FindObjectOfType<MenuControllerGameStart>();
        Assert.True(menu.secondLevelMenuObjects[(int)MainMenuPanelSelectionEnums.Beginning].activeInHierarchy);
        Lines("press ScenarioManager.IncrementStartingCrew -10", "press ScenarioManager.IncrementStartingCrew 1");
        Assert.Equal("3", menu.scenarioStartingCrewText.text);

        host.Handle("press PersistantController.OnClickSaveScenarioSettingsAndStartNewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Assert.Equal(3, SceneReferenceController.SR.crewManager.allCrew.Count);
        Assert.Equal(string.Empty, exceptions);
    }
    [Fact]
    public void CrewGetHungryEatAndStarveWhenTheFoodRunsOutAndTheGameIsLost()
    {
        // A scenario of four crew eats the starting food four times as fast; the engine's seed, as a
        // player's new game would draw it, decides their hunger, so how the high-quality food runs out.
        UnityEngine.Random.InitState(17);
        Lines("press PersistantController.OnClickOpenCustomiseScenarioPanel", "press ScenarioManager.IncrementStartingCrew -8");
        host.Handle("press PersistantController.OnClickSaveScenarioSettingsAndStartNewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Lines("key Space", "key 9+0");
        SceneReferenceController sr = SceneReferenceController.SR;
        Assert.Equal(4, sr.crewManager.allCrew.Count);
        Crew member = sr.crewManager.allCrew[0];
        float food = sr.resourceController.TotalFood;

        // Each meal fills the eater to within half a unit of his full hunger, the one that takes the
        // last high-quality food and the rest in low-quality food too.
        float[] hunger = sr.crewManager.allCrew.Select(c => c.vitalValues[CrewManager.HUNGER].currentValue).ToArray();
        Assert.True(host.RunUntil(() =>
        {
            for (int i = 0; i < hunger.Length; i++)
            {
                VitalInstance vital = sr.crewManager.allCrew[i].vitalValues[CrewManager.HUNGER];
                Assert.True(vital.currentValue <= hunger[i] || vital.currentValue >= vital.maxValue - 5, "a meal filled crew member " + i);
                hunger[i] = vital.currentValue;
            }
            return sr.resourceController.allResources[(int)ResourceType.HighQualityFood] == 0;
        }, 3000), "the high-quality food was eaten");

        Assert.True(host.RunUntil(() => sr.crewManager.CalculateAverageCrewHunger() > 0 && sr.crewManager.CalculateAverageCrewHunger() < sr.crewManager.hungryThreshold, 3000), "hunger fell");
        Assert.StartsWith("hunger ", LuaController.lua.GetLastLogEntry());
        Assert.True(host.RunUntil(() => sr.resourceController.TotalFood < food, 300), "the hungry crew ate");

        // The hub's air keeps them breathing; the food runs out and they starve.
        Assert.True(host.RunUntil(() => sr.objectiveController.isFailedObjctive, 9000), "all dead ends the game: " + sr.crewManager.allCrew.Count);
        Assert.Empty(sr.crewManager.allCrew);
        Assert.Equal(0f, sr.resourceController.TotalFood);
        Assert.Equal("_AlertHasDiedFoodText", member.crewDeathTypeLocalizationKey);
        Assert.Equal(string.Empty, exceptions);
    }
    [Fact]
    public void ACrewMemberPickedFromTheBuildingPanelsListIsRefusedWithoutATunnel()
    {
        NewGame();
        SceneReferenceController sr = SceneReferenceController.SR;
        Lines("press BuildingSelectionBehaviour[buildingType=FuelBurningGenerator].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1", "key 9+0");
        BuildingModule generator = sr.buildingManager.buildingModules.Last();
        Assert.Equal(BuildingTypesEnum.FuelBurningGenerator, generator.buildingType);
        Assert.True(host.RunUntil(() => generator.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 2000));

        // The generator's panel: its empty slot's add button opens the crew list; the crew member
        // picked from it has no way there (no tunnel to the hub), so stays in the hub.
        string errors = string.Empty;
        Application.LogCallback onError = (message, stack, type) => errors += type == LogType.Error ? message : string.Empty;
        Application.logMessageReceived += onError;
        Lines("mouse 980 460", "key Mouse0", "click AddCrew0");
        MenuControllerClickableObject panel = sr.menuController.menuControllerClickableObject;
        Assert.Same(generator, panel.currentBuildingModule);
        Assert.Same(generator.buildingRoles[0], panel.buildingRoleToFill);
        Lines("click AssignCrewRow");
        Application.logMessageReceived -= onError;
        Assert.Contains("Crew can't be assigned to building", errors);
        Crew member = Assert.Single(sr.crewManager.allCrew);
        Assert.Null(member.workplaceBuildingModule);
        Assert.Null(generator.buildingRoles[0].crewMemberInRole);
        Assert.Same(sr.buildingManager.centralHubModule, member.currentBuildingModule);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void TheCloningLabAndABatchWithNoGenomesAreRefusedWithoutALab()
    {
        NewGame();
        SceneReferenceController sr = SceneReferenceController.SR;
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 0", "press MenuControllerCloning.OnClickStartCloning");
        Assert.False(sr.menuController.menuControllerCloning.cloningLabPanel.activeInHierarchy);
        Assert.False(sr.cloningManager.creatingBatch);
        Assert.Single(sr.crewManager.allCrew);
        Assert.Equal(string.Empty, exceptions);
    }

}
