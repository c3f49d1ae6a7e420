/*
 * Holds the header, description and info rows of one tooltip, and can refresh its header amount
 * from an int event. UpdateHeaderAmountText matches EventHandler<int>, so it can be subscribed to
 * such an event; it stores the value as text and then calls the optional callback.
 */
using System;
using System.Collections.Generic;

public class ToolTip
{
    public ToolTipManager.ToolTipID id;
    public string header;
    public string description;
    public List<ToolTipInfo> toolTipinfos;
    public string headerAmount;
    public Action<ToolTip> callback;

    public ToolTip(ToolTipManager.ToolTipID _id, string _header, string _description)
    {
        id = _id;
        header = _header;
        description = _description;
        toolTipinfos = new List<ToolTipInfo>();
    }

    public ToolTip(ToolTipManager.ToolTipID _id, string _header, string _description, string _headerAmount,
        Action<ToolTip> _callback = null)
    {
        id = _id;
        header = _header;
        description = _description;
        headerAmount = _headerAmount;
        toolTipinfos = new List<ToolTipInfo>();

        if (_callback != null)
        {
            callback = _callback;
        }
    }

    public void UpdateHeaderAmountText(object sender, int value)
    {
        headerAmount = value.ToString();
        callback?.Invoke(this);
    }

    public void DeactivateToolTip()
    {
        // Deactivation is passed to every info row, so each row unhooks its own handlers.
        for (int i = 0; i < toolTipinfos.Count; i++)
        {
            toolTipinfos[i].Deactivate();
        }
    }
}
