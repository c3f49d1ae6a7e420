/*
 * Drives the threat and UV-mode HUD. It records which object is under attack, shows the countdown
 * text, the aggression slider and the warning canvas, and switches UV mode. Each UV toggle passes
 * the new state to the threat manager and recolours the fuel stat UI to match. Activation also
 * plays a sound, and the second UV button is locked for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerThreat : MonoBehaviour
{
    public RectTransform threatCanvasRect;
    private bool isThreatAttacking = false;
    public bool IsThreatAttacking
    {
        get
        {
            return isThreatAttacking;
        }
        set
        {
            isThreatAttacking = value;
        }
    }

    public GameObject targetGameObject;

    public Text threatCountdownText;
    public GameObject threatCanvasGameObject;

    public Slider aggressionSlider;
    public RectTransform rectTransformBounds;

    public void ActivateAttackUI(GameObject gameObject)
    {
        targetGameObject = gameObject;
        IsThreatAttacking = true;

    }
    public void DeactivateAttackUI()
    {
        IsThreatAttacking = false;
        targetGameObject = null;
    }

    public void SetSliderValue(float f)
    {
        aggressionSlider.value = f;
    }

    public void SetWarningUI(bool isOn)
    {
        // Calls SetActive only when the requested state differs from the current one, so calling
        // it repeatedly with the same value does nothing.
        if (threatCanvasGameObject.activeSelf != isOn)
        {
            threatCanvasGameObject.SetActive(isOn);
        }
    }

    public void SetThreatCountdownText(string message)
    {
        threatCountdownText.text = message;
    }

    public Button[] ultraVioletButtons;
    public GameObject ultraVioletHighlight;
    public bool isUVActive = false;
    public void SetUVMode()
    {
        // Each call flips the state. The flipped value is then passed to the threat manager and
        // the fuel UI, so all three agree.
        isUVActive = !isUVActive;
        StartCoroutine(DisableToggleTemp());
        SceneReferenceController.SR.threatManager.UVMode = isUVActive;

        ToggleFuelStatUI(isUVActive);

        if (isUVActive)
        {
            ultraVioletHighlight.SetActive(true);
            SceneReferenceController.SR.gameAudioController.activateUVMode.Play();
        }
        else
        {
            ultraVioletHighlight.SetActive(false);
        }
    }

    private IEnumerator DisableToggleTemp()
    {
        // Only index 1 is locked, so the array needs at least two entries. WaitForSeconds counts
        // scaled time, so a time scale of zero keeps the button locked.
        ultraVioletButtons[1].interactable = false;
        yield return new WaitForSeconds(2);
        ultraVioletButtons[1].interactable = true;
    }

    [SerializeField]
    [Header("UV Mode Fuel Consumption")]
    private List<Image> affectedFuelBackgroundColours;
    [SerializeField]
    private List<Image> affectedFuelIcons;
    private void ToggleFuelStatUI(bool enabled)
    {
        // The loop length comes from the background list, and icons are read with the same index,
        // so the two lists pair up by position. The icon list must be at least as long as the
        // background list.
        for (int i = 0; i < affectedFuelBackgroundColours.Count; i++)
        {
            // When enabled, both the background and the icon use the purple pair of colours;
            // otherwise they use the fuel-orange pair.
            affectedFuelBackgroundColours[i].color = enabled ? UIStyle.Instance.GetColour(UIColours.DarkPurple) : UIStyle.Instance.GetColour(UIColours.DarkFuelOrange); 
            affectedFuelIcons[i].color = enabled ? UIStyle.Instance.GetColour(UIColours.Purple) : UIStyle.Instance.GetColour(UIColours.FuelOrange);     
        }
    }
}
