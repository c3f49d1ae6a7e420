/// <summary>
/// Ten savable kinds, from Terrain (0) through EnvironmentController (9).
/// </summary>
public enum SavableType
{
    Terrain,
    Building,
    Resource,
    Tunnel,
    Crew,
    Submarine,
    Preinstantiated,
    CrewManager,
    EventManager,
    EnvironmentController
}
