/// <summary>
/// State contract for animals: every hook gets the WildlifeManager and an AnimalInstance, and
/// AnimalCheckChangeState returns a state object. Object's own ToString satisfies the ToString
/// member.
/// </summary>
public interface IAnimalDoCurrentState
{
    void OnActiveObject(WildlifeManager wildlifeManager, AnimalInstance currentAnimal, ObjectToPool currentObject);
    void AnimalStartState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal);
    IAnimalDoCurrentState AnimalCheckChangeState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal);
    void AnimalExitState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal);
    string ToString();
}
