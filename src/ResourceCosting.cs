using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One resource cost of the building selected in the console selection wheel: the resource's icon
/// and the amount needed.
/// </summary>
public class ResourceCosting : MonoBehaviour
{
    public Image resourceImage;
    public Text resourceCostText;

    public void UpdateCostUI(ResourceType resourceType, string amount)
    {
        resourceImage.sprite = UIStyle.Instance.GetResourceSprite(resourceType);
        resourceCostText.text = amount;
    }
}
