using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// Lists the species a biome's scans have revealed, with each species' name, image and rarity, in
/// the expedition setup.
/// </summary>
public class AquaticLifeResourceInventory : MonoBehaviour, IInventorySharedFunctionality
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
    /// Text 0 takes the species name, image 0 the species image and image 1 the rarity sprite.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        inventoryItem.isLocked = false;

        AnimalDefinition animalDefinition = ((MenuControllerBiome.SpeciesInfo)item).animalDefinition;

        inventoryItem.textItemsTMP[0].text = LocalizationManager.Localize(animalDefinition.GetNameLocalisationKey());
        inventoryItem.imagesItems[0].sprite = animalDefinition.GetAnimalImage();
        inventoryItem.imagesItems[1].sprite = UIStyle.Instance.GetRaritySprite(animalDefinition.animalRarity);
    }
}
