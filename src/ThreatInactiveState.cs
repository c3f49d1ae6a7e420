using System;

/// <summary>
///     Threat inactive state
///     This state waits for the threat to initialise its first attack
/// </summary>
[Serializable]
public class ThreatInactiveState : IThreatState
{
    public ThreatInactiveState()
    {
        OnEnterState();
    }

    public override void OnEnterState()
    {
    }

    public override void OnExitState(Wave wave)
    {
        // The clip plays only when something calls OnExitState, because OnUpdateState here never
        // leaves this state.
        SceneReferenceController.SR.gameAudioController.threatActive.Play();
    }

    public override void OnLoad(Wave wave)
    {
    }

    public override IThreatState OnUpdateState(ref Wave wave)
    {
        return this;
    }
}
