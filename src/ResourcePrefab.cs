/*
 * Serializable record that ties a resource GameObject to its Resource script, localization key,
 * and normal and clicked sprites.
 */
using System;
using UnityEngine;


[Serializable]
public struct ResourcePrefab
{
    public GameObject gameObject;
    public Resource resourceScript;
    public string localizationKey;
    public Sprite resourceSprite;
    public Sprite resourceClickedSprite;
}
