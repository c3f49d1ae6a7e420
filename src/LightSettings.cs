/*
 * Light kinds, numeric light limits and per-biome colours with a cookie texture; both structs are
 * serializable.
 */
using System;
using UnityEngine;

/// <summary>
/// Shares its name with UnityEngine.LightType; in global-namespace code, the bare name resolves to
/// this enum.
/// </summary>
public enum LightType
{
    Default, Emergency, UV
}

[Serializable]
public struct LightSettings
{
    public float placeableRange;
    public float innerAngle;
    public float outerAngle;
    public float maxIntensity;
    public float distance;
}

[Serializable]
public struct BiomeLightSettings
{
    public Color lightColor;
    public Color volumetricLightColor;
    public Texture cookie;
}
