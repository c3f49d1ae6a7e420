/*
 * Shows or hides a UV-mode tooltip by moving a RectTransform between two reference transforms and
 * recolouring its texts and images with UIStyle colours. ActivateToolTip picks a colour scheme
 * from its index and, for index 1, from the current UV state. Each activation also subscribes
 * UpdateFuelRemaining to the power priority manager's fuel-days event, and each DeactivateToolTip
 * removes one subscription. Repeated activations without a deactivation therefore stack handlers.
 * While subscribed, each event writes the remaining day count into the fourth text element.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ResourceTooltipResources;

public class UVToolTip : MonoBehaviour {
    /// <summary>
    /// Fetched again from SceneReferenceController on every activation and read only in case 1.
    /// </summary>
    MenuControllerThreat menuControllerThreat;
    /// <summary>
    /// Index 1 is the shown position and index 0 the hidden one, so at least two entries are
    /// required.
    /// </summary>
    [SerializeField] RectTransform[] rectTransforms;
    [SerializeField] RectTransform toolTipPosition;
    /// <summary>
    /// Elements 0 to 2 are recoloured and element 3 receives the fuel count, so four entries are
    /// required; imageElements needs five.
    /// </summary>
    [SerializeField] TextMeshProUGUI[] textElements;
    [SerializeField] Image[] imageElements;
    /// <summary>
    /// Index 0 and any index other than 1 use the same text and black trailing images; they differ
    /// only in the orange, with 0 using the dark fuel orange and the default using the regular one.
    /// </summary>
    [SerializeField] public void ActivateToolTip(int toolTip)
    {
        UIStyle uIStyle = UIStyle.Instance;

        toolTipPosition.transform.position = rectTransforms[1].transform.position;
        menuControllerThreat = SceneReferenceController.SR.menuController.menuControllerThreat;
        // Adds one handler per call, so this must be balanced by DeactivateToolTip to avoid
        // duplicate updates.
        SceneReferenceController.SR.powerPriorityManager.OnFuelDaysRemaining += UpdateFuelRemaining;

        switch (toolTip)
        {
            case 0:
                textElements[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_UVModeDisabledToolTip");
                textElements[0].color = uIStyle.GetColour(UIColours.Purple);
                textElements[1].color = uIStyle.GetColour(UIColours.DarkFuelOrange);
                textElements[2].color = uIStyle.GetColour(UIColours.DarkFuelOrange);
                imageElements[0].color = uIStyle.GetColour(UIColours.Purple);
                imageElements[1].color = uIStyle.GetColour(UIColours.Purple);
                imageElements[2].color = uIStyle.GetColour(UIColours.DarkFuelOrange);
                imageElements[3].color = uIStyle.GetColour(UIColours.Black);
                imageElements[4].color = uIStyle.GetColour(UIColours.Black);

                break;
            case 1:
                // The UV state is read only at call time, so the colours stay the same until
                // ActivateToolTip runs again.
                if (menuControllerThreat.isUVActive)
                {
                    // In the active scheme, texts and the first three images turn black, while
                    // images 3 and 4 become purple and red.
                    textElements[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_UVModeActiveToolTip");
                    textElements[0].color = uIStyle.GetColour(UIColours.Black);
                    textElements[1].color = uIStyle.GetColour(UIColours.Black);
                    textElements[2].color = uIStyle.GetColour(UIColours.Black);
                    imageElements[0].color = uIStyle.GetColour(UIColours.Black);
                    imageElements[1].color = uIStyle.GetColour(UIColours.Black);
                    imageElements[2].color = uIStyle.GetColour(UIColours.Black);
                    imageElements[3].color = uIStyle.GetColour(UIColours.Purple);
                    imageElements[4].color = uIStyle.GetColour(UIColours.Red);
                }
                else
                {
                    textElements[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_UVModeInactiveToolTip");
                    textElements[0].color = uIStyle.GetColour(UIColours.Purple);
                    textElements[1].color = uIStyle.GetColour(UIColours.FuelOrange);
                    textElements[2].color = uIStyle.GetColour(UIColours.FuelOrange);
                    imageElements[0].color = uIStyle.GetColour(UIColours.Purple);
                    imageElements[1].color = uIStyle.GetColour(UIColours.Purple);
                    imageElements[2].color = uIStyle.GetColour(UIColours.FuelOrange);
                    imageElements[3].color = uIStyle.GetColour(UIColours.DarkPurple);
                    imageElements[4].color = uIStyle.GetColour(UIColours.Black);
                }
                break;
            default:
                textElements[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_UVModeDisabledToolTip");
                textElements[0].color = uIStyle.GetColour(UIColours.Purple);
                textElements[1].color = uIStyle.GetColour(UIColours.FuelOrange);
                textElements[2].color = uIStyle.GetColour(UIColours.FuelOrange);
                imageElements[0].color = uIStyle.GetColour(UIColours.Purple);
                imageElements[1].color = uIStyle.GetColour(UIColours.Purple);
                imageElements[2].color = uIStyle.GetColour(UIColours.FuelOrange);
                imageElements[3].color = uIStyle.GetColour(UIColours.Black);
                imageElements[4].color = uIStyle.GetColour(UIColours.Black);
                break;
        }
    }
    public void DeactivateToolTip()
    {
        // Returns the tooltip to the hidden position given by the first reference transform.
        toolTipPosition.transform.position = rectTransforms[0].transform.position;
        SceneReferenceController.SR.powerPriorityManager.OnFuelDaysRemaining -= UpdateFuelRemaining;
    }

    public void UpdateFuelRemaining(object sender, int value)
    {
        // Writes the raw day count as plain integer text, with no formatting or localization.
        textElements[3].text = value.ToString();
    }

}
