/*
 * Asset for one inbox message: localization keys for sender, header and body, each with its own
 * injected values, plus timestamp, type, urgency, read state and optional choices tied to an
 * event. SaveData copies the persisted fields into a SaveEntityData struct, and LoadData copies
 * the same set back. uniqueID and the private choice-availability list are not part of that set.
 */
using Assets.SimpleLocalization;
using System.Collections.Generic;
using UnityEngine;

public class MessageObject : ScriptableObject, ISaveable
{
    #region Public Fields

    [Header("Message UID")]
    public int uniqueID;

    [Header("Message Contents")]
    public string messageSenderTextKey;

    public string messageHeaderTextKey;

    public string messageBodyTextKey;

    

   
    public string messageReceivedTimeStamp;

    public Messagetype messagetype;

    public Urgency messageUrgency;

    /// <summary>
    /// Hidden from the inspector but still saved and restored with the rest.
    /// </summary>
    [HideInInspector]public bool messageUnread;

    [Header("Related Event")]
    public int eventID = -1;

    /// <summary>
    /// PinMessage passes this to the event manager; eventID is only saved and loaded here.
    /// </summary>
    public string eventUID = "-1";

    [Header("Decision Making messages, button texts and bool to turn on buttons")]
    public bool messageHasChoices;
    List<bool> choiceTextListAvailable;
    /// <summary>
    /// SaveData and LoadData pass this list and the injection arrays by reference, so the object
    /// and the struct share them rather than holding copies.
    /// </summary>
    public List<string> choiceTextList;
    public bool choiceMade;
    public int selectedChoiceIndex;

    [Header("Localisation string formatting")]
    public string[] messageSenderTextValuesForInjection = new string[0];
    public string[] messageHeaderTextValuesForInjection = new string[0];
    public string[] messageBodyTextValuesForInjection = new string[0];


    #endregion

    #region Public Methods

    public void PinMessage()
    {
        SceneReferenceController.SR.eventManager.PinEvent(eventUID);
    }

    public object SaveData()
    {
        SaveEntityData data = new SaveEntityData
        {
            messageSenderTextKey = messageSenderTextKey,
            messageHeaderTextKey = messageHeaderTextKey,
            messageBodyTextKey = messageBodyTextKey,
            messageReceivedTimeStamp = messageReceivedTimeStamp,
            messagetype = messagetype,
            messageUrgency = messageUrgency,
            messageUnread = messageUnread,
            messageHasChoices = messageHasChoices,
            choiceTextList = choiceTextList,
            choiceMade = choiceMade,
            selectedChoiceIndex = selectedChoiceIndex,
            eventID = eventID,
            eventUID = eventUID,
            messageSenderTextValuesForInjection = messageSenderTextValuesForInjection,
            messageHeaderTextValuesForInjection = messageHeaderTextValuesForInjection,
            messageBodyTextValuesForInjection = messageBodyTextValuesForInjection
        };
        return data;
    }

    public void LoadData(object loadData)
    {
        // The unboxing cast throws InvalidCastException when loadData is not a SaveEntityData, and
        // NullReferenceException when it is null.
        SaveEntityData data = (SaveEntityData)loadData;
        messageSenderTextKey = data.messageSenderTextKey;
        messageHeaderTextKey = data.messageHeaderTextKey;
        messageBodyTextKey = data.messageBodyTextKey;
        messageReceivedTimeStamp = data.messageReceivedTimeStamp;
        messagetype = data.messagetype;
        messageUrgency = data.messageUrgency;
        messageUnread = data.messageUnread;
        messageHasChoices = data.messageHasChoices;
        choiceTextList = data.choiceTextList;
        choiceMade = data.choiceMade;
        selectedChoiceIndex = data.selectedChoiceIndex;
        eventID = data.eventID;
        eventUID = data.eventUID;
        messageSenderTextValuesForInjection = data.messageSenderTextValuesForInjection;
        messageHeaderTextValuesForInjection = data.messageHeaderTextValuesForInjection;
        messageBodyTextValuesForInjection = data.messageBodyTextValuesForInjection;
    }

    #endregion


    /// <summary>
    /// Field names mirror MessageObject's, so a newly persisted field must be added here and in
    /// both SaveData and LoadData.
    /// </summary>
    [System.Serializable]
    public struct SaveEntityData
    {
        public string messageSenderTextKey;
        public string messageHeaderTextKey;
        public string messageBodyTextKey;
        public string messageReceivedTimeStamp;
        public Messagetype messagetype;
        public Urgency messageUrgency;
        public bool messageUnread;
        public bool messageHasChoices;
        public List<string> choiceTextList;
        public bool choiceMade;
        public int selectedChoiceIndex;
        public int eventID;
        public string eventUID;
        public string[] messageSenderTextValuesForInjection;
        public string[] messageHeaderTextValuesForInjection;
        public string[] messageBodyTextValuesForInjection;

    }
}
