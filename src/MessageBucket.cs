/*
 * Asset holding an id, a name and a list of messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageBucket : ScriptableObject
{
    public int id;
    public string bucketName;
    public List<MessageObject> messages;
}
