using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Discoverable site that can hide its visuals until lit, may show placeholder name and description
/// keys while unknown, and saves its placement and state.
/// </summary>
public class PointOfInterest : NonLivingObject, ISaveable
{
    [Header("Point Of Interest 3D")]
    public GameObject[] objectsToMoveOnPlacement;
    public Transform pointOfInterestLookAtTransform;
    [SerializeField]
    private GameObject[] pointOfInterestVisualObject;
    [SerializeField]
    private bool hideInDarkness;

    [Header("Point Of Interest Variables")]
    public PointOfInterestCategory pointOfInterestCategory;
    public PointOfInterestTypes pointOfInterestType;
    public string pointOfInterestUnknownNameKey;
    public string pointOfInterestUnknownDescriptionKey;
    [Tooltip("POI remains unknown until the expedition destination has been reached with an exploration sub.")]
    public bool pointOfInterestUnknown;

    [Tooltip("Upon POI completion should this POI be allowed to be kept active and returned to.")]
    public bool onCompleteKeepActive;
    [Tooltip("Upon POI completion should this POI be completely destroyed.")]
    public bool onCompleteDestroyGameobject;

    [HideInInspector] public bool poiCompleted;

    [Header("Save/Load")]
    public SavableEntity savableEntity;

    #region Save/Load Entities
    [Serializable]
    private struct SaveEntityData
    {
        public SerializableVector3 position;
        public SerializableVector3 rotation;
        public PointOfInterestCategory pointOfInterestReturnType;
        public List<ResourceType> resourceRewardTypes;
        public List<int> resourceRewardAmounts;
        public SnapPoint.SavableData[] snapPoints;
        public bool trackedBySonarTower; //If this poi is tracked by a sonar tower aerial.
        public float distanceToSonarTower;
        public string controllableUnitUniqueID; //If this poi is currently being exploited.
        /// <summary>
        /// Only the unknown name key is written and read back, so the unknown description key keeps
        /// its scene value.
        /// </summary>
        public string poiUnknownKey; //Not saved within the poi is known, only needed for save when the poi is unknown.
        public bool lit;
        public bool isTaggedBySonarTower;
        public bool poiCompleted;
        public bool poiUnknown;
    }
    #endregion

    /// <summary>
    /// The listener is added before base Awake runs, so it is in place for any lit change made
    /// during base setup.
    /// </summary>
    internal override void Awake()
    {
        //Add a listener that links to the on lit action.
        onLit.AddListener(OnPointOfInterestLit);

        //Call base.
        base.Awake();
    }

    private void OnDestroy()
    {
        //Remove a listener that links to the on lit action.
        onLit.RemoveListener(OnPointOfInterestLit);
    }

    /// <summary>
    /// When lit, the point of interest is tagged and added once to the sonar tower manager list;
    /// going dark never removes it.
    /// </summary>
    private void OnPointOfInterestLit(bool toggle)
    {
        if (hideInDarkness)
        {
            //Set the active status of the visual obects to that of toggle.
            for (int i = 0; i < pointOfInterestVisualObject.Length; i++)
            {
                pointOfInterestVisualObject[i].SetActive(toggle);
            }
        }

        if (toggle)
        {
            //Add to SonarTowerManager marked objects if this is lit.
            if (SceneReferenceController.SR.sonarTowerManager != null)
            {
                if (!SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Contains(this))
                {
                    IsTaggedBySonar = true;
                    SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Add(this);
                }
            }
        }
    }

    public override string GetName()
    {
        if (pointOfInterestUnknown)
            return pointOfInterestUnknownNameKey;

        //Return base.
        return base.GetName();
    }

    public override string GetDescription()
    {
        if (pointOfInterestUnknown)
            return pointOfInterestUnknownDescriptionKey;

        //Return base.
        return base.GetDescription();
    }

    /// <summary>
    /// Hover changes are ignored while Select holds the highlight lock.
    /// </summary>
    public override void HoverEnter()
    {
        //If not locked hover highlight visual objects.
        if (!lockObjectHighlight)
        {
            for (int i = 0; i < pointOfInterestVisualObject.Length; i++)
            {
                //Set object to highlighted layer.
                pointOfInterestVisualObject[i].gameObject.layer = HIGHLIGHT_ON_DEFAULT_LAYER;
            }
        }
    }

    public override void HoverExit()
    {
        //If not locked hover highlight visual objects.
        if (!lockObjectHighlight)
        {
            for (int i = 0; i < pointOfInterestVisualObject.Length; i++)
            {
                //Set object to not highlighted layer.
                pointOfInterestVisualObject[i].gameObject.layer = HIGHLIGHT_OFF_DEFAULT_LAYER;
            }
        }
    }

    /// <summary>
    /// Unlit points of interest ignore selection, so the panel only opens for discovered sites.
    /// </summary>
    public override void Select()
    {
        //Only Select if the destination has been moved into.
        if (!Lit)
            return;

        for (int i = 0; i < pointOfInterestVisualObject.Length; i++)
        {
            //Set object to highlighted layer.
            pointOfInterestVisualObject[i].gameObject.layer = HIGHLIGHT_ON_DEFAULT_LAYER;
        }

        //Activate Point Of Interest Panel.
        SceneReferenceController.SR.menuController.menuControllerClickableObject.SelectMainPanel(SceneReferenceController.SR.menuController.menuControllerClickableObject.mainSelectionPanels[2]);
        // The panel update callback is set after selecting the panel so the panel refreshes with
        // point of interest data.
        SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate = SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdatePointOfInterestUI;

        //Set clicked object to this point of interest.
        SceneReferenceController.SR.clickController.clickedPointOfInterest = this;

        //Lock highlight.
        lockObjectHighlight = true;
    }

    public override void Deselect()
    {
        for (int i = 0; i < pointOfInterestVisualObject.Length; i++)
        {
            //Set object to not highlighted layer.
            pointOfInterestVisualObject[i].gameObject.layer = HIGHLIGHT_OFF_DEFAULT_LAYER;
        }

        //Lock highlight.
        lockObjectHighlight = false;
    }

    #region Save/Load
    public object SaveData()
    {
        SnapPoint.SavableData[] snapPointsSaveData = new SnapPoint.SavableData[snapPointsObjects.Length];

        for (int j = 0; j < snapPointsObjects.Length; j++)
        {
            snapPointsSaveData[j] = snapPointsObjects[j].cachedSaveData;
        }

        return new SaveEntityData
        {
            position = transform.position,
            rotation = transform.rotation.eulerAngles,
            pointOfInterestReturnType = pointOfInterestCategory,
            lit = Lit, //Save if the entity is lit.
            isTaggedBySonarTower = IsTaggedBySonar,
            poiCompleted = poiCompleted,
            snapPoints = snapPointsSaveData,
            poiUnknown = pointOfInterestUnknown,
            poiUnknownKey = pointOfInterestUnknownNameKey,
        };
    }

    /// <summary>
    /// Fields are restored before the terrain work below, which uses the loaded position and
    /// rotation.
    /// </summary>
    public void LoadData(object loadData)
    {
        SaveEntityData entityData = (SaveEntityData)loadData;
        transform.position = entityData.position;
        transform.rotation = Quaternion.Euler(entityData.rotation);
        pointOfInterestCategory = entityData.pointOfInterestReturnType;
        Lit = entityData.lit;
        IsTaggedBySonar = entityData.isTaggedBySonarTower;
        poiCompleted = entityData.poiCompleted;
        pointOfInterestUnknownNameKey = entityData.poiUnknownKey;
        pointOfInterestUnknown = entityData.poiUnknown;

        // A missing snap point array loads as empty, but each saved entry also needs a matching
        // entry in snapPointsObjects.
        int snappointLength = entityData.snapPoints != null ? entityData.snapPoints.Length : 0;

        snapPoints = new SnapPoint.SavableData[snappointLength];

        for (int j = 0; j < snapPoints.Length; j++)
        {
            snapPoints[j] = entityData.snapPoints[j];
            snapPointsObjects[j].cachedSaveData = entityData.snapPoints[j];
        }

        // Trench terrain holes are cut on load, using the restored yaw.
        if (pointOfInterestType == PointOfInterestTypes.Trench)
        {
            //Cut terrain hole.
            SceneReferenceController.SR.terrainUtilities.CutTerrainHole(transform.position, transform.rotation.eulerAngles.y);
        }

        // Listed children are dropped onto the sampled terrain height so they sit on the ground
        // after loading.
        if (objectsToMoveOnPlacement != null)
        {
            //Move children correctly into place by sampling the terrain height.
            for (int j = 0; j < objectsToMoveOnPlacement.Length; j++)
            {
                Vector3 p = objectsToMoveOnPlacement[j].transform.position;
                p.y = SceneReferenceController.SR.terrainUtilities.SampleTerrainHeight(p);
                objectsToMoveOnPlacement[j].transform.position = p;
            }
        }
    }
    #endregion
}
