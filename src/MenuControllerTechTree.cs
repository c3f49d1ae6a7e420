/*
 * Drives the tech tree screen. Opening it refreshes the research data count and the tier markers.
 * A category tab rebuilds the item UI objects in the matching tier slots. Clicking an item shows
 * its description and, if the item is available and affordable, researches it. Research data is
 * held on the scene's TechTreeController, so every spend is followed by refreshing the count text
 * and the tier markers. spawnedUIObjects holds the UI objects of the category currently shown and
 * is emptied before each rebuild.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

/*
    This class can be found within the Tech Tree Canvas

    The MenuControllerTechTree class runs the tech tree screen. It opens and closes the screen,
        shows the research data the player holds, spawns the UI objects of a category's items into
        the tier slots, shows the description of the selected item and researches an available
        item when it is clicked and the player can pay its cost.

        It also marks the next tier that can be unlocked, and whether there is enough research
        data to unlock it.
*/
public class MenuControllerTechTree : MonoBehaviour
{
#region Variables
    // REFERENCE: MenuController.cs
    public MenuController menuController;

    public GameObject techTreeCanvas;
    public Text currentSciencePointCountText;

    [Header("Tiers")]
    public List<TierGroupInfo> tierGroupInfos = new List<TierGroupInfo>();

    [Header("Tech Tree Items")]
    public GameObject techTreeUIObjectPrefab;
    /// <summary>
    /// UI objects of the category currently shown; SpawnUIItems destroys them before spawning the
    /// next category.
    /// </summary>
    private readonly List<TechTreeUIObject> spawnedUIObjects = new List<TechTreeUIObject>();

    [Header("Description Panel")]
    public GameObject descriptionPanel;
    public Text descriptionNameText;
    public Text descriptionText;
    public Text descriptionCostText;
    public Text descriptionStatusText;
#endregion

    public void ToggleTechTreeCanvas()
    {
        // Flips visibility; the refresh below runs only when the canvas has just been opened.
        techTreeCanvas.SetActive(!techTreeCanvas.activeSelf);

        if (techTreeCanvas.activeSelf)
        {
            currentSciencePointCountText.text = SceneReferenceController.SR.techTreeController.TotalResearchData.ToString();
            CheckTechTreeTiers();
        }
    }

    /// <summary>
    /// The first locked tier is the next one to unlock; it shows its next-unlock objects, and its
    /// insufficient-research object while its cost is more than the research data held.
    /// </summary>
    public void CheckTechTreeTiers()
    {
        TechTreeController techTreeController = SceneReferenceController.SR.techTreeController;
        bool nextTierFound = false;

        // Tiers are checked in list order, so the first locked entry of tierGroupInfos is the next
        // tier, whatever its tierNumber. E.g. unlocked, unlocked, locked, locked: the third gets
        // the markers and the fourth gets none.
        for (int i = 0; i < tierGroupInfos.Count; i++)
        {
            TierGroupInfo tierGroupInfo = tierGroupInfos[i];

            if (tierGroupInfo.TierUnlocked)
            {
                tierGroupInfo.SetNextUnlockUIGameobjects(false);
                tierGroupInfo.insufficientResearchObject.SetActive(false);
                continue;
            }

            // isNextTier is true only for the first locked tier; every later locked tier has its
            // markers turned off.
            bool isNextTier = !nextTierFound;
            nextTierFound = true;

            tierGroupInfo.SetNextUnlockUIGameobjects(isNextTier);
            // tierCosts is indexed by the tier's tierNumber, so it needs an entry for the number
            // of every locked tier.
            tierGroupInfo.insufficientResearchObject.SetActive(isNextTier &&
                techTreeController.TotalResearchData < techTreeController.tierCosts[tierGroupInfo.tierNumber]);
        }
    }

    /// <summary>
    /// Shows the items of one category: the UI objects of the category shown before are removed,
    /// and each item of this category gets a UI object in the tier slot at its tier, row and
    /// column, showing the item's state.
    /// </summary>
    public void SpawnUIItems(TechTreeCategory category)
    {
        // An item's back reference is cleared only if it still points at this UI object, so a
        // reference to another object is kept.
        for (int i = 0; i < spawnedUIObjects.Count; i++)
        {
            if (spawnedUIObjects[i].currentItem != null && spawnedUIObjects[i].currentItem.techTreeUIObjectRef == spawnedUIObjects[i])
            {
                spawnedUIObjects[i].currentItem.techTreeUIObjectRef = null;
            }
            Destroy(spawnedUIObjects[i].gameObject);
        }
        spawnedUIObjects.Clear();

        List<TechTreeItem> allTechTreeItems = SceneReferenceController.SR.techTreeController.allTechTreeItems;
        for (int i = 0; i < allTechTreeItems.Count; i++)
        {
            TechTreeItem item = allTechTreeItems[i];
            if (item.techTreeCategory != category)
            {
                continue;
            }

            TechTreeSlot slot = FindSlot(item);
            if (slot == null)
            {
                // An item with no matching slot is logged and skipped, and the rest of the
                // category is still shown.
                Debug.LogError("No tech tree slot for " + item.itemName + " (tier " + item.techTreeTierNum + ", row " + item.techTreeRowNumber + ", column " + item.techTreeColumnNumber + ")");
                continue;
            }

            TechTreeUIObject uiObject = Instantiate(techTreeUIObjectPrefab, slot.transform).GetComponent<TechTreeUIObject>();
            uiObject.currentItem = item;
            uiObject.itemID = item.itemID;
            uiObject.previousItemID = item.prerequisiteTechTreeItems;
            uiObject.ItemNameString = item.itemName;
            uiObject.costText.text = item.sciencePointCostToUnlock.ToString();
            // Unlock items use the building sprite; every other item type uses the upgrade sprite.
            uiObject.itemImage.sprite = item.techTreeItemType == TechTreeItemType.Unlock ? uiObject.buildingItemSprite : uiObject.upgradeItemSprite;

            // The slot, the item and the spawned list all hold the new object, so the next rebuild
            // can find it and clear the item's reference.
            slot.techTreeUIObject = uiObject;
            item.techTreeUIObjectRef = uiObject;
            spawnedUIObjects.Add(uiObject);

            // Any state other than Unlocked or Available shows the hidden UI.
            switch (item.itemState)
            {
                case ItemState.Unlocked:
                    uiObject.ActivateUnlockedUI();
                    break;
                case ItemState.Available:
                    uiObject.ActivateAvailableUI();
                    break;
                default:
                    uiObject.ActivateHiddenUI();
                    break;
            }
        }
    }

    /// <summary>
    /// The category tabs' handler: a tab passes its TechTreeCategory as an int and its items are
    /// shown.
    /// </summary>
    public void OnClickCategoryTab(int category)
    {
        // The int is cast without a check; a value that matches no item's category only removes
        // the old objects.
        SpawnUIItems((TechTreeCategory)category);
    }

    private TechTreeSlot FindSlot(TechTreeItem item)
    {
        // Linear search over every tier's slots. The first slot matching tier, row and column is
        // returned, and null means no slot matches.
        for (int i = 0; i < tierGroupInfos.Count; i++)
        {
            List<TechTreeSlot> slots = tierGroupInfos[i].slotPositions;
            for (int j = 0; j < slots.Count; j++)
            {
                if (slots[j].tierNumber == item.techTreeTierNum && slots[j].rowNumber == item.techTreeRowNumber &&
                    slots[j].columnNumber == item.techTreeColumnNumber)
                {
                    return slots[j];
                }
            }
        }

        return null;
    }

    public void SetDescriptionPanel(TechTreeItem item)
    {
        descriptionPanel.SetActive(true);
        descriptionNameText.text = item.itemName;
        descriptionText.text = item.itemDetailedDescription;
        descriptionCostText.text = item.sciencePointCostToUnlock.ToString();
        // Shows the enum name of the state, not a localized text.
        descriptionStatusText.text = item.itemState.ToString();
    }

    /// <summary>
    /// Shows the clicked item's description. An available item is also researched when the player
    /// holds its cost in research data, which is paid first (god mode skips the cost); otherwise
    /// an alert says there is not enough.
    /// </summary>
    public void OnClickButton(TechTreeItem item)
    {
        SetDescriptionPanel(item);

        // Items that are not Available only get their description shown.
        if (item.itemState != ItemState.Available)
        {
            return;
        }

        TechTreeController techTreeController = SceneReferenceController.SR.techTreeController;

        if (!DeveloperMode.DM.godMode)
        {
            if (techTreeController.TotalResearchData < item.sciencePointCostToUnlock)
            {
                menuController.menuControllerAlerts.AlertPanel("_NotEnoughSciencePointsText", OutcomePanels.Negative);
                return;
            }

            // The cost is subtracted before researching, so the count text below already shows the
            // lowered total.
            techTreeController.TotalResearchData -= item.sciencePointCostToUnlock;
        }

        techTreeController.ResearchTechnology(item.itemID);

        currentSciencePointCountText.text = techTreeController.TotalResearchData.ToString();
        // Spending may leave too little data for the next tier, so the markers are checked again.
        CheckTechTreeTiers();
    }
}
