/*
 * Unlock effect that sets the upgrade controller's extra cloning slot count to slotsToUnlock,
 * replacing the previous count.
 */
using UnityEngine;

public class CloningSlotUpgrade : TechTreeUnlock
{
    public int slotsToUnlock;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.techTreeController.upgradeController.additionalSlotUpgrade = slotsToUnlock;
    }
}
