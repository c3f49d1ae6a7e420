/// <summary>
/// An event about the crew that the developer console can queue like any other event asset.
/// </summary>
public class CrewObjective : EventBase
{
}
