/*
 * Only marks the outcome as ignored; it changes no game state.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Ignore Event")]
public class IgnoreEventOutcome : EventOutcome
{

    public override void TriggerOutcome(string eventName)
    {
        hasPlayerIgnored = true;
    }
}
