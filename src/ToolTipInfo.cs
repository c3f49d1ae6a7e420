/*
 * Represents one tooltip row whose amount is updated from events and then passed, together with
 * its parent tooltip, to a callback.
 */
using System;
using UnityEngine;

public class ToolTipInfo
{
    public Sprite infoSprite;
    private ToolTip parentToolTip;
    public string text;
    public int amount;
    public EventHandler<int> infoEventHandler;

    public Action<ToolTip, ToolTipInfo> callback;

    public ToolTipInfo()
    {
    }

    public ToolTipInfo(ToolTip _parentToolTip, string infoText, Action<ToolTip, ToolTipInfo> action)
    {
        parentToolTip = _parentToolTip;
        text = infoText;
        callback = action;
    }

    public void SetUpCallback(Action<ToolTip, ToolTipInfo> action)
    {
        callback = action;
    }

    public void UpdateAmount(object sender, int value)
    {
        amount = value;
        // callback must be set first, through the three-argument constructor or SetUpCallback;
        // after the parameterless constructor it stays null.
        callback(parentToolTip, this);
    }

    public void UpdateAmount(object sender, EventInfo eventInfo)
    {
        amount = eventInfo.valueInt;
        callback(parentToolTip, this);
    }

    public void Deactivate()
    {
        if (infoEventHandler != null)
        {
            // UpdateAmount is removed from infoEventHandler once for each entry in its invocation
            // list.
            var delegateListeners = infoEventHandler.GetInvocationList();
            foreach (var _delegate in delegateListeners)
            {
                infoEventHandler -= UpdateAmount;
            }
        }
    }
}
