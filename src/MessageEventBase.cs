/*
 * Serializable event base carrying one message object; its activation simply defers to EventBase.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageEventBase : EventBase
{
    #region Public Fields

    [Header("Message Event Properties")]
    public MessageObject message;

    #endregion

    #region Public Methods

    public override void ActivateEvent()
    {
        base.ActivateEvent();
      
    }

    #endregion

    
}
