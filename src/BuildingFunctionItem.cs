/*
 * Plain serializable data: a function type, description, resource type, text amount and percentage
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildingFunctionItem
{
    public BuildingFunctionType buildingFunctionType;
    public string description;
    public ResourceType resourceType;
    public string amount;
    public bool isPercentage;
}
