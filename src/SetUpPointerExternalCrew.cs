/*
 * Shows the external crew assignment hover panel while the pointer is over this object and hides
 * it again on exit.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.EventSystems;

public class SetUpPointerExternalCrew : MonoBehaviour
{

    public void PointerEnter()
    {
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.ActivateHoverPanel();
    }

    public void PointerExit()
    {
        SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.DeactivateHoverPanel();
    }
}
