/*
 * Unlock effect that appends every sub-upgrade resource to the unit manager's mineable list. Each
 * call appends them again.
 */
using UnityEngine;

public class ReinforcedDrillBitUpgrade : TechTreeUnlock
{
    public override void OnUnlock()
    {
        SceneReferenceController.SR.controllableUnitManager.mineableResources.AddRange(SceneReferenceController.SR.controllableUnitManager.subUpgradeResources);
    }
}
