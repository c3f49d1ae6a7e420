/// <summary>
/// Four internal tooltip enums: five image elements, two rect transforms, four texts, and the
/// states Disabled (0) and Active (1).
/// </summary>
internal enum ImageElements
{
    RightIcon,
    LeftIcon,
    FuelIcon,
    UVBackground,
    FuelConsumptionBackground
}

internal enum RectTransforms
{
    toolTipOffScreenPosition,
    Anchor
}

internal enum Texts
{
    UVStatus,
    FuelConsumption,
    x2,
    FuelRemaining
}

internal enum ToolTipStates
{
    Disabled,
    Active,
}
