using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Owns the slot pool for one panel. The panel is the IInventorySharedFunctionality component on
/// the same GameObject, and it is found in Awake.
/// </summary>
public class InventoryBase : MonoBehaviour
{
    //controls all the inventory settings, implements the interface that creates an inventory and specifies the object it creates
    public List<InventoryItem> inventorySlots; //these are the active inventory slots
    /// <summary>
    /// queuedSlots only ever grows and keeps every slot ever made. inventorySlots holds the slots
    /// shown since the last ClearInventory, in the order they were shown.
    /// </summary>
    public List<InventoryItem> queuedSlots; //once inventory is made it gets added to the queue for reuse
    public List<GameObject> inventoryGameObjects; //the physical inventory objects
    public List<object> listOfInventoryItems = new List<object>(); //List of game item objects to populate the inventory item
    public IInventorySharedFunctionality currentInventory; //The interface that  has been implemented
    public GameObject specificInventoryObject; //SPECIFIC inventory object
    public GameObject inventoryParent; //Inventory Object Parent
    /// <summary>
    /// Stays at -1 until a slot is selected, and ClearInventory does not reset it.
    /// </summary>
    public int indexOfHighlightedInventory = -1; //if an inventoryItem object is selected, keep track of the index to reselect it after its broken
    private SimpleObjectPooler pooler; //This is the UI Object Pooler

    public void Awake()
    {
        currentInventory = GetComponent<IInventorySharedFunctionality>();
        // CreateInventorySlot checks for a missing pooler as well, in case slots are requested
        // before Awake has run.
        if (pooler == null) { InitialiseUIObjectPool(); }
    }

    private void InitialiseUIObjectPool()
    {
        //Create a UI Object Pooler
        pooler = this.gameObject.AddComponent<SimpleObjectPooler>();

        //Set the UI Object Pooler list
        pooler.itemsToPool = new List<SimpleObjectPooler.Pool>()
        {
            new SimpleObjectPooler.Pool()
            {
                // Ten slots are made up front, and the pool grows past that because shouldExpand
                // is set.
                amountToPool = 10,
                objectToPool = specificInventoryObject,
                shouldExpand = true,
                tag = specificInventoryObject.name,
            },
        };

        //Setup the Pooler
        pooler.SetupPools(inventoryParent.transform);

    }

    public void CreateInventory<T>(List<T> objectList)
    {
        //Create The Actual Inventory Items that Fill the Inventory UI and Return the array of activated Inventory Items
        if(currentInventory != null)
        {
            // The returned list is thrown away, and without a panel component this does nothing.
            currentInventory.CreateInventory(objectList);
        }
    }

    public InventoryItem GetInventoryItem(int index)
    {

        // Indexes queuedSlots directly and adds the slot to inventorySlots again. Calling this
        // twice for one index without a clear in between lists the slot twice.
        InventoryItem item = queuedSlots[index];
        item.gameObject.SetActive(true);
        inventorySlots.Add(item);
        return item;
    }

    public InventoryItem CreateInventorySlot(object objectItem)
    {
        if (pooler == null) { InitialiseUIObjectPool(); }
        // The pool tag is the prefab name, which must match the tag used in
        // InitialiseUIObjectPool.
        InventoryItem newInventoryItem = pooler.GetPooledObject(specificInventoryObject.name, inventoryParent.transform.position, inventoryParent.transform.rotation).GetComponent<InventoryItem>();
        inventorySlots.Add(newInventoryItem);
        // Only new slots add their object here, so reused slots keep whatever object they first
        // got.
        listOfInventoryItems.Add(objectItem);
        queuedSlots.Add(newInventoryItem);
        newInventoryItem.gameObject.SetActive(true);
        return newInventoryItem;
    }

    /// <summary>
    /// The index is into inventorySlots, so it is only valid after this fill has added that slot.
    /// </summary>
    public void SelectInventoryItem(int index)
    {
        indexOfHighlightedInventory = index;
        ResetAllHighlights();
        HighlightSelectedInventoryItem(index);
    }

    public void HighlightSelectedInventoryItem(int index)
    {
        inventorySlots[index].inventoryItemHighlight.gameObject.SetActive(true);

        if (inventorySlots[index].requiresTextColourChange)
        {
            inventorySlots[index].inventoryItemTextToChangeColour.color = inventorySlots[index].selectedColor;
        }
    }

    public void ResetAllHighlights()
    {
        for (int i = 0; i < inventorySlots.Count; i++)
        {
            DisableHighlightAtIndex(i);
        }
    }

    public void DisableHighlightAtIndex(int index)
    {
        // Slots without a highlight object are skipped, but HighlightSelectedInventoryItem assumes
        // one exists.
        if (inventorySlots[index].inventoryItemHighlight != null)
        {
            inventorySlots[index].inventoryItemHighlight.gameObject.SetActive(false);
            if(inventorySlots[index].requiresTextColourChange)
            {
                inventorySlots[index].inventoryItemTextToChangeColour.color = inventorySlots[index].defaultColour;
            }
        }
    }

    /// <summary>
    /// Hides every queued slot and removes its selection listeners, but leaves the slot's data and
    /// listOfInventoryItems as they were. Use ClearQueuedSlotItemData for the data.
    /// </summary>
    public void ClearInventory()
    {
        ResetAllHighlights();

        //Clear Each Item Queue
        for(int j = 0; j < queuedSlots.Count; j++)
        {
            queuedSlots[j].gameObject.SetActive(false);
            if (queuedSlots[j].inventoryItemSelectionButton != null) 
            { 
                // Needed because MessagesInventory adds listeners on each fill without removing
                // the old ones.
                queuedSlots[j].inventoryItemSelectionButton.onClick.RemoveAllListeners(); 
            }
        }

        //Clear Inventory List
        inventorySlots.Clear();
    }

    public void ClearQueuedSlotItemData(int queuedSlotIndex)
    {
        // An out-of-range index logs a warning and returns instead of throwing.
        if (queuedSlotIndex < 0 || queuedSlots.Count <= queuedSlotIndex) {Debug.LogWarning("No inventory item at space "+queuedSlotIndex); return; }
        queuedSlots[queuedSlotIndex].animal = null;
        queuedSlots[queuedSlotIndex].crew = null;
        queuedSlots[queuedSlotIndex].controllableUnit = null;
        queuedSlots[queuedSlotIndex].destroyedSubmarine = null;
        queuedSlots[queuedSlotIndex].pointOfInterest = null;
        queuedSlots[queuedSlotIndex].resource = null;
        queuedSlots[queuedSlotIndex].message = null;
    }
}
