/*
 * A data holder for one resource row: its name, amount, text and icon references, and event
 * trigger. It has no methods, so other code must fill and read these fields, and
 * menuControllerResources must be set from code because the inspector hides it.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResourceListingBehaviour : MonoBehaviour
{
    [Header("Resource Name")]
    public string resourceName;

    [Header("Resource Name Text Object")]
    public Text resourceNameText;

    public LocalizedText localizedText;

    public int resourceAmount;
    public Text resourceAmountText;
    public Image resourceIcon;

    [HideInInspector]
    public MenuControllerResources menuControllerResources;

    public EventTrigger resourceEventTrigger;
}
