/*
 * Zooms and pans a UI RectTransform by changing its uniform local scale, driven by mouse-wheel
 * scrolls, an optional slider, or a call to FocusOnImagePosition. Every zoom path except
 * ResetScale goes through ApplyTargetScale. That method clamps to the min/max range, writes the
 * scale, counter-scales the listed children and updates the percentage text. Before scaling, wheel
 * and slider zoom move the pivot to a chosen point and shift localPosition to match, so that point
 * stays fixed on screen. The cached scale field must match the rect's x scale, because SetPivot
 * and FocusOnImagePosition read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIZoomImage : MonoBehaviour, IScrollHandler
{
    /// <summary>
    /// SetChildScale gives each direct child of these parents a scale of 1/zoom in x and y, so it
    /// keeps a constant on-screen size; at zoom 4 a child gets scale 0.25.
    /// </summary>
    [Tooltip("Parent object containing children to keep scale in relation to the zoom.")]
    [SerializeField] List<Transform> scalingChildrenParents = new List<Transform>();
    /// <summary>
    /// The Target RectTransform the scale will be applied on.
    /// </summary>
    [Tooltip("The Target RectTransform the scale will be applied on.")]
    [SerializeField] RectTransform targetRectTransform;

    /// <summary>
    /// The UI slider component to use for zooming in and out.
    /// </summary>
    [Tooltip("The UI slider component to use for zooming in and out.")]
    [SerializeField] Slider zoomSlider;

    /// <summary>
    /// ApplyTargetScale writes this without a null check, so it must be assigned whenever the scale
    /// can change.
    /// </summary>
    [Tooltip("The UI text displaying the zoom amount.")]
    [SerializeField] Text zoomText;

    /// <summary>
    /// The minimum scale of the RectTransform Target
    /// </summary>
    [Tooltip("The minimum scale of the RectTransform Target")]
    [SerializeField] float minimumScale = 1.0f;

    /// <summary>
    /// The maximum scale of the RectTransform Target
    /// </summary>
    [Tooltip("The maximum scale of the RectTransform Target")]
    [SerializeField] float maximumScale = 10.0f;

    /// <summary>
    /// The scale value it should increase / decrease based on mouse wheel event
    /// </summary>
    [Tooltip("The scale value it should increase / decrease based on mouse wheel event")]
    [SerializeField] float scaleStep = 0.05f;

    /// <summary>
    /// Only ResetScale applies this; Awake keeps whatever scale the rect already has.
    /// </summary>
    [SerializeField]
    [Tooltip("The default level of zoom for the image.")]
    private float defaultZoom = 2f;
    [SerializeField]
    [Tooltip("The default position for the image.")]
    private Vector2 defaultLocalPosition = Vector3.zero;
    /// <summary>
    /// Awake and ResetScale restore this, and FocusOnImagePosition sets it before zooming.
    /// </summary>
    [SerializeField]
    [Tooltip("The default pivot for the image.")]
    private Vector2 defaultPivot = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// If this is zero or less, the loop in LerpPosition is skipped and the rect jumps straight to
    /// its target.
    /// </summary>
    [SerializeField]
    [Tooltip("The time in seconds the focus on position will take to complete.")]
    private float focusMoveSeconds = 0.2f;

    /// <summary>
    /// Cached zoom, kept equal to the target's localScale.x by Awake, ResetScale and
    /// ApplyTargetScale.
    /// </summary>
    float scale = 1.0f;

    void Awake()
    {
        if (targetRectTransform == null)
        {
            // The cast throws if this object's transform is not a RectTransform.
            targetRectTransform = (RectTransform)transform;
        }
        // Only x is read as the zoom value, so a non-uniform scale is reported but not corrected.
        if (!targetRectTransform.localScale.x.Equals(targetRectTransform.localScale.y))
        {
            Debug.LogWarning("Scale is not uniform.");
        }

        scale = targetRectTransform.localScale.x;
        targetRectTransform.localPosition = defaultLocalPosition;
        targetRectTransform.pivot = defaultPivot;
        if (targetRectTransform.anchorMin != new Vector2(0.5f, 0.5f) || targetRectTransform.anchorMax != new Vector2(0.5f, 0.5f))
        {
            Debug.LogWarning("Anchors are not set to Middle(center)");
        }
        if (zoomSlider != null)
        {
            // From here on, every change of the slider's value, including assignments from code,
            // runs OnSliderScroll.
            zoomSlider.onValueChanged.AddListener(OnSliderScroll);
            zoomSlider.value = scale;
            zoomSlider.maxValue = maximumScale;
            zoomSlider.minValue = minimumScale;
        }
    }

    private void OnDisable()
    {
        // Stops a running LerpPosition, so a focus move interrupted by disabling stays part-way
        // and is not resumed.
        StopAllCoroutines();
    }

    /// <summary>
    /// Writes the scale directly, bypassing the clamp and the zoomText update in ApplyTargetScale,
    /// so a defaultZoom outside min/max is applied unchanged.
    /// </summary>
    public void ResetScale()
    {
        scale = defaultZoom;
        targetRectTransform.localScale = new Vector3(scale, scale, scale);
        targetRectTransform.localPosition = defaultLocalPosition;
        targetRectTransform.pivot = defaultPivot;
        if (zoomSlider != null)
        {
            zoomSlider.value = scale;
        }
        SetChildScale();
    }

    public void SetChildScale()
    {
        for (int i = 0; i < scalingChildrenParents.Count; i++)
        {
            for (int x = 0; x < scalingChildrenParents[i].childCount; x++)
            {
                Vector3 childOldScale = scalingChildrenParents[i].transform.GetChild(x).localScale;
                // Reads the target's current scale, so it must run after localScale is written; z
                // keeps the child's own value.
                Vector3 childNewScale = new Vector3(1 / targetRectTransform.localScale.x, 1 / targetRectTransform.localScale.y, childOldScale.z);
                scalingChildrenParents[i].transform.GetChild(x).localScale = childNewScale;
            }
        }
    }

    /// <summary>
    /// Zooms around the default pivot, then slides the rect so imagePosition, given in the target's
    /// unscaled local space, lands on the parent's origin: at scale 2, position (100, 50) moves the
    /// rect to (-200, -100).
    /// </summary>
    public void FocusOnImagePosition(float zoomAmount, Vector3 imagePosition)
    {
        targetRectTransform.pivot = defaultPivot;
        ApplyTargetScale(zoomAmount);
        Vector2 positionToMove = (Vector2)imagePosition * -1;
        // Uses the clamped scale, not zoomAmount, so an out-of-range request still lines up with
        // the zoom actually applied.
        positionToMove *= scale;
        // Cancels any earlier move, so two coroutines never write localPosition at once.
        StopAllCoroutines();
        StartCoroutine(LerpPosition(positionToMove));

        if (zoomSlider != null)
        {
            zoomSlider.value = zoomAmount;
        }
    }

    /// <summary>
    /// Implemented from the IScrollHandler interface. This function is called by Unity automatically when I scroll event occurs
    /// on a monoBeahviour that implements the IScrollHandler interface.
    /// </summary>
    public void OnScroll(PointerEventData eventData)
    {
        // A scroll delta of 1 with the default step of 0.05 adds 0.05 to the scale; negative
        // deltas zoom out.
        float scrollAmount = eventData.scrollDelta.y * scaleStep;

        float newScaleValue = scale + scrollAmount;

        Vector2 mousePosition = eventData.position;
        Vector2 viewport;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(targetRectTransform, mousePosition, Camera.main, out viewport);
        // The point under the pointer becomes the pivot, so the zoom centres on the cursor.
        SetPivot(targetRectTransform, viewport);

        ApplyTargetScale(newScaleValue);

        if (zoomSlider != null)
        {
            // The slider clamps to the same min/max set in Awake, so its callback sees a value
            // equal to scale and returns without moving the pivot again.
            zoomSlider.value = newScaleValue;
        }
    }

    void OnSliderScroll(float sliderScale)
    {
        // This early return stops the handler from re-running when code writes the current scale
        // into the slider.
        if (sliderScale == scale)
        {
            return;
        }
        // Moves the pivot to the target point under the parent's centre, so slider zoom scales
        // around the middle of the view rather than the cursor.
        Vector2 parentPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, targetRectTransform.parent.position);
        Vector2 viewport;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(targetRectTransform, parentPosition, Camera.main, out viewport);
        SetPivot(targetRectTransform, viewport);

        ApplyTargetScale(sliderScale);
    }

    void ApplyTargetScale(float newScaleValue)
    {
        float targetScale = Mathf.Clamp(newScaleValue, minimumScale, maximumScale);

        // When the value is unchanged, the method returns before the transform, the children or
        // the text are touched.
        if (targetScale.Equals(scale))
        {
            return;
        }

        scale = targetScale;
        targetRectTransform.localScale = new Vector3(scale, scale, scale);
        SetChildScale();

        // Shows the scale times ten, truncated: 2.37 gives "23%", and the default maximum of 10
        // gives "100%".
        zoomText.text = $"{((int)(scale * 10)).ToString()}%";
    }

    /// <summary>
    /// Moves the pivot and shifts localPosition by the pivot change times the scaled rect size, so
    /// the rect stays in place: with width 1000 and scale 2, moving the pivot from 0.5 to 0.6 in x
    /// adds 200 to x.
    /// </summary>
    void SetPivot(RectTransform rectTransform, Vector2 localPoint)
    {
        // Rect.PointToNormalized clamps to 0..1, so a point outside the rect pins the pivot to the
        // nearest edge.
        Vector2 normalizeScale = Rect.PointToNormalized(rectTransform.rect, localPoint);
        Vector2 deltaPivot = (rectTransform.pivot - normalizeScale) * scale;

        Vector2 referenceResolution = rectTransform.rect.size;
        Vector3 deltaPosition = new Vector3(deltaPivot.x * referenceResolution.x, deltaPivot.y * referenceResolution.y) * -1;

        rectTransform.pivot = normalizeScale;
        rectTransform.localPosition += deltaPosition;
    }

    /// <summary>
    /// Used to lerp the move position to the focused building.
    /// </summary>
    IEnumerator LerpPosition(Vector2 finalPos)
    {
        Vector3 startingPos = targetRectTransform.localPosition;
        float elapsedTime = 0;

        while (elapsedTime < focusMoveSeconds)
        {
            targetRectTransform.localPosition = Vector3.Lerp(startingPos, finalPos, (elapsedTime / focusMoveSeconds));
            // Uses unscaled time, so the move still finishes while Time.timeScale is zero.
            elapsedTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The last lerp fraction stays below 1, so the final position is set exactly here.
        targetRectTransform.localPosition = finalPos;
    }
}
