/// <summary>
/// What completes an AutoCompleteTask on its own.
/// </summary>
public enum AutoCompleteTaskType
{
    Threat,
    EndGame
}
