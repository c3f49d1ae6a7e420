using System;
using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
///     State for a Threat active State
///     Waits for a Wave to finish
///     Alerts the crew that a threat wave is fast approaching
/// </summary>
[Serializable]
public class ThreatActiveState : IThreatState
{
    private bool exitAudioPlaying;

    /// <summary>
    ///     Contructor to initialise the state machine of the threat
    /// </summary>
    /// <param name="wave">wave the state belongs to</param>
    public ThreatActiveState(Wave wave)
    {
        // The warning UI is hidden first, and shown again right away if the countdown is already
        // inside the warning period.
        OnEnterState();
        if (wave.timeUntilWaveStarts <= SceneReferenceController.SR.threatManager.waveWarningTimePeriod)
        {
            SceneReferenceController.SR.menuController.menuControllerThreat.SetThreatCountdownText(wave
                .timeUntilWaveStarts.ToString());
            SceneReferenceController.SR.menuController.menuControllerThreat.SetWarningUI(true);
        }
    }

    public override void OnEnterState()
    {
        SceneReferenceController.SR.menuController.menuControllerThreat.SetWarningUI(false);
    }

    public override void OnExitState(Wave wave)
    {
    }

    public override void OnLoad(Wave wave)
    {
        if (wave.timeUntilWaveStarts <= SceneReferenceController.SR.threatManager.waveWarningTimePeriod)
        {
            SceneReferenceController.SR.menuController.menuControllerThreat.SetThreatCountdownText(wave
                .timeUntilWaveStarts.ToString());
            SceneReferenceController.SR.menuController.menuControllerThreat.SetWarningUI(true);
        }
    }

    /// <summary>
    /// Each call takes 1 off the countdown, so the time units depend on how often the threat
    /// manager ticks.
    /// </summary>
    public override IThreatState OnUpdateState(ref Wave wave)
    {
        wave.timeUntilWaveStarts--;
        if (wave.timeUntilWaveStarts <= SceneReferenceController.SR.threatManager.waveWarningTimePeriod)
            SceneReferenceController.SR.menuController.menuControllerThreat.SetWarningUI(true);

        //When the timer is at 9 seconds before the actual threat attack starts
        //play the audio clip, just over 8 seconds long
        //This is to make the audio and the attack line up
        if (!exitAudioPlaying && wave.timeUntilWaveStarts <= 9)
        {
            // The flag makes the threat sound play only once per countdown; a new state object is
            // created for each wave, which resets it.
            exitAudioPlaying = true;
            SceneReferenceController.SR.gameAudioController.PlayRandomThreatSound();
        }

        if (wave.timeUntilWaveStarts <= 0)
        {
            // The attack state's constructor raises waveNumber and starts the attack.
            OnExitState(wave);
            SceneReferenceController.SR.menuController.menuControllerAlerts
                .AlertPanel("", OutcomePanels.ThreatAttacking);
            return new ThreatWaveAttackState(wave);
        }

        return this;
    }
}
