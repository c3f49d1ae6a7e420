/*
 * Nine building categories, plus a serializable struct that pairs one category with an ordered
 * list of building types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum BuildingCategoryEnum
{
    LifeSupport,
    Genetics,
    Power,
    Infrastructure,
    Exploration,
    Resources,
    Research,
    Population,
    Unused
}

[Serializable]
public struct BuildingCategoryOrder
{
    public BuildingCategoryEnum buildingCategoryEnum;
    public List<BuildingTypesEnum> buildingTypesOrder;
}
