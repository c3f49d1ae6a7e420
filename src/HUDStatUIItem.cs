/*
 * Shows one HUD stat. It writes a number, with a percent sign if isPercentage is set, picks the
 * text colour, and for resources also sets a warning animation and a fill gauge. The ResourceType
 * overload colours food by days of food left, and coal, oil and uranium by days of fuel left from
 * the power priority manager. The int-only overload compares the value with lowThresold instead.
 * Floating numbers go through the HUD menu controller, which is given this item's id. The
 * Activate, Update and Deactivate floating number methods then drive the child floating number
 * item.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUDStatUIItem : MonoBehaviour
{
    /// <summary>
    /// Identifies this item when RequestFloatingNumber asks the HUD menu controller for a floating
    /// number.
    /// </summary>
    public int id;
    public Text statText;

    public FloatingNumberUIItem floatingNumberUIItem;
    public int lowThresold;
    public bool isPercentage;

    [Header("Text Colours")]
    public Color normalColour;
    public Color lowAmountColour;

    public Gradient maxStorageGradientColor;
    public Image maxStorageGradientImage;

    public Material UIHighlightMaterial;
    public Material UIDefaultMaterial;
    public Animator stockpileLimitAnimator;
    public Animator lowWarningAnimator;

    /// <summary>
    /// Only an exact zero is skipped. Other values are cast to int, which truncates toward zero:
    /// 2.7 is sent as 2, and -0.4 is sent as 0 even though it passed the zero check.
    /// </summary>
    public void RequestFloatingNumber(float amountConsumed)
    {
        if (amountConsumed == 0)
        {
            return;
        }
        SceneReferenceController.SR.menuController.menuControllerHUD.RequestFloatingNumber(id, (int)amountConsumed);
    }

    public void ActivateFloatingNumber(int amount)
    {
        floatingNumberUIItem.numberText.text = amount.ToString();
        floatingNumberUIItem.gameObject.SetActive(true);
        floatingNumberUIItem.animator.PlayAnim("floatingResourceConsumptionAnim", -1, 0);
    }

    public void UpdateFloatingNumber(int amount)
    {
        floatingNumberUIItem.numberText.text = amount.ToString();
    }

    public void DeactivateFloatingNumber()
    {
        floatingNumberUIItem.gameObject.SetActive(false);
    }

    public void SetText(int newValue, ResourceType resourceType)
    {
        if (isPercentage)
        {
            statText.text = $"{newValue}%";
        }
        else
        {
            statText.text = newValue.ToString();
        }

        // Food recalculates the days remaining before reading them, so the colour uses a fresh
        // value; one day or less gives the low colour.
        if (resourceType == ResourceType.LowQualityFood)
        {
            SceneReferenceController.SR.productionManager.CalculateFoodDaysRemaining();
            if (SceneReferenceController.SR.productionManager.foodDaysRemaining <= 1)
            {
                statText.color = lowAmountColour;
            }
            else
            {
                statText.color = normalColour;
            }
        }
        else if (resourceType == ResourceType.Coal)
        {
            int coalDaysRemaining = SceneReferenceController.SR.powerPriorityManager.GetCoalDaysRemaining();
            // -1 only sets the tooltip amount to 0 and leaves the animator, the colour and
            // emergency mode as they were. Two days or fewer switches the warning on without
            // changing the colour. Above two days, it clears the warning, restores the normal
            // colour and turns emergency mode off.
            if (coalDaysRemaining == -1)
            {
                SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.coalDaysRemainingToolTipInfo.amount = 0;
            }
            else if (coalDaysRemaining <= 2)
            {
                lowWarningAnimator.SetBoolParam("Warning", true);
            }
            else
            {
                lowWarningAnimator.SetBoolParam("Warning", false);
                statText.color = normalColour;
                // Whichever of coal, oil or uranium is updated with more than two days left turns
                // emergency mode off, whatever the other two fuels show.
                SceneReferenceController.SR.resourceController.IsEmergencyMode = false;
            }
        }
        else if (resourceType == ResourceType.Oil)
        {
            int oilDaysRemaining = SceneReferenceController.SR.powerPriorityManager.GetOilDaysRemaining();
            if (oilDaysRemaining == -1)
            {
                SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.oilDaysRemainingToolTipInfo.amount = 0;
            }
            else if (oilDaysRemaining <= 2)
            {
                lowWarningAnimator.SetBoolParam("Warning", true);
            }
            else
            {
                lowWarningAnimator.SetBoolParam("Warning", false);
                statText.color = normalColour;
                SceneReferenceController.SR.resourceController.IsEmergencyMode = false;
            }
        }
        else if (resourceType == ResourceType.Uranium)
        {
            int uraniumDaysRemaining = SceneReferenceController.SR.powerPriorityManager.GetUraniumDaysRemaining();
            if (uraniumDaysRemaining == -1)
            {
                SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.uraniumDaysRemainingToolTipInfo.amount = 0;
            }
            else if (uraniumDaysRemaining <= 2)
            {
                lowWarningAnimator.SetBoolParam("Warning", true);
            }
            else
            {
                lowWarningAnimator.SetBoolParam("Warning", false);
                statText.color = normalColour;
                SceneReferenceController.SR.resourceController.IsEmergencyMode = false;
            }
        }
        else
        {
            statText.color = normalColour;
        }
        // Every resource branch ends with a gauge refresh.
        UpdateMaxStorageUI(resourceType);
    }

    /// <summary>
    /// Takes no ResourceType, so it leaves the warning animator and storage gauge alone and only
    /// sets the text and colour.
    /// </summary>
    public void SetText(int newValue, bool isDeficit = false)
    {
        if (isPercentage)
        {
            statText.text = $"{newValue}%";
        }
        else
        {
            statText.text = newValue.ToString();
        }

        if (isDeficit)
        {
            // The field itself is set, so the zero threshold also applies to later calls made
            // without isDeficit.
            lowThresold = 0;
        }

        // With lowThresold at 10, a value of 10 gives the low colour and 11 gives the normal
        // colour.
        if (newValue <= lowThresold)
        {
            statText.color = lowAmountColour;
        }
        else
        {
            statText.color = normalColour;
        }
    }

    public void UpdateMaxStorageUI(ResourceType resourceType)
    {
        // The stock-to-capacity ratio sets both the gradient colour and the fill amount, so the
        // bar's colour and length always match.
        float percentageToMax = SceneReferenceController.SR.resourceController.allResources[(int)resourceType] / SceneReferenceController.SR.resourceController.allResourcesMaxStorage[(int)resourceType];

        maxStorageGradientImage.color = maxStorageGradientColor.Evaluate(percentageToMax);
        maxStorageGradientImage.fillAmount = percentageToMax;
    }

    /// <summary>
    /// Shows "unemployed/total", for example 3/25. The colour depends only on the total crew: 20 or
    /// fewer gives the low colour, whatever the unemployed count.
    /// </summary>
    public void SetPopulationText(int unemployedCrew, int totalCrew)
    {
        statText.text = $"{unemployedCrew.ToString()}/{totalCrew.ToString()}";

        int popThreshold = 20;
        if (totalCrew <= popThreshold)
        {
            statText.color = lowAmountColour;
        }
        else
        {
            statText.color = normalColour;
        }
    }
}
