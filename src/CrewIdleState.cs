/*
 * Keeps a crew member standing still for a random number of updates and then hands it to the
 * wander state. Entering halts the navmesh agent by targeting its current position, and activating
 * a pooled object stores it on the crew.
 */
using UnityEngine;

public class CrewIdleState : ICrewState
{
    public void OnActiveObject(CrewManager crewManager, Crew currentCrew, ObjectToPool currentObject)
    {
        currentCrew.crewObject = currentObject;
        ActivateAnimator(currentCrew);
    }

    public void OnEnterState(CrewManager crewManager, Crew currentCrew)
    {
        currentCrew.stateWaitTime = UnityEngine.Random.Range(0f, 10f);

        if (currentCrew.crewObject != null)
        {
            currentCrew.crewObject.crewClickableObject.navMeshAgent.SetDestination(currentCrew.crewObject.transform.position);

            ActivateAnimator(currentCrew);
        }
    }

    public void OnExitState(CrewManager crewManager, Crew currentCrew)
    {
        // Default Statement
    }

    public ICrewState OnUpdateState(CrewManager crewManager, Crew currentCrew)
    {
        // E.g. a wait of 2.5 drops to 1.5, 0.5 and then -0.5, and the next update returns wander.
        if (currentCrew.stateWaitTime <= 0)
        {
            return crewManager.crewStateManager.crewWanderState;
        }
        else { currentCrew.stateWaitTime--; return crewManager.crewStateManager.crewIdleState; }
    }

    private void ActivateAnimator(Crew currentCrew)
    {
    }
}
