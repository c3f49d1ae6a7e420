/*
 * One selectable prompt option whose IsSelectionAvailable property keeps the stored flag and the
 * button's interactable state in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPromptSelection : MonoBehaviour
{
    bool isSelectionAvailable;
    public Button selectionButton;
    public Text selectionText;
    public Text highlightSelectionText;

    public bool IsSelectionAvailable
    {
        get
        {
            return isSelectionAvailable;
        }
        set
        {
            // Each set through the property updates the button; writing the field directly would
            // leave the button unchanged.
            isSelectionAvailable = value;
            if (isSelectionAvailable)
            {
                selectionButton.interactable = true;
            }
            else
            {
                selectionButton.interactable = false;
            }
        }
    }
}
