using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a research building's output: its current and maximum research data per day and how
/// many of its attachment slots are used.
/// </summary>
public class ResearchModuleInfoDisplay : MonoBehaviour
{
    public Text currentResearchOutputText;
    public Text maxResearchOutputText;
    public Text attachmentSlotsText;

    public void ShowReseachModuleInfo(ResearchModule researchModule)
    {
        currentResearchOutputText.text = researchModule.CurrentScienceOutput.ToString();
        maxResearchOutputText.text = researchModule.maxSciencePerDay.ToString();

        int usedSlots = researchModule.researchModuleSnapBuildingModules.Count;
        attachmentSlotsText.text = usedSlots + "/" + (usedSlots + researchModule.GetNumberOfRemainingSlots());
    }
}
