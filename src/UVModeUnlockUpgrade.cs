/// <summary>
/// Subclass of TechTreeUpgradeItem with no members of its own and no Create menu entry.
/// </summary>
public class UVModeUnlockUpgrade : TechTreeUpgradeItem
{
}
