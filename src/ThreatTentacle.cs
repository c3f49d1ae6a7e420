using UnityEngine;

/// <summary>
/// On the threat's tentacle prefabs: the attack clip's animation event reaches the tentacle's own
/// GameObject, and is handed on to the ThreatManager, which applies the hit.
/// </summary>
public class ThreatTentacle : MonoBehaviour
{
    public void TentacleAnimationEventReceiver(int applyDamage)
    {
        SceneReferenceController.SR.threatManager.TentacleAnimationEventReceiver(applyDamage);
    }
}
