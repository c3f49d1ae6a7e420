/*
 * Marks a UI element as a tooltip source and wires it to the shared tooltip manager. Reset makes
 * sure an EventTrigger exists and adds one entry each for pointer exit, pointer enter, scroll and
 * move where missing. Only the exit entry gets a listener, which asks the manager for tooltip -1.
 * GetToolTipModule fetches the manager through the scene singleton and registers this module as
 * current. ShowToolTip forwards a string to the manager, and OnDestroy hides any tooltip.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToolTipModule : MonoBehaviour, IPointerEnterHandler
{
    [Header("General References")]
    public EventTrigger eventTrigger;
    public ToolTipManager toolTipManager;
    public RectTransform toolTipPosition;
    public BaseEventData baseEventData;

    [Header("Trigger Events")]
    public EventTrigger.TriggerEvent OnHighlightEnter = new EventTrigger.TriggerEvent();
    public EventTrigger.TriggerEvent OnHighlightExit = new EventTrigger.TriggerEvent();

    [Header("Tool Tip Positions")]
    public RectTransform screenPosition;

    /// <summary>
    /// Implements IPointerEnterHandler with an empty body, so pointer enter does nothing here
    /// beyond the EventTrigger entries.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void GetToolTipModule()
    {
        toolTipManager = SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager;
        // Registers this module as the manager's current one; ToolTipManager holds a single
        // current module.
        toolTipManager.currentToolTipModule = this;
    }

    // This gets called on registering the component, or on the components context menu
    public void Reset()
    {
        // Get dependencies
        GetComponent<ToolTipModule>().eventTrigger = GetComponent<EventTrigger>();
        if (eventTrigger == null)
        {
            eventTrigger = gameObject.AddComponent<EventTrigger>();
        }
        // GetToolTipModule overwrites this with the manager reached through the scene singleton.
        toolTipManager = FindObjectOfType<ToolTipManager>();

        // Add on pointer exit listener
        if (eventTrigger.triggers.FirstOrDefault(x => x.eventID == EventTriggerType.PointerExit) == null)
        {
            // Each trigger type is added only if absent, so running Reset again does not duplicate
            // entries.
            EventTrigger.Entry onHighlightExitEvent = new EventTrigger.Entry();
            onHighlightExitEvent.eventID = EventTriggerType.PointerExit;
            // The lambda captures this component, so toolTipManager is read when the exit fires,
            // not when the listener is added.
            onHighlightExitEvent.callback.AddListener((eventData) => { toolTipManager.ActivateToolTip(-1);  });
            eventTrigger.triggers.Add(onHighlightExitEvent);
        }

        // Add on pointer enter listener
        if (eventTrigger.triggers.FirstOrDefault(x => x.eventID == EventTriggerType.PointerEnter) == null)
        {
            EventTrigger.Entry onHighlightEnterEvent = new EventTrigger.Entry();
            onHighlightEnterEvent.eventID = EventTriggerType.PointerEnter;
            // The enter, scroll and move entries are added with empty callbacks.
            eventTrigger.triggers.Add(onHighlightEnterEvent);
        }

        // Add on scroll listener
        if (eventTrigger.triggers.FirstOrDefault(x => x.eventID == EventTriggerType.Scroll) == null)
        {
            EventTrigger.Entry onScrollEvent = new EventTrigger.Entry();
            onScrollEvent.eventID = EventTriggerType.Scroll;
            eventTrigger.triggers.Add(onScrollEvent);
        }

        // Add on move listener
        if (eventTrigger.triggers.FirstOrDefault(x => x.eventID == EventTriggerType.Move) == null)
        {
            EventTrigger.Entry onMoveEvent = new EventTrigger.Entry();
            onMoveEvent.eventID = EventTriggerType.Move;
            eventTrigger.triggers.Add(onMoveEvent);
        }
    }

    public void ShowToolTip(string input)
    {
        // Requires toolTipManager to have been set through GetToolTipModule or Reset.
        toolTipManager.ActivateToolTipSimple(input);
    }

    public void OnDestroy()
    {
        // Unity's null comparison also counts an already destroyed manager as null, so that case
        // is skipped.
        if(toolTipManager != null)
        {
            toolTipManager.DeactivateToolTip();
        }
    }
}
