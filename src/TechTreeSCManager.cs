/*
 * Asset that holds the master list of tech tree items. Its context-menu command renumbers the item
 * IDs, clamps rows to 6 and resets each item's state based on whether it has prerequisites.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechTreeSCManager : ScriptableObject
{
    [ContextMenu("Update Tech Tree Item ID's")]
    public void UpdateTechTreeItemIDs()
    {
        for (int i = 0; i < techTreeItems.Count; i++)
        {
            if (techTreeItems[i] != null)
            {
                // Each ID equals the item's list position, and null entries are skipped without
                // shifting later IDs. For example, with a null at index 1, the items at 0 and 2
                // get IDs 0 and 2.
                techTreeItems[i].itemID = i;
                if (techTreeItems[i].techTreeRowNumber > 6)
                {
                    techTreeItems[i].techTreeRowNumber = 6;
                }
                // Items with prerequisites become Unavailable even if they were unlocked. Items
                // without prerequisites become Available unless they are already Unlocked.
                if (techTreeItems[i].prerequisiteTechTreeItems.Count > 0)
                {
                    techTreeItems[i].itemState = ItemState.Unavailable;
                }
                else if (techTreeItems[i].itemState != ItemState.Unlocked)
                {
                    techTreeItems[i].itemState = ItemState.Available;
                }
            }
        }
    }

    [ContextMenu("Set Dirty")]
    public void SetDirty()
    {
        for (int i = 0; i < techTreeItems.Count; i++)
        {
        }
    }

    public void ClearAllTechTreeItemPrerequisiteItems()
    {
        for (int i = 0; i < techTreeItems.Count; i++)
        {
            techTreeItems[i].prerequisiteTechTreeItems.Clear();
        }
    }

    public List<TechTreeItem> techTreeItems = new List<TechTreeItem>();

}
