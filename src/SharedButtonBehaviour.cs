/*
 * Common behaviour for UI buttons. It receives event-system pointer and selection callbacks and
 * fires a matching UnityEvent for each. It also drives a hover highlight and a press highlight,
 * and plays highlight and click sounds. lockedOn keeps a highlight through hover exit and
 * deselect; lockedOff stops hover enter from showing one. Sound goes through the scene reference
 * controller when present, otherwise through the persistent controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SharedButtonBehaviour : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    [Header("GeneralReferences")]
    public SceneReferenceController sceneReferenceController; // Used when it is within the submarine scene.
    public PersistantController persistantController; // Used for when it is not within the submarine scene

    [Header("Button")]
    public Button button;
    public Image buttonIcon;
    public Text buttonText;
    public GameObject highlightObj;
    public GameObject onButtonPressHighlightObj;
    public bool lockedOff;
    public bool lockedOn;

    [Tooltip("Keep the highlight object active when button GameObject is disabled.")]
    [SerializeField] private bool keepHighlightOnDisable;

    public UnityEvent OnPointerClickEvent;
    public UnityEvent OnSelectEvent;
    public UnityEvent OnDeselectEvent;
    public UnityEvent OnPointerEnterEvent;
    public UnityEvent OnPointerExitEvent;
    public UnityEvent OnPointerDownEvent;
    public UnityEvent OnPointerUpEvent;

    public void Awake()
    {
        // Overwrites any inspector-assigned value with SceneReferenceController.SR on every Awake;
        // if that is null, sound calls fall back to persistantController.
        sceneReferenceController = SceneReferenceController.SR;
    }

    void OnDisable()
    {
        // Disabling the button clears the highlight and its lock, so a locked-on button returns
        // unhighlighted, unless keepHighlightOnDisable is set.
        if (highlightObj && !keepHighlightOnDisable)
        {
            highlightObj.SetActive(false);
            lockedOn = false;
        }
    }

    // Hightlight Functions
    public void ActivateHighlight()
    {
        if (highlightObj && !lockedOff)
        {
            highlightObj.SetActive(true);
        }

        // The sound plays even when lockedOff stops the visual highlight.
        PlayerHighlightSoundEffect();
    }

    public void DisableHighlight()
    {
        // Hover exit and deselect both end here, so a locked-on highlight survives both.
        if (highlightObj && !lockedOn)
        {
            highlightObj.SetActive(false);
        }

    }

    // highlight lock function
    public void ActivateAndLockHighlight()
    {
        if (highlightObj)
        {
            // Unlike ActivateHighlight, this ignores lockedOff and plays no sound.
            highlightObj.SetActive(true);
            lockedOn = true;
        }
    }
    public void DeactivateAndUnlockHighlight()
    {
        if (highlightObj)
        {
            highlightObj.SetActive(false);
            lockedOn = false;
        }
    }
    public void ToggleLockHighlight()
    {
        // Only a highlight that is both visible and locked is turned off; any other state,
        // including visible but unlocked, becomes visible and locked.
        if (highlightObj.activeSelf && lockedOn == true)
        {
            highlightObj.SetActive(false);
            lockedOn = false;
        }
        else
        {
            highlightObj.SetActive(true);
            lockedOn = true;
        }
    }
    public void ToggleLockHighlight(bool value)
    {
        // Sets visibility and the lock together from the one value.
        highlightObj.SetActive(value);
        lockedOn = value;
    }

    //OnButtonPressed - releasing the button
    public void PressedButtonDown()
    {
        // Pointer down calls PressedButtonUp and pointer up calls PressedButtonDown, so the press
        // object is shown on a left press and hidden on release.
        if (!onButtonPressHighlightObj) return;
        // activeInHierarchy is false when a parent is inactive, and then the object's own active
        // flag is left unchanged.
        if (!onButtonPressHighlightObj.activeInHierarchy) return;
        onButtonPressHighlightObj.SetActive(false);
    }
    public void PressedButtonUp()
    {
        if (!onButtonPressHighlightObj) return;
        if (onButtonPressHighlightObj.activeInHierarchy) return;
        onButtonPressHighlightObj.SetActive(true);
    }

    #region UI Sound Effects
    public void PlayerHighlightSoundEffect()
    {
        // Unity's bool check on an Object treats a destroyed controller as absent as well as a
        // null one.
        if (sceneReferenceController)
        {
            sceneReferenceController.persistentAudioController.PlayUIHighlightSoundEffect();
        }
        else if (persistantController)
        {
            persistantController.audioController.PlayUIHighlightSoundEffect();
        }
    }
    #endregion

    #region Event System Functions ( Click, Deselect, Enter, Exit )
    public void OnSelect(BaseEventData eventData)
    {
        // Selection only raises the event; unlike pointer enter, it shows no highlight and plays
        // no sound.
        OnSelectEvent?.Invoke();
    }
    public void OnDeselect(BaseEventData eventData)
    {
        OnDeselectEvent?.Invoke();
        // Both branches do the same thing, so the highlight is cleared only when at least one
        // controller reference is set; the same holds for enter, exit, down and up below.
        if (sceneReferenceController)
        {
            DisableHighlight();
        }
        else if (persistantController)
        {
            DisableHighlight();
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Right and middle clicks are ignored entirely, with no event and no sound.
        if (eventData.button != PointerEventData.InputButton.Left) return;

        OnPointerClickEvent?.Invoke();

        if (sceneReferenceController)
        {
            // The click sound plays after the event's listeners have run.
            sceneReferenceController.persistentAudioController.PlaySelectSoundEffect();
        }
        else if (persistantController)
        {
            persistantController.audioController.PlaySelectSoundEffect();
        }

    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        OnPointerEnterEvent?.Invoke();
        if (sceneReferenceController)
        {
            ActivateHighlight();
        }
        else if (persistantController)
        {
            ActivateHighlight();
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        OnPointerExitEvent?.Invoke();
        if (sceneReferenceController)
        {
            DisableHighlight();
        }
        else if (persistantController)
        {
            DisableHighlight();
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // Non-left buttons are filtered here and in OnPointerUp, so the press highlight reacts
        // only to the left button.
        if (eventData.button != PointerEventData.InputButton.Left) return;

        OnPointerDownEvent?.Invoke();
        if (sceneReferenceController)
        {
            PressedButtonUp();
        }
        else if (persistantController)
        {
            PressedButtonUp();
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) return;

        OnPointerUpEvent?.Invoke();
        if (sceneReferenceController)
        {
            PressedButtonDown();
        }
        else if (persistantController)
        {
            PressedButtonDown();
        }
    }

    #endregion Event System Functions ( Click, Deselect, Enter, Exit )

}
