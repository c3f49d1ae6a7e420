using UnityEngine;

/// <summary>
/// Asset holding the shape and reach of a placeable light, shared by every light of one kind.
/// </summary>
[CreateAssetMenu(fileName = "Light Settings", menuName = "ScriptableObjects/Light Settings", order = 1)]
public class LightSettingsSC : ScriptableObject
{
    public LightSettings lightSettings;
}
