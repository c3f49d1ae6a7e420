/*
 * Binds a UI toggle to a mod, copying each change of the toggle's state into the mod's active
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModToggle : MonoBehaviour
{
    [HideInInspector] public ModLoader modLoader;
    public int modIndex;
    public Text modNameText;
    public Toggle toggle;
    public Mod mod;

    public void OnToggleChange(bool value)
    {
        mod.active = value;
    }
}
