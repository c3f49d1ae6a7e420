/// <summary>
/// One row of a mining relay's resource list: any resource, or one chosen deposit.
/// </summary>
public class MiningRelayListing
{
    public MiningRelaySelectionType miningRelaySelectionType;
    public Resource resource;
}
