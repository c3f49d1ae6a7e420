/*
 * Thirty sub-tag kinds valued 0 to 29, with None first.
 */
using UnityEngine;

public enum SubTagTypes
{
    None,
    Unlit,
    Unpowered,
    RequiresOxygen,
    UnderConstruction,
    BuildingDamaged,
    RawMaterial,
    Fuel,
    RequiresCrew,
    Unknown,
    UnderAttack,
    PowerlineRequired,
    ManuallyPoweredDown,
    ScannedObject,
    NoMiningRelays,
    Integrity,
    Crew,
    Biome,
    Habitat,
    SignalRecieved,
    Objective,
    TimedTag,
    PointOfInterestEvent,
    WaitingForResourcesToBeDelivered,
    FaunaPopulationEmpty,
    /// <summary>
    /// The four rarity tags run consecutively from 25 to 28, from Abundant to Rare.
    /// </summary>
    RarityAbundant,
    RarityCommon,
    RarityUncommon,
    RarityRare,
    BuildingDestoryed
}
