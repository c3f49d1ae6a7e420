/*
 * None is last (16), so the default value is DestroyedCentralHub, not None.
 */
using UnityEngine;

public enum PointOfInterestTypes
{
    DestroyedCentralHub,
    SunkenShip,
    SeaMine,
    MysteriousFlesh,
    SunkenSubmarine,
    SunkenPlane,
    Trench,
    CreatureHabitat,
    BrinePool,
    GiantClam,
    GiantCoral,
    SunkenMissileCruiser,
    CaveSystem,
    OilRig,
    DecimatedWhale,
    ToxicCarcass,
    None
}
