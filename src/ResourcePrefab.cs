using System;
using UnityEngine;

/// <summary>
/// Why a production module is or is not producing.
/// </summary>
public enum ProductionModuleState { Paused, Producing, StockpileLimitReached, WaitingForInputResorces, Inactive }

/// <summary>
/// Inspector record for a resource prefab with normal and clicked sprites.
/// </summary>
[Serializable]
public struct ResourcePrefab
{
    public GameObject gameObject;
    public Resource resourceScript;
    public string localizationKey;
    public Sprite resourceSprite;
    public Sprite resourceClickedSprite;
}
