/*
 * Drives one entry in the building menu: SetSpawnBuilding checks that the building is unlocked in
 * the tech tree and that its cost can be paid, then asks the placement system to spawn it and
 * plays the select sound. It takes one of two paths. When objectToSpawn is empty it works from
 * buildingType; otherwise it checks unlock state against the prefab and spawns the prefab. The
 * cost is always looked up by buildingType through CheckBuildingResources, which rewrites
 * requiredBuildingResources on every call. Hover shows a cost or information panel, the lock
 * methods toggle the overlay, and pointer enter and exit are passed on to events set in the
 * inspector.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SYLALIAUnityEvents;

public class BuildingSelectionBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Building Name")]
    public string buildingSelectionName;

    [Header("Building Name Text Object")]
    public Text buildingSelectionNameText;

    [Header("Tutorial Highlight Image")]
    public Image tutorialHighlightImage;


    public Image buildingImage;

    public LocalizedText localizedText;

    [HideInInspector]
    public MenuController menuhandler;

    public BuildingTypesEnum buildingType;
    /// <summary>
    /// Starts empty; CheckBuildingResources replaces the whole list with the building manager's
    /// cost list, so any values set here are lost on the first check.
    /// </summary>
    public List<ResourceCapacity> requiredBuildingResources = new List<ResourceCapacity>(0);

    public GameObject objectToSpawn;

    public MenuControllerBuilding menuControllerBuilding;

    [Header("Building Highlight Objects")]
    public GameObject buildingHighlightImageBackground;

    [Header("Locked / Unlock")]
    public Image lockedOverlayImage;

    public BuildingSelectionUIState buildingSelectionUIState;

    public SYLALIAUnityEvent<PointerEventData> PointerEnter;
    public SYLALIAUnityEvent<PointerEventData> PointerExit;

    /// <summary>
    /// The two paths fail differently. On the type path, a missing resource shows the lock overlay.
    /// On the prefab path, only PowerLine and ConnectingTunnel raise an alert, and every other type
    /// returns without feedback. A locked building raises the same locked alert on both paths.
    /// </summary>
    public void SetSpawnBuilding()
    {
        if (objectToSpawn == null)
        {
            if (SceneReferenceController.SR.techTreeController.isBuildingUnlocked(buildingType))
            {
                if (CheckBuildingResources())
                {
                    // The spawn and the select sound both happen only after the unlock and cost
                    // checks pass, so a refused click plays no sound.
                    SceneReferenceController.SR.objectPlacement.SpawnGameObject(buildingType);
                    SceneReferenceController.SR.gameAudioController.buildingSelectMenuAudio.Play();
                }
                else
                {
                    // Not enough resources shows the lock overlay.
                    ActivateLockedOverlay();
                }
            }
            else
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_LockedItemText"), OutcomePanels.Invalid);
            }
        }
        else
        {
            // Unlock state is checked against the prefab here, but CheckBuildingResources below
            // still prices the building by buildingType.
            if (SceneReferenceController.SR.techTreeController.isBuildingUnlocked(objectToSpawn))
            {
                if (CheckBuildingResources())
                {
                    SceneReferenceController.SR.objectPlacement.SpawnGameObject(objectToSpawn);
                    SceneReferenceController.SR.gameAudioController.buildingSelectMenuAudio.Play();
                }
                else
                {

                    if (buildingType == BuildingTypesEnum.PowerLine || buildingType == BuildingTypesEnum.ConnectingTunnel)
                    {
                        // The localisation key is built from the enum name: PowerLine gives
                        // "_PowerLineNameText". The localised name is then passed as the argument
                        // of the not-enough-resources message.
                        string localised = LocalizationManager.Localize($"_{buildingType}NameText");
                        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_AlertNotEnoughResourcesForBuildingText", localised), OutcomePanels.Invalid);
                    }
                }
            }
            else
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_LockedItemText"), OutcomePanels.Invalid);
            }
        }
    }

    public void ActivateAdvisorImage(bool active)
    {
        if (active)
        {
            tutorialHighlightImage.gameObject.SetActive(true);
        }
        else
        {
            tutorialHighlightImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the cost list from the building manager before the check, so the field always
    /// holds the latest cost for buildingType when the resource controller compares it.
    /// </summary>
    public bool CheckBuildingResources()
    {
        requiredBuildingResources = SceneReferenceController.SR.buildingManager.GetBuildingCostList(buildingType);

        return SceneReferenceController.SR.resourceController.HasRequiredResources(requiredBuildingResources);
    }

    /// <summary>
    /// When highlight is true, it shows the background and then the cost panel if a prefab is set,
    /// or the information panel for buildingType if not. When it is false, it hides the background
    /// and the cost panel; the else-if test matches every case the first test doesn't.
    /// </summary>
    public void HoverFunctionality(bool highlight)
    {
        if (highlight)
        {
            buildingHighlightImageBackground.SetActive(true);
            if (objectToSpawn != null)
            {
                menuControllerBuilding.ShowBuildingCost(objectToSpawn, buildingSelectionName);
            }
            else
            {
                menuControllerBuilding.ShowBuildingInformationPanel(buildingType, buildingSelectionName);
            }
        }
        else if (!highlight)
        {
            buildingHighlightImageBackground.SetActive(false);
            menuControllerBuilding.HideBuildingCost();
        }
    }

    /// <summary>
    /// Switches this entry's own GameObject off before switching the overlay on, so the overlay
    /// shows only if it is not a child of this object.
    /// </summary>
    public void ActivateLocked()
    {
        gameObject.SetActive(false);
        lockedOverlayImage.gameObject.SetActive(true);
    }

    public void ActivateLockedOverlay()
    {
        lockedOverlayImage.gameObject.SetActive(true);
    }

    public void DeactivateLockedOverlay()
    {
        lockedOverlayImage.gameObject.SetActive(false);
    }

    public void ActivateUnLocked()
    {
        gameObject.SetActive(true);
        lockedOverlayImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes the pointer data to whatever listeners the inspector wired up; if no event object is
    /// assigned, nothing is called.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        PointerEnter?.Invoke(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerExit?.Invoke(eventData);
    }

}
