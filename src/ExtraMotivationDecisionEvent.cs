/*
 * Adds only a serialized food request count, defaulting to zero, to EmergentEvent.
 */
using UnityEngine;

public class ExtraMotivationDecisionEvent : EmergentEvent
{
    [Header("Event Specific Properties")]
    [SerializeField]
    private int requestedNumberOfFood = 0;
}
