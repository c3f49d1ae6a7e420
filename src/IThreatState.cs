using System;

/// <summary>
///     Interface that describes the behaviour of the Threat State
/// </summary>
[Serializable]
public abstract class IThreatState
{
    public abstract void OnEnterState();

    /// <summary>
    /// Returns the state for the next tick: this to stay, or a new state to move to. The wave is
    /// passed by reference so the state can change its counters.
    /// </summary>
    public abstract IThreatState OnUpdateState(ref Wave wave);

    public abstract void OnExitState(Wave wave);

    /// <summary>
    /// Restores UI from a loaded wave without going through state entry.
    /// </summary>
    public abstract void OnLoad(Wave wave);
}
