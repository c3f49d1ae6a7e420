/*
 * Asset listing message objects, with an editor context-menu command that numbers each message by
 * its position in the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MessageSCManager : ScriptableObject
{
    public List<MessageObject> messageObjects;
    [ContextMenu("Generate Message UIDs")]
    public void GenerateMessageUIDs()
    {
        for (int i = 0; i < messageObjects.Count; i++)
        {
            // Counts occurrences of the same asset; at the first duplicate it logs an error and
            // stops, leaving earlier entries numbered and later ones unchanged.
            if (messageObjects.Where(x => x == messageObjects[i]).ToList().Count > 1)
            {
                Debug.LogError("Duplicate messages found in messageObjects List. Each message should only occur once in the list. " + messageObjects[i].name + " Index: " + i);
                return;
            }
            else
            {
                messageObjects[i].uniqueID = i;
            }
        }
    }
    
    [ContextMenu("Set Dirty")]
    public void SetDirty()
    {
        for (int i = 0; i < messageObjects.Count; i++)
        {
        }
    }
}
