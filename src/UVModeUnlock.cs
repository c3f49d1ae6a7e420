/*
 * Unlock effect that stores isUVModeUnlocked on the upgrade controller before calling the threat
 * manager's SetUVModeUnlockState.
 */
using UnityEngine;

public class UVModeUnlock : TechTreeUnlock
{
    public bool isUVModeUnlocked;
    public override void OnUnlock()
    {
        SceneReferenceController.SR.upgradeController.isUVModeUnlocked = isUVModeUnlocked;
        SceneReferenceController.SR.threatManager.SetUVModeUnlockState();
    }
}
