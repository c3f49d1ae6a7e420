/*
 * Fills sonar tower inventory slots with resources, showing more detail as the sonar tower's
 * unlock level rises. CreateInventory walks the list and hands each slot to
 * PopulateInventoryUIElements. That method calls GetSprite for the icon and fills three text
 * fields. At level 0 it shows only the category, at level 1 the resource name and amount, and from
 * level 2 the rarity as well.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization;

public class SonarTowerItemsInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;

    /// <summary>
    /// Reuses the queued slot at the same index while one exists and asks InventoryBase for a new
    /// slot after that. Queued slots past the end of the list are left as they are. The method
    /// returns the base's own listOfInventoryItems.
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

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        // The cast throws InvalidCastException unless every list entry is a Resource.
        inventoryItem.resource = (Resource)item;
        inventoryItem.textItems[0].text = "Unknown";
        inventoryItem.textItems[1].text = "Unknown";
        inventoryItem.textItems[2].text = "Unknown";

        GetSprite(inventoryItem.imagesItems[0], inventoryItem.resource);
        inventoryItem.textItems[0].text = LocalizationManager.Localize(SceneReferenceController.SR.menuController.menuControllerClickableObject.resourceCategoryTypeKeys[(int)inventoryItem.resource.resourceCategory]);
        if (SceneReferenceController.SR.sonarTowerManager.unlockLevel > 0)
        {
            inventoryItem.textItems[0].text = LocalizationManager.Localize(SceneReferenceController.SR.menuController.menuControllerClickableObject.resourceCategoryTypeKeys[(int)inventoryItem.resource.resourceCategory]);
        }
        // Trace: at unlockLevel 0, field 0 ends as the category name and fields 1 and 2 stay
        // "Unknown". At level 1, field 0 becomes the resource name and field 2 the amount. Field 1
        // stays "Unknown" until the next check.
        if (SceneReferenceController.SR.sonarTowerManager.unlockLevel > 0)
        {
            GetSprite(inventoryItem.imagesItems[0], inventoryItem.resource);
            inventoryItem.textItems[0].text = LocalizationManager.Localize(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(inventoryItem.resource.resourceType,false)].localizationKey);
            inventoryItem.textItems[2].text = inventoryItem.resource.ResourceAmount.ToString();
        }
        // From level 2 up, the rarity text replaces the "Unknown" in field 1.
        if (SceneReferenceController.SR.sonarTowerManager.unlockLevel > 1)
        {
            inventoryItem.textItems[1].text = LocalizationManager.Localize(SceneReferenceController.SR.menuController.menuControllerClickableObject.resourceRarityTypeKeys[(int)inventoryItem.resource.rarity]);
        }
    }

    /// <summary>
    /// Above level 0 the sprite comes from the resource's prefab entry, found by type; otherwise it
    /// is the generic sprite for the resource category. The enum value is used directly as the list
    /// index.
    /// </summary>
    public void GetSprite(Image image, Resource resource)
    {
        if (SceneReferenceController.SR.sonarTowerManager.unlockLevel > 0)
        {
            image.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(resource.resourceType,false)].resourceSprite;
        }
        else
        {
            image.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.allResourceTypeSprites[(int)resource.resourceCategory];
        }
        // The tint comes from the category at every unlock level, so even a fully revealed icon
        // keeps its category colour.
        image.color = SceneReferenceController.SR.resourceController.categoryColours[(int)resource.resourceCategory];
    }
    
}
