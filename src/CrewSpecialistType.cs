/// <summary>
/// None is last (4), so the default value is Generalist, not None.
/// </summary>
public enum CrewSpecialistType
{
    Generalist,
    Scientist,
    Engineer,
    Explorer,
    None
}
