using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization;

/// <summary>
/// Lists the mining subs with their current state and what they hold; an empty-state panel shows
/// when there are none.
/// </summary>
public class MiningSubInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;
    [SerializeField] private GameObject noMiningSubsPanel;

    public List<System.Object> CreateInventory<T>(List<T> objectList)
    {
        // Queued slots beyond the new list length are cleared and hidden first, so the list can
        // shrink without leaving stale entries.
        for (int i = 0; i < inventoryBase.queuedSlots.Count; i++)
        {
            if (i >= objectList.Count)
            {
                inventoryBase.ClearQueuedSlotItemData(i);
                inventoryBase.queuedSlots[i].gameObject.SetActive(false);
            }
        }

        inventoryBase.inventorySlots.Clear();

        for (int i = 0; i < objectList.Count; i++)
        {
            if (inventoryBase.queuedSlots.Count > i)
            {
                InventoryItem queuedItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(queuedItem, objectList[i], i);
            }
            else
            {
                InventoryItem newItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(newItem, objectList[i], i);
            }
        }

        noMiningSubsPanel.SetActive(inventoryBase.inventorySlots.Count == 0);

        return inventoryBase.listOfInventoryItems;
    }

    /// <summary>
    /// Text 0 takes the sub's name (its type and its place in the list), text 1 its state and
    /// text 2 the amount it holds.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        ControllableUnit controllableUnit = (ControllableUnit)item;
        inventoryItem.controllableUnit = controllableUnit;

        int held = 0;
        for (int i = 0; i < controllableUnit.allHoldingResources.Count; i++)
        {
            held += controllableUnit.allHoldingResources[i].amount;
        }

        inventoryItem.textItems[0].text = LocalizationManager.Localize("_MiningSubTypeText") + " " + (inventoryIndex + 1);
        inventoryItem.textItems[1].text = controllableUnit.StateDescription;
        inventoryItem.textItems[2].text = held.ToString();
    }
}
