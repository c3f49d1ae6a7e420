/*
 * Drives one vehicle button. A click spawns vehicle vehicleID through the building held in
 * currentVehicleManufacturingBuilding if the tech tree reports it unlocked, and otherwise raises
 * an Invalid alert with the localised locked text. Hovering turns the highlight background and the
 * cost panel on and off together.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VehicleSelectionBehaviour : MonoBehaviour
{
    [Header("Vehicle Name")]
    public string vehicleSelectionName;

    [Header("Vehicle Name Text Object")]
    public Text vehicleSelectionNameText;

    public int vehicleID;

    [Header("Vehicle Selection Highlight Object")]
    public GameObject buildingHighlightImageBackground;

    [Header("Locked / Unlock")]
    public Image lockedOverlayImage;
    public VechileSelectionUIState vehicleSelectionUIState;

    public void SetSpawnVehicle()
    {
        if (SceneReferenceController.SR.techTreeController.isVehicleUnlocked(vehicleID))
        {
            // currentVehicleManufacturingBuilding must be set when this runs, because nothing
            // checks it before use.
            SceneReferenceController.SR.menuController.menuControllerClickableObject.
                currentVehicleManufacturingBuilding.vehicleManufacturingModule.
                ClickSpawnDrone(vehicleID);
        }
        else
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.
                AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_LockedItemText"), OutcomePanels.Invalid);
        }
    }

    public void HoverFunctionality(bool highlight)
    {
        if (highlight)
        {
            buildingHighlightImageBackground.SetActive(true);
            // Passes both the id and the display name to the cost panel, and a false highlight
            // hides that panel again through HideBuildingCost.
            SceneReferenceController.SR.menuController.menuControllerBuilding.ShowSubmarineCost(vehicleID, vehicleSelectionName);
        }
        else if (!highlight)
        {
            buildingHighlightImageBackground.SetActive(false);
            SceneReferenceController.SR.menuController.menuControllerBuilding.HideBuildingCost();
        }
    }
}
