using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// Lists the resource deposits in range of the selected mining relay, with each deposit's icon,
/// name and remaining amount and the number of mining submarines assigned to it.
/// </summary>
public class MiningRelayResourceListing : MonoBehaviour, IInventorySharedFunctionality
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
    /// Image 0 takes the resource icon, text 0 its name, text 1 the amount left and text 2 the
    /// submarines the selected relay has assigned to it.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        inventoryItem.isLocked = false;

        MiningRelayListing listing = (MiningRelayListing)item;
        Resource resource = listing.resource;
        inventoryItem.resource = resource;

        PrefabManagerScriptableObject prefabs = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject;
        ResourcePrefab resourcePrefab = prefabs.resourcePrefabs[prefabs.GetIndex(resource.resourceType, false)];

        inventoryItem.imagesItems[0].sprite = resourcePrefab.resourceSprite;
        inventoryItem.textItemsTMP[0].text = LocalizationManager.Localize(resourcePrefab.localizationKey);
        inventoryItem.textItemsTMP[1].text = resource.resourceAmount.ToString();

        BuildingModule relay = SceneReferenceController.SR.clickController.clickedBuildingModule;
        if (relay != null && relay.miningRelayModule != null)
        {
            inventoryItem.textItemsTMP[2].text = relay.miningRelayModule.GetMiningSubsAssignedToResource(resource).Count.ToString();
        }
    }
}
