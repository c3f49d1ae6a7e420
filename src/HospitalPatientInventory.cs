/*
 * Fills pooled slots with each hospital patient's full name, current health percentage, 1-based
 * list position and days until discharge, reusing queued slots by index before creating new ones
 * through InventoryBase.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class HospitalPatientInventory : MonoBehaviour, IInventorySharedFunctionality
{
    //pop the patient info on the panel
    public InventoryBase inventoryBase;

    public List<object> CreateInventory<T>(List<T> objectList)
    {
        for (int i = 0; i < objectList.Count; i++)
        {
            // Existing queued slots are reused in order, and a new pooled slot is created only
            // past the end of the queue.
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

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object item, int inventoryIndex)
    {
        // Each entry must be a Crew, or the cast throws. The health value is read through
        // CrewManager.HEALTH as the key into vitalValues.
        Crew crew = (Crew)item;
        inventoryItem.textItems[0].text = string.Format("{0} {1}", crew.crewFirstName, crew.crewLastName);
        inventoryItem.textItems[1].text = string.Format("{0}%", crew.vitalValues[CrewManager.HEALTH].currentValue.ToString());
        // The index is shown 1-based, so the first patient reads 1.
        inventoryItem.textItems[2].text = (inventoryIndex + 1).ToString();
        inventoryItem.textItems[3].text = string.Format("{0} days", crew.hospitalBuildingModule.medicalBayModule.TimeRemainingUntilDischarge(crew));
    }

}
