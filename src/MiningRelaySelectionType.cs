/// <summary>
/// Two relay selections: AnyResource (0) and Resource (1).
/// </summary>
public enum MiningRelaySelectionType
{
    AnyResource, Resource
}
