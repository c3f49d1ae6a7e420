/*
 * Fills a list of cloning-lab slots from BuildingModule data. It uses the same reuse-or-create
 * walk over inventoryBase as the other inventories, and writes the module's localized name and its
 * vat count into each slot.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CloningLabsInventory : MonoBehaviour, IInventorySharedFunctionality {

    public InventoryBase inventoryBase;

    public MenuControllerCloning controllerFullScreenResearchPanel;

    public List<object> CreateInventory<T>(List<T> objectList) {
        for (int i = 0; i < objectList.Count; i++) {
            if (inventoryBase.queuedSlots.Count > i) {
                InventoryItem inventoryItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            } else {
                InventoryItem inventoryItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            }
        }
        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object item, int inventoryIndex) {
        // The item must be a BuildingModule with a cloningLabModule.
        BuildingModule buildingModule = (BuildingModule)item;
        inventoryItem.textItems[0].text = Assets.SimpleLocalization.LocalizationManager.Localize(buildingModule.objectName);
        // Both numbers read numOfCloningVats, so a lab with 4 vats shows "4/4".
        inventoryItem.textItems[1].text = string.Format("{0}/{1}", buildingModule.cloningLabModule.numOfCloningVats, buildingModule.cloningLabModule.numOfCloningVats);
    }


}
