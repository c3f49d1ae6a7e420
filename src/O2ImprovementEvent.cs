/*
 * Its condition check always returns false, so it never qualifies.
 */
using UnityEngine;
using Assets.SimpleLocalization;

public class O2ImprovementEvent : EmergentEvent
{
    public override bool EventSpecificConditionsMet()
    {
        return false;
    }
}
