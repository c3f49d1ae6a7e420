/// <summary>
/// Three population trends: Declining is 0, Stable 1 and Stabilising 2.
/// </summary>
public enum PopulationState
{
    Declining,
    Stable,
    Stabilising
}
