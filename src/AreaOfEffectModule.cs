/*
 * Scans a sphere around the object at a regular interval for clickable colliders, and reports what
 * it finds to C# events and to named Lua functions. Results are split into crew, buildings,
 * resources, points of interest and habitats. Settings arrive as a ModdableValues struct through
 * Initialise, which OnEnable, mod syncing and save loading all reach; it resolves the Lua
 * callbacks and, for a positive tick rate, starts the scanning coroutine. Each category is
 * gathered only when its event has listeners or its Lua callback resolved. The building branch
 * also keeps a set of modules in range between scans, and adding to or removing from that set
 * raises per-building enter and exit events through the collection's change handler.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using UnityEngine;
using SLua;
using System;
using System.Collections.ObjectModel;

public class AreaOfEffectModule : MonoBehaviour, IModdable, ISaveable
{
    [SerializeField]
    private ModdableValues moddableValues;

    private LayerMask clickableLayerMask;

    /// <summary>
    /// Seconds of unscaled real time between scans; zero or less means no periodic scanning.
    /// </summary>
    private float tickRate;

    /// <summary>
    /// Sphere radius used by each scan; it is read at scan time, so a change takes effect on the
    /// next scan.
    /// </summary>
    [HideInInspector]
    public float radius;
    /// <summary>
    /// Loop condition of the scanning coroutine; OnDisable clears it, and the loop then ends at its
    /// next check after the current wait.
    /// </summary>
    private bool active = true;

    /// <summary>
    /// Last coroutine started by Initialise; OnDisable only clears active when one exists.
    /// </summary>
    private IEnumerator AOECoroutine;
    /// <summary>
    /// Modules found by the most recent building scan, kept between scans; each Add or RemoveAt on
    /// it raises an enter or exit event via UpdateBuildingModules.
    /// </summary>
    public ObservableCollection<BuildingModule> buildingModulesInRange = new ObservableCollection<BuildingModule>();
    public SYLALIAUnityEvents.AOECrewEvent AOECrewEvent;
    public SYLALIAUnityEvents.AOEBuildingListEvent AOEBuildingEvent;
    public SYLALIAUnityEvents.AOEBuildingEvent AOEBuildingExitRangeEvent;
    public SYLALIAUnityEvents.AOEBuildingEvent AOEBuildingEnterRangeEvent;
    public SYLALIAUnityEvents.AOEResourceEvent AOEResourceEvent;
    public SYLALIAUnityEvents.AOEHabitatEvent AOEHabitatEvent;
    public SYLALIAUnityEvents.AOEPOIEvent AOEPOIEvent;

    #region LuaFunctions
    /// <summary>
    /// Each callback name from ModdableValues sits beside the function resolved from it; the names
    /// are kept so they can be written back into moddableValues.
    /// </summary>
    private string _luaCrewCallbackFunction;
    private LuaFunction LuaCrewCallbackFunction;
    private string _luaBuildingCallbackFunction;
    private LuaFunction LuaBuildingCallbackFunction;
    private string _luaResourceCallbackFunction;
    private LuaFunction LuaResourceCallbackFunction;
    private string _luaHabitatCallbackFunction;
    private LuaFunction LuaHabitatCallbackFunction;
    private string _luaPOICallbackFunction;
    private LuaFunction LuaPOICallbackFunction;
    #endregion

    /// <summary>
    /// Everything a mod or a save can set; Initialise copies it into the runtime fields above.
    /// </summary>
    [Serializable]
    public struct ModdableValues
    {
        public float tickRate;
        public float radius;
        public string _luaCrewCallbackFunction;
        public string _luaBuildingCallbackFunction;
        public string _luaResourceCallbackFunction;
        public string _luaHabitatCallbackFunction;
        public string _luaPOICallbackFunction;
    }

    /// <summary>
    /// Save payload; only the settings are stored, and the in-range set is rebuilt by the next
    /// scan.
    /// </summary>
    [System.Serializable]
    struct SaveEntityData
    {
        public ModdableValues moddableValues;
    }

    void Awake()
    {
        // Only colliders on these two layers are returned by the overlap test in FindAllInRadius.
        clickableLayerMask = LayerMask.GetMask("BuildingVolume", "ClickableObject");
        // Subscribed here because Awake runs before OnEnable first calls Initialise, so additions
        // from the very first scan already raise enter events.
        buildingModulesInRange.CollectionChanged += UpdateBuildingModules;
    }

    private void OnEnable()
    {
        active = true;
        // Re-applies the stored settings, resolving the Lua functions again and starting a scan
        // loop if the tick rate is positive.
        Initialise(moddableValues);
    }

    private void OnDisable()
    {
        if (AOECoroutine != null)
        {
            active = false;
        }
    }

    public void Initialise(ModdableValues values)
    {
        moddableValues = values;

        tickRate = values.tickRate;

        radius = values.radius;

        _luaCrewCallbackFunction = values._luaCrewCallbackFunction;

        _luaBuildingCallbackFunction = values._luaBuildingCallbackFunction;
        _luaResourceCallbackFunction = values._luaResourceCallbackFunction;
        _luaHabitatCallbackFunction = values._luaHabitatCallbackFunction;
        _luaPOICallbackFunction = values._luaPOICallbackFunction;

        // Each callback named in the values is looked up in the loaded scripts.
        LuaCrewCallbackFunction = GetLuaFunction(_luaCrewCallbackFunction);
        LuaBuildingCallbackFunction = GetLuaFunction(_luaBuildingCallbackFunction);
        LuaResourceCallbackFunction = GetLuaFunction(_luaResourceCallbackFunction);
        LuaHabitatCallbackFunction = GetLuaFunction(_luaHabitatCallbackFunction);
        LuaPOICallbackFunction = GetLuaFunction(_luaPOICallbackFunction);

        // Only a positive tickRate starts the loop; otherwise scans happen only through direct
        // calls to FindAllInRadius or FindAllRetroactively.
        if (tickRate > 0)
        {
            AOECoroutine = CoroutineTick(tickRate);
            StartCoroutine(AOECoroutine);
        }
    }

    private LuaFunction GetLuaFunction(string functionName)
    {
        // A null or empty name skips the lookup and yields null, which the scan treats as no Lua
        // listener.
        return string.IsNullOrEmpty(functionName) ? null : LuaController.lua.state.getFunction(functionName);
    }

    IEnumerator CoroutineTick(float waitFor)
    {
        // Scans first, then waits, so the first scan runs as soon as the coroutine starts;
        // WaitForSecondsRealtime ignores Time.timeScale, so slowing or pausing the game by time
        // scale doesn't slow scanning.
        while (active)
        {
            FindAllInRadius();
            yield return new WaitForSecondsRealtime(waitFor);
        }
    }

    public void FindAllInRadius()
    {
        // One overlap test serves every category below; several colliders can belong to the same
        // object, which is why each branch removes duplicates.
        Collider[] allFound = Physics.OverlapSphere(transform.position, radius, clickableLayerMask);

        if (AOECrewEvent.ListenerCount > 0 || LuaCrewCallbackFunction != null)
        {
            List<Crew> currentlyInRange = new List<Crew>(0);
            if (allFound.Length > 0)
            {
                // Tracks modules already counted, so a building hit by several colliders adds its
                // workplace crew once; crew members themselves are not de-duplicated across
                // buildings.
                List<BuildingModule> uniqueBuildingModuleList = new List<BuildingModule>(0);
                for (int i = 0; i < allFound.Length; i++)
                {
                    // GetComponentInParent checks the collider's own object and then its
                    // ancestors, so colliders on child objects map to their building.
                    BuildingModule buildingModule = allFound[i].GetComponentInParent<BuildingModule>();
                    if (buildingModule != null && !uniqueBuildingModuleList.Contains(buildingModule))
                    {
                        currentlyInRange.AddRange(buildingModule.allWorkplaceCrew);
                        uniqueBuildingModuleList.Add(buildingModule);
                    }
                }
            }

            AOECrewEvent?.Invoke(currentlyInRange);
            LuaCrewCallbackFunction?.call(currentlyInRange);
        }

        // This branch also updates buildingModulesInRange, so enter and exit events only fire on
        // scans where this branch runs.
        if (AOEBuildingEvent.ListenerCount > 0 || LuaBuildingCallbackFunction != null)
        {
            List<BuildingModule> currentlyInRange = new List<BuildingModule>(0);
            if (allFound.Length > 0)
            {
                for (int i = 0; i < allFound.Length; i++)
                {
                    BuildingModule buildingModule = allFound[i].GetComponentInParent<BuildingModule>();


                    // Add if it's not already in the list
                    if (buildingModule != null && !buildingModulesInRange.Contains(buildingModule))
                    {
                        buildingModulesInRange.Add(buildingModule);
                    }

                    if (buildingModule != null && !currentlyInRange.Contains(buildingModule))
                    {
                        currentlyInRange.Add(buildingModule);
                    }
                }
            }

            // Walking backwards keeps the indices not yet visited valid as RemoveAt shifts later
            // items down. Example: tracked {A, B}, found {B, C}: C was added above (enter C), A is
            // removed here (exit A), and listeners get [B, C].
            for (int i = buildingModulesInRange.Count - 1; i >= 0; i--)
            {
                if (!currentlyInRange.Contains(buildingModulesInRange[i]))
                {
                    buildingModulesInRange.RemoveAt(i);
                }
            }

            AOEBuildingEvent?.Invoke(currentlyInRange);
            LuaBuildingCallbackFunction?.call(currentlyInRange);
        }

        // Resources, points of interest and habitats follow one pattern: the first matching
        // component per collider, each object listed once, in collider order.
        if (AOEResourceEvent.ListenerCount > 0 || LuaResourceCallbackFunction != null)
        {
            List<Resource> resources = new List<Resource>(0);
            if (allFound.Length > 0)
            {
                for (int i = 0; i < allFound.Length; i++)
                {
                    Resource resource = allFound[i].GetComponentInParent<Resource>();
                    if (resource != null && !resources.Contains(resource))
                    {
                        resources.Add(resource);
                    }
                }
            }

            AOEResourceEvent?.Invoke(resources);
            LuaResourceCallbackFunction?.call(resources);
        }

        if (AOEPOIEvent.ListenerCount > 0 || LuaPOICallbackFunction != null)
        {
            List<PointOfInterest> pois = new List<PointOfInterest>(0);
            if (allFound.Length > 0)
            {
                for (int i = 0; i < allFound.Length; i++)
                {
                    PointOfInterest pointOfInterest = allFound[i].GetComponentInParent<PointOfInterest>();
                    if (pointOfInterest != null && !pois.Contains(pointOfInterest))
                    {
                        pois.Add(pointOfInterest);
                    }
                }
            }

            AOEPOIEvent?.Invoke(pois);
            LuaPOICallbackFunction?.call(pois);
        }

        if (AOEHabitatEvent.ListenerCount > 0 || LuaHabitatCallbackFunction != null)
        {
            List<Habitat> habitats = new List<Habitat>(0);
            if (allFound.Length > 0)
            {
                for (int i = 0; i < allFound.Length; i++)
                {
                    Habitat habitat = allFound[i].GetComponentInParent<Habitat>();
                    if (habitat != null && !habitats.Contains(habitat))
                    {
                        habitats.Add(habitat);
                    }
                }
            }

            AOEHabitatEvent?.Invoke(habitats);
            LuaHabitatCallbackFunction?.call(habitats);
        }
    }

    /// <summary>
    /// Runs one scan right away, leaving any periodic scan running.
    /// </summary>
    public void FindAllRetroactively()
    {
        FindAllInRadius();
    }
    #region ModdableObject

    /// <summary>
    /// Returns the struct boxed, so changing the returned object leaves this module's settings
    /// unchanged.
    /// </summary>
    public object GetModProperties()
    {
        return moddableValues;
    }

    public void SyncModdableValues(object values)
    {
        // The cast throws if values is not a boxed ModdableValues.
        ModdableValues convertedValues = (ModdableValues)values;
        moddableValues = convertedValues;

        // Re-runs full initialisation, so the Lua functions are resolved again and a positive tick
        // rate starts a scan coroutine.
        Initialise(convertedValues);
    }
    #endregion

    #region Save/Load
    public object SaveData()
    {   
        return new SaveEntityData
        {
            moddableValues = moddableValues
        };
    }

    public void LoadData(object loadData)
    {
        SaveEntityData saveData = (SaveEntityData)loadData;

        // Goes through SyncModdableValues so loaded settings get the same Lua lookup and coroutine
        // start as mod changes.
        SyncModdableValues(saveData.moddableValues);
    }
    #endregion

    /// <summary>
    /// Copies runtime values back into moddableValues, so GetModProperties and SaveData see changes
    /// made to those fields after Initialise, such as to the public radius.
    /// </summary>
    public void SetModdableValuesVariable()
    {
        moddableValues.tickRate = tickRate;
        moddableValues.radius = radius;

        moddableValues._luaCrewCallbackFunction = _luaCrewCallbackFunction;
        moddableValues._luaBuildingCallbackFunction = _luaBuildingCallbackFunction;
        moddableValues._luaResourceCallbackFunction = _luaResourceCallbackFunction;
    }

    void UpdateBuildingModules(object sender, NotifyCollectionChangedEventArgs args)
    {
        // For Add, NewItems holds the added module; for RemoveAt, OldItems holds the removed one;
        // a Reset from Clear carries neither list, so it raises no events.
        IList sentNewList = args.NewItems;
        IList sentOldList = args.OldItems;

        // Exits are reported before entries, which only matters when one change carries both, such
        // as a replace.
        if (sentOldList != null)
        {
            for (int i = 0; i < sentOldList.Count; i++)
            {
                BuildingModule exitingModule = (BuildingModule)sentOldList[i];
                AOEBuildingExitRangeEvent?.Invoke(exitingModule);
            }
        }

        if (sentNewList != null)
        {
            for (int i = 0; i < sentNewList.Count; i++)
            {
                BuildingModule enteringModule = (BuildingModule)sentNewList[i];
                AOEBuildingEnterRangeEvent?.Invoke(enteringModule);
            }
        }

    }


    void OnDestroy()
    {
        // Reports every module still tracked as leaving, so each module whose enter event fired
        // and that is still tracked gets its exit when this component is destroyed.
        for (int i = 0; i < buildingModulesInRange.Count; i++)
        {
            AOEBuildingExitRangeEvent?.Invoke(buildingModulesInRange[i]);
        }
    }
}
