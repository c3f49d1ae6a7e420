/*
 * Links a fish selection entry in the UI to its inventory item.
 */
using UnityEngine;

public class FishCloneSelection : MonoBehaviour
{
    public InventoryItem inventoryItem;
}
