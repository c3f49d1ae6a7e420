/*
 * Holds inspector-set data for one building entry chosen by controller angle: its angle, its lower
 * and higher boundary angles, an active flag, and its image, highlight, button and name
 * references.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsoleBuildingSelectionItem : MonoBehaviour
{
    [Header("Controller Boundary Angles")]
    public float buildingItemAngle;
    public float buildingItemLowerBoundary;
    public float buildingItemHigherBoundary;
    public bool isActive;

    [Header("UI Elements & Buttons")]
    public Image buildingImage;
    public GameObject selectionItemHighlightImage;
    public SharedButtonBehaviour selectionItemSharedButtonBehaviour;
    public SharedButtonBehaviour selectionItemLineDividerButtonBehaviour;
    public Text buildingNameText;

}
