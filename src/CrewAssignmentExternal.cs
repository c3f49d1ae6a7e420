/*
 * Drives the category tabs and hover panel of a crew assignment screen. SwapCrewCategory is the
 * entry point: it lights one entry in buttonHighlights, then calls
 * ActivateButtonHighlightOnSelect, which uses DeactivateOtherButtonHighlights to leave only the
 * matching selectedButtonHighlights entry lit and sets the localized heading. currentCategory is
 * the only state, and it makes selecting the same tab twice do nothing. Both highlight lists are
 * indexed by category number, so their entries must line up by position. The hover panel is
 * switched on and off on its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleLocalization = Assets.SimpleLocalization;

public class CrewAssignmentExternal : MonoBehaviour
{
    /// <summary>
    /// Starts at -1, so the first SwapCrewCategory call with any valid index always applies.
    /// </summary>
    [SerializeField] private int currentCategory = -1;
    public List<GameObject> crewCategories = new List<GameObject>(0);
    public List<GameObject> buttonHighlights = new List<GameObject>(0);
    public List<GameObject> selectedButtonHighlights = new List<GameObject>(0);

    public GameObject hoverPanel;

    [SerializeField] private Text crewCategoryText = null;

    [Header("Crew Hover Panel")]
    public Text crewSpecialist = null;
    public Text crewName = null;
    public Text crewWorkplace = null;
    public Text crewHealth = null;
    public Text crewLifespan = null;
    public Text crewHunger = null;
    public Text crewOxygen = null;

    public Slider sliderHealth = null;
    public Slider sliderHunger = null;
    public Slider sliderOxygen = null;

    public void SwapCrewCategory(int category)
    {
        // Selecting the current category again returns at once, so the highlights and heading are
        // not rebuilt.
        if(category != currentCategory)
        {
            for(int i = 0; i < buttonHighlights.Count;i++)
            {
                buttonHighlights[i].SetActive(false);
            }
            // category must be a valid index here and in selectedButtonHighlights; an out-of-range
            // value throws ArgumentOutOfRangeException.
            buttonHighlights[category].SetActive(true);

            currentCategory = category;
            ActivateButtonHighlightOnSelect(category);
        }
    }
    public void ActivateButtonHighlightOnSelect(int category)
    {
        DeactivateOtherButtonHighlights(category);
        // Cases 0 to 5 each relight their own index and set a localized heading; for example,
        // category 3 lights entry 3 and shows the engineer heading.
        switch (category)
        {
            case 0:
                
                selectedButtonHighlights[0].SetActive(true);
                crewCategoryText.text = SimpleLocalization.LocalizationManager.Localize("_AllCrewCrewAssignment");
                
                break;
            case 1:
                
                selectedButtonHighlights[1].SetActive(true);
                crewCategoryText.text = SimpleLocalization.LocalizationManager.Localize("_GeneralistCrewAssignment");
                
                break;
            case 2:

                selectedButtonHighlights[2].SetActive(true);
                crewCategoryText.text = SimpleLocalization.LocalizationManager.Localize("_ScientistCrewAssignment");

                break;
            case 3:

                selectedButtonHighlights[3].SetActive(true);
                crewCategoryText.text = SimpleLocalization.LocalizationManager.Localize("_EngineerCrewAssignment");

                break;
            case 4:

                selectedButtonHighlights[4].SetActive(true);
                crewCategoryText.text = SimpleLocalization.LocalizationManager.Localize("_ExplorerCrewAssignment");

                break;
            case 5:

                selectedButtonHighlights[5].SetActive(true);
                crewCategoryText.text = SimpleLocalization.LocalizationManager.Localize("_UltimateCrewAssignment");

                break;
            // Any other value lights entry 0 and leaves the heading text as it was.
            default:

                selectedButtonHighlights[0].SetActive(true);

                break;
        }
    }

    public void DeactivateOtherButtonHighlights(int category)
    {
        for(int i = 0; i < selectedButtonHighlights.Count; i++)
        {
            selectedButtonHighlights[i].SetActive(false);
        }
        // Turning every entry off and then the chosen one back on leaves only that index lit,
        // whatever was active before.
        selectedButtonHighlights[category].SetActive(true);
    }

    public void ActivateHoverPanel()
    {
        hoverPanel.SetActive(true);
    }
    public void DeactivateHoverPanel()
    {
        hoverPanel.SetActive(false);
    }
}
