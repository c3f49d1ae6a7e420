/// <summary>
/// Three tutorial kinds: building select, object click and event.
/// </summary>
public enum TutorialType
{
    BuildingSelect, ObjectClick, Event
}
