/*
 * Waits for a threat wave attack event that reports true while the tech tree item whose itemID
 * matches requiredUnlock is Unlocked. It then unsubscribes before opening its strand. The lookup
 * throws if no tech tree item has that itemID.
 */
using System.Linq;
using UnityEngine;

public class ObjectiveEventStrandTriggerNextThreatAttackAfterUVModeUnlock : ObjectiveEventStrandTrigger
{
    public TechTreeItem requiredUnlock;

    public override void SubscribeTrigger()
    {
        SceneReferenceController.SR.threatManager.OnThreatWaveAttack += ThreatAttackAfterUVModeUnlocked;
    }

    public void ThreatAttackAfterUVModeUnlocked(object sender, bool value)
    {
        if (value)
        {
            if (SceneReferenceController.SR.techTreeController.allTechTreeItems.Where(x => x.itemID == requiredUnlock.itemID).FirstOrDefault().itemState == ItemState.Unlocked)
            {
                SceneReferenceController.SR.threatManager.OnThreatWaveAttack -= ThreatAttackAfterUVModeUnlocked;
                ActivateAssociatedEventStrand();
            }
        }
    }

    public override void ActivateAssociatedEventStrand()
    {
        base.ActivateAssociatedEventStrand();
    }
}
