/*
 * Ties a crew selection entry to an inventory item; its two show handlers have empty bodies.
 */
using UnityEngine;

public class CrewCloneSelection : MonoBehaviour
{
    public InventoryItem inventoryItem;

    public void ShowHoveredCrewInfo()
    {
    }

    public void ShowSelectedCrewInfo()
    {
    }
}
