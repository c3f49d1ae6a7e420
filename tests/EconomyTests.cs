/*
 * Tests power sharing and research output on a colony hub assembled straight from components, with
 * no menus and no running game loop. Colony adds a fixed set of managers plus any extras a test
 * names, and initialises the stockpile. Building makes a discovered building of one type. Each
 * test then wires its modules by hand and sets the construction stages. It either steps the engine
 * in 0.1-second ticks or reads values directly before asserting.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Power and research.</summary>
[Collection("Engine")]
public class EconomyTests
{
    /// <summary>The hub with the stock (a new game's limits of 100) and the managers a finished building reaches.</summary>
    static SceneReferenceController Colony(params System.Type[] more)
    {
        // These managers are always present; the types passed in `more` are appended after them,
        // so a test adds only what its scenario touches.
        List<System.Type> managers = new List<System.Type> { typeof(ResourceController), typeof(BuildingManager), typeof(UpgradeController),
            typeof(PowerManager), typeof(PowerPriorityManager), typeof(PowerGridManager), typeof(OxygenGridManager), typeof(OxygenManager),
            typeof(ClickController), typeof(ObjectPlacement), typeof(MenuController), typeof(MenuControllerClickableObject), typeof(MenuControllerHUD),
            typeof(MenuControllerResources), typeof(MenuControllerBuilding), typeof(MenuGenerator), typeof(GameController) };
        managers.AddRange(more);
        SceneReferenceController sr = TestScene.Hub(managers.ToArray());
        // Unity calls no Update on a disabled component, so the game controller stays inert while
        // the tests step the engine themselves.
        sr.gameController.enabled = false;
        // The object is inactive before the component is added, so Unity runs none of the
        // persistent controller's Awake or Start.
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();
        // The HUD's stat items, which play the floating change numbers.
        MenuControllerHUD hud = sr.menuController.menuControllerHUD;
        hud.allStatUIItem.AddRange(new[] { hud.coalStatUIItem, hud.ironStatUIItem, hud.oilStatUIItem });
        // Set before Initialise(false), so the initialisation sees the limit.
        sr.resourceController.startingStockpileLimit = 100;
        sr.resourceController.Initialise(false);
        return sr;
    }

    /// <summary>
    /// Only the type and the discovered flag are set; callers attach their modules and choose the
    /// construction stage themselves.
    /// </summary>
    static BuildingModule Building(string name, BuildingTypesEnum type)
    {
        BuildingModule building = TestScene.Component<BuildingModule>(name);
        building.buildingType = type;
        building.isDiscovered = true;
        return building;
    }

    [Fact]
    public void AGeneratorPowersItsLineInBuildOrderAndAShortfallLeavesTheLastUnpowered()
    {
        // The power test needs more managers than Colony's base set, so it passes them in as
        // extras.
        SceneReferenceController sr = Colony(typeof(DeveloperMode), typeof(MenuControllerLenses), typeof(ResearchManager), typeof(DayCycleController),
            typeof(GameAudioController), typeof(CrewManager), typeof(CrewAssignmentManager));
        // The lens panel lists each grid as a button.
        GameObject gridButton = Example.GameAssets.ViewPrefab<UnityEngine.UI.Button>("PowerGridButton").gameObject;
        new GameObject("Text").AddComponent<UnityEngine.UI.Text>().transform.SetParent(gridButton.transform, false);
        sr.menuController.menuControllerLenses.powerGridButtonPrefab = gridButton;
        BuildingModule generator = Building("Steam generator", BuildingTypesEnum.SteamGenerator);
        // With efficiency ignored, the generator gives its full 10, which is why net power comes
        // out at 10 minus 12.
        generator.ignoreEfficiency = true;
        PowerGeneratorModule power = generator.gameObject.AddComponent<PowerGeneratorModule>();
        power.buildingModule = generator;
        power.MaxPowerOutput = 10;
        power.requiresFuel = true;
        power.resourceType = ResourceType.Coal;
        // Each burn takes 5 coal and lasts 60 seconds, so the 4 simulated seconds below start one
        // burn: coal goes from 20 to 15.
        power.amountOfResourceToUse = 5;
        TestWorld.Set(power, "fuelBurnTime", 60f);
        // The generator and the line each get an empty list before AddPowerLineModule links the
        // line to the generator.
        power.powerLineModules = new List<PowerLineModule>();
        generator.powerGeneratorModule = power;
        BuildingModule pylon = Building("Power line", BuildingTypesEnum.PowerLine);
        PowerLineModule line = pylon.gameObject.AddComponent<PowerLineModule>();
        line.buildingModule = pylon;
        line.powerLineModules = new List<PowerLineModule>();
        new GameObject("Spline").AddComponent<Dreamteck.Splines.SplineComputer>().transform.SetParent(pylon.transform, false);
        pylon.powerLineModule = line;
        power.AddPowerLineModule(line);
        BuildingModule lab = Building("Lab", BuildingTypesEnum.BasicResearchLab);
        BuildingModule farm = Building("Farm", BuildingTypesEnum.LowQualityFarm);
        BuildingModule farAway = Building("Far lab", BuildingTypesEnum.BasicResearchLab);
        // Only the lab and the farm are in the line's range. The far lab needs power but cannot be
        // reached, so the grid counts four buildings: generator, pylon, lab and farm.
        line.inRangeBuildingModules = new List<BuildingModule> { lab, farm };
        foreach (BuildingModule b in new[] { lab, farm, farAway })
        {
            b.requiresPower = true;
            // Three consumers at 6 each want 18, but only the 12 reachable ones count against the
            // 10 supplied.
            b.RequiredPower = 6;
        }
        foreach (BuildingModule b in new[] { generator, pylon, lab, farm, farAway })
        {
            // The ID is the list's count before the add, so the IDs run 0 to 4 in this order; the
            // lab (2) comes before the farm (3), and that order decides who is served when power
            // is short.
            b.builtOrderID = sr.buildingManager.buildingModules.Count;
            sr.buildingManager.buildingModules.Add(b);
            b.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        }
        generator.CalculateBuildingSkillScore();
        sr.resourceController.AddResource((int)ResourceType.Coal, 20);
        // The grid is built from the generator before the priority manager is initialised, so the
        // manager finds the grid already in place.
        sr.powerGridManager.CreateNewGrid(generator);

        sr.powerPriorityManager.Initialise(false);
        // 40 ticks of 0.1 s make 4 simulated seconds.
        for (int i = 0; i < 40; i++)
        {
            EngineHost.Step(0.1f);
        }

        PowerGrid grid = Assert.Single(sr.powerGridManager.allPowerGrids);
        Assert.Equal(4, grid.buildingModules.Count);
        // The lab gets its full 6 of the 10. The 4 that remain are less than the farm's 6, so the
        // farm gets nothing rather than a part.
        Assert.Equal((6f, 0f, 0f), (lab.CurrentPower, farm.CurrentPower, farAway.CurrentPower));
        // -2 is 10 supplied minus 6 + 6 demanded; the unpowered farm's demand still counts, while
        // the unreachable far lab's does not.
        Assert.Equal(-2f, sr.powerPriorityManager.netPower);
        Assert.Equal(15f, sr.resourceController.allResources[(int)ResourceType.Coal]);

        // The lab's panel: power off; its share goes to the farm on the next update.
        MenuControllerClickableObject panel = sr.menuController.menuControllerClickableObject;
        panel.currentBuildingModule = lab;
        // The toggle acts on whichever building the panel currently holds, which is why
        // currentBuildingModule is set first.
        panel.OnClickPowerToggle(false);
        for (int i = 0; i < 30; i++)
        {
            EngineHost.Step(0.1f);
        }

        // With the lab off, the farm receives the full 6.
        Assert.Equal((0f, 6f), (lab.CurrentPower, farm.CurrentPower));
    }

    [Fact]
    public void ALabUpgradeResearchedWhileTheLabIsBuiltDoublesItsScienceOnceItWorks()
    {
        SceneReferenceController sr = Colony(typeof(TechTreeController), typeof(MenuControllerTechTree));
        BuildingModule lab = Building("Research lab", BuildingTypesEnum.BasicResearchLab);
        lab.ignoreEfficiency = true;
        ResearchModule research = lab.gameObject.AddComponent<ResearchModule>();
        research.buildingModule = lab;
        TestWorld.Set(research, "baseSciencePerDay", 5f);
        lab.researchModule = research;
        sr.buildingManager.buildingModules.Add(lab);
        // While the lab is under construction its output is 0, even with a base rate of 5.
        lab.BuildingStage = BuildingModule.BuildingConstructionStage.UnderConstruction;
        Assert.Equal(0, research.CurrentScienceOutput);

        // The lab upgrade researched (building effectiveness, x2) multiplies every placed lab; each
        // read of the output recalculates it from the base rate, the upgrade applied.
        TechTreeUpgradeItem upgrade = ScriptableObject.CreateInstance<TechTreeUpgradeItem>();
        upgrade.itemID = 42;
        upgrade.techTreeItemType = TechTreeItemType.Upgrade;
        upgrade.techTreeUpgradeType = TechTreeUpgradeType.BuildingEffectivness;
        upgrade.techTreeUpgradeCategory = TechTreeUpgradeCategory.Percentage;
        upgrade.buildingToUpgrade = BuildingTypesEnum.BasicResearchLab;
        upgrade.upgradeMultiplier = 2;
        // The upgrade is put in the controller's list before its effect is applied.
        sr.techTreeController.allTechTreeItems.Add(upgrade);
        sr.techTreeController.TechnologyUnlockedEffect(upgrade);
        // Construction finishes only after the upgrade was researched, so the multiplier must
        // still reach a lab that was unfinished at the time.
        lab.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        lab.CalculateBuildingSkillScore();

        Assert.Equal(10, research.CurrentScienceOutput);
        // A second read still gives 10: the multiplier works on the base rate of 5, not on the
        // last output, so repeated reads do not compound into 20.
        Assert.Equal(10, research.CurrentScienceOutput);
    }
}
