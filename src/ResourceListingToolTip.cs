/*
 * Shows the given text in the menu tooltip on pointer enter and hides the tooltip on pointer exit.
 */
using UnityEngine;

public class ResourceListingToolTip : MonoBehaviour
{
    public void OnPointerEnter(string text)
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.ShowTooltip(text);
    }

    public void OnPointerExit()
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip();
    }
}
