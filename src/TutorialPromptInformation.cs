using System;
using System.Collections.Generic;

/// <summary>
/// What the tutorial log shows for one tutorial: its localisation keys, overview size and steps.
/// The id and keys are set from the editor context menus of TutorialManager.
/// </summary>
[Serializable]
public class TutorialPromptInformation
{
    public int id;
    public bool hasTutorialCompleted;

    public string tutorialHeaderKey;
    public string tutorialDescriptionKey;
    public string strategyDescriptionLocalisationKey;

    /// <summary>
    /// Selects the large overview size preset instead of the small one.
    /// </summary>
    public bool longOverviewText;

    /// <summary>
    /// One entry per step slot of the tutorial log, in order.
    /// </summary>
    public List<TutorialStep> tutorialSteps = new List<TutorialStep>();
}
