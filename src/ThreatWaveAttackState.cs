/*
 * Runs the attacking phase of a threat wave. Constructing it raises the wave number and notifies
 * the threat manager. Each OnUpdateState tick counts down the wave timer, the attack cooldown and
 * a start buffer, and asks the manager to try an attack when all three allow it. When the timer
 * runs out, the state cleans up and hands over to a new ThreatActiveState.
 */
using System;
using Assets.SimpleLocalization;

/// <summary>
///     The main attack state for each wave, during this the threat will
///     attack multiple times
///     based on their internal cd timer
/// </summary>
[Serializable]
public class ThreatWaveAttackState : IThreatState
{
    /// <summary>
    /// The buffer is decremented before it is checked, so no attack is tried during the first five
    /// updates.
    /// </summary>
    private int startBuffer = 6;

    public ThreatWaveAttackState(Wave wave)
    {
        wave.waveNumber++;
        OnEnterState();
    }

    public override void OnEnterState()
    {
        SceneReferenceController.SR.threatManager.ThreatWaveAttackInitialised();
    }

    public override void OnExitState(Wave wave)
    {
        SceneReferenceController.SR.gameAudioController.threatWaveStart.time = 0;
        SceneReferenceController.SR.gameAudioController.threatWaveStart.Play();

        var modules = SceneReferenceController.SR.buildingManager.buildingModules;
        for (var i = 0; i < modules.Count; i++)
        {
            modules[i].UnderAttackFromThreat = false;
        }

        SceneReferenceController.SR.threatManager.buildingsToReceiveDOT.Clear();
        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(
            LocalizationManager.Localize("_ThreatWaveEndText"), OutcomePanels.Threat);
        SceneReferenceController.SR.threatManager.CompleteAttack(null);
        // Resetting the counters here restores timeUntilWaveStarts before the next
        // ThreatActiveState reads it.
        wave.ResetWaveCounters();
    }

    public override void OnLoad(Wave wave)
    {
    }

    public override IThreatState OnUpdateState(ref Wave wave)
    {
        wave.waveTimer--;
        wave.AttackCooldown--;
        startBuffer--;
        // The timer check comes first, so the final tick ends the wave without trying another
        // attack.
        if (wave.waveTimer <= 0)
        {
            OnExitState(wave);
            return new ThreatActiveState(wave);
        }

        if (startBuffer <= 0 && wave.waveTimer > 0 && wave.AttackCooldown <= 0)
        {
            SceneReferenceController.SR.threatManager.TryToAttack();
        }

        return this;
    }
}
