using UnityEngine;

/// <summary>
/// Oil drill (thumper) part of a building. It stands on an oil field, reads the gathering-rate zone
/// at its position and offers snap slots for oil wells.
/// </summary>
public class OilDrillModule : MonoBehaviour, IBuildingFunctions, IMoveBuildingFunctionality
{
    public BuildingModule buildingModule;

    [Header("Oil Well Snapping")]
    public GameObject[] oilWellSnapGameObjects;

    [Header("Gathering Rate Localisation Keys")]
    [SerializeField] private string highGatherRateKey;
    [SerializeField] private string mediumGatherRateKey;
    [SerializeField] private string lowGatherRateKey;
    [SerializeField] private string noGatherRateKey;

    [Header("Gathering Rate")]
    public string oilAmountAtLocationKey;
    public OilField.GatheringRateZone currentGatherRateZone = OilField.GatheringRateZone.none;

    /// <summary>
    /// The well snapped onto each slot; a destroyed well compares equal to null and frees its slot.
    /// </summary>
    private BuildingModule[] oilWellsInSlots;

    private void Start()
    {
        UpdateGatherRateZone();
    }

    /// <summary>
    /// A well can be placed while the drill stands on an oil field and a slot is free.
    /// </summary>
    public bool IsModulePlacementValid()
    {
        return currentGatherRateZone != OilField.GatheringRateZone.none && GetNextSlotIndex() > -1;
    }

    /// <summary>
    /// Returns the first free well slot, or -1 when every slot is taken.
    /// </summary>
    public int GetNextSlotIndex()
    {
        EnsureSlots();

        for (int i = 0; i < oilWellsInSlots.Length; i++)
        {
            if (oilWellsInSlots[i] == null)
            {
                return i;
            }
        }

        return -1;
    }

    void EnsureSlots()
    {
        if (oilWellsInSlots == null || oilWellsInSlots.Length != oilWellSnapGameObjects.Length)
        {
            oilWellsInSlots = new BuildingModule[oilWellSnapGameObjects.Length];
        }
    }

    /// <summary>
    /// Finds the oil field under the drill and takes its zone there; outside every field the zone
    /// is none.
    /// </summary>
    void UpdateGatherRateZone()
    {
        OilField oilField = null;
        for (int i = 0; i < SceneReferenceController.SR.resourceManager.resourceList.Count; i++)
        {
            Resource resource = SceneReferenceController.SR.resourceManager.resourceList[i];
            if (resource != null && resource.oilField != null && resource.oilField.CheckPositionWithinOilField(transform.position))
            {
                oilField = resource.oilField;
                break;
            }
        }

        currentGatherRateZone = oilField != null ? oilField.GetGatheringRateZone(transform.position) : OilField.GatheringRateZone.none;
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

    public void OnPlacementComplete()
    {
        UpdateGatherRateZone();
    }

    public void OnConstructionComplete() { }
    public void OnFunctional() { }
    public void OnNonFunctional() { }
    public void OnSelect() { }
    public void OnDeselect() { }
    public void OnDestroyBuilding() { }
    public void OnConnectionCompleteMale(BuildingModule buildingModule) { }

    /// <summary>
    /// A well snapped onto the drill takes the next free slot.
    /// </summary>
    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
        int slot = GetNextSlotIndex();
        if (slot > -1)
        {
            oilWellsInSlots[slot] = buildingModule;
        }
    }

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    #endregion

    #region Move Building Functions

    public void OnMoveBuildingStart()
    {
        SceneReferenceController.SR.objectPlacement.SpawnPreviewBuilding(buildingModule.buildingType);
    }

    public void OnMoveUpdate() { }

    public void OnMoveBuildingComplete()
    {
        UpdateGatherRateZone();
    }

    public void OnMoveBuildingCancel() { }

    #endregion
}
