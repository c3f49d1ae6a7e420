/*
 * Keeps a caught animal frozen. Entering the state stops its pathfinding movement, and every state
 * check returns the manager's caught-state instance, so these checks never move the animal to
 * another state.
 */
using UnityEngine;

public class AnimalCaughtState : IAnimalDoCurrentState
{
    public IAnimalDoCurrentState AnimalCheckChangeState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        return wildlifeManager.animalCaughtState;
    }

    public void AnimalStartState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        currentAnimal.animalObject.animalClickableObject.aIPath.canMove = false;
    }

    public void AnimalExitState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {

    }

    public void OnActiveObject(WildlifeManager wildlifeManager, AnimalInstance currentAnimal, ObjectToPool currentObject)
    {
    }

    public override string ToString()
    {
        return "Caught";
    }
}
