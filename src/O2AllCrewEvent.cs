/// <summary>
/// An EmergentEvent subtype that adds no members and only inherits base behaviour.
/// </summary>
public class O2AllCrewEvent : EmergentEvent
{
    
}
