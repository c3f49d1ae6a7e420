/*
 * Groups the icon, name, amount text, slider and integer bounds used to display one crew vital.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrewDefaultVital : MonoBehaviour
{
    public Image vitalImage;
    public Text vitalNameText;
    public Text vitalCurrentAmountText;
    public Slider vitalSlider;
    public int vitalMinAmount;
    public int vitalMaxAmount;

}
