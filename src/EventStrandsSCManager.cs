/*
 * Keeps every objective strand asset in one list, and its context menu command sets each strand's
 * eventStrandUniqueID to that strand's list position.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Event Strand Organiser", menuName = "ScriptableObjects/Event Strand SC Manager", order = 1)]
public class EventStrandsSCManager : ScriptableObject
{
    public List<ObjectiveEventStrand> allEventStrands;

    [ContextMenu("Update Events")]
    public void UpdateEvents()
    {
        for (int i = 0; i < allEventStrands.Count; i++)
        {
            allEventStrands[i].eventStrandUniqueID = i;
        }
    }
}
