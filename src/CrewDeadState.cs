/*
 * Holds a dead crew member in a final state: entering it, or reactivating its pooled object, fires
 * the dying animator trigger, and every update returns this same state, so the state machine stays
 * here.
 */
using UnityEngine;
public class CrewDeadState : ICrewState
{

    public void OnActiveObject(CrewManager crewManager, Crew currentCrew, ObjectToPool currentObject)
    {

        ActivateAnimator(currentCrew, crewManager);
        // Default Statement
    }

    public void OnEnterState(CrewManager crewManager, Crew currentCrew)
    {
        // The trigger is fired only when a crew object exists, because ActivateAnimator reads it
        // with no null check.
        if (currentCrew.crewObject != null)
        {
            ActivateAnimator(currentCrew, crewManager);
        }

    }

    public void OnExitState(CrewManager crewManager, Crew currentCrew)
    {
        // Default Statement
    }

    public ICrewState OnUpdateState(CrewManager crewManager, Crew currentCrew)
    {
        return crewManager.crewStateManager.crewDeadState;
    }

    public void ActivateAnimator(Crew currentCrew, CrewManager crewManager)
    {
        currentCrew.crewObject.crewClickableObject.animator.SetTrigger(crewManager.crewStateManager.crewDyingHash);
    }
}
