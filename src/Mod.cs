/// <summary>
/// One mod folder under the mods directory and whether the player has it switched on. Saved in
/// ModActivationInfo; the flag is matched back to the folder by name.
/// </summary>
[System.Serializable]
public class Mod
{
    public string modName;
    public bool active = true;
}
