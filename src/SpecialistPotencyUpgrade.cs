/*
 * Unlock effect that stores potencyAddition in the controller's potency array, at the index given
 * by the specialist type's integer value.
 */
using UnityEngine;

public class SpecialistPotencyUpgrade : TechTreeUnlock
{
    public CrewSpecialistType crewSpecialistType;
    public float potencyAddition = 1f;

    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.cloningPotencyUpgrades[(int)crewSpecialistType] = potencyAddition;
    }
}
