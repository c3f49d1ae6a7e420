/*
 * Fills a search inventory by reusing queued slots or creating new ones. The population step
 * leaves every slot untouched. The two list-type flags are reset after each build.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DataKeys;

public class SubSearchInventory : MonoBehaviour, IInventorySharedFunctionality
{
    [SerializeField] InventoryBase inventoryBase;
    [SerializeField] MenuControllerClickableObject menuControllerClickableObject;

    /// <summary>
    /// Both flags are set back to false at the end of every CreateInventory, so a value set
    /// beforehand applies to one build only.
    /// </summary>
    public bool isGenomeList;
    public bool isResourceList;

    
    public List<System.Object> CreateInventory<T> (List<T> objectList)
    {
        for (int i = 0; i < objectList.Count; i++)
        {
            if (inventoryBase.queuedSlots.Count > i) 
            {
                InventoryItem queuedTechItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(queuedTechItem, objectList[i], i);
            }
            else 
            {
                InventoryItem newTechItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(newTechItem, objectList[i], i);
            }
        }

        isGenomeList = false;
        isResourceList = false;

        return inventoryBase.listOfInventoryItems;
    }
    

    /// <summary>
    /// Intentionally empty. Slots are created or reused, but nothing is written into them.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex) 
    {
    }
}
