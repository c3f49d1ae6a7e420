/// <summary>
/// Holder for the resource tooltip's shared values, imported with using static by UVToolTip.
/// </summary>
public static class ResourceTooltipResources
{
}
