/*
 * Fills a list of clone slots from CloneInfo data. CreateInventory walks the data list by index.
 * It reuses the slot from inventoryBase when queuedSlots already holds one at that index, and asks
 * inventoryBase to create a new slot otherwise. Each slot then goes to
 * PopulateInventoryUIElements, which hides every container on the slot and turns on only the one
 * that matches the clone's state. The list returned is inventoryBase.listOfInventoryItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CloneBatchInventory : MonoBehaviour, IInventorySharedFunctionality {

    public InventoryBase inventoryBase;

    public MenuControllerCloning menuControllerCloning;

    /// <summary>
    /// Read at indices 0 to 3 by PopulateInventoryUIElements, so it needs at least four entries.
    /// </summary>
    public Color[] textColours;

    /// <summary>
    /// With 3 clones and 2 queued slots, indices 0 and 1 reuse existing slots and index 2 creates
    /// one. Slots past objectList.Count are not touched here.
    /// </summary>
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
        // The item must be a CloneInfo; any other type throws at this cast.
        CloneInfo cloneInfo = (CloneInfo)item;
        // Disable all containers
        for (int i = 0; i < inventoryItem.gameObjects.Count; i++) {
            // Slots are reused, so without this reset the container from a slot's earlier state
            // would stay visible next to the new one.
            inventoryItem.gameObjects[i].SetActive(false);
        }
        //Complete Container
        if (cloneInfo.cloneState == CloneStates.Complete) {
            // A crew lifespan strictly above -1 shows the clone's lifespan in days; exactly -1 or
            // lower shows the ageless text.
            if (SceneReferenceController.SR.geneticModificationController.CalculateCrewLifeSpan() > -1.0f)
            {
                inventoryItem.textItems[1].text = Assets.SimpleLocalization.LocalizationManager.Localize("_LifespanDays", cloneInfo.cloneLifespan);
            }
            else
            {
                inventoryItem.textItems[1].text = Assets.SimpleLocalization.LocalizationManager.Localize("_AgelessCrew");
            }
            inventoryItem.gameObjects[0].SetActive(true);
            inventoryItem.textItems[0].text = string.Format("{0} {1}", cloneInfo.firstName, cloneInfo.surname);
            // specialistType is cast to int and used as an index into both MenuControllerCloning
            // arrays, so every enum value needs an entry there.
            inventoryItem.imagesItems[0].color = menuControllerCloning.fullGenomeColours[(int)cloneInfo.specialistType];
            inventoryItem.imagesItems[1].sprite = menuControllerCloning.specialistImages[(int)cloneInfo.specialistType];
            inventoryItem.textItems[1].color = textColours[0];
            inventoryItem.imagesItems[2].color = textColours[0];
            inventoryItem.imagesItems[3].color = textColours[2];
            inventoryItem.imagesItems[4].color = textColours[2];
        } else if (cloneInfo.cloneState == CloneStates.Failed) {
            // A failed clone shows a dash placeholder and uses colours 1 and 3 instead of 0 and 2.
            inventoryItem.textItems[1].text = "---";
            inventoryItem.textItems[1].color = textColours[1];
            inventoryItem.gameObjects[1].SetActive(true);
            inventoryItem.imagesItems[2].color = textColours[1];
            inventoryItem.imagesItems[3].color = textColours[3];
            inventoryItem.imagesItems[4].color = textColours[3];
        } else if (cloneInfo.cloneState == CloneStates.InProgress) {
            if (SceneReferenceController.SR.geneticModificationController.CalculateCrewLifeSpan() > -1.0f)
            {
                inventoryItem.textItems[1].text = Assets.SimpleLocalization.LocalizationManager.Localize("_LifespanDays", cloneInfo.cloneLifespan);
            }
            else
            {
                inventoryItem.textItems[1].text = Assets.SimpleLocalization.LocalizationManager.Localize("_AgelessCrew");
            }
            inventoryItem.textItems[1].color = textColours[2];
            inventoryItem.gameObjects[2].SetActive(true);
            inventoryItem.imagesItems[2].color = textColours[0];
            inventoryItem.imagesItems[3].color = textColours[2];
            inventoryItem.imagesItems[4].color = textColours[2];
            //gameObjects[3] is activated whenever Clone State is Not Started.
        } else if (cloneInfo.cloneState == CloneStates.Queued) {
            // A state other than the four checked here leaves every container hidden.
            inventoryItem.gameObjects[3].SetActive(true);
        }
    }
}
