using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the tutorial log's selection list. The tutorial prompt menu sets the tutorial id
/// and the header key when it builds the list; the label shows the localised header.
/// </summary>
public class TutorialSelectionItem : MonoBehaviour
{
    public int tutorialID;

    /// <summary>
    /// Localisation key of the tutorial's header, localised into the label text on Start.
    /// </summary>
    [HideInInspector]
    public string labelText;

    [Header("UI Elements & Buttons")]
    [SerializeField] private Text label;
    [SerializeField] private SharedButtonBehaviour sharedButtonBehaviour;

    private void Start()
    {
        label.text = LocalizationManager.Localize(labelText);
    }

    /// <summary>
    /// Button target: asks the tutorial prompt menu to show this item's tutorial.
    /// </summary>
    public void OnClickTutorialSelection()
    {
        SceneReferenceController.SR.menuController.menuControllerTutorialPrompt.OnClickTutorialSelection(tutorialID);
    }

    public void ActivateSelectedState()
    {
        sharedButtonBehaviour.ActivateAndLockHighlight();
    }

    public void DeactivateSelectedState()
    {
        sharedButtonBehaviour.DeactivateAndUnlockHighlight();
    }
}
