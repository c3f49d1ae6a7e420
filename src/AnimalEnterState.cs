/*
 * Sends a newly entered animal to a random point inside the manager's current biome bounds and
 * hands it to the wander state once pathfinding reports the target reached. Starting the state
 * clears any capture mark. While the animal is marked for capture or has no scene object, it stays
 * in this state.
 */
using UnityEngine;
using Pathfinding;

public class AnimalEnterState : IAnimalDoCurrentState
{
    private Vector3 position;

    public void AnimalExitState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
    }

    public void AnimalStartState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        currentAnimal.markedForCapture = false;

        if (currentAnimal.animalObject == null) { return; }

        // The int overload Random.Range(0, 0) returns 0, so the target always lies at height zero,
        // with x and z drawn inside the biome bounds.
        position = new Vector3(Random.Range(wildlifeManager.currentBiome.bounds.min.x, wildlifeManager.currentBiome.bounds.max.x),
                                                            Random.Range(0, 0),
                                                            Random.Range(wildlifeManager.currentBiome.bounds.min.z, wildlifeManager.currentBiome.bounds.max.z));
        currentAnimal.animalObject.animalClickableObject.SetDestinationPos(position);
    }

    public IAnimalDoCurrentState AnimalCheckChangeState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        if(currentAnimal.markedForCapture)
        {
            return wildlifeManager.animalEnterState;
        }
        else if (currentAnimal.animalObject == null)
        {
            return wildlifeManager.animalEnterState;
        }
        else if (currentAnimal.animalObject.animalClickableObject.movingObjectPathfinding.targetReached)
        {
            return wildlifeManager.animalWanderState;
        }
        else
        {
            return wildlifeManager.animalEnterState;
        }
    }

    public void OnActiveObject(WildlifeManager wildlifeManager, AnimalInstance currentAnimal, ObjectToPool currentObject)
    {
        // Place in a spot relative to the current biome
        currentAnimal.animalObject.animalClickableObject.SetDestinationPos(MathUtilities.RandomPointInAnnulus(currentAnimal.currentBiome.Position,0,100));
    }

    public override string ToString()
    {
        return "Enter";
    }
}
