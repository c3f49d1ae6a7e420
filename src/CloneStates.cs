/// <summary>
/// Four clone states valued 0 to 3; Failed (1) comes before InProgress (2) in value.
/// </summary>
public enum CloneStates
{
    Queued,
    Failed,
    InProgress,
    Complete,
}
