/*
 * Fills pooled inventory slots with animal genome data for a cloning research panel.
 * CreateInventory walks the list in order. It reuses an already-queued slot by index when one
 * exists and otherwise asks InventoryBase to pull a new one from its pool, then hands each slot to
 * PopulateInventoryUIElements. A non-null animal gets its name, genome numbers, specialist sprite
 * and colours, and one action button. A null entry instead shows an open or a locked slot,
 * depending on the cloning manager's unlocked slot count.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slot child indices are fixed by the slot prefab: gameObjects 0, 1 and 2 are the filled, open and
/// locked views, and imagesItems 12 is the over-100% warning icon.
/// </summary>
public class FishInventory : MonoBehaviour, IInventorySharedFunctionality
{
    //pop the buttons and stuff on a basic fish 
    public InventoryBase inventoryBase;
    public MenuControllerCloning controllerFullScreenResearchPanel;

    /// <summary>
    /// Set in the inspector: true shows buttons[1] on filled slots, false shows buttons[0] and runs
    /// the over-100% check.
    /// </summary>
    [SerializeField] bool isSelectedAnimalPanel;

    public List<object> CreateInventory<T>(List<T> objectList)
    {
        for (int i = 0; i < objectList.Count; i++)
        {
            // Slot i is reused only if the queue already holds more than i slots.
            // InventoryBase.GetInventoryItem also reactivates that slot and appends it to
            // inventorySlots.
            if(inventoryBase.queuedSlots.Count > i)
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

        // The returned list is InventoryBase's shared list. It only grows when CreateInventorySlot
        // makes a new slot, so reusing a slot adds nothing to it.
        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object animal, int inventoryIndex)
    {
        // This is a direct cast, so a null entry stays null and selects the empty-slot branch. An
        // entry of any other type throws InvalidCastException.
        inventoryItem.animal = (AnimalInstance)animal;


        if(inventoryItem.animal != null)
        {
            inventoryItem.gameObjects[0].SetActive(true);
            inventoryItem.gameObjects[1].SetActive(false);
            inventoryItem.gameObjects[2].SetActive(false);

            // Both buttons and the warning icon are hidden first because pooled slots keep their
            // earlier state. Only the one branch below that applies turns any of them back on.
            inventoryItem.buttons[0].gameObject.SetActive(false);
            inventoryItem.buttons[1].gameObject.SetActive(false);
            inventoryItem.imagesItems[12].gameObject.SetActive(false);

            inventoryItem.textItems[0].text = LocalizationManager.Localize(inventoryItem.animal.animalDefinition.GetNameLocalisationKey());

            inventoryItem.textItems[1].text = inventoryItem.animal.animalDefinition.genomeData.numberOfuses.ToString();
            inventoryItem.textItems[2].text = inventoryItem.animal.animalDefinition.genomeData.GenomePotency.ToString() + "%";
            inventoryItem.textItems[3].text = inventoryItem.animal.animalDefinition.genomeData.Mutation.ToString() + "%";

            // The specialist enum is cast to int to index specialistImages and both genome colour
            // lists, so each list needs an entry for every enum value.
            inventoryItem.imagesItems[0].sprite = controllerFullScreenResearchPanel.specialistImages[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];
            inventoryItem.imagesItems[4].sprite = controllerFullScreenResearchPanel.specialistImages[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];

            inventoryItem.imagesItems[0].color = controllerFullScreenResearchPanel.fullGenomeColours[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];
            inventoryItem.imagesItems[1].color = controllerFullScreenResearchPanel.mutedGenomeColours[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];
            inventoryItem.textItems[0].color = controllerFullScreenResearchPanel.fullGenomeColours[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];

            inventoryItem.imagesItems[11].color = controllerFullScreenResearchPanel.mutedGenomeColours[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];

            inventoryItem.imagesItems[2].color = controllerFullScreenResearchPanel.fullGenomeColours[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];
            inventoryItem.imagesItems[3].color = controllerFullScreenResearchPanel.fullGenomeColours[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];
            inventoryItem.textItems[2].color = controllerFullScreenResearchPanel.fullGenomeColours[(int)inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType];

            // A positive Mutation counts as bad and gets the negative colours. Zero and negative
            // values share the positive image colours, and only the text tells them apart:
            // Mutation 0 uses positiveColours[0] and Mutation -5 uses positiveColours[1].
            if(inventoryItem.animal.animalDefinition.genomeData.Mutation > 0)
            {
                inventoryItem.imagesItems[5].color = controllerFullScreenResearchPanel.negativeColours[0];
                inventoryItem.imagesItems[6].color = controllerFullScreenResearchPanel.negativeColours[0];
                inventoryItem.imagesItems[7].color = controllerFullScreenResearchPanel.negativeColours[1];
                inventoryItem.textItems[3].color = controllerFullScreenResearchPanel.negativeColours[1];
                
            }
            else
            {
                inventoryItem.textItems[3].color = controllerFullScreenResearchPanel.positiveColours[0];
                if(inventoryItem.animal.animalDefinition.genomeData.Mutation < 0)
                {
                    inventoryItem.textItems[3].color = controllerFullScreenResearchPanel.positiveColours[1];
                }
                inventoryItem.imagesItems[5].color = controllerFullScreenResearchPanel.positiveColours[0];
                inventoryItem.imagesItems[6].color = controllerFullScreenResearchPanel.positiveColours[0];
                inventoryItem.imagesItems[7].color = controllerFullScreenResearchPanel.positiveColours[1];
            }

            // numberOfuses follows the opposite rule to Mutation. Below zero is negative, zero
            // uses positiveColours[0], and for example 3 uses positiveColours[1].
            if(inventoryItem.animal.animalDefinition.genomeData.numberOfuses < 0)
            {
                inventoryItem.imagesItems[8].color = controllerFullScreenResearchPanel.negativeColours[0];
                inventoryItem.imagesItems[9].color = controllerFullScreenResearchPanel.negativeColours[0];
                inventoryItem.imagesItems[10].color = controllerFullScreenResearchPanel.negativeColours[1];
                inventoryItem.textItems[1].color = controllerFullScreenResearchPanel.negativeColours[1];
            }
            else
            {
                inventoryItem.textItems[1].color = controllerFullScreenResearchPanel.positiveColours[0];
                if(inventoryItem.animal.animalDefinition.genomeData.numberOfuses > 0)
                {
                    inventoryItem.textItems[1].color = controllerFullScreenResearchPanel.positiveColours[1];
                }
                inventoryItem.imagesItems[8].color = controllerFullScreenResearchPanel.positiveColours[0];
                inventoryItem.imagesItems[9].color = controllerFullScreenResearchPanel.positiveColours[0];
                inventoryItem.imagesItems[10].color = controllerFullScreenResearchPanel.positiveColours[1];
            }

            // Potency affects only the text colour here. Below zero it uses negativeColours[1], 0
            // uses positiveColours[0], and above zero uses positiveColours[1].
            if(inventoryItem.animal.animalDefinition.genomeData.GenomePotency < 0f)
            {
                inventoryItem.textItems[2].color = controllerFullScreenResearchPanel.negativeColours[1];
            }
            else
            {
                inventoryItem.textItems[2].color = controllerFullScreenResearchPanel.positiveColours[0];
                if(inventoryItem.animal.animalDefinition.genomeData.GenomePotency > 0f)
                {
                    inventoryItem.textItems[2].color = controllerFullScreenResearchPanel.positiveColours[1];
                }
            }

           

            if(isSelectedAnimalPanel)
            {
                inventoryItem.buttons[1].gameObject.SetActive(true);
            }
            else
            {
                //Flag animals that would push success or mutation past 100%
                if(inventoryItem.animal.animalDefinition.genomeData.GenomePotency + SceneReferenceController.SR.cloningManager.totalChanceOfSuccess > 100f || inventoryItem.animal.animalDefinition.genomeData.Mutation + SceneReferenceController.SR.cloningManager.CalculateMutation() > 100f)
                {
                    // Worked example: potency 30 with totalChanceOfSuccess 80 gives 110, which is
                    // above 100, so the icon shows. A total of exactly 100 does not show it. The
                    // mutation sum is read from CalculateMutation on the scene-wide cloning
                    // manager, not from the panel's cloningManager field.
                    inventoryItem.imagesItems[12].gameObject.SetActive(true);
                }
                inventoryItem.buttons[0].gameObject.SetActive(true);
            }

            
        }
        else
        {
            // Example: with 3 unlocked slots, indices 0 to 2 show the open view and index 3 onward
            // show the locked view. This branch leaves the buttons and warning icon as the code
            // above left them.
            if (inventoryIndex < controllerFullScreenResearchPanel.cloningManager.CurrentUnlockedSlots)
            {
                //open slot
                inventoryItem.gameObjects[0].SetActive(false);
                inventoryItem.gameObjects[1].SetActive(true);
                inventoryItem.gameObjects[2].SetActive(false);
            }
            else
            {
                //locked slot
                inventoryItem.gameObjects[0].SetActive(false);
                inventoryItem.gameObjects[1].SetActive(false);
                inventoryItem.gameObjects[2].SetActive(true);
            }

           
        }
        
    }
}
