using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every message the player has received, in the order they arrived. The messaging system
/// hands over its own copy of each message, so the list never holds the source assets.
/// </summary>
public class MessageManager : MonoBehaviour
{
    [HideInInspector]
    public List<MessageObject> recievedMessages = new List<MessageObject>();

    public void AddMessage(MessageObject message)
    {
        recievedMessages.Add(message);
    }
}
