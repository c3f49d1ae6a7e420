/*
 * Holds references to one tooltip info row's image, text and amount UI components.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToolTipInfoUIItem : MonoBehaviour
{
    public Image image;
    public TextMeshProUGUI infoText;
    public TextMeshProUGUI infoAmount;
    public Image[] toolTipItemImageItem;
    public TextMeshProUGUI[] toolTipTextItem;
}
