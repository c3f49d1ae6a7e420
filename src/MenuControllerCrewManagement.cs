/*
 * Builds the crew management list. Opening the panel or changing the sort dropdown reapplies the
 * current specialist category, filters the crew manager's roster to that category, sorts it by the
 * dropdown choice and passes it to the inventory to be rebuilt. The category field is the shared
 * state: -1 means every specialist type. It also picks which category button is highlighted and
 * which name the label returns to after a hover.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using System.Linq;
using TMPro;
using UnityEngine.UI;

public class MenuControllerCrewManagement : MonoBehaviour
{
    public Canvas crewManagementCanvas;
    public CrewManagementInventory crewManagementInventory;
    public TMP_Dropdown crewFilter;
    /// <summary>
    /// Current specialist filter; -1 shows all crew, and any other value is compared with each crew
    /// member's specialist type cast to int.
    /// </summary>
    private int category = -1;
    private List<Crew> crewList = new List<Crew>();

    [SerializeField]
    private List<GameObject> selectedButtonHighlights;
    [SerializeField]
    private TextMeshProUGUI categoryText;

    public void ToggleCrewManagementPanel()
    {
        crewManagementCanvas.enabled = true;
        UpdateCrewListing(category);
    }

    public void ApplyDropdownFilter()
    {
        UpdateCrewListing(category);
    }

    public void UpdateCrewListing(int group = -1)
    {
        category = group;
        crewManagementInventory.inventoryBase.ClearInventory();

        // Each option's text is overwritten with its localised result; text already localised stays as it is.
        for(int i =0; i < crewFilter.options.Count; i++)
        {
            crewFilter.options[i].text = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(crewFilter.options[i].text);
        }

        //Set filter value
        crewFilter.captionText.text = crewFilter.options[crewFilter.value].text;

        crewList.Clear();
        // Example: group 2 keeps only crew whose specialist type casts to 2, while -1 copies the
        // whole roster.
        if (group > -1)
        {
            crewList = SceneReferenceController.SR.crewManager.allCrew.Where(x => (int)x.crewSpecialistType == group).ToList();
        } else
        {
            crewList = SceneReferenceController.SR.crewManager.allCrew.ToList();
        }
        SetHighlight();
        crewManagementInventory.inventoryBase.CreateInventory(FilterCrew(crewList));
    }

    private void SetHighlight()
    {
        foreach (var button in selectedButtonHighlights)
        {
            button.SetActive(false);
        }
        selectedButtonHighlights[category + 1].SetActive(true);
    }

    private List<Crew> FilterCrew(List<Crew> crewList)
    {
        switch (crewFilter.value)
        {
            case 0:
                // The dropdown index picks the sort key, and index 2 is the only descending sort.
                // OrderBy is stable, so crew with equal keys keep their roster order.
                return crewList.OrderBy(x => x.crewLastName).ToList();
            case 1:
                return crewList.OrderBy(x => x.GetCrewVitalValue(1)).ToList();
            case 2:
                return crewList.OrderByDescending(x => x.GetCrewVitalValue(1)).ToList();
            case 3:
                return crewList.OrderBy(x => x.GetCrewVitalValue(2)).ToList();
            case 4:
                return crewList.OrderBy(x => x.GetCrewVitalValue(3)).ToList();
            case 5:
                return crewList.OrderBy(x => x.crewLifespan).ToList();
            case 6:
                return crewList.OrderBy(x => x.GetCrewAilments()).ToList();
            case 7:
                // Sorting on a bool puts false first, so crew without a workplace role come before
                // those with one; any dropdown index past 7 leaves the list in roster order.
                return crewList.OrderBy(x => x.crewWorkplaceRole != null).ToList();
            default:
                return crewList;
        }
    }

    public void OnHoverEnter(int group)
    {
        if (group == -1)
        {
            categoryText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_All");
        } else
        {
            // The group is cast to CrewSpecialistType and its enum name becomes the key, so a
            // member named X looks up "_X".
            categoryText.text = Assets.SimpleLocalization.LocalizationManager.Localize($"_{(CrewSpecialistType)group}");
        }
    }

    public void OnHoverExit()
    {
        // Restores the label to the committed category after a hover preview.
        if (category == -1)
        {
            categoryText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_All");
        }
        else
        {
            categoryText.text = Assets.SimpleLocalization.LocalizationManager.Localize($"_{(CrewSpecialistType)category}");
        }
    }
}
