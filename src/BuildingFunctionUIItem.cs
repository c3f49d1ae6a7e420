using System.Collections.Generic;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the building hover panel's function list: the function's icon, its description and
/// its amount.
/// </summary>
public class BuildingFunctionUIItem : MonoBehaviour
{
    public Image functionIcon;
    public Text functionDescriptionText;
    public Text functionAmountText;

    [Tooltip("Icons by BuildingFunctionType; Resource functions show the resource's icon instead.")]
    public List<Sprite> functionTypeIcons = new List<Sprite>();

    /// <summary>
    /// The amount is shown as the item holds it, with a percent sign when isPercentage is set.
    /// </summary>
    public void SetUpBuildingFunctionUIITem(BuildingFunctionItem buildingFunctionItem, BuildingModule buildingModule)
    {
        if (buildingFunctionItem.buildingFunctionType == BuildingFunctionType.Resource)
        {
            functionIcon.sprite = UIStyle.Instance.GetResourceSprite(buildingFunctionItem.resourceType);
        }
        else
        {
            functionIcon.sprite = functionTypeIcons[(int)buildingFunctionItem.buildingFunctionType];
        }

        functionDescriptionText.text = LocalizationManager.Localize(buildingFunctionItem.description);
        functionAmountText.text = buildingFunctionItem.isPercentage ? buildingFunctionItem.amount + "%" : buildingFunctionItem.amount;
    }
}
