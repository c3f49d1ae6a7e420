/*
 * Fills stabiliser inventory slots with one entry per habitat, built from the first habitant in
 * each habitat. CreateInventory reuses queued slots or creates new ones, then passes each slot to
 * PopulateInventoryUIElements. That method sets rarity colours and the rarity sprite through
 * SetColoursAndSprites. It also writes the species name, the localised rarity, the population
 * count and the population as a rounded percentage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

public class StabiliserSpeciesInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;

    [HideInInspector] public StabiliserModule stabiliser;

    /// <summary>
    /// Queued slots are reused by index and new slots are created once the queue runs out. Extra
    /// queued slots are left as they are, and the base's listOfInventoryItems is returned.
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
        // Unlocks each slot it fills, including reused ones that may have been locked earlier.
        inventoryItem.isLocked = false;

        // Every entry must be a Habitat with at least one habitant. Otherwise the cast or
        // habitants[0] throws.
        Habitat habitat = (Habitat)item;

        SetColoursAndSprites(inventoryItem, habitat.habitants[0].AnimalDefinition.animalRarity);

        inventoryItem.textItemsTMP[0].text = LocalizationManager.Localize(habitat.habitants[0].AnimalDefinition.GetNameLocalisationKey());
        inventoryItem.textItemsTMP[1].text = RaritySwitch(habitat.habitants[0].AnimalDefinition.animalRarity);
        inventoryItem.textItemsTMP[2].text = $"{habitat.habitants[0].Population}/{habitat.habitants[0].MaxPopulation}";
        // Uses float division. Population 2 of MaxPopulation 3 gives 66.67, which shows as "67%".
        // A MaxPopulation of 0 yields Infinity or NaN rather than an exception.
        float percentage = ((float)habitat.habitants[0].Population / (float)habitat.habitants[0].MaxPopulation) * 100;
        inventoryItem.textItemsTMP[3].text = $"{Mathf.Round(percentage)}%";
    }

    /// <summary>
    /// Maps a rarity to its localisation key. Any value outside the four listed cases falls back to
    /// the Abundant text.
    /// </summary>
    string RaritySwitch(AnimalRarity rarity)
    {
        string key;

        switch(rarity)
        {
            case AnimalRarity.Abundant:
                key = "_ResourceRarityAbundantText";
                break;
            case AnimalRarity.Common:
                key = "_ResourceRarityCommonText";
                break;
            case AnimalRarity.Uncommon:
                key = "_ResourceRarityUncommonText";
                break;
            case AnimalRarity.Rare:
                key = "_ResourceRarityRareText";
                break;
            default:
                key = "_ResourceRarityAbundantText";
                break;
        }
        
        return LocalizationManager.Localize(key);
    }

    /// <summary>
    /// Images 0 and 2 take the highlighted shade, while images 1, 3 and 5 take the normal shade.
    /// Image 4 receives only the rarity sprite, so its colour is left as it is.
    /// </summary>
    void SetColoursAndSprites(InventoryItem inventoryItem, AnimalRarity rarity)
    {
        Color normalRarityColour = UIStyle.Instance.GetRarityColour(rarity, false);
        Color highlightedRarityColour = UIStyle.Instance.GetRarityColour(rarity, true);
        Sprite raritySprite = UIStyle.Instance.GetRaritySprite(rarity);


        inventoryItem.imagesItems[0].color = highlightedRarityColour;
        inventoryItem.imagesItems[1].color = normalRarityColour;
        inventoryItem.imagesItems[2].color = highlightedRarityColour;
        inventoryItem.imagesItems[3].color = normalRarityColour;
        inventoryItem.imagesItems[4].sprite = raritySprite;
        inventoryItem.imagesItems[5].color = normalRarityColour;
    }
}
