using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// Lists the chance of each specialist type for the genomes selected for cloning, with the
/// specialist's icon, colour and name.
/// </summary>
public class SkillListInventory : MonoBehaviour, IInventorySharedFunctionality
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
    /// Image 0 takes the specialist icon in the specialist colour, text 0 the specialist name and
    /// text 1 the chance as a percentage.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        inventoryItem.isLocked = false;

        SpecialistEffect specialistEffect = (SpecialistEffect)item;

        inventoryItem.imagesItems[0].sprite = UIStyle.Instance.GetSpecialistSprite(specialistEffect.crewSpecialistType);
        inventoryItem.imagesItems[0].color = UIStyle.Instance.GetCrewSpecialistColour(specialistEffect.crewSpecialistType);
        inventoryItem.textItemsTMP[0].text = LocalizationManager.Localize("_" + specialistEffect.crewSpecialistType);
        inventoryItem.textItemsTMP[1].text = Mathf.Round(specialistEffect.specialistChance) + "%";
    }
}
