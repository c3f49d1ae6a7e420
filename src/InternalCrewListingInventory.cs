/*
 * Fills pooled slots with the crew roles of either a building or a submarine expedition, chosen by
 * the submarineAssignement flag. An occupied role shows the crew name and a remove button wired
 * back to the owning menu controller. An empty role shows an add button that opens that
 * controller's crew picker for the role. Skill sprites and colours always come from
 * menuControllerClickableObject's arrays, but the index into them comes from the current building
 * module or the selected expedition's class. Because slots are pooled, every populate call clears
 * a button's old listeners before adding its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

public class InternalCrewListingInventory : MonoBehaviour, IInventorySharedFunctionality
{
    //pop all the crew info on the internalcrewlister panel
    public InventoryBase inventoryBase;
    [SerializeField] MenuControllerClickableObject menuControllerClickableObject;
    [SerializeField] MenuControllerExpeditionSetup menuControllerExpeditionSetup;
    /// <summary>
    /// False means building roles on menuControllerClickableObject. True means the submarine crew
    /// of menuControllerExpeditionSetup's selected expedition.
    /// </summary>
    [SerializeField] bool submarineAssignement;

    public List<object> CreateInventory<T>(List<T> objectList)
    {
        if(objectList.Count > 0)
        {
            for (int i = 0; i < objectList.Count; i++)
            {
                if(inventoryBase.queuedSlots.Count > i)
                {
                    //Get an existing inventory
                    InventoryItem inventoryItem = inventoryBase.GetInventoryItem(i);
                    PopulateInventoryUIElements(inventoryItem, objectList[i], i);
                }
                else
                {
                    //Create an inventory with new info
                    InventoryItem inventoryItem = inventoryBase.CreateInventorySlot(objectList[i]);
                    PopulateInventoryUIElements(inventoryItem, objectList[i], i);
                }
            }
        }

        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object item, int inventoryIndex)
    {
        // Each entry must be a BuildingRole, or the cast throws.
        BuildingRole buildingRole = (BuildingRole)item;

        

        if (buildingRole.crewMemberInRole != null)
        {
            // buttons[0] removes the occupant and buttons[1] adds one, so exactly one is shown per
            // slot.
            inventoryItem.buttons[0].gameObject.SetActive(true);
            inventoryItem.buttons[1].gameObject.SetActive(false);

            //Human crew member
            if (buildingRole.crewMemberInRole.crewSpecialistType != CrewSpecialistType.None)
            {
                // The specialist label is a localisation key made by putting an underscore in
                // front of the enum name.
                inventoryItem.textItems[0].text = string.Format("{0} {1} {2}", buildingRole.crewMemberInRole.crewFirstName, buildingRole.crewMemberInRole.crewLastName, LocalizationManager.Localize(string.Format("{0}{1}", "_", buildingRole.crewMemberInRole.crewSpecialistType.ToString())));
            }
            else
            {
                inventoryItem.textItems[0].text = string.Format("{0} {1}", buildingRole.crewMemberInRole.crewFirstName, buildingRole.crewMemberInRole.crewLastName);
            }

            if(!submarineAssignement)
            {
                // The index is the building's required specialist type, not the crew member's own
                // type, so every filled slot in one building shows the same skill art.
                inventoryItem.imagesItems[0].sprite = menuControllerClickableObject.allCrewSkillImages[(int)menuControllerClickableObject.currentBuildingModule.buildingRequiredSpecialistType];
                inventoryItem.imagesItems[1].color = menuControllerClickableObject.skillBackgroundColours[(int)menuControllerClickableObject.currentBuildingModule.buildingRequiredSpecialistType];
                inventoryItem.imagesItems[2].color = menuControllerClickableObject.skillColours[(int)menuControllerClickableObject.currentBuildingModule.buildingRequiredSpecialistType];

                // Listeners are cleared before adding because pooled slots keep handlers from
                // earlier uses, which would otherwise stack and fire more than once. The delegate
                // captures this call's inventoryIndex, so the removal targets this slot's
                // position.
                inventoryItem.buttons[0].onClick.RemoveAllListeners();
                inventoryItem.buttons[0].onClick.AddListener(delegate () { menuControllerClickableObject.OnClickRemoveCrewFromBuilding(inventoryIndex); });
            }
            else
            {
                // The expedition class is cast to int and indexes the same crew skill arrays, so
                // those arrays must also cover every expedition class value.
                inventoryItem.imagesItems[0].sprite = menuControllerClickableObject.allCrewSkillImages[(int)menuControllerExpeditionSetup.selectedExpeditionObject.expeditionClass];
                inventoryItem.imagesItems[1].color = menuControllerClickableObject.skillBackgroundColours[(int)menuControllerExpeditionSetup.selectedExpeditionObject.expeditionClass];
                inventoryItem.imagesItems[2].color = menuControllerClickableObject.skillColours[(int)menuControllerExpeditionSetup.selectedExpeditionObject.expeditionClass];
                inventoryItem.buttons[0].onClick.RemoveAllListeners();
                inventoryItem.buttons[0].onClick.AddListener(delegate () { menuControllerExpeditionSetup.RemoveCrewFromSubmarine(inventoryIndex); });
            }
        }
        else
        {
            //You need to add a crew member
            inventoryItem.buttons[0].gameObject.SetActive(false);
            inventoryItem.buttons[1].gameObject.SetActive(true);
            // Cleared here because a listener is added to buttons[1] in both branches below.
            inventoryItem.buttons[1].onClick.RemoveAllListeners();

            // This stays empty unless the role is locked. The formatted text then starts with a
            // blank where lockedText would go.
            string lockedText = "";
            //if the role is AI locked
            if(buildingRole.autoAssignmentLocked)
            {
                lockedText = LocalizationManager.Localize("_SlotLocked");
            }

            // The checks run in order: a required specialist wins, then a building module that has
            // no habitation module. Anything else, including a role with no building module, reads
            // as a vacant room and never shows the locked prefix.
            if (buildingRole.specialistTypeRequired != CrewSpecialistType.None)
            {
                inventoryItem.textItems[3].text = string.Format("{0} {1} {2}", lockedText, LocalizationManager.Localize("_Add"), LocalizationManager.Localize(string.Format("{0}{1}", "_", buildingRole.specialistTypeRequired.ToString())));
            }
            else if(buildingRole.buildingModule != null && buildingRole.buildingModule.habitationModule == null)
            {
                inventoryItem.textItems[3].text = string.Format("{0} {1}",lockedText, LocalizationManager.Localize("_BuildingCrewAddCrewText"));
            }
            else
            {
                inventoryItem.textItems[3].text = LocalizationManager.Localize("_VacantRoom");
            }
            
            
            // The two value fields get dashes so a reused slot shows no figures from its previous
            // occupant. imagesItems[0]'s sprite is not reset on this path.
            inventoryItem.textItems[1].text = "-";
            inventoryItem.textItems[2].text = "-";
            
            if (!submarineAssignement)
            {
                inventoryItem.imagesItems[1].color = menuControllerClickableObject.skillBackgroundColours[(int)menuControllerClickableObject.currentBuildingModule.buildingRequiredSpecialistType];
                inventoryItem.imagesItems[2].color = menuControllerClickableObject.skillColours[(int)menuControllerClickableObject.currentBuildingModule.buildingRequiredSpecialistType];
                inventoryItem.buttons[1].onClick.AddListener(delegate () { menuControllerClickableObject.OpenAllCrewPanel(buildingRole); });
            }
            else
            {

                inventoryItem.imagesItems[1].color = menuControllerClickableObject.skillBackgroundColours[(int)menuControllerExpeditionSetup.selectedExpeditionObject.expeditionClass];
                inventoryItem.imagesItems[2].color = menuControllerClickableObject.skillColours[(int)menuControllerExpeditionSetup.selectedExpeditionObject.expeditionClass];
                inventoryItem.buttons[1].onClick.AddListener(delegate () { menuControllerExpeditionSetup.OpenAllCrewPanel(buildingRole); });
            }
            
        }
    }

    /// <summary>
    /// Resets a slot to the add-crew state. It always takes its art and colours from the current
    /// building module, whatever submarineAssignement says. It clears buttons[1]'s listeners
    /// without adding a new one and leaves textItems[3] unchanged.
    /// </summary>
    public void PopulateEmptySlot(InventoryItem inventoryItem)
    {
        inventoryItem.textItems[1].text = "-";
        inventoryItem.textItems[2].text = "-";
        inventoryItem.buttons[0].gameObject.SetActive(false);
        inventoryItem.buttons[1].gameObject.SetActive(true);
        inventoryItem.buttons[1].onClick.RemoveAllListeners();

        
            inventoryItem.imagesItems[0].sprite = menuControllerClickableObject.allCrewSkillImages[(int)menuControllerClickableObject.currentBuildingModule.buildingRequiredSpecialistType];
            inventoryItem.imagesItems[1].color = menuControllerClickableObject.skillBackgroundColours[(int)menuControllerClickableObject.currentBuildingModule.buildingRequiredSpecialistType];
            inventoryItem.imagesItems[2].color = menuControllerClickableObject.skillColours[(int)menuControllerClickableObject.currentBuildingModule.buildingRequiredSpecialistType];
        
    }
}
