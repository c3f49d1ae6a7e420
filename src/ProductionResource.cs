/*
 * Describes one production recipe, made of input resources with their amounts, one output and a
 * base time, and wraps it in a ScriptableObject so recipes can be stored as assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ProductionResource
{
    [Header("Base Data")]
    public int id;

    [Header("Input Resource Data")]
    public List<ResourceType> inputResources;
    /// <summary>
    /// Amounts match inputResources by index.
    /// </summary>
    public List<float> inputResourcesAmounts;

    [Header("Output Resource Data")]
    public ResourceType outputResource;
    public float outputResourcesAmounts;

    [Header("Conversion Data")]
    public float baseProductionTime = 10;  //Default production is 10s.
}

[Serializable]
public class ProductionResourceScriptableObject : ScriptableObject
{
    public ProductionResource productionResource = new ProductionResource();
}
