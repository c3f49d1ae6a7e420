/*
 * Message event with no behaviour beyond MessageEventBase's own.
 */
using UnityEngine;

public class WeeklyReportMessageEvent : MessageEventBase
{
}
