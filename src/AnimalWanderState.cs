/*
 * Walks an animal between random points on the ground plane inside the current biome's bounds.
 * Each arrival picks a new point and uses up one of wanderPositionsRemaining; when none remain or
 * the biome changes, the check hands the animal to the leave state. Without an animal object, no
 * destination is set and the state never changes.
 */
using UnityEngine;

public class AnimalWanderState : IAnimalDoCurrentState
{
    private Vector3 position;

    public void AnimalExitState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {

    }

    public void AnimalStartState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        // Reset to zero here; the wildlife manager raises it to its wanderPositions right after.
        currentAnimal.wanderPositionsRemaining = 0;
        // With no object yet, the position field keeps whatever point was chosen before.
        if (currentAnimal.animalObject == null)
        {
            return;
        }
        // Random.Range(0, 0) with int arguments returns 0, so every point lies at height zero,
        // with x and z inside the biome bounds.
        position = new Vector3(
            UnityEngine.Random.Range(wildlifeManager.currentBiome.bounds.min.x, wildlifeManager.currentBiome.bounds.max.x),
            Random.Range(0, 0),
            UnityEngine.Random.Range(wildlifeManager.currentBiome.bounds.min.z, wildlifeManager.currentBiome.bounds.max.z));
        currentAnimal.animalObject.animalClickableObject.SetDestinationPos(position);
    }

    public IAnimalDoCurrentState AnimalCheckChangeState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        if(currentAnimal.animalObject == null)
        {
            return wildlifeManager.animalWanderState;
        }

        // The count is checked before arrival. With 3 positions: arriving at the first point
        // leaves 2, the second leaves 1, and the third leaves 0 and picks a fourth point, which
        // the next check abandons for the leave state.
        if (currentAnimal.wanderPositionsRemaining<=0 || wildlifeManager.currentBiome != currentAnimal.currentBiome)
        {
            return wildlifeManager.animalLeaveState;
        }

        if (currentAnimal.animalObject.animalClickableObject.movingObjectPathfinding.targetReached)
        {
            position = new Vector3(UnityEngine.Random.Range(wildlifeManager.currentBiome.bounds.min.x, wildlifeManager.currentBiome.bounds.max.x),
                Random.Range(0, 0),
                UnityEngine.Random.Range(wildlifeManager.currentBiome.bounds.min.z, wildlifeManager.currentBiome.bounds.max.z));
            currentAnimal.animalObject.animalClickableObject.SetDestinationPos(position);
            currentAnimal.wanderPositionsRemaining -= 1;
            return wildlifeManager.animalWanderState;
        }

        return wildlifeManager.animalWanderState;
    }

    /// <summary>
    /// Re-sends the last chosen point when the pooled object is activated.
    /// </summary>
    public void OnActiveObject(WildlifeManager wildlifeManager, AnimalInstance currentAnimal, ObjectToPool currentObject)
    {
        currentAnimal.animalObject.animalClickableObject.SetDestinationPos(position);
    }

    public override string ToString()
    {
        return "Wander";
    }
}
