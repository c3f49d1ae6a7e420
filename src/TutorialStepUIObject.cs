using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One step slot of the tutorial log: its description, image and video slots (slot j shows media
/// j of the step) and the frames around the videos. The prompt menu fills it and sets its sizes.
/// </summary>
public class TutorialStepUIObject : MonoBehaviour
{
    [Header("Content")]
    public Text descriptionText;
    public List<Image> images;
    public List<RawImage> videoClipRawImages;

    [Header("Layout")]
    public RectTransform parentRectTransform;
    [SerializeField] private RectTransform outerRectTransform;
    [SerializeField] private RectTransform innerRectTransform;

    [Header("Video Frames")]
    [SerializeField] private GameObject videoFrameLarge;
    [SerializeField] private GameObject videoFrameSmall;

    /// <summary>
    /// Sets the heights of the outer and inner rects; their widths stay as they are.
    /// </summary>
    public void SetRectTransforms(float outerHeight, float innerHeight)
    {
        outerRectTransform.sizeDelta = new Vector2(outerRectTransform.sizeDelta.x, outerHeight);
        innerRectTransform.sizeDelta = new Vector2(innerRectTransform.sizeDelta.x, innerHeight);
    }

    public void SetVideoFrameLarge()
    {
        videoFrameLarge.SetActive(true);
        videoFrameSmall.SetActive(false);
    }

    public void SetVideoFrameSmall()
    {
        videoFrameLarge.SetActive(false);
        videoFrameSmall.SetActive(true);
    }
}
