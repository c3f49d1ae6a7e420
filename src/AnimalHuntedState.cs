/*
 * Holds a hunted animal in place. Each state check stops its pathfinding movement, sets its max
 * speed to zero and returns the hunted state itself, so these checks never move the animal on.
 */
using UnityEngine;
using Pathfinding;

public class AnimalHuntedState : IAnimalDoCurrentState
{
    public void AnimalStartState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
    }

    public IAnimalDoCurrentState AnimalCheckChangeState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        // Movement is turned off on every check, not once on start, so if movement is switched
        // back on elsewhere it is stopped again at the next check.
        currentAnimal.animalObject.animalClickableObject.aIPath.canMove = false;
        currentAnimal.animalObject.animalClickableObject.aIPath.maxSpeed = 0;
        return wildlifeManager.animalHuntedState;
    }

    public void AnimalExitState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {

    }

    public void OnActiveObject(WildlifeManager wildlifeManager, AnimalInstance currentAnimal, ObjectToPool currentObject)
    {
    }

    public override string ToString()
    {
        return "Hunted";
    }
}
