/// <summary>
/// State contract for ControllableUnit with enter, update, exit and load hooks. OnUpdateState
/// returns an IControllable; StateDescription is settable, while DefaultStateKey is read-only.
/// </summary>
public interface IControllable
{
    string StateDescription { get; set; }
    string DefaultStateKey { get; }

    string SetControllableUnitText(ControllableUnit controllableUnit);
    void OnEnterState(ControllableUnit controllableUnit);
    IControllable OnUpdateState(ControllableUnit controllableUnit);
    void OnExitState(ControllableUnit controllableUnit);
    void OnLoad(ControllableUnit controllableUnit);
}
