/*
 * Shows one pinned objective in the HUD with its header, short description, optional time
 * remaining and task rows, keyed by eventUID and eventAssociatedID. Clicking it looks up the
 * matching received message and active objective event through the scene singleton, then opens the
 * messaging screen on them. The pin button unpins it by UID. Reset returns the row to a hidden,
 * unassigned state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIObjective : MonoBehaviour
{
    public string eventUID;
    public int eventAssociatedID;
    public TextMeshProUGUI objectiveHeaderText;
    public UnityEngine.UI.Text objectiveShortDescriptionText;
    public UnityEngine.UI.Text objectiveTimeRemainingText;
    public RectTransform rectTransform;
    [SerializeField] Color defaultTextColour;
    public List<UIObjectiveTask> UIObjectiveTasks;
    public UnityEngine.UI.Image backgroundImage;

    // When the objective is clicked 
    public void OnClickObjective()
    {
        // FirstOrDefault leaves currentMessage null when no received message has this eventUID.
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.currentMessage = SceneReferenceController.SR.messageManager.recievedMessages.FirstOrDefault(x => x.eventUID == eventUID);
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.pinnedObjectiveEventBase = GetRelatedEventForPinnedObjective();
        // Both message and event are assigned before the fullscreen menu opens; the menu type is
        // passed as its integer value.
        SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.OpenMessageLogFromPinnedObjective((int)FullScreenMenuType.MessagingSystem);
    }

    private ObjectiveEventBase GetRelatedEventForPinnedObjective()
    {
        // With no match, null is cast and returned as null; a match that is not an
        // ObjectiveEventBase throws InvalidCastException.
        return (ObjectiveEventBase)SceneReferenceController.SR.eventManager.currentActiveEvents.FirstOrDefault(x => x.eventID == this.eventAssociatedID);

    }

    // When the objective's pin button is clicked
    public void OnClickPin()
    {
        // Unpinning hides the objective text by UID and closes the tooltip that OnHoverEnter
        // shows.
        SceneReferenceController.SR.menuController.menuControllerObjective.DeactivateObjectiveText(eventUID);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip();
    }

    public void CompleteObjective()
    {

    }

    public void ActivateTimeRemainingText()
    {
        objectiveTimeRemainingText.gameObject.SetActive(true);
    }

    public void DeactivateTimeRemainingText()
    {
        objectiveTimeRemainingText.gameObject.SetActive(false);
    }

    public void SetTimeRemainingText(string timeRemaining)
    {
        objectiveTimeRemainingText.text = timeRemaining;
    }

    public void Reset()
    {
        // "-1" marks the row as unassigned; the row is hidden, and each task row is reset and
        // hidden too.
        eventUID = "-1";
        gameObject.SetActive(false);
        for (int i = 0; i < UIObjectiveTasks.Count; i++)
        {
            // Only visuals are reset here; each UIObjectiveTask's isCompleted flag is not touched.
            UIObjectiveTasks[i].stepText.color = defaultTextColour;
            UIObjectiveTasks[i].isCompletedImage.gameObject.SetActive(false);
            UIObjectiveTasks[i].gameObject.SetActive(false);
        }
    }

    public void OnHoverEnter()
    {
        // Passes the key string unchanged to the shared tooltip manager.
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.ActivateToolTipSimple("_UnpinObjectiveToolTip");
    }

    public void OnHoverExit()
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip();
    }

}
