/*
 * Holds a RectTransform at the world position and size it had in Awake. LateUpdate puts back any
 * change made during the frame, and OnDestroy restores the values once more.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockUIItem : MonoBehaviour
{
    public RectTransform rectTransform;
    private Vector3 position;
    /// <summary>
    /// Holds sizeDelta, not localScale.
    /// </summary>
    private Vector2 scale;

    private void Awake()
    {
        position = rectTransform.position;
        scale = rectTransform.sizeDelta;
    }

    private void OnDestroy()
    {
        rectTransform.position = position;
        rectTransform.sizeDelta = scale;
    }

    private void LateUpdate()
    {
        if (position != rectTransform.position)
        {
            rectTransform.position = position;
        }

        if (scale != rectTransform.sizeDelta)
        {
            rectTransform.sizeDelta = scale;
        }
    }
}
