using UnityEngine;

/// <summary>
/// One tutorial prompt asset. TutorialManager plays runtime copies of it, so completing a
/// tutorial during play leaves the asset unchanged.
/// </summary>
[CreateAssetMenu(fileName = "Tutorial", menuName = "ScriptableObjects/Tutorial", order = 1)]
public class Tutorial : ScriptableObject
{
    public TutorialPromptInformation tutorialPromptInformation = new TutorialPromptInformation();
}
