/*
 * Positional resource types, plus a flags mask in which each shared name's bit index equals its
 * ResourceType value.
 */
using System;

public enum ResourceType
{
    None, LowQualityFood, Concrete, Coal, Unused1, Unused2, Unused3,
    Unused4, QuartzGlass, Uranium, Copper, Aluminium, Iron, Lead, Unused5,
    Steel, Unused6, Oil, HighQualityFood
}

[Serializable]
[Flags]
public enum ResourceTypeMask
{
    /// <summary>
    /// None is bit 0 (value 1), not zero; Steel is 15 in ResourceType and 1 &lt;&lt; 15 here, and
    /// Food | Coal is 2 | 8 = 10.
    /// </summary>
    None = 1 << 0,
    Food = 1 << 1, Concrete = 1 << 2, Coal = 1 << 3, CopperOre = 1 << 4, AluminiumOre = 1 << 5, Null = 1 << 6, LeadOre = 1 << 7,
    QuartzGlass = 1 << 8, Uranium = 1 << 9, Copper = 1 << 10, Aluminium = 1 << 11, Iron = 1 << 12, Lead = 1 << 13, Glass = 1 << 14, Steel = 1 << 15, HydothermalVent = 1 << 16,
    Oil = 1 << 17
}
