using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the specialist chances of the genomes selected for cloning as a pie chart: one slice per
/// specialist type, in the specialist's colour, each slice starting where the one before ended.
/// </summary>
public class PieChartInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;

    private float filledSoFar;

    public List<System.Object> CreateInventory<T>(List<T> objectList)
    {
        filledSoFar = 0f;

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
    /// Chances are percentages: image 0 is filled by the chance and turned to start where the
    /// previous slice ended, so chances of 30 and 50 fill 0.3 and 0.5, the second turned by 0.3 of a
    /// circle.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        inventoryItem.isLocked = false;

        SpecialistEffect specialistEffect = (SpecialistEffect)item;
        float fill = specialistEffect.specialistChance / 100f;

        inventoryItem.imagesItems[0].color = UIStyle.Instance.GetCrewSpecialistColour(specialistEffect.crewSpecialistType);
        inventoryItem.imagesItems[0].fillAmount = fill;
        inventoryItem.imagesItems[0].transform.localRotation = Quaternion.Euler(0f, 0f, -filledSoFar * 360f);

        filledSoFar += fill;
    }
}
