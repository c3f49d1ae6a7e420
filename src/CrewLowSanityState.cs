/*
 * Holds a crew member in a low-sanity state: entering it, or reactivating its pooled object, fires
 * the low-sanity animator trigger, and each update returns this same state, so OnUpdateState alone
 * never leaves it.
 */
using UnityEngine;
public class CrewLowSanityState : ICrewState
{

    public void OnActiveObject(CrewManager crewManager, Crew currentCrew, ObjectToPool currentObject)
    {

        ActivateAnimator(currentCrew, crewManager);
        // Default Statement
    }

    public void OnEnterState(CrewManager crewManager, Crew currentCrew)
    {
        // Crew without a pooled object skip the trigger here.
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
        return crewManager.crewStateManager.crewLowSanityState;
    }

    public void ActivateAnimator(Crew currentCrew, CrewManager crewManager)
    {
        currentCrew.crewObject.crewClickableObject.animator.SetTrigger(crewManager.crewStateManager.crewLowSanityHash);
    }
}
