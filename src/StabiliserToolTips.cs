/*
 * Passes tooltip show and hide requests to the shared tooltip manager, using
 * ActivateToolTipFaunaTrap with the given index. Any exception has its stack trace logged and is
 * then rethrown, so the caller still sees the failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class StabiliserToolTips : MonoBehaviour
{

    public void ActivateToolTip(int tooltip)
    {
        try
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.ActivateToolTipFaunaTrap(tooltip);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.StackTrace);
            throw;
        }
    }

    public void DeactivateToolTip()
    {
        try
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip();
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.StackTrace);
            throw;
        }
    }
}
