/*
 * Unlock effect that sets the upgrade controller's cloning speed multiplier to cloningMultiplier.
 * The default of 1 matches the controller's own starting value.
 */
using UnityEngine;

public class FasterCloningUpgrade : TechTreeUnlock
{
    public float cloningMultiplier = 1f;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.techTreeController.upgradeController.cloningSpeedMultiplier = cloningMultiplier;
    }
}
