using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// Lists the tasks of the objective selected in the message log, each with its description, its
/// progress when it counts something, and a tick once it is complete.
/// </summary>
public class ObjectiveTasksInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;

    public List<System.Object> CreateInventory<T>(List<T> objectList)
    {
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

        return inventoryBase.listOfInventoryItems;
    }

    /// <summary>
    /// Text 0 takes the task description, text 1 the tracked progress (empty when the task tracks
    /// no amount) and game object 0 is the completed tick.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        inventoryItem.isLocked = false;

        EventTaskBase task = (EventTaskBase)item;

        inventoryItem.textItemsTMP[0].text = LocalizationManager.Localize(task.shortDescriptionKey);
        inventoryItem.textItemsTMP[1].text = task.trackedRequiredAmount > 0
            ? task.trackedCurrentAmount + "/" + task.trackedRequiredAmount
            : string.Empty;
        inventoryItem.gameObjects[0].SetActive(task.IsTaskComplete);
    }
}
