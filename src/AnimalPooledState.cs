/*
 * Resting state for animals whose objects are back in the pool: its start, exit and activation
 * hooks do nothing, and its change check always returns the manager's pooled state.
 */
using UnityEngine;

public class AnimalPooledState : IAnimalDoCurrentState
{
    public IAnimalDoCurrentState AnimalCheckChangeState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {
        return wildlifeManager.animalPooledState;
    }

    public void AnimalExitState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {

    }

    public void AnimalStartState(WildlifeManager wildlifeManager, AnimalInstance currentAnimal)
    {

    }

    public void OnActiveObject(WildlifeManager wildlifeManager, AnimalInstance currentAnimal, ObjectToPool currentObject)
    {

    }

    public override string ToString()
    {
        return "Pooled";
    }
}
