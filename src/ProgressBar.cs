/*
 * Shows a slider with two text labels; Initialise sets both labels and the start value, and later
 * calls only move the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public Text primaryText;

    public Text secondaryText;

    public Slider progressBar;

    public void Initialise(string primary, string secondary, float initialProgress)
    {
        primaryText.text = primary;
        secondaryText.text = secondary;

        progressBar.value = initialProgress;
    }

    public void UpdateProgressBar(float value)
    {
        progressBar.value = value;
    }
}
