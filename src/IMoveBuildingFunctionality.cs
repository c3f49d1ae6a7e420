/// <summary>
/// Four hooks around moving a building: start, update, complete and cancel.
/// </summary>
public interface IMoveBuildingFunctionality
{
    void OnMoveBuildingStart();
    void OnMoveUpdate();
    void OnMoveBuildingComplete();
    void OnMoveBuildingCancel();
}
