/*
 * Fills trap inventory slots with one row per bait entry and makes a click on each row update the
 * trap bait selection. CreateInventory walks the list by index, reusing InventoryBase's existing
 * slots before creating new ones. PopulateInventoryUIElements writes sprites, colours, the
 * localized name, genome stats and a click listener into fixed image and text indices of each
 * InventoryItem.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class FaunaTrapInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;
    /// <summary>
    /// The value for each row; PopulateInventoryUIElements unboxes items to this struct, so
    /// CreateInventory must receive InventoryInfo values or the cast throws InvalidCastException.
    /// </summary>
    public struct InventoryInfo
    {
        public int animalID;
        public AnimalDefinition def;
        public AnimalRarity rarity;
        public CrewSpecialistType genomeType;
        /// <summary>
        /// The count shown for this entry; when currentlyInUse is true the display adds one, so 4
        /// shows as 5.
        /// </summary>
        public int availableAnimals;
        public bool currentlyInUse;
    }


    public List<object> CreateInventory<T>(List<T> objectList)
    {
        // Index i reuses slot i when InventoryBase has more than i queued slots; otherwise a new
        // slot is created for the item. This loop does not touch slots past the list's length.
        for (int i = 0; i < objectList.Count; i++)
        {
            if (inventoryBase.queuedSlots.Count > i)
            {
                InventoryItem recycledInventoryItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(recycledInventoryItem, objectList[i], i);

            }
            else
            {
                InventoryItem newInventoryItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(newInventoryItem, objectList[i], i);
            }
        }
        // Returns InventoryBase's item list rather than building a new list here.
        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object item, int inventoryIndex)
    {
        FaunaTrapInventory.InventoryInfo faunaInfo = (FaunaTrapInventory.InventoryInfo)item;

        // active if bait in use
        if (faunaInfo.currentlyInUse)
        {
            // Image 0 marks a bait in use and is shown only in that case.
            inventoryItem.imagesItems[0].gameObject.SetActive(true);
        }
        else
        {
            inventoryItem.imagesItems[0].gameObject.SetActive(false);
        }

        //sprite for rarity
        inventoryItem.imagesItems[1].sprite = UIStyle.Instance.GetRaritySprite(faunaInfo.def.animalRarity);

        //set colours for rarity
        inventoryItem.imagesItems[1].color = UIStyle.Instance.GetRarityColour(faunaInfo.def.animalRarity, false);
        // Images 1 and 2 take the rarity colour with the last argument false and true
        // respectively, both from def's rarity rather than the struct's own rarity field.
        inventoryItem.imagesItems[2].color = UIStyle.Instance.GetRarityColour(faunaInfo.def.animalRarity, true);
        // set names
        AnimalDefinition definition = SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetAnimalDefinition(faunaInfo.animalID);
        // The name comes from a definition looked up by animalID through the wildlife manager, not
        // from faunaInfo.def; that looked-up definition also supplies all the genome stats below.
        inventoryItem.textItems[0].text = LocalizationManager.Localize(definition.GetNameLocalisationKey());

        // set genome icon
        inventoryItem.imagesItems[3].color = UIStyle.Instance.GetColour(UIColours.Black);
        // This switch sets the genome icon in image 3 from the entry's genomeType. Its colour for
        // image 4 is replaced further down whenever the definition's genome type matches one of
        // the four cases.
        switch (faunaInfo.genomeType)
        {
            case CrewSpecialistType.Generalist:
                inventoryItem.imagesItems[3].sprite = UIStyle.Instance.GetSprite(UISprites.Generalist);
                inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                break;
            case CrewSpecialistType.Scientist:
                inventoryItem.imagesItems[3].sprite = UIStyle.Instance.GetSprite(UISprites.Scientist);
                inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                break;
            case CrewSpecialistType.Engineer:
                inventoryItem.imagesItems[3].sprite = UIStyle.Instance.GetSprite(UISprites.Engineer);
                inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.Blue);
                break;
            case CrewSpecialistType.Explorer:
                inventoryItem.imagesItems[3].sprite = UIStyle.Instance.GetSprite(UISprites.Explorer);
                inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.DarkPurple);
                break;
        }

        //set amounts
        inventoryItem.textItems[1].text = definition.genomeData.GenomePotency.ToString() + "%";
        // Uses the same in-use rule as CustomDropdown.SetOptionsStyle: 2 available while in use
        // shows 3.
        inventoryItem.textItems[2].text = faunaInfo.currentlyInUse ? (faunaInfo.availableAnimals + 1).ToString() : faunaInfo.availableAnimals.ToString();
        inventoryItem.textItems[3].text = definition.genomeData.numberOfuses.ToString();
        inventoryItem.textItems[4].text = definition.genomeData.mutation.ToString() + "%";

        // set colours for genome background - select colours should be opposite, populating colours for fauna trap and collected genomes
        inventoryItem.imagesItems[3].color = UIStyle.Instance.GetColour(UIColours.Black);
        inventoryItem.textItems[1].color = UIStyle.Instance.GetColour(UIColours.Black);
        // Image 4's colour follows the definition's genome type, so it can differ from the icon
        // chosen above from faunaInfo.genomeType.
        switch (definition.genomeData.genomeSpecialistType)
        {
            case CrewSpecialistType.Generalist:
                inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                break;
            case CrewSpecialistType.Scientist:
                inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                break;
            case CrewSpecialistType.Engineer:
                inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.Blue);
                break;
            case CrewSpecialistType.Explorer:
                inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.DarkPurple);
                break;
        }

        // Negative uses turn the uses image and text red with a dark red backing; zero or more
        // keeps DAFFEA with a grey backing, so -1 is flagged and 0 is not.
        if (definition.genomeData.numberOfuses < 0)
        {
            inventoryItem.imagesItems[5].color = UIStyle.Instance.GetColour(UIColours.Red);
            inventoryItem.textItems[3].color = UIStyle.Instance.GetColour(UIColours.Red);
            inventoryItem.imagesItems[6].color = UIStyle.Instance.GetColour(UIColours.DarkRed);
        }
        else
        {
            inventoryItem.imagesItems[5].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            inventoryItem.textItems[3].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            inventoryItem.imagesItems[6].color = UIStyle.Instance.GetColour(UIColours.Grey);
        }

        // Any Mutation above zero is flagged red with a dark red backing; zero or below keeps the
        // normal colours.
        if (definition.genomeData.Mutation > 0)
        {
            inventoryItem.imagesItems[7].color = UIStyle.Instance.GetColour(UIColours.Red);
            inventoryItem.textItems[4].color = UIStyle.Instance.GetColour(UIColours.Red);
            inventoryItem.imagesItems[8].color = UIStyle.Instance.GetColour(UIColours.DarkRed);
        }
        else
        {
            inventoryItem.imagesItems[7].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            inventoryItem.textItems[4].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            inventoryItem.imagesItems[8].color = UIStyle.Instance.GetColour(UIColours.Grey);
        }

        // button select

        inventoryItem.inventoryItemSelectionButtonBehavior.OnPointerClickEvent.RemoveAllListeners();
        // Old listeners are cleared just above because slots are reused; without that, a reused
        // row would fire the selection for every animal it had shown. The lambda captures this
        // entry's animalID.
        inventoryItem.inventoryItemSelectionButtonBehavior.OnPointerClickEvent.AddListener(() => { SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateTrapBaitSelection(faunaInfo.animalID); });

    }





}
