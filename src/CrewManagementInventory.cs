/*
 * Fills crew-management rows from Crew data. CreateInventory reuses queued slots by index or
 * creates new ones through inventoryBase, then populates each row. PopulateInventoryUIElements
 * writes specialist type, name, vitals, ailments, current assignment and lifespan into fixed text
 * and image indices. Colours and sprites come from the UIStyle singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrewManagementInventory : MonoBehaviour, IInventorySharedFunctionality {

    public InventoryBase inventoryBase;

    /// <summary>
    /// Set from UIStyle.Instance on each populate call, not once at startup.
    /// </summary>
    UIStyle style;

    public List<object> CreateInventory<T>(List<T> objectList) {
        for (int i = 0; i < objectList.Count; i++) {
            if (inventoryBase.queuedSlots.Count > i) {
                InventoryItem inventoryItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            } else {
                InventoryItem inventoryItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            }
        }
        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object item, int inventoryIndex) {
        style = UIStyle.Instance;
        // The item must be a Crew. The specialist key is the enum name with a leading underscore,
        // so Scientist becomes "_Scientist".
        Crew currentCrew = (Crew)item;
        //Crew Specialist Type
        inventoryItem.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize(string.Format("_{0}", currentCrew.crewSpecialistType));
        // Colour and sprite are both looked up by specialist type, so they stay matched to the
        // label text.
        inventoryItem.imagesItems[0].color = style.GetCrewSpecialistColour(currentCrew.crewSpecialistType);
        inventoryItem.imagesItems[1].sprite = style.GetSpecialistSprite(currentCrew.crewSpecialistType);
        //Crew Name
        inventoryItem.textItemsTMP[1].text = currentCrew.crewFirstName + " " + currentCrew.crewLastName;
        //Crew Quick Stats
        inventoryItem.textItemsTMP[2].text = currentCrew.GetCrewVitalValue(Vital.HP).ToString();
        // textItemsTMP[5] is skipped here and filled by the lifespan step at the end.
        inventoryItem.textItemsTMP[3].text = currentCrew.GetCrewVitalValue(Vital.Hunger).ToString();
        inventoryItem.textItemsTMP[4].text = currentCrew.GetCrewVitalValue(Vital.Sanity).ToString();
        //Conditions
        inventoryItem.textItemsTMP[6].text = currentCrew.GetCrewAilments();
        //Building / Submarine Assigned
        if (currentCrew.IsCrewMemberIncapacitated)
        {
            // Being incapacitated takes precedence over any workplace or submarine role when
            // choosing the assignment text.
            inventoryItem.textItemsTMP[7].text = Assets.SimpleLocalization.LocalizationManager.Localize("_InjuredCrew");
        } else if (currentCrew.crewWorkplaceRole != null) {
            // Shows the localized module name, then a space, then the building number the building
            // manager reports for that module.
            inventoryItem.textItemsTMP[7].text = string.Format("{0} {1}", Assets.SimpleLocalization.LocalizationManager.Localize(currentCrew.crewWorkplaceRole.buildingModule.objectName), SceneReferenceController.SR.buildingManager.GetBuildingNumber(currentCrew.crewWorkplaceRole.buildingModule));
            // The sprite is found in two steps: the building type becomes a list index in the
            // prefab manager's scriptable object, and that index selects the building sprite.
            inventoryItem.imagesItems[3].sprite = SceneReferenceController.SR.prefabManager.GetBuildingSprite(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(currentCrew.workplaceBuildingModule.buildingType));
            inventoryItem.imagesItems[4].color = style.GetRelatedBuildingColour(currentCrew.workplaceBuildingModule);
        } else if (currentCrew.crewSubmarineRole != null) {
            // A submarine role is only checked when there is no workplace role, so a crew member
            // holding both is shown at the building.
            inventoryItem.textItemsTMP[7].text = Assets.SimpleLocalization.LocalizationManager.Localize("_ExplorationSubmarines");
            inventoryItem.imagesItems[3].sprite = style.GetSprite(UISprites.SubPropeller);
            inventoryItem.imagesItems[4].color = style.GetColour(UIColours.DAFFEA);
        } else {
            // Unemployed means not incapacitated, with no workplace role and no submarine role.
            inventoryItem.textItemsTMP[7].text = Assets.SimpleLocalization.LocalizationManager.Localize("_CrewRoleUnemployedText");
            inventoryItem.imagesItems[3].sprite = style.GetSprite(UISprites.Unemployed);
            inventoryItem.imagesItems[4].color = style.GetColour(UIColours.DAFFEA);
        }

        if (currentCrew.hasLifespan) //Living Crew - Has Lifespan
        {
            // A crew member without a lifespan shows "N/A" in this field instead of a number.
            inventoryItem.textItemsTMP[5].text = currentCrew.crewLifespan.ToString();
        } else {
            inventoryItem.textItemsTMP[5].text = "N/A";
        }
    }

}
