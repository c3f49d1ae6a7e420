/*
 * Pulses an Image's alpha up and down between opacity bounds in a coroutine, playing an optional
 * sound at the end of each fade-out. StartFlashing restarts the coroutine, StopFlashing lets it
 * end after a fade-out, and StopFlashingImmediate halts it at its current alpha.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FlashingImageModule : MonoBehaviour
{
    public AudioSource audioSource;
    private Image image;

    public float minOpacity;
    public float maxOpacity;

    public float minFlashRate;
    public float maxFlashRate;
    [SerializeField]
    private float flashRate = 3f;

    private bool direction = true;

    private bool active = false;

    private void Awake()
    {
        image = GetComponent<Image>();
        // Caches the Image's colour so SetImageAlpha changes only alpha; any later tint set on the
        // Image is overwritten by this copy.
        color = new Color(image.color.r, image.color.g, image.color.b, image.color.a);
        // Keeps the lower clamp bound of SetFlashRate above zero.
        if (minFlashRate <= 0)
        {
            minFlashRate = 0.1f;
        }
    }
    public void StartFlashing()
    {
        active = true;
        StopAllCoroutines();
        StartCoroutine(FlashImage());
    }
    public void StopFlashing()
    {
        // Does not stop at once; the coroutine ends after the next fade-out.
        active = false;
    }
    public void StopFlashingImmediate()
    {
        StopAllCoroutines();
    }

    public void SetFlashRate(float value)
    {
        // flashRate is the seconds per fade. The value scales maxFlashRate and is then clamped:
        // with maxFlashRate 2 and minFlashRate 0.1, 0.5 gives 1 and 0.01 gives 0.1.
        value = value * maxFlashRate;
        flashRate = Mathf.Clamp(value, minFlashRate, maxFlashRate);
    }

    public void SetMuteAudio(bool value)
    {
        if (audioSource != null)
        {
            audioSource.mute = value;
        }
    }

    private Color color;
    public void SetImageAlpha(float value)
    {
        color.a = value;
        image.color = color;
    }

    public IEnumerator FlashImage()
    {
        float elapsedTime = 0f;
        // The first fade starts from the current alpha; after each phase startValue becomes
        // minOpacity, so later fades run between minOpacity and maxOpacity.
        float startValue = image.color.a;
        float endValue = maxOpacity;
        while (true)
        {
            elapsedTime += Time.deltaTime;
            // direction true fades up and false fades down; it is a field that StartFlashing does
            // not reset, so a restart continues in the last direction.
            float t = Mathf.Lerp(direction ? startValue : endValue, direction ? endValue : startValue, elapsedTime / flashRate);
            SetImageAlpha(t);
            if (elapsedTime >= flashRate)
            {
                //only play sound when the image is going off - and this happens once, even on chains of animations 
                if (!direction)
                {
                    if (audioSource != null)
                    {
                        audioSource.Play();
                    }
                    //check here to stop forever loop for sonar tower light 
                    if (!active)
                    {
                        yield break;
                    }
                }

                elapsedTime = 0f;
                startValue = minOpacity;
                direction = !direction;
            }
            yield return null;
        }
    }
}
