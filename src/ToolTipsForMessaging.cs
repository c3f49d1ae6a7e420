/*
 * Three UI callbacks that look up the scene's tooltip controller on every call, then show one of
 * two large tooltips by localisation key (body key first, header second) or hide the current one;
 * if no controller is found they return without doing anything.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization;

public class ToolTipsForMessaging : MonoBehaviour
{
    /// <summary>
    /// Overwritten by each call, so it only holds the result of the last lookup.
    /// </summary>
    MenuControllerToolTip menuControllerToolTip;

    public void ShowToolTipLockedObjective()
    {
        menuControllerToolTip = SceneReferenceController.SR.menuController.menuControllerToolTip;
        if (menuControllerToolTip == null) { return; }
        menuControllerToolTip.toolTipManager.
            ActivateToolTipLargeDescription("_MessagingObjectiveLockedBody", "_MessagingObjectiveLockedHeader");
    }
    public void ShowToolTipObjectiveCount()
    {
        menuControllerToolTip = SceneReferenceController.SR.menuController.menuControllerToolTip;
        if (menuControllerToolTip == null) { return; }
        menuControllerToolTip.toolTipManager.
            ActivateToolTipLargeDescription("_MessagingCompletedTotalObjectivesBody", "_MessagingCompletedTotalObjectivesHeader");
    }
    public void DeactivateToolTip()
    {
        menuControllerToolTip = SceneReferenceController.SR.menuController.menuControllerToolTip;
        if (menuControllerToolTip == null) { return; }
        menuControllerToolTip.toolTipManager.DeactivateToolTip();
    }
}
