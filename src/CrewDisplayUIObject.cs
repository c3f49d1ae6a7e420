/*
 * Holds the widgets that show one crew member's portrait, name, role, status, level and skills,
 * plus buttons to add them to or remove them from a building. Its only logic, SetSkillHighlight,
 * recolours the parallel skill text and image lists so that at most one entry uses the highlighted
 * colours and every other entry uses the normal ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using UnityEngine.EventSystems;

public class CrewDisplayUIObject: MonoBehaviour
{
    [Header("Skill Texts")]
    public Text dexterity;
    public Text intelligence;
    public Text mentalFortitude;
    public Text physicality;
    public Text socialSkill;

    [Header("Event Trigger")]
    public List<EventTrigger> eventTriggers = new List<EventTrigger>();

    public List<UnityEngine.UI.Slider> statSliders = new List<UnityEngine.UI.Slider>();
    public List<UnityEngine.UI.Image> sliderFillImages = new List<UnityEngine.UI.Image>();

    public Color normalTextColor;
    public Color normalImageColor;

    public Color highlightedTextColor;
    public Color highlightedImageColor;
    public List<Text> allCrewSkillTexts;
    public List<UnityEngine.UI.Image> allCrewSkillImages;
    public List<UnityEngine.UI.Text> allCrewSkillPercentageTexts;

    /// <summary>
    /// Ten grade labels ordered from E up to A+; a caller picking one by index must stay within 0
    /// to 9.
    /// </summary>
    public string[] crewSkillGrades = { "E", "E+", "D", "D+", "C", "C+", "B", "B+", "A", "A+" };
    /// <summary>
    /// One tooltip key per skill, in the same order as the five skill Text fields above.
    /// </summary>
    public string[] crewToolTipSkillLocalisationKeys = { "_DexterityToolTipText", "_IntelligenceToolTipText", "_MentalFortitudeToolTipText", "_PhysicalityToolTipText", "_SocialSkillToolTipText" };

    public Image crewImage;

    public Text crewNameText;
    public Text roleText;
    public Text statusText;
    public Text levelText;

    public Button addToBuildingButton;
    public Button removeFromBuildingButton;

    public void SetSkillHighlight(int currentSkillIndex)
    {
        // Indices below 0 or above 5 reset every entry to the normal colours and return early.
        if(currentSkillIndex < 0 || currentSkillIndex > 5)
        {
            for (int i = 0; i < allCrewSkillTexts.Count; i++)
            {
                allCrewSkillTexts[i].color = normalTextColor;
                allCrewSkillImages[i].color = normalImageColor;
            }
            return;
        }
        // allCrewSkillImages is indexed by the text list's count, so it must hold at least as many
        // entries as allCrewSkillTexts.
        for (int i = 0; i < allCrewSkillTexts.Count; i++)
        {

            // For example, index 2 highlights entry 2 and resets all the others, so a previous
            // highlight is cleared in the same pass.
            if (currentSkillIndex == i)
            {
                allCrewSkillTexts[i].color = highlightedTextColor;
                allCrewSkillImages[i].color = highlightedImageColor;
            }
            else
            {
                allCrewSkillTexts[i].color = normalTextColor;
                allCrewSkillImages[i].color = normalImageColor;
            }
        }
    }
}
