/*
 * Qualifies when total food reaches requestedNumberOfFood and the entry at index 18 of
 * allResources is below 5.
 */
using UnityEngine;
using Assets.SimpleLocalization;

public class FightingForFoodDecisionEvent : EmergentEvent
{
    [Header("Event Specific Properties")]
    [SerializeField]
    private int requestedNumberOfFood;

    public override bool EventSpecificConditionsMet()
    {
        if (SceneReferenceController.SR.resourceController.TotalFood >= requestedNumberOfFood && SceneReferenceController.SR.resourceController.allResources[18] < 5)
        {
            return true;
        }
        return false;
    }
}
