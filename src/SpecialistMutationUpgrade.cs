/*
 * Unlock effect that stores mutationAddition in the controller's mutation array, at the index
 * given by the specialist type's integer value.
 */
using UnityEngine;

public class SpecialistMutationUpgrade : TechTreeUnlock
{
    public CrewSpecialistType crewSpecialistType;
    public float mutationAddition = 1f;

    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.cloningMutationUpgrades[(int)crewSpecialistType] = mutationAddition;
    }
}
