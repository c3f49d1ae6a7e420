/*
 * Lists the events of the selected objective strand as message slots and marks the strand's
 * current step. CreateInventory first reads the scene's currently selected strand into
 * parentEventBase, and every populate call compares its index against that strand's
 * currentStepInObjectiveStrand. The current step's slot is selected and its message, tasks and
 * strand description are pushed to the messaging menu. Every slot gets click handlers that repeat
 * that selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

public class MessagesInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;
    public ObjectiveTasksInventory objectiveTasksInventory;
    public MenuControllerMessagingSystem menuControllerMessaging;
    [SerializeField] ObjectiveEventStrand parentEventBase;
    public List<Sprite> messageIcons;
    [SerializeField] List<Color> textColors;

    public List<object> CreateInventory<T>(List<T> objectList)
    {
        // This is refreshed on every CreateInventory call. PopulateInventoryUIElements reads it
        // for step comparison, so calling it on its own uses whatever strand was stored last.
        parentEventBase = SceneReferenceController.SR.menuController.menuControllerMessagingSystem.currentlySelectedObjectiveEventStrand;
        for (int i = 0; i < objectList.Count; i++)
        {
            if (inventoryBase.queuedSlots.Count > i)
            {
                InventoryItem inventoryItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            }
            else
            {
                InventoryItem inventoryItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            }
        }

        return inventoryBase.listOfInventoryItems;
    }


    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object objective, int inventoryIndex)
    {
        
        EventBase eventStrand = objective as EventBase;

        // currentStepInObjectiveStrand is 1-based here. With step 3, index 2 is current, and
        // indices 3 and up are later steps and show gameObjects[1].
        if(inventoryIndex > parentEventBase.currentStepInObjectiveStrand - 1)
        {
            inventoryItem.gameObjects[1].SetActive(true);
        }
        else
        {
            inventoryItem.gameObjects[1].SetActive(false);
        }

        // When several items match, the last one populated drives the message display. Only the
        // item at index step - 1 matches, so at most one slot is auto-selected.
        if(inventoryIndex == parentEventBase.currentStepInObjectiveStrand - 1)
        {
            inventoryBase.SelectInventoryItem(inventoryIndex);
            menuControllerMessaging.GetAllObjectiveTasksInEvent(menuControllerMessaging.GetMostRecentVersionOfEvent(eventStrand));
            menuControllerMessaging.DisplayMessage(eventStrand.eventActivateMessage, eventStrand);
            if (eventStrand.parentObjectiveEventStrand == null)
            {
                // A top-level event has no parent strand, so the description comes from the
                // currently selected strand instead.
                menuControllerMessaging.objectiveStrandDescriptionTMP.text = LocalizationManager.Localize(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.currentlySelectedObjectiveEventStrand.eventStrandDescriptionKey);
            }
            else
            {
                menuControllerMessaging.objectiveStrandDescriptionTMP.text = LocalizationManager.Localize(eventStrand.parentObjectiveEventStrand.eventStrandDescriptionKey);
            }
        }

        inventoryItem.textItemsTMP[0].text = LocalizationManager.Localize(eventStrand.eventActivateMessage.messageHeaderTextKey, eventStrand.eventActivateMessage.messageHeaderTextValuesForInjection);
        inventoryItem.textItemsTMP[1].text = inventoryItem.textItemsTMP[0].text;

        // These listeners are added without clearing first. InventoryBase.ClearInventory removes
        // selection button listeners, so clearing before rebuilding keeps clicks from firing
        // several copies.
        inventoryItem.inventoryItemSelectionButton.onClick.AddListener(() => menuControllerMessaging.DisplayMessage(eventStrand.eventActivateMessage, eventStrand));
        inventoryItem.inventoryItemSelectionButton.onClick.AddListener(() => inventoryBase.SelectInventoryItem(inventoryIndex));
        inventoryItem.inventoryItemSelectionButton.onClick.AddListener(() => menuControllerMessaging.GetAllObjectiveTasksInEvent(menuControllerMessaging.GetMostRecentVersionOfEvent(eventStrand)));

        if(eventStrand.isCompleted)
        {
            inventoryItem.gameObjects[0].SetActive(true);
        }
        else
        {
            inventoryItem.gameObjects[0].SetActive(false);
        }

        // Stored on the slot so InventoryBase.ClearQueuedSlotItemData can null it later.
        inventoryItem.message = eventStrand.eventActivateMessage;

        // This is overwritten for every item, so after CreateInventory it holds the last event in
        // the list. The explicit cast throws if that event is not an ObjectiveEventBase.
        menuControllerMessaging.objectiveEventBase = (ObjectiveEventBase)eventStrand;
    }
}
