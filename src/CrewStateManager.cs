using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one instance of each crew state and runs every crew member's state on a fixed tick: a
/// state's update returns the next state, and a change exits the old state and enters the new one
/// straight away. allStates gives each state the index that a save stores.
/// </summary>
public class CrewStateManager : MonoBehaviour
{
    [Header("General References")]
    public CrewManager crewManager;

    [Header("States")]
    public ICrewState crewIdleState = new CrewIdleState();
    public ICrewState crewWanderState = new CrewWanderState();
    public ICrewState crewMovingToBuilding = new CrewMovingToBuildingState();
    public ICrewState crewDeadState = new CrewDeadState();
    public ICrewState crewLowSanityState = new CrewLowSanityState();

    /// <summary>
    /// Saves store a state as its index here, so the order must not change; idle comes first
    /// because a missing index loads as 0.
    /// </summary>
    public List<ICrewState> allStates;

    [Header("Animator Triggers")]
    [SerializeField] private string crewDyingTrigger = "Dying";
    [SerializeField] private string crewLowSanityTrigger = "LowSanity";
    [HideInInspector] public int crewDyingHash;
    [HideInInspector] public int crewLowSanityHash;

    [Header("Update")]
    [Tooltip("Seconds between two state updates of every crew member.")]
    public float stateUpdateInterval = 1f;
    private WaitForSeconds stateUpdateDelay;

    private void Awake()
    {
        allStates = new List<ICrewState> { crewIdleState, crewWanderState, crewMovingToBuilding, crewDeadState, crewLowSanityState };

        crewDyingHash = Animator.StringToHash(crewDyingTrigger);
        crewLowSanityHash = Animator.StringToHash(crewLowSanityTrigger);
    }

    private void Start()
    {
        stateUpdateDelay = new WaitForSeconds(stateUpdateInterval);
        StartCoroutine(UpdateCrewStates());
    }

    /// <summary>
    /// Exits the crew member's current state, keeps it as the previous state and enters the new
    /// one. Entering runs again when the new state is the current one, which restarts it.
    /// </summary>
    public void SetSpecificCrewState(Crew currentCrew, ICrewState newState)
    {
        if (currentCrew.iCurrentState != null)
        {
            currentCrew.iCurrentState.OnExitState(crewManager, currentCrew);
        }

        currentCrew.iPreviousState = currentCrew.iCurrentState;
        currentCrew.iCurrentState = newState;
        newState.OnEnterState(crewManager, currentCrew);
    }

    private IEnumerator UpdateCrewStates()
    {
        while (true)
        {
            yield return stateUpdateDelay;

            // A state change can send crew elsewhere, so the loop runs over a copy of the list.
            List<Crew> crewToUpdate = new List<Crew>(crewManager.allCrew);
            for (int i = 0; i < crewToUpdate.Count; i++)
            {
                UpdateCrewState(crewToUpdate[i]);
            }
        }
    }

    private void UpdateCrewState(Crew currentCrew)
    {
        ICrewState nextState = currentCrew.iCurrentState.OnUpdateState(crewManager, currentCrew);

        if (nextState != currentCrew.iCurrentState)
        {
            SetSpecificCrewState(currentCrew, nextState);
        }
    }
}
