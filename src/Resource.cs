using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Mineable deposit whose visuals follow the lit state; it reports amount changes to the resource
/// lens and saves its amount and discovery state.
/// </summary>
[System.Serializable]
public class Resource : NonLivingObject, ISaveable
{
    [Header("Resource Type")]
    public ResourceType resourceType;
    public int resourceID; //Unique to resource id, used within extract object.
    public ResourceCapacity resourceCapacityExists;
    public bool isLargeResourceDeposit = false;
    public bool beingExtracted;

    [Header("Resource values")]
    public bool isInfiniteDeposit;
    public int resourceAmount;
    public int resourceMaxAmount;
    public int minDepositThreshold;
    public int maxDepositThreshold;

    [Header("Resource Details")]
    public ResourceRarities rarity;

    public enum ResourceRarities
    {
        Abundant,
        Common,
        Uncommon,
        Rare,
    }

    public int resourcePerTick;
    public ResourceCategory resourceCategory;
    public int resourceMineTime = 1;

    public int mineTimeRemaining = 1;

    public ParticleSystem resourceParticleSystem;

    [Header("Resource 3D")]
    [SerializeField]
    private GameObject[] resourceVisualObjects;

    [Header("Resource Lens")]
    public GameObject resourceLensGameObject;
    public MeshRenderer resourceLensRenderer;
    public event EventHandler<int> ResourceValueChangeEvent;

    [Header("Oil")]
    public OilField oilField;

    [Header("Save/Load")]
    public SavableEntity savableEntity;

    #region Save/Load Entities
    [Serializable]
    public struct SavableEntityData
    {
        public SerializableVector3 position;
        public SerializableVector3 rotation;
        public int resourceAmount;
        public int resourceAmountMax;
        public int mineTimeRemaining;
        public bool showResourceTag;
        public bool isLit;
        public bool isTaggedBySonarTower;
        public bool isDiscovered;
        public bool hasSnappedBuilding;
    }
    #endregion

    /// <summary>
    /// Sets the Resource amount while stopping from getting below 0. 
    /// </summary>
    public int ResourceAmount
    {
        // Negative values are stored as 0, but the event passes the raw value, so listeners can
        // receive a negative number.
        get 
        {
            return resourceAmount;
        }
        set
        {
            resourceAmount = value > 0 ? value : 0;

            //Update resource lens observer for this object.
            if (SceneReferenceController.SR.lensController.resourceLensActive)
            {
                // The event fires only while the resource lens is active.
                ResourceValueChangeEvent?.Invoke(this, value);
            }
        }
    }

    internal override void Awake()
    {
        //Add a listener that links to the on lit action.
        onLit.AddListener(OnResourceLit);

        //Call base.
        base.Awake();
    }

    private void OnDestroy()
    {
        //Remove a listener that links to the on lit action.
        onLit.RemoveListener(OnResourceLit);
    }

    /// <summary>
    /// Unlike a point of interest, a lit large deposit is removed from the sonar tower scanned
    /// list, and only gets tagged if it was in that list.
    /// </summary>
    private void OnResourceLit(bool toggle)
    {
        //Set the active status of the visual obects to that of toggle.
        for (int i = 0; i < resourceVisualObjects.Length; i++)
        {
            resourceVisualObjects[i].SetActive(toggle);
        }

        if (isLargeResourceDeposit)
            if (toggle)
            {
                //Remove from SonarTowerManager scanned objects if this is lit.
                if (SceneReferenceController.SR.sonarTowerManager != null)
                {
                    if (SceneReferenceController.SR.sonarTowerManager.scannedResources.Contains(this))
                    {
                        IsTaggedBySonar = true;
                        SceneReferenceController.SR.sonarTowerManager.scannedResources.Remove(this);
                    }
                }
            }
    }

    /// <summary>
    /// Unlit resources ignore hover, so hidden deposits do not highlight.
    /// </summary>
    public override void HoverEnter()
    {
        //Do nothing if not lit.
        if (!Lit)
            return;

        //If not locked hover highlight visual objects.
        if (!lockObjectHighlight)
        {
            for (int i = 0; i < resourceVisualObjects.Length; i++)
            {
                //Set object to highlighted layer.
                resourceVisualObjects[i].gameObject.layer = HIGHLIGHT_ON_DEFAULT_LAYER;
            }
        }
    }

    /// <summary>
    /// Objective pulsing highlight takes priority and is never cleared by hover exit.
    /// </summary>
    public override void HoverExit()
    {
        if (objectiveObjectHighlight) //This object is pulsing highlight
            return;

        //If not locked hover highlight visual objects.
        if (!lockObjectHighlight)
        {
            for (int i = 0; i < resourceVisualObjects.Length; i++)
            {
                //Set object to not highlighted layer.
                resourceVisualObjects[i].gameObject.layer = HIGHLIGHT_OFF_DEFAULT_LAYER;
            }
        }
    }

    /// <summary>
    /// The base select runs even when unlit, but the highlight and lens update only run when lit.
    /// </summary>
    public override void Select()
    {
        base.Select();
        //Only Select if the destination has been moved into.
        if (!Lit)
            return;

        for (int i = 0; i < resourceVisualObjects.Length; i++)
        {
            //Set object to highlighted layer.
            resourceVisualObjects[i].gameObject.layer = HIGHLIGHT_ON_DEFAULT_LAYER;
        }

        //Lock highlight.
        lockObjectHighlight = true;

        // The fuel lens wins over the resource lens for fuel resources when both are active.
        if (SceneReferenceController.SR.lensController.fuelLensActive && resourceCategory == ResourceCategory.Fuel)
        {
            SceneReferenceController.SR.lensController.SetFuelLens((int)resourceType);
        }
        else if (SceneReferenceController.SR.lensController.resourceLensActive)
        {
            SceneReferenceController.SR.lensController.SetResourceLens((int)resourceType);
        }
    }

    public override void Deselect()
    {
        base.Deselect();
        if (objectiveObjectHighlight) //This object is pulsing highlight
            return;

        for (int i = 0; i < resourceVisualObjects.Length; i++)
        {
            //Set object to not highlighted layer.
            resourceVisualObjects[i].gameObject.layer = HIGHLIGHT_OFF_DEFAULT_LAYER;
        }

        //Lock highlight.
        lockObjectHighlight = false;
    }

    public void HighlightEnterObject()
    {
        for (int i = 0; i < resourceVisualObjects.Length; i++)
        {
            //Set object to highlighted layer.
            resourceVisualObjects[i].gameObject.layer = HIGHLIGHT_ON_DEFAULT_LAYER;
        }
    }

    public void HighlightExitObject()
    {
        if (objectiveObjectHighlight) //This object is pulsing highlight
            return;

        for (int i = 0; i < resourceVisualObjects.Length; i++)
        {
            //Set object to not highlighted layer.
            resourceVisualObjects[i].gameObject.layer = HIGHLIGHT_OFF_DEFAULT_LAYER;
        }
    }

    #region Save/Load
    public object SaveData()
    {
        return new SavableEntityData
        {
            position = transform.position,
            rotation = transform.rotation.eulerAngles,
            resourceAmount = ResourceAmount,
            resourceAmountMax = resourceMaxAmount,
            mineTimeRemaining = mineTimeRemaining,
            isLit = Lit, //Save if the entity is lit.
            isTaggedBySonarTower = IsTaggedBySonar,
            isDiscovered = isDiscovered,
            hasSnappedBuilding = hasSnappedBuilding,
        };
    }

    /// <summary>
    /// Assigning through ResourceAmount clamps the loaded amount to 0 or more and may raise the
    /// lens event.
    /// </summary>
    public void LoadData(object loadData)
    {
        SavableEntityData entityData = (SavableEntityData)loadData;
        transform.position = entityData.position;
        transform.rotation = Quaternion.Euler(entityData.rotation);
        ResourceAmount = entityData.resourceAmount;
        resourceMaxAmount = entityData.resourceAmountMax;
        mineTimeRemaining = entityData.mineTimeRemaining;
        Lit = entityData.isLit;
        IsTaggedBySonar = entityData.isTaggedBySonarTower;
        isDiscovered = entityData.isDiscovered;
        hasSnappedBuilding = entityData.hasSnappedBuilding;

        // Each load adds this resource to the manager lists without a duplicate check, so it must
        // run once per resource.
        if (Lit)
            SceneReferenceController.SR.resourceManager.litResources.Add(this);

        SceneReferenceController.SR.resourceManager.resourceList.Add(this);

    }
    #endregion

    public void ActivateLens()
    {
        resourceLensGameObject.SetActive(true);
    }

    public void DeactivateLens()
    {
        resourceLensGameObject.SetActive(false);
    }
}
