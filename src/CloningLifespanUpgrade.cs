/*
 * Unlock effect that writes lifespanMultiplier into the upgrade controller's maximum lifespan
 * value, replacing the old value.
 */
using UnityEngine;

public class CloningLifespanUpgrade : TechTreeUnlock
{
    public float lifespanMultiplier;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.techTreeController.upgradeController.maxLifeSpanIncreaseUpgrade = lifespanMultiplier;
    }
}
