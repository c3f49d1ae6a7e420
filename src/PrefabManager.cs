/*
 * Scene component that answers two kinds of lookup. Integer IDs index directly into the scriptable
 * object's prefab, resource and building collections, and an out-of-range ID throws. UID strings
 * are resolved back to scene objects during load by scanning the scene for a component whose
 * SavableEntity matches. Each UID lookup returns the first match, or logs an error with a stack
 * trace and returns null. Only building modules use a cache; every other lookup searches the scene
 * again on each call.
 */
using System.Linq;
using UnityEngine;

public class PrefabManager : MonoBehaviour
{
    public PrefabManagerScriptableObject prefabManagerScriptableObject;

    /// <summary>
    /// The id is a position in allPrefabs, the same index that SavableEntity.GetPrefabID writes as
    /// a string.
    /// </summary>
    public GameObject GetPrefab(int id)
    {
        return this.prefabManagerScriptableObject.allPrefabs[id];
    }

    public Sprite GetResourceSprite(int id)
    {
        return this.prefabManagerScriptableObject.resourcePrefabs[id].resourceSprite;
    }

    /// <summary>
    /// The four building getters below share one index into buildings, so a given id refers to the
    /// same entry for sprite, object, module and exclusion flag.
    /// </summary>
    public Sprite GetBuildingSprite(int id)
    {
        return this.prefabManagerScriptableObject.buildings[id].buildingIcon;
    }

    public GameObject GetBuildingGameObject(int id)
    {
        return this.prefabManagerScriptableObject.buildings[id].gameObject;
    }

    public BuildingModule GetBuildingModuleFromID(int id)
    {
        return this.prefabManagerScriptableObject.buildings[id].buildingModule;
    }

    public bool IsPrefabExcluded(int id)
    {
        return this.prefabManagerScriptableObject.buildings[id].excludeFromBuildingList;
    }





    /// <summary>
    /// FindObjectsOfType returns only active objects, so an inactive holder of the UID is reported
    /// as not found. The ?. operator turns a miss into null.
    /// </summary>
    public GameObject GetUniqueGameObject(string uniqueID)
    {
        GameObject gm = FindObjectsOfType<SavableEntity>().FirstOrDefault(x => x.uniqueID == uniqueID)?.gameObject;
        if(gm != null)
        {
            return gm;
        }

        Debug.LogError("Error on Load: Could not find gameobject of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    /// <summary>
    /// Filled once, by the first lookup that finds it empty. After that the same array is reused,
    /// so it reflects the modules present at that moment.
    /// </summary>
    [SerializeField] BuildingModule[] buildingModuleCache = new BuildingModule[] { };

    public BuildingModule GetUniqueBuildingModule(string uniqueID)
    {
        if (buildingModuleCache.Length == 0)
        {
            buildingModuleCache = FindObjectsOfType<BuildingModule>();
        }


  

        // Linear scan that returns the first module whose SavableEntity UID matches.
        for (int i = 0; i < buildingModuleCache.Length; i++)
        {
            // Destroyed modules compare equal to null under Unity's equality, so they are logged
            // and skipped instead of read.
            if (buildingModuleCache[i] != null)
            {
                var savableEntity = buildingModuleCache[i].GetComponent<SavableEntity>();

                // Modules without a SavableEntity are skipped, not treated as errors.
                if (savableEntity != null && savableEntity.uniqueID == uniqueID)
                {
                    return buildingModuleCache[i];
                }
            }
            else
            {
                Debug.LogError("An element in the buildingModuleCache has become null at some point during load");
            }
            
        }






        Debug.LogError("Error on Load: Could not find building module of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    public TunnelModule GetUniqueTunnelModule(string uniqueID)
    {
        // SavableEntity is read without a null check here and in the next four lookups, so every
        // object of the searched type must carry one.
        TunnelModule tm = FindObjectsOfType<TunnelModule>().FirstOrDefault(x => x.GetComponent<SavableEntity>().uniqueID == uniqueID);
        if (tm != null)
        {
            return tm;
        }

        Debug.LogError("Error on Load: Could not find tunnel module of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    public PowerLineModule GetUniquePowerlineModule(string uniqueID)
    {
        PowerLineModule powerLine = FindObjectsOfType<PowerLineModule>().FirstOrDefault(x => x.GetComponent<SavableEntity>().uniqueID == uniqueID);
        if (powerLine != null)
        {
            return powerLine;
        }

        Debug.LogError("Error on Load: Could not find powerline module of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }



    public Resource GetUniqueResource(string uniqueID)
    {
        Resource rc = FindObjectsOfType<Resource>().FirstOrDefault(x => x.GetComponent<SavableEntity>().uniqueID == uniqueID);
        if (rc != null)
        {
            return rc;
        }

        Debug.LogError("Error on Load: Could not find resource of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    public ControllableUnit GetControllableUnit(string uniqueID)
    {
        ControllableUnit cu = FindObjectsOfType<ControllableUnit>().FirstOrDefault(x => x.GetComponent<SavableEntity>().uniqueID == uniqueID);
        if (cu != null)
        {
            return cu;
        }

        Debug.LogError("Error on Load: Could not find controllableunit of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    public PointOfInterest GetUniquePointOfInterest(string uniqueID)
    {
        PointOfInterest poi = FindObjectsOfType<PointOfInterest>().FirstOrDefault(x => x.GetComponent<SavableEntity>().uniqueID == uniqueID);
        if (poi != null)
        {
            return poi;
        }

        Debug.LogError("Error on Load: Could not find point of interest of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    public ExpeditionObject GetUniqueExpeditionObject(string uniqueID)
    {
        ExpeditionObject exObj = FindObjectsOfType<ExpeditionObject>().FirstOrDefault(x => x.GetComponent<SavableEntity>().uniqueID == uniqueID);
        if (exObj != null)
        {
            return exObj;
        }

        Debug.LogError("Error on Load: Could not find expedition object of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    /// <summary>
    /// Compares against the uniqueId property, which returns the same value as uniqueID.
    /// </summary>
    public Habitat GetUniqueHabitat(string uniqueID)
    {
        Habitat[] hb = FindObjectsOfType<Habitat>();
        for (int i = 0; i < hb.Length; i++)
        {
            if(hb[i].GetComponent<SavableEntity>().uniqueId == uniqueID)
            {
                return hb[i];
            }
        }

        Debug.LogError("Error on Load: Could not find habitat of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    public ClickableObject GetUniqueClickableObject(string uniqueID)
    {
        ClickableObject[] clickableObjects = FindObjectsOfType<ClickableObject>();
        for (int i = 0; i < clickableObjects.Length; i++)
        {
            SavableEntity tempSE = clickableObjects[i].GetComponent<SavableEntity>();
            // Objects without a SavableEntity are skipped, so clickable objects that are never
            // saved don't stop the search.
            if (tempSE != null && tempSE.uniqueId == uniqueID)
            {
                return clickableObjects[i];
            }
        }

        Debug.LogError("Error on Load: Could not find clickable object of UID: " + uniqueID + "StackTrace: " + System.Environment.StackTrace);

        return null;
    }

    /// <summary>
    /// Adds an inspector context-menu entry that opens an external identifier spreadsheet in the
    /// browser.
    /// </summary>
    [ContextMenu("Open Identifier Spreadsheet")]
    public void OpenIdentifierDoc()
    {
        Application.OpenURL("https://sheets.example/identifier-spreadsheet");
    }



}
