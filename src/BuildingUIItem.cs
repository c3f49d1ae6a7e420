/*
 * Holds the name label and drone reassignment button for one building entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingUIItem : MonoBehaviour
{
    [Header("General References")]
    public Text buildingNameText;
    public Button droneReassingmentButton;
}
