/// <summary>
/// Cumulative and Persistent affectors are rebuilt from the crew's state on every crew relations
/// tick; Event affectors stay until their timer runs out.
/// </summary>
public enum AffectorType
{
    Cumulative,
    Persistent,
    Event
}
