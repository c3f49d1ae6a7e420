using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MiningTests
{
    [Fact]
    public void SubmarineMinesADepositDryAndDeliversTheOreToTheStockpile()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(ResourceController), typeof(ResourceManager), typeof(ControllableUnitManager),
            typeof(LensController), typeof(SonarTowerManager), typeof(TerrainUtilities), typeof(TerrainGridHandler), typeof(ObjectPlacement),
            typeof(MenuController), typeof(MenuControllerHUD), typeof(MenuControllerResources), typeof(MenuControllerBuilding), typeof(MenuGenerator));
        sr.controllableUnitManager.enabled = false;
        // The persistent controller comes from the main menu; only its new-game flags are read here.
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        sr.persistantController = persistent.AddComponent<PersistantController>();
        ResourceController stock = sr.resourceController;
        stock.startingStockpileLimit = 100;
        stock.Initialise(false);
        sr.terrainUtilities.terrainGridHandler.texMain = new Texture2D(8, 8);

        Resource deposit = TestScene.Component<Resource>("Iron deposit");
        deposit.resourceType = ResourceType.Iron;
        deposit.resourceAmount = 25;
        deposit.resourcePerTick = 10;
        deposit.resourceMineTime = 2;
        deposit.mineTimeRemaining = 2;
        sr.resourceManager.resourceList.Add(deposit);

        ControllableUnit sub = TestScene.Component<ControllableUnit>("Mining submarine");
        sub.enabled = false;
        sub.controllableUnitManager = sr.controllableUnitManager;
        MiningSubmarineModule mining = sub.gameObject.AddComponent<MiningSubmarineModule>();
        mining.controllableUnit = sub;
        mining.maxReourceCapacity = 50;
        sub.miningSubmarineModule = mining;
        mining.targetResourceToMine = deposit;

        // The mining state starts the work, the deliver state empties the hold at the stockpile.
        sub.StartCoroutine(mining.Mine(deposit.mineTimeRemaining));
        for (int i = 0; i < 10; i++)
        {
            EngineHost.Step(1f);
        }
        Assert.False(mining.isMining);
        Assert.Equal(25, Assert.Single(sub.allHoldingResources).amount);
        Assert.True(deposit == null);
        Assert.DoesNotContain(deposit, sr.resourceManager.resourceList);

        IControllable next = new ControllableUnitDeliverResourceState().OnUpdateState(sub);

        Assert.Equal(25f, stock.allResources[(int)ResourceType.Iron]);
        Assert.Empty(sub.allHoldingResources);
        Assert.Same(sr.controllableUnitManager.controllableUnitIdleState, next);
    }
}
