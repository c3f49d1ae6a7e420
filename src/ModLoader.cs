using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the mods that the mod editor saves under the user data directory: one folder per mod in
/// "mods", holding BuildingData.json and the building's meshes in its Resources folder. The mods
/// are read again whenever a scene loads, so a mod saved in the editor is there for the next game.
/// A mod is switched on or off by its Mod entry: a loaded save's ModActivationInfo decides first,
/// then the flag already set in the menu, and a mod seen for the first time starts on. Each
/// building mod takes its mod's flag, and ObjectPlacement applies only the active ones.
/// </summary>
public class ModLoader : MonoBehaviour
{
    [HideInInspector] public List<Mod> mods = new List<Mod>();
    [HideInInspector] public List<BuildingMod> buildingMods = new List<BuildingMod>();

    [Header("Mod list")]
    [SerializeField] ModToggle modTogglePrefab;
    [SerializeField] Transform modListParent;
    readonly List<ModToggle> modToggles = new List<ModToggle>();

    string base_dir;

    private void Awake()
    {
        // The same folder the mod editor (TextAssetGenerator) writes to.
        base_dir = Application.persistentDataPath + "/mods/";
        LoadMods();
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        LoadMods();
        StartCoroutine(StoreModActivationInfo());
    }

    /// <summary>
    /// Rebuilds mods and buildingMods from the mod folders. New lists are made rather than the old
    /// ones cleared, because the current game's ModActivationInfo may hold the old lists and is
    /// read here. A folder without BuildingData.json is not a mod and is skipped.
    /// </summary>
    public void LoadMods()
    {
        List<Mod> savedMods = (Game.current != null && Game.current.modActivationInfo != null) ? Game.current.modActivationInfo.mods : null;
        List<Mod> previousMods = mods;

        mods = new List<Mod>();
        buildingMods = new List<BuildingMod>();

        if (!Directory.Exists(base_dir))
        {
            return;
        }

        // Sorted so the mods load in the same order on every platform; ObjectPlacement uses the
        // first active mod for a building.
        string[] modDirectories = Directory.GetDirectories(base_dir).OrderBy(x => x, System.StringComparer.Ordinal).ToArray();

        foreach (string modDirectory in modDirectories)
        {
            string buildingDataPath = modDirectory + "/BuildingData.json";
            if (!File.Exists(buildingDataPath))
            {
                continue;
            }

            string modName = Path.GetFileName(modDirectory);

            Mod mod = new Mod { modName = modName, active = IsModActive(modName, savedMods, previousMods) };
            mods.Add(mod);

            ModAsset modAsset = JsonUtility.FromJson<ModAsset>(File.ReadAllText(buildingDataPath));
            string resourcesDirectory = modDirectory + "/Resources";

            // The editor names the meshes "<building>_Exterior.fbx", "_Interior.fbx" and
            // "_Nav.fbx"; its modID is the index of the building in the prefab list.
            buildingMods.Add(new BuildingMod
            {
                prefabID = modAsset.modID,
                modName = modName,
                modMeshName = FindMeshName(resourcesDirectory, "_Exterior.fbx"),
                modInteriorMeshName = FindMeshName(resourcesDirectory, "_Interior.fbx"),
                modNavMeshName = FindMeshName(resourcesDirectory, "_Nav.fbx"),
                active = mod.active,
                modAsset = modAsset
            });
        }

        CreateModToggles();
    }

    /// <summary>
    /// One toggle per loaded mod in the menu's mod list, switched on when the mod is; the flag it
    /// sets is read when the next scene loads the mods again.
    /// </summary>
    void CreateModToggles()
    {
        foreach (ModToggle oldToggle in modToggles)
        {
            Destroy(oldToggle.gameObject);
        }
        modToggles.Clear();

        if (modTogglePrefab == null)
        {
            return;
        }

        for (int i = 0; i < mods.Count; i++)
        {
            ModToggle modToggle = Instantiate(modTogglePrefab, modListParent);
            modToggle.name = mods[i].modName;
            modToggle.mod = mods[i];
            modToggle.modIndex = i;
            modToggle.modLoader = this;
            modToggle.modNameText.text = mods[i].modName;
            modToggle.toggle.SetIsOnWithoutNotify(mods[i].active);
            modToggle.toggle.onValueChanged.AddListener(modToggle.OnToggleChange);
            modToggles.Add(modToggle);
        }
    }

    /// <summary>The Lua scripts in the Scripts folders of the active mods, which define their hooks.</summary>
    public List<string> ActiveModScripts()
    {
        List<string> scripts = new List<string>();
        foreach (Mod mod in mods)
        {
            string scriptsDirectory = base_dir + mod.modName + "/Scripts";
            if (mod.active && Directory.Exists(scriptsDirectory))
            {
                scripts.AddRange(Directory.GetFiles(scriptsDirectory, "*.lua").OrderBy(x => x, System.StringComparer.Ordinal));
            }
        }
        return scripts;
    }

    bool IsModActive(string modName, List<Mod> savedMods, List<Mod> previousMods)
    {
        Mod savedMod = savedMods != null ? savedMods.FirstOrDefault(x => x.modName == modName) : null;
        if (savedMod != null)
        {
            return savedMod.active;
        }

        Mod previousMod = previousMods != null ? previousMods.FirstOrDefault(x => x.modName == modName) : null;
        if (previousMod != null)
        {
            return previousMod.active;
        }

        return true;
    }

    /// <summary>
    /// The file name of the first mesh in the folder ending with the suffix, or "" when there is
    /// none, which leaves the prefab's own mesh in place.
    /// </summary>
    string FindMeshName(string resourcesDirectory, string suffix)
    {
        if (!Directory.Exists(resourcesDirectory))
        {
            return "";
        }

        string meshPath = Directory.GetFiles(resourcesDirectory).OrderBy(x => x, System.StringComparer.Ordinal).FirstOrDefault(x => x.EndsWith(suffix));
        return meshPath != null ? Path.GetFileName(meshPath) : "";
    }

    /// <summary>
    /// Hands the loaded lists to the current game so the save keeps which mods were on. A new
    /// game's Game is made in the game scene's Start, so this waits one frame after the load.
    /// </summary>
    IEnumerator StoreModActivationInfo()
    {
        yield return null;

        if (Game.current != null)
        {
            Game.current.modActivationInfo = new ModActivationInfo(mods, buildingMods);
        }
    }
}
