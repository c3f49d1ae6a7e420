/// <summary>
/// A single action applied with a Crew and a BuildingModule.
/// </summary>
public interface IGeneticConsequence
{
    void DoConsequence(Crew crew, BuildingModule buildingModule);
}
