using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Oil well part of a building. It snaps onto an oil drill, takes the gathering-rate zone of the
/// oil field at its position, and shares its maximum gathering rate among the oil refineries
/// snapped onto it.
/// </summary>
public class OilWellModule : MonoBehaviour, IBuildingFunctions, ISaveable
{
    public BuildingModule buildingModule;

    [Header("Oil Field")]
    [HideInInspector] public GameObject targetOilField;

    [Header("Oil Refinery Snapping")]
    public GameObject[] oilRefinerySnapGameObjects;
    public List<BuildingModule> oilRefineryBuildingModules = new List<BuildingModule>();

    [Header("Gathering Rate Localisation Keys")]
    [SerializeField] private string highGatherRateKey;
    [SerializeField] private string mediumGatherRateKey;
    [SerializeField] private string lowGatherRateKey;
    [SerializeField] private string noGatherRateKey;

    [Header("Gathering Rate")]
    public int maxGatheringRate;
    public string oilAmountAtLocationKey;
    public OilField.GatheringRateZone currentGatherRateZone = OilField.GatheringRateZone.none;

    private BuildingModule oilDrillBuildingModule;

    /// <summary>
    /// The refinery placed on each slot; a destroyed refinery compares equal to null and frees its
    /// slot.
    /// </summary>
    private BuildingModule[] oilRefineriesInSlots;

    public bool IsModulePlacementValid()
    {
        return GetNextSlotIndex() > -1;
    }

    /// <summary>
    /// Returns the first free refinery slot, or -1 when every slot is taken.
    /// </summary>
    public int GetNextSlotIndex()
    {
        EnsureSlots();

        for (int i = 0; i < oilRefineriesInSlots.Length; i++)
        {
            if (oilRefineriesInSlots[i] == null)
            {
                return i;
            }
        }

        return -1;
    }

    void EnsureSlots()
    {
        if (oilRefineriesInSlots == null || oilRefineriesInSlots.Length != oilRefinerySnapGameObjects.Length)
        {
            oilRefineriesInSlots = new BuildingModule[oilRefinerySnapGameObjects.Length];
        }
    }

    /// <summary>
    /// A finished refinery joins the list that shares the well's gathering rate, once.
    /// </summary>
    public void AddOilRefinery(OilRefineryModule oilRefineryModule)
    {
        if (!oilRefineryBuildingModules.Contains(oilRefineryModule.attachmentBuildingModule))
        {
            oilRefineryBuildingModules.Add(oilRefineryModule.attachmentBuildingModule);
        }
    }

    /// <summary>
    /// Finds the oil field under the well, takes its zone there and rolls the maximum gathering
    /// rate for that zone.
    /// </summary>
    void SetUpFromOilField()
    {
        targetOilField = null;
        OilField oilField = null;

        for (int i = 0; i < SceneReferenceController.SR.resourceManager.resourceList.Count; i++)
        {
            Resource resource = SceneReferenceController.SR.resourceManager.resourceList[i];
            if (resource != null && resource.oilField != null && resource.oilField.CheckPositionWithinOilField(transform.position))
            {
                targetOilField = resource.gameObject;
                oilField = resource.oilField;
                break;
            }
        }

        if (oilField == null)
        {
            currentGatherRateZone = OilField.GatheringRateZone.none;
            maxGatheringRate = 0;
        }
        else
        {
            currentGatherRateZone = oilField.GetGatheringRateZone(transform.position);
            maxGatheringRate = oilField.GetGatheringRateValue(currentGatherRateZone);
            oilField.oilWellIsPlaced = true;
        }

        oilAmountAtLocationKey = GetGatherRateKey(currentGatherRateZone);
    }

    string GetGatherRateKey(OilField.GatheringRateZone zone)
    {
        switch (zone)
        {
            case OilField.GatheringRateZone.high:
                return highGatherRateKey;
            case OilField.GatheringRateZone.medium:
                return mediumGatherRateKey;
            case OilField.GatheringRateZone.low:
                return lowGatherRateKey;
            default:
                return noGatherRateKey;
        }
    }

    #region Building Functions

    public void OnPrePlacement() { }
    public void OnCancelPrePlacement() { }
    public void OnPlacementComplete() { }
    public void OnConstructionComplete() { }
    public void OnFunctional() { }
    public void OnNonFunctional() { }
    public void OnSelect() { }
    public void OnDeselect() { }
    public void OnDestroyBuilding() { }

    /// <summary>
    /// Snapped onto a drill: the well reads the oil field it stands on.
    /// </summary>
    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
        if (buildingModule.oilThumperModule != null)
        {
            oilDrillBuildingModule = buildingModule;
            SetUpFromOilField();
        }
    }

    /// <summary>
    /// A refinery snapped onto the well takes the next free slot.
    /// </summary>
    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
        int slot = GetNextSlotIndex();
        if (slot > -1)
        {
            oilRefineriesInSlots[slot] = buildingModule;
        }
    }

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    #endregion

    #region Saving & Loading

    [Serializable]
    public struct SavableEntityData
    {
        public OilField.GatheringRateZone currentGatherRateZone;
        public int maxGatheringRate;
        public string targetOilFieldUID;
        public string oilDrillUID;
        public List<string> oilRefineryUIDs;
        public List<string> oilRefinerySlotUIDs;
    }

    /// <summary>
    /// Missing references are stored as "-1".
    /// </summary>
    public object SaveData()
    {
        string targetOilFieldUID = "-1";
        if (targetOilField != null && targetOilField.GetComponent<SavableEntity>() != null)
        {
            targetOilFieldUID = targetOilField.GetComponent<SavableEntity>().uniqueID;
        }

        List<string> oilRefineryUIDs = new List<string>();
        for (int i = 0; i < oilRefineryBuildingModules.Count; i++)
        {
            if (oilRefineryBuildingModules[i] != null)
            {
                oilRefineryUIDs.Add(oilRefineryBuildingModules[i].savableEntity.uniqueID);
            }
        }

        EnsureSlots();
        List<string> oilRefinerySlotUIDs = new List<string>();
        for (int i = 0; i < oilRefineriesInSlots.Length; i++)
        {
            oilRefinerySlotUIDs.Add(oilRefineriesInSlots[i] != null ? oilRefineriesInSlots[i].savableEntity.uniqueID : "-1");
        }

        return new SavableEntityData
        {
            currentGatherRateZone = currentGatherRateZone,
            maxGatheringRate = maxGatheringRate,
            targetOilFieldUID = targetOilFieldUID,
            oilDrillUID = oilDrillBuildingModule != null ? oilDrillBuildingModule.savableEntity.uniqueID : "-1",
            oilRefineryUIDs = oilRefineryUIDs,
            oilRefinerySlotUIDs = oilRefinerySlotUIDs
        };
    }

    /// <summary>
    /// The rolled gathering rate is restored as saved rather than rolled again, and the well takes
    /// its slot on the drill again.
    /// </summary>
    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        currentGatherRateZone = data.currentGatherRateZone;
        maxGatheringRate = data.maxGatheringRate;
        oilAmountAtLocationKey = GetGatherRateKey(currentGatherRateZone);

        if (data.targetOilFieldUID != "-1")
        {
            targetOilField = SceneReferenceController.SR.prefabManager.GetUniqueGameObject(data.targetOilFieldUID);
        }

        if (data.oilDrillUID != "-1")
        {
            oilDrillBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.oilDrillUID);
            if (oilDrillBuildingModule != null && oilDrillBuildingModule.oilThumperModule != null)
            {
                oilDrillBuildingModule.oilThumperModule.OnConnectionCompleteFemale(buildingModule);
            }
        }

        for (int i = 0; i < data.oilRefineryUIDs.Count; i++)
        {
            BuildingModule refinery = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.oilRefineryUIDs[i]);
            if (refinery != null && !oilRefineryBuildingModules.Contains(refinery))
            {
                oilRefineryBuildingModules.Add(refinery);
            }
        }

        EnsureSlots();
        for (int i = 0; i < data.oilRefinerySlotUIDs.Count && i < oilRefineriesInSlots.Length; i++)
        {
            if (data.oilRefinerySlotUIDs[i] != "-1")
            {
                oilRefineriesInSlots[i] = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.oilRefinerySlotUIDs[i]);
            }
        }
    }

    #endregion
}
