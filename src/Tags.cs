/// <summary>
/// Status tag ids, used as strings. They follow on from the numbered tag ids (1 to 29) used
/// elsewhere, so they never clash with them.
/// </summary>
public enum Tags
{
    Error_CannotTrapAnimalError = 30,
    Error_CannotTrapAnimalError_EmptyHabitat = 31
}
