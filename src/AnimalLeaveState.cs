/*
 * Moves an animal away from where it is: first to a random point 50 to 150 units from it, then to
 * a point 50 to 200 units away on each arrival. The animal is returned to the object pool and
 * switched to the pooled state once it arrives somewhere unlit, or as soon as the manager's
 * current biome differs from the animal's biome.
 */
using UnityEngine;


public class AnimalLeaveState : IAnimalDoCurrentState
{
    /// <summary>
    /// Last chosen destination, applied again by OnActiveObject when the animal's object is
    /// activated.
    /// </summary>
    private Vector3 position;
    
    public void AnimalExitState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {

    }

    public void AnimalStartState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        position = MathUtilities.RandomPointInAnnulus(
                    currentAnimal.clickableObject.transform.position, 50f, 150f);
        
        currentAnimal.animalObject.animalClickableObject.SetDestinationPos(position);
    }

    public IAnimalDoCurrentState AnimalCheckChangeState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        // The biome check comes before the arrival check, so a biome change pools the animal even
        // while it is still walking.
        if(currentAnimal.currentBiome != wildlifeManager.currentBiome)
        {
            wildlifeManager.wildlifeObjectPoolManager.ReturnAnimalObject(currentAnimal.animalObject, currentAnimal);
            return wildlifeManager.animalPooledState;
        }

        if(currentAnimal.animalObject.animalClickableObject.movingObjectPathfinding.targetReached)
        {
            // Only an unlit arrival point ends the walk; a lit one sends the animal on to another
            // point.
            if(!wildlifeManager.areaLightManager.IsLitPosition(currentAnimal.clickableObject.transform.position))
            {
                wildlifeManager.wildlifeObjectPoolManager.ReturnAnimalObject(currentAnimal.animalObject, currentAnimal);
                return wildlifeManager.animalPooledState;
            }
            position = MathUtilities.RandomPointInAnnulus(
                    currentAnimal.clickableObject.transform.position, 50f, 200f);
            currentAnimal.animalObject.animalClickableObject.SetDestinationPos(position);

            return wildlifeManager.animalLeaveState;
        }

        // Still walking, so the state is unchanged.
        return wildlifeManager.animalLeaveState;
    }

    public void OnActiveObject(WildlifeManager wildlifeManager, AnimalInstance currentAnimal, ObjectToPool currentObject)
    {
        currentAnimal.animalObject.animalClickableObject.SetDestinationPos(position);
    }

    public override string ToString()
    {
        return "Leave";
    }
}
