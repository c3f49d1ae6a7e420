using System;
using System.Collections.Generic;

/// <summary>
/// One step of a tutorial: its description key and the videos and images shown with it.
/// </summary>
[Serializable]
public class TutorialStep
{
    public string descriptionLocalisationKey;

    /// <summary>
    /// Media index j is shown in image slot j or video slot j of the step's UI object.
    /// </summary>
    public List<TutorialMedia> tutorialMedia = new List<TutorialMedia>();
}
