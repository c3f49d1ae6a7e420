/*
 * Component that makes a scene object savable. It gives the object a prefab ID, which is the
 * object's index string in allPrefabs, and a unique ID, which is the object name followed by a
 * GUID. It classifies the object by the components it carries. CaptureState and RestoreState pass
 * the state of every ISaveable in its hierarchy through one dictionary keyed by type name.
 * SetPrefabID fills in any missing IDs, sets the type and marks the object as instantiated, which
 * makes later Awake calls issue a fresh unique ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SavableEntity : MonoBehaviour
{
    public bool isReadyToSave;
    public bool isInstantiated;

    public SavableType savableType;

    [SerializeField] string prefabID = string.Empty;
    [SerializeField] public string uniqueID = string.Empty;

    public PrefabManagerScriptableObject PrefabManagerScriptableObject;

    /// <summary>
    /// Instantiating copies serialized fields, uniqueID among them. Objects already marked as
    /// instantiated therefore get a new UID here, so a copy does not share its source's key.
    /// </summary>
    public void Awake()
    {
        if (isInstantiated)
        {
            GenerateUniqueID();
        }
    }

    public string prefabId
    {
        get
        {
            return prefabID;
        }
    }

    public string uniqueId
    {
        get
        {
            return uniqueID;
        }
    }

    public void GeneratePrefabID()
    {
        prefabID = GetPrefabID(this.gameObject.name);
    }

    public void SetPrefabID()
    {
        GetPrefabManager();

        // A unique ID is generated only when none exists, so an existing key is kept.
        if (uniqueId == string.Empty || uniqueId == "")
        {
            GenerateUniqueID();
        }
        if (prefabID == string.Empty)
        {
            prefabID = GetPrefabID(this.gameObject.name);
            Debug.LogError("Savable Entity: " + this.gameObject.name + " has been given a Prefab ID. Prefab ID: " + prefabID);
        }

        // isInstantiated is set last, so from then on copies of this object regenerate their UID
        // in Awake.
        SetSavabletype();
        isInstantiated = true;
    }

    public void GetPrefabManager()
    {
    }

    /// <summary>
    /// Returns the index of the first non-null prefab whose name matches, as a string. For example,
    /// a match at position 3 gives "3". When nothing matches, it logs an error and returns an empty
    /// string.
    /// </summary>
    public string GetPrefabID(string prefabName)
    {
        for (int i = 0; i < this.PrefabManagerScriptableObject.allPrefabs.Count; i++)
        {
            if (this.PrefabManagerScriptableObject.allPrefabs[i] != null && this.PrefabManagerScriptableObject.allPrefabs[i].name == prefabName)
            {
                return this.PrefabManagerScriptableObject.allPrefabs.IndexOf(this.PrefabManagerScriptableObject.allPrefabs[i]).ToString();
            }
        }

        Debug.LogError("Couldn't find prefab in prefab manager list");
        return "";
    }

    public void GenerateUniqueID()
    {
        // The ID is the object's name directly followed by a 36-character hyphenated GUID, with no
        // separator.
        uniqueID = this.gameObject.name + System.Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Keys are full type names. If two ISaveable components of the same type sit in the hierarchy,
    /// the later one overwrites the earlier. GetComponentsInChildren includes this object and skips
    /// inactive children.
    /// </summary>
    public object CaptureState()
    {
        Dictionary<string, object> state = new Dictionary<string, object>();

        foreach (ISaveable saveable in GetComponentsInChildren<ISaveable>())
        {
            state[saveable.GetType().ToString()] = saveable.SaveData();
        }

        return state;
    }

    public void RestoreState(object state)
    {
        // The cast throws if the state is not the dictionary built by CaptureState.
        Dictionary<string, object> stateDict = (Dictionary<string, object>)state;


        foreach (ISaveable saveable in GetComponentsInChildren<ISaveable>())
        {
            string typeName = saveable.GetType().ToString();
            // Components with no saved entry are left as they are.
            if (stateDict.TryGetValue(typeName, out object savedState))
            {
                try
                {
                    // A failure in one component is logged, and loading continues with the rest.
                    saveable.LoadData(savedState);
                }
                catch (Exception e)
                {
                    Debug.LogError("Fatal Load error\n\t" + e);
                }
            }
        }
    }

    /// <summary>
    /// The checks run in order and each match overwrites the previous one, so the last match wins.
    /// A BuildingModule with a Resource becomes Resource, and a TunnelSplineModule makes the type
    /// Tunnel whatever else is present. If nothing matches, savableType is left unchanged.
    /// </summary>
    public void SetSavabletype()
    {
        if (this.GetComponent<BuildingModule>())
        {
            this.savableType = SavableType.Building;
        }

        if (this.GetComponent<BuildingModule>() && this.GetComponent<TunnelConnectionPrefab>())
        {
            savableType = SavableType.Tunnel;
        }

        if (this.GetComponent<TunnelModule>())
        {
            this.savableType = SavableType.Building;
        }

        if (this.GetComponent<CrewClickableObject>())
        {
            this.savableType = SavableType.Crew;
        }

        if (this.GetComponent<ControllableUnit>())
        {
            this.savableType = SavableType.Submarine;
        }

        if (this.GetComponent<Resource>())
        {
            this.savableType = SavableType.Resource;
        }

        if(this.GetComponent<TunnelSplineModule>())
        {
            savableType = SavableType.Tunnel;
        }
    }
}
