/*
 * Qualifies only once the cloning manager has recorded at least one successful clone.
 */
using UnityEngine;
using Assets.SimpleLocalization;

public class CloneMemoryEvent : EmergentEvent
{
    public override bool EventSpecificConditionsMet()
    {
        if (SceneReferenceController.SR.cloningManager.sucessfulClones > 0)
        {
            return true;
        }
        return false;
    }
}
