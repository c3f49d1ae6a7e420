/*
 * Lists the resources still needed for construction, one slot per ResourceCapacity. Each slot
 * shows the resource sprite, the resource type's enum name and the amount. Queued slots are reused
 * by index and new slots are created after that.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class WaitingConstructionInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;
    /// <summary>
    /// An empty list creates nothing and returns the base's listOfInventoryItems as it is. Extra
    /// queued slots are left untouched.
    /// </summary>
    public List<System.Object> CreateInventory<T>(List<T> objectList)
    {
        int i = 0;

        if (objectList.Count > 0)
        {
            for (int j = 0; j < objectList.Count; j++)
            {
                if (inventoryBase.queuedSlots.Count > j)
                {
                    InventoryItem queueItem = inventoryBase.GetInventoryItem(j);
                    PopulateInventoryUIElements(queueItem, objectList[j], j);
                }
                else
                {
                    InventoryItem constructionItem = inventoryBase.CreateInventorySlot(objectList[j]);
                    PopulateInventoryUIElements(constructionItem, objectList[j], j);
                }
                i++;
            }
        }
        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        // Every entry must be a ResourceCapacity, or the cast throws.
        ResourceCapacity resourceStorage = (ResourceCapacity)item;
        inventoryItem.imagesItems[0].sprite = UIStyle.Instance.GetResourceSprite(resourceStorage.resourceType);
        // Writes the raw enum name, not localised text.
        inventoryItem.textItemsTMP[0].text = resourceStorage.resourceType.ToString();
        inventoryItem.textItemsTMP[1].text = resourceStorage.amount.ToString();
    }
}
