/*
 * Asset for one tech tree node: its unlock state, ID, grid placement, display text, research cost,
 * prerequisite items and attached unlock effects. Through ISaveable only the state, ID and hidden
 * flag are saved and restored. Every other field keeps its value as authored in the asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TechTree Item", menuName = "ScriptableObjects/TechTree Item", order = 1)]
public class TechTreeItem : ScriptableObject, ISaveable
{
    /// <summary>
    /// Saved form of the item. LoadData casts its argument back to this struct.
    /// </summary>
    [System.Serializable]
    public struct SavableEntityData
    {
        public ItemState itemState;
        public int itemID;
        public int prefabReferenceID;
        public bool hiddenInTechTree;
    }

    [Header("Unlock Settings")]
    public ItemState itemState;
    public int itemID;

    [Header("Item Position")]
    [Range(0,2)]
    public int techTreeTierNum;
    [Range(0,6)]
    public int techTreeRowNumber = 1;
    [Range(0,2)]
    public int techTreeColumnNumber = 1;

    [Header("Item Information")]
    public string itemName;
    public string itemShortDescription;
    public string itemDetailedDescription;
    public string itemMultiplierValue;
    public TechTreeItemType techTreeItemType;
    public TechTreeCategory techTreeCategory;
    public float sciencePointCostToUnlock;
    [SerializeField, Header("Bool allowing items to be Shown/Hidden in Tech Tree")]
    private bool hiddenInTechTree;
    public bool HiddenInTechTree
    {
        get => hiddenInTechTree;
        // Setting the property also refreshes the linked UI object's visibility. If no UI object
        // is assigned, only the flag changes.
        set
        {
            hiddenInTechTree = value;
            if (techTreeUIObjectRef)
            {
                techTreeUIObjectRef.ShowHideItem();
            }
        }
    }
    
    [Header("Related Buildings IDs")]
    public List<TechTreeItem> prerequisiteTechTreeItems;

    [Header("UI Object Reference")]
    public TechTreeUIObject techTreeUIObjectRef;

    [Header("Unlock Functionality")]
    public TechTreeUnlock[] techTreeUnlock;

    /// <summary>
    /// This writes the hiddenInTechTree field directly, so the UI object is not refreshed here. If
    /// loadData is not this struct, the cast throws.
    /// </summary>
    public void LoadData(object loadData)
    {
        SavableEntityData saveData = (SavableEntityData)loadData;
        itemState = saveData.itemState;
        itemID = saveData.itemID;
        hiddenInTechTree = saveData.hiddenInTechTree;
    }

    public object SaveData()
    {
        SavableEntityData saveData = new SavableEntityData();
        saveData.itemState = itemState;
        saveData.itemID = itemID;
        saveData.hiddenInTechTree = hiddenInTechTree;
        return saveData;
    }
}
