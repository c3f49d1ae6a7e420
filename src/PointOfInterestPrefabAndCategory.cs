/*
 * Serializable record that ties a point-of-interest GameObject to its script, localization key and
 * sprite, plus four categories with All first.
 */
using System;
using UnityEngine;

[Serializable]
public struct PointOfInterestPrefab
{
    public GameObject gameObject;
    public PointOfInterest pointOfInterestScript;
    public string localizationKey;
    public Sprite pointOfInterestSprite;
}

public enum PointOfInterestCategory
{
    All, Resource, Specimen, Building
}
