using UnityEngine;

/// <summary>
/// Asset holding the light colours and cookie a biome gives the lights placed in it.
/// </summary>
[CreateAssetMenu(fileName = "Biome Light Settings", menuName = "ScriptableObjects/Biome Light Settings", order = 1)]
public class BiomeLightSettingsSC : ScriptableObject
{
    public BiomeLightSettings biomeLightSettings;
}
