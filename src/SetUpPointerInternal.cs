/*
 * Shows tooltips for an internal crew slot on hover: an assigned slot also opens the external
 * hover panel, and a locked slot gets a large tooltip with a header while others get a simple one.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.EventSystems;

public class SetUpPointerInternal : MonoBehaviour
{
    public InternalCrewAssignment internalCrewAssignment;

    public MenuControllerToolTip menuControllerToolTip;

    public ToolTipModule toolTipModule;
    public void PointerEnter()
    {
        // Without a tooltip controller, entering does nothing at all.
        if (menuControllerToolTip == null)
            return;

        toolTipModule.GetToolTipModule();

       if (internalCrewAssignment.isAssigned) 
        {
            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.ActivateHoverPanel();
        }
        if (internalCrewAssignment.isSlotLocked)
        {
            // The text comes from the slot's toolTipString, and "_CrewSlotLockedHeader" is passed
            // as the header key.
            menuControllerToolTip.toolTipManager.ActivateToolTipLargeDescription(internalCrewAssignment.toolTipString, "_CrewSlotLockedHeader");
        }
        else
        {
            menuControllerToolTip.toolTipManager.ActivateToolTipSimple(internalCrewAssignment.toolTipString);
        }
    }
    public void PointerExit()
    {
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.DeactivateHoverPanel();
        menuControllerToolTip.toolTipManager.DeactivateToolTip();
    }

    /// <summary>
    /// Replaces the tooltip with the unavailable message, whatever the slot's state.
    /// </summary>
    public void SlotUnavailable()
    {
        toolTipModule.GetToolTipModule();
        menuControllerToolTip.toolTipManager.ActivateToolTipSimple("_CrewSlotUnavailable");
    }
}
