/*
 * Base component for attachments to a building module. It links the attachment's own building
 * (attachmentBuildingModule) to its host (connectedToBuildingModule) and offers virtual hooks for
 * completion, activation and deactivation. By default, completion raises the host's oxygen and
 * power requirements, and activation and deactivation do nothing. It saves and loads the host link
 * by the host's unique ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static BuildingEnums;

public class AttachmentBase : MonoBehaviour, ISaveable
{
    [Header("Name/Description")]
    public string attachmentShortDescription;

    public BuildingModule attachmentBuildingModule;
    public BuildingModule connectedToBuildingModule;
    public bool attachmentActive;
    /// <summary>
    /// Applied only by the base OnAttachmentComplete; subclasses that override it without calling
    /// base skip both increases.
    /// </summary>
    public float powerRequirementIncrease = 1f;
    public float oxygenRequirementIncrease = 1f;

    [Header("Biome")]
    public List<BiomeTypes> applicableBiomeTypes = new List<BiomeTypes>();
    
    public virtual void OnAttachmentComplete()
    {
        connectedToBuildingModule.RequiredOxygen += oxygenRequirementIncrease;
        connectedToBuildingModule.RequiredPower += powerRequirementIncrease;
    }

    public virtual void AttachmentActivate()
    {
    }

    public virtual void AttachmentDeactivate()
    {
    }

    [Serializable]
    public struct SaveEntityData
    {
        public string connectedBMUID;
        public bool active;
    }

    public object SaveData()
    {
        // "-1" is stored when no host is connected.
        string bmUID = "-1";
        if(connectedToBuildingModule!=null)
            bmUID = connectedToBuildingModule.savableEntity.uniqueID;

        SaveEntityData saveData = new SaveEntityData
        {
            connectedBMUID = bmUID,
            active = attachmentActive
        };

        return saveData;
    }

    public void LoadData(object loadData)
    {
        // loadData must be a SaveEntityData; any other type throws InvalidCastException at this
        // cast.
        SaveEntityData load = (SaveEntityData)loadData;

        // The saved active flag is not read; after the host is found, AttachmentActivate decides
        // again whether to activate.
        connectedToBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(load.connectedBMUID);

        if(connectedToBuildingModule!=null)
        {
            AttachmentActivate();
        }
        else
        {
            Debug.LogError("AttachmentBase: Couldn't load connected building module for " + gameObject.name);
        }
        
    }
}
