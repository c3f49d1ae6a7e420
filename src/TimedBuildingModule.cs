/*
 * Marks a building as temporary. On placement it registers with the temporary buildings manager
 * and gets a timed status tag. On destruction the tag is removed and any open building panel for
 * it is closed. currentTime is the only state saved.
 */
using UnityEngine;

public class TimedBuildingModule : MonoBehaviour, IBuildingFunctions, ISaveable
{
    [SerializeField] private BuildingModule buildingModule;

    public void OnPlacementComplete()
    {
        SceneReferenceController.SR.temporaryBuildingsManager.AddTimedBuilding(this.buildingModule);
        // Keyed by the building's unique ID, so OnDestroyBuilding removes this same tag; it sits
        // 12 units above the usual status tag position.
        buildingModule.AddStatusTag(TagType.ObjectTag, buildingModule.savableEntity.uniqueID, 99, SubTagTypes.TimedTag, buildingModule.gameObject, new Vector3(buildingModule.buildingStatusTagPosition.x, buildingModule.buildingStatusTagPosition.y + 12, buildingModule.buildingStatusTagPosition.z), -1, "-1");
    }

    public void OnConstructionComplete()
    {

    }

    public void OnCancelPrePlacement()
    {
    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
    }

    public void OnDeselect()
    {

    }

    public void OnDestroyBuilding()
    {
        SceneReferenceController.SR.menuController.menuControllerClickableObject.CloseOpenBuildingPanel(buildingModule);
        buildingModule.RemoveObjectStatusTag(buildingModule.savableEntity.uniqueID);
    }

    public void OnFunctional()
    {
    }

    public void OnNonFunctional()
    {
    }

    public void OnPrePlacement()
    {
    }

    public void OnSelect()
    {
    }

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    #region Save&Load

    public object SaveData()
    {
        return new SaveEntityData()
        {
            currentActiveTime = currentTime
        };
    }

    public void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;
        this.currentTime = data.currentActiveTime;
        // Loading registers the building with the temporary buildings manager, just as placement
        // does.
        SceneReferenceController.SR.temporaryBuildingsManager.AddTimedBuilding(this.buildingModule);
    }

    [System.Serializable]
    struct SaveEntityData
    {
        public float currentActiveTime;
    }
    #endregion

    public float timeToDestroy = 60f;
    public float currentTime;
}
