/// <summary>
/// Crew state contract: every hook gets the CrewManager and a Crew, and OnUpdateState returns an
/// ICrewState.
/// </summary>
public interface ICrewState
{
    void OnActiveObject(CrewManager crewManager, Crew currentCrew, ObjectToPool currentObject);
    void OnEnterState(CrewManager crewManager, Crew currentCrew);
    void OnExitState(CrewManager crewManager, Crew currentCrew);
    ICrewState OnUpdateState(CrewManager crewManager, Crew currentCrew);
}
