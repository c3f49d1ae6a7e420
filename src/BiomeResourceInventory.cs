using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// Lists the resources of a biome, with each resource's icon, name and total amount, in the
/// expedition setup. Amounts stay hidden until the biome has been explored.
/// </summary>
public class BiomeResourceInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;

    /// <summary>
    /// The biome whose resources are listed; set before CreateInventory.
    /// </summary>
    [HideInInspector] public Biome selectedBiomeReferance;

    /// <summary>
    /// Scans needed before a biome counts as explored and its amounts are shown.
    /// </summary>
    public int biomeScansToExplore = 3;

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
    /// Image 0 takes the resource icon, text 0 its name and text 1 its amount.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        inventoryItem.isLocked = false;

        ResourceCapacity resourceCapacity = (ResourceCapacity)item;
        PrefabManagerScriptableObject prefabs = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject;
        ResourcePrefab resourcePrefab = prefabs.resourcePrefabs[prefabs.GetResourceListIndex(resourceCapacity.resourceType)];

        inventoryItem.imagesItems[0].sprite = resourcePrefab.resourceSprite;
        inventoryItem.textItemsTMP[0].text = LocalizationManager.Localize(resourcePrefab.localizationKey);

        if (selectedBiomeReferance != null && selectedBiomeReferance.biomeUnlockAmount >= biomeScansToExplore)
        {
            inventoryItem.textItemsTMP[1].text = resourceCapacity.amount.ToString();
        }
        else
        {
            inventoryItem.textItemsTMP[1].text = "???";
        }
    }
}
