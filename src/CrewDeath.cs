/// <summary>
/// Three internal keys: location, building icon background and building icon.
/// </summary>
internal enum CrewDeath
{
    Location,
    BuildingIconBG,
    BuildingIcon
}
