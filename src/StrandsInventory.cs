/*
 * Lists objective event strands, one slot per strand, with the strand name, progress and selection
 * wiring. CreateInventory reuses queued slots or creates new ones, then has
 * PopulateInventoryUIElements fill each one. Clicking a slot tells the messaging system to display
 * that strand and marks the slot selected in InventoryBase.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class StrandsInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;
    public MenuControllerMessagingSystem menuControllerMessaging;

    //colors
    [SerializeField] List<Color> textColors;

    /// <summary>
    /// Reuses the queued slot at each index while one exists and creates slots after that. It
    /// returns the base's listOfInventoryItems.
    /// </summary>
    public List<System.Object> CreateInventory<T>(List<T> objectList)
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

        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object strand, int inventoryIndex)
    {
        ObjectiveEventStrand objectiveEventStrand = (ObjectiveEventStrand)strand;

        inventoryItem.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize(objectiveEventStrand.eventStrandNameKey);
        // All three name fields get the same localised strand name.
        inventoryItem.textItemsTMP[1].text = inventoryItem.textItemsTMP[0].text;
        inventoryItem.textItemsTMP[2].text = inventoryItem.textItemsTMP[0].text;

        // The two listeners run in the order they were added: display the strand first, then
        // select the slot by its index.
        inventoryItem.inventoryItemSelectionButton.onClick.AddListener( delegate
        {
            menuControllerMessaging.DisplaySelectedEventStrand(objectiveEventStrand);
        });

        inventoryItem.inventoryItemSelectionButton.onClick.AddListener( delegate
        {
            inventoryBase.SelectInventoryItem(inventoryIndex);
        });

        // A strand that is already selected is re-selected whenever the list is rebuilt. The match
        // is by reference.
        if (objectiveEventStrand == menuControllerMessaging.currentlySelectedObjectiveEventStrand)
            inventoryBase.SelectInventoryItem(inventoryIndex);

        // Shows progress as current step over total events, for example "2/5".
        inventoryItem.textItemsTMP[3].text = $"{objectiveEventStrand.currentStepInObjectiveStrand}/{objectiveEventStrand.objectiveEvents.Count}";
    }
}
