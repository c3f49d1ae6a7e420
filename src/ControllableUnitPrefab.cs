/*
 * Serializable record that ties a unit GameObject to its ControllableUnit script, localization key
 * and sprite.
 */
using System;
using UnityEngine;

[Serializable]
public struct ControllableUnitPrefab
{
    public GameObject gameObject;
    public ControllableUnit controllableUnitScript;
    public string localizationKey;
    public Sprite controllableUnitSprite;
}
