/*
 * Qualifies only when the crew count exceeds 32, so 33 crew pass and 32 do not.
 */
using Assets.SimpleLocalization;
using UnityEngine;

public class RequestRecreationEvent : EmergentEvent
{
    [SerializeField]
    private string numberOfCrewKey;

    [SerializeField]
    private int numberOfCrew = 12;

    [SerializeField]
    private float crewRelationsNegativeModifierOnRefuse = -20;

    public override bool EventSpecificConditionsMet()
    {
        if (SceneReferenceController.SR.crewManager.allCrew.Count > 32)
        {
            return true;
        }

        return false;
    }
}
