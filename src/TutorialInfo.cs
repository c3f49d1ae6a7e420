using System.Collections.Generic;

/// <summary>
/// Tutorial save data: the advisor tutorial's current section, the tutorial prompts already
/// completed, the text of the current objective and whether each of the section's three
/// objectives is met. Any of the references may be null.
/// </summary>
[System.Serializable]
public class TutorialInfo
{
    public TutorialSectionEnum currentTutorialSection;
    public List<int> completedTutorialIDs;
    public string currentObjectiveText;

    public bool objective1Complete;
    public bool objective2Complete;
    public bool objective3Complete;

    public TutorialInfo(TutorialSectionEnum pCurrentTutorialSection, List<int> pCompletedTutorialIDs, string pCurrentObjectiveText, bool pObjective1Complete, bool pObjective2Complete, bool pObjective3Complete)
    {
        this.currentTutorialSection = pCurrentTutorialSection;
        this.completedTutorialIDs = pCompletedTutorialIDs;
        this.currentObjectiveText = pCurrentObjectiveText;
        this.objective1Complete = pObjective1Complete;
        this.objective2Complete = pObjective2Complete;
        this.objective3Complete = pObjective3Complete;
    }
}
