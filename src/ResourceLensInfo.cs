/*
 * Holds one resource lens entry's icon, texts and type; clicking it switches the scene's lens
 * controller to that entry's resourceType.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class ResourceLensInfo : MonoBehaviour
{
    public Image icon;
    public Image backgroundImage;
    public Image fillImage;
    public TextMeshProUGUI resourceName;
    public TextMeshProUGUI resourceAmount;
    public int resourceType;
    public int resourceCategory;

    public void OnClickResourceLensInfoItem()
    {
        SceneReferenceController.SR.lensController.SetResourceLens(this.resourceType);
    }
}
