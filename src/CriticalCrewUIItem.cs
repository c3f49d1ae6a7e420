/*
 * Holds a reference to one text field that shows an amount.
 */
using UnityEngine.UI;
using UnityEngine;

public class CriticalCrewUIItem : MonoBehaviour
{
    public Text amountText;

}
