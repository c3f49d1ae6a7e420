using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Lights and darkness, power to lit buildings, lenses (issue 16's jobs 18 and 22).</summary>
[Collection("Engine")]
public class LensLightTests
{
    static BuildingModule Building(string name, BuildingManager buildings, Vector3 position)
    {
        BuildingModule building = TestScene.Component<BuildingModule>(name);
        building.transform.position = position;
        building.builtOrderID = buildings.buildingModules.Count;
        buildings.buildingModules.Add(building);
        return building;
    }

    [Fact]
    public void BuildingAndDepositInALightsReachAreLitAndTheBuildingPoweredOnesOutsideStayDark()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(UpgradeController), typeof(BuildingManager), typeof(PowerManager),
            typeof(PowerPriorityManager), typeof(PowerGridManager), typeof(AreaLightManager), typeof(ResearchManager), typeof(OxygenGridManager), typeof(OxygenManager), typeof(ResourceController), typeof(MenuController), typeof(MenuControllerLenses), typeof(LensController), typeof(BiomeController), typeof(DeveloperMode), typeof(ResourceManager), typeof(GameController));
        sr.gameController.enabled = false;
        // An empty stockpile, one entry per resource type (as ResourceController.Initialise sets it up).
        sr.resourceController.allResources = new ObservableCollection<float>(new float[Enum.GetValues(typeof(ResourceType)).Length]);
        BuildingManager buildings = sr.buildingManager;
        // The power lens panel's grid button: a button with its caption.
        Button gridButton = GameAssets.ViewPrefab<Button>("PowerGridButton");
        new GameObject("Caption").AddComponent<Text>().transform.SetParent(gridButton.transform, false);
        sr.menuController.menuControllerLenses.powerGridButtonPrefab = gridButton.gameObject;

        // A working lamp at the origin reaching 40 units, and a generator beside it.
        BuildingModule lamp = Building("Lamp", buildings, Vector3.zero);
        LightModule light = lamp.gameObject.AddComponent<LightModule>();
        light.lightSettingsSC = ScriptableObject.CreateInstance<LightSettingsSC>();
        light.lightSettingsSC.lightSettings.placeableRange = 40;
        lamp.lightModule = light;
        TestWorld.Set(light, "buildingModule", lamp);
        lamp.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        sr.areaLightManager.AddAreaLight(lamp);

        BuildingModule generator = Building("Generator", buildings, new Vector3(16, 0, 0));
        generator.ignoreEfficiency = true;
        PowerGeneratorModule module = generator.gameObject.AddComponent<PowerGeneratorModule>();
        Wiring.ApplySerializerDefaults(module);
        module.buildingModule = generator;
        generator.powerGeneratorModule = module;
        module.MaxPowerOutput = 20;
        module.GeneratorState = BuildingProductionState.Active;
        generator.buildingEfficiencyScore = 100;
        generator.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        sr.powerGridManager.CreateNewGrid(generator);

        // Two labs needing 5 power, on the generator's grid: one near the lamp, one far out.
        List<BuildingModule> labs = new List<BuildingModule>();
        foreach (Vector3 position in new[] { new Vector3(24, 0, 0), new Vector3(660, 0, 660) })
        {
            BuildingModule lab = Building("Lab", buildings, position);
            lab.requiresPower = true;
            lab.RequiredPower = 5;
            lab.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
            sr.powerGridManager.AddBuildingToGrid(generator.powerGridRef, lab, false);
            sr.areaLightManager.AddBuildingToLight(lab);
            labs.Add(lab);
        }
        sr.powerPriorityManager.UpdatePowerSystem();

        // Iron deposits on the resource layer, one in the lamp's reach and one beyond it.
        sr.areaLightManager.resourceLayer = 1 << 10;
        List<Resource> deposits = new List<Resource>();
        foreach (Vector3 position in new[] { new Vector3(0, 0, 30), new Vector3(0, 0, 90) })
        {
            Resource iron = TestScene.Component<Resource>("Iron");
            iron.tag = "Resource";
            iron.gameObject.layer = 10;
            iron.transform.position = position;
            iron.gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 8, 8);
            deposits.Add(iron);
        }
        sr.areaLightManager.CheckResourceRanges();

        Assert.True(deposits[0].Lit);
        Assert.True(deposits[0].isDiscovered);
        Assert.Contains(deposits[0], sr.resourceManager.litResources);
        Assert.False(deposits[1].Lit);
        Assert.True(labs[0].Lit);
        Assert.Contains(labs[0], light.buildingsInRange);
        Assert.Equal(5f, labs[0].CurrentPower);
        Assert.False(labs[1].Lit);
        Assert.DoesNotContain(labs[1], light.buildingsInRange);
        Assert.Equal(0f, labs[1].CurrentPower);
    }
}
