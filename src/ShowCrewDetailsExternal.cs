/*
 * Fills the external crew assignment panel with the hovered item's crew: name, specialist type,
 * workplace, and the health, lifespan, food and oxygen values. Everything is reached through the
 * scene reference singleton.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowCrewDetailsExternal : MonoBehaviour
{
    public InventoryItem inventoryItem;
    public Crew crew;

    public void HoverEnter()
    {
        // The crew is re-read from the inventory item on every hover, so the panel reflects the
        // item's current crew.
        this.crew = inventoryItem.crew;

        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewName.text = $"{crew.crewFirstName} {crew.crewLastName}";
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewSpecialist.text = crew.crewSpecialistType.ToString();
        
        //display crew workplace building
        if (crew.crewWorkplaceRole == null)
        {
            // A crew with no workplace role shows the localised unemployed text. Otherwise it
            // shows the localised building name followed by the building number, for example
            // "<name> 3".
            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewWorkplace.text =
                LocalizationManager.Localize("_CrewRoleUnemployedText");
        }
        else
        {
            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewWorkplace.text =
            $"{LocalizationManager.Localize(crew.crewWorkplaceRole.buildingModule.objectName)} {SceneReferenceController.SR.buildingManager.GetBuildingNumber(crew.crewWorkplaceRole.buildingModule)}";
        }


        VitalInstance healthInstance;
        // The text shows the value cast to int, which truncates, so 72.9 reads "72", while the
        // slider gets the exact value.
        crew.vitalValues.TryGetValue((int)VitalTypeEnum.Health, out healthInstance);
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewHealth.text =
            $"{((int)healthInstance.currentValue)}";
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.sliderHealth.value = healthInstance.currentValue;
        //lifespan

        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewLifespan.text = crew.crewLifespan.ToString();

        VitalInstance hungerInstance;
        // The Food vital fills the hunger text and slider, in the same way as health.
        crew.vitalValues.TryGetValue((int)VitalTypeEnum.Food, out hungerInstance);
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewHunger.text =
            $"{((int)hungerInstance.currentValue)}";
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.sliderHunger.value = hungerInstance.currentValue;

        VitalInstance oxygenInstance;
        // Oxygen is shown the same way, truncated as text and exact on its slider.
        crew.vitalValues.TryGetValue((int)VitalTypeEnum.Oxygen, out oxygenInstance);
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewOxygen.text =
            $"{((int)oxygenInstance.currentValue)}";
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.sliderOxygen.value = oxygenInstance.currentValue;
    }

}
