/*
 * Holds the labels and remove button for one building connected to a power generator.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerGeneratorScrollViewPrefab : MonoBehaviour
{
    public Text buildingNameText;
    public Text powerRequiredText;
    public Button removeConnection;
}
