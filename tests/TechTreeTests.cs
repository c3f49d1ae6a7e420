using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Researching an item from the tech tree screen.</summary>
[Collection("Engine")]
public class TechTreeTests
{
    private static TechTreeItem Item(int id, float cost, params TechTreeItem[] prerequisites)
    {
        TechTreeItem item = ScriptableObject.CreateInstance<TechTreeItem>();
        item.itemID = id;
        item.itemState = ItemState.Unavailable;
        item.techTreeTierNum = 1;
        item.techTreeItemType = TechTreeItemType.Default;
        item.techTreeCategory = TechTreeCategory.Power;
        item.sciencePointCostToUnlock = cost;
        item.prerequisiteTechTreeItems = new List<TechTreeItem>(prerequisites);
        item.techTreeUnlock = new TechTreeUnlock[0];
        return item;
    }

    [Fact]
    public void ClickingAnAvailableItemPaysForItAndOpensTheItemsAfterIt()
    {
        TestWorld.Reset();
        TestWorld.Add<DeveloperMode>("DeveloperMode");
        SceneReferenceController sr = TestWorld.Add<SceneReferenceController>("SceneReferenceController");
        sr.gameAudioController = TestWorld.Add<GameAudioController>("GameAudioController");
        sr.gameAudioController.completeResearchAudio = TestWorld.Add<AudioSource>("CompleteResearchAudio");
        sr.menuController = TestWorld.Add<MenuController>("MenuController");
        MenuControllerTechTree screen = sr.menuController.menuControllerTechTree = TestWorld.Add<MenuControllerTechTree>("TechTreeCanvas");
        screen.menuController = sr.menuController;
        screen.currentSciencePointCountText = TestWorld.Add<Text>("ResearchData");
        screen.descriptionPanel = new GameObject("DescriptionPanel");
        screen.descriptionNameText = TestWorld.Add<Text>("Name");
        screen.descriptionText = TestWorld.Add<Text>("Description");
        screen.descriptionCostText = TestWorld.Add<Text>("Cost");
        screen.descriptionStatusText = TestWorld.Add<Text>("Status");
        TierGroupInfo tier = TestWorld.Add<TierGroupInfo>("Tier1");
        tier.UnlockTierParent = new GameObject("UnlockTier");
        tier.insufficientResearchObject = new GameObject("InsufficientResearch");
        screen.tierGroupInfos.Add(tier);

        TechTreeController techTree = sr.techTreeController = TestWorld.Add<TechTreeController>("TechTreeController");
        techTree.tierCosts = new[] { 0 };
        techTree.techTreeSCManager = ScriptableObject.CreateInstance<TechTreeSCManager>();
        TechTreeItem pumps = Item(0, 10f);
        techTree.techTreeSCManager.techTreeItems = new List<TechTreeItem> { pumps, Item(1, 50f, pumps) };
        techTree.TotalResearchData = 30f;
        techTree.TechTreeSetup();
        TechTreeItem first = techTree.allTechTreeItems[0];
        TechTreeItem second = techTree.allTechTreeItems[1];
        Assert.Equal((ItemState.Available, ItemState.Unavailable), (first.itemState, second.itemState));

        screen.OnClickButton(first);

        Assert.Equal((ItemState.Unlocked, ItemState.Available), (first.itemState, second.itemState));
        Assert.Equal(20f, techTree.TotalResearchData);
        Assert.Equal("20", screen.currentSciencePointCountText.text);
    }
}
