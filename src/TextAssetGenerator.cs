/*
 * Drives an in-game editor that builds a building mod and writes it to disk. Start fills the
 * building dropdown. On each selection, DropdownValueChanged uses reflection to read every
 * attached module's moddable values into the matching fields of modAsset. It turns them into
 * ModProp rows whose callbacks write edits back into modAsset, and hands the rows to
 * modSceneInventory. SaveAsset serializes modAsset to JSON under the user's mods folder, named by
 * the mod-name field, then Copy copies the loaded model files next to it. The selection must
 * happen before saving for modAsset to hold a building's values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TriLibCore;
using System.Reflection;
using Dropdown = UnityEngine.UI.Dropdown;

public class TextAssetGenerator : MonoBehaviour
{
    [SerializeField]
    PrefabManager prefabManager;
    [SerializeField]
    ModSceneInventory modSceneInventory;

    [SerializeField]
    ModAsset modAsset = new ModAsset();

    [SerializeField] InputField buildingNameInputField;
    [SerializeField] InputField modNameInputField;
    [SerializeField] Dropdown buildingCategoryDropdown;
    [SerializeField] Dropdown buildingTypeDropdown;
    [SerializeField] InputField maxPopulationInputField;
    [SerializeField] InputField powerUsageInputField;
    public InputField footprintScaleXInputField;
    public InputField footprintScaleZInputField;
    [Header("Scale:")]
#pragma warning disable
    public InputField xScaleInputField;
    public InputField yScaleInputField;
    public InputField zScaleInputField;
#pragma warning restore
    public string path;
    public AssetLoaderContext assetLoaderContextExterior;
    public AssetLoaderContext assetLoaderContextInterior;
    public AssetLoaderContext assetLoaderContextNav;
    string base_dir;

    private void Awake()
    {
        // Set in Awake so base_dir is ready before Start or any UI callback builds paths from it.
        base_dir = Application.persistentDataPath + "/mods/";
    }

    void Start()
    {
        // Adds one option per building, in list order. DropdownValueChanged uses the selected
        // index directly as the building index. Buildings with no module or an empty name still
        // get a "Missing" entry, so the order is kept.
        for (int i = 0; i < prefabManager.prefabManagerScriptableObject.buildings.Count; i++)
        {
            string name = "";
            if (prefabManager.prefabManagerScriptableObject.buildings[i].buildingModule != null)
            {
                name = prefabManager.prefabManagerScriptableObject.buildings[i].buildingModule.objectName;
            }

            if (!name.Equals(""))
            {
                buildingTypeDropdown.options.Add(new Dropdown.OptionData(name));
            }
            else
            {
                buildingTypeDropdown.options.Add(new Dropdown.OptionData("Missing"));
            }
        }
    }

    public void DropdownValueChanged(int change)
    {
        // change is the dropdown index and also becomes the mod ID, as a string.
        BuildingPrefab buildingPrefab = prefabManager.prefabManagerScriptableObject.buildings[change];
        modAsset.modID = change.ToString();
        // Clearing the inventory first means each selection rebuilds the property rows from
        // scratch instead of adding to the previous building's rows.
        FieldInfo[] attachedModulesFields = typeof(BuildingModule.AttachedModules).GetFields();
        modSceneInventory.inventoryBase.ClearInventory();
        FieldInfo[] modAssetFields = modAsset.GetType().GetFields();
        List<ModProp> modProps = new List<ModProp>();
        // Pairing is positional. The k-th AttachedModules field is written into modAsset field k,
        // starting at 1, so modAsset field 0 is never set here.
        int j = 1;
        foreach (FieldInfo attachedModuleField in attachedModulesFields)
        {
            // Get property of buildingModule.attachedModules
            object attachedModule = attachedModuleField.GetValue(buildingPrefab.buildingModule.attachedModules);
            if (attachedModule != null)
            {
                try
                {
                    // Get interface IModdable type object
                    object moddableValues = ((IModdable)attachedModule).GetModProperties();
                    // Stores the moddable values into modAsset before GetPropertiesAndvalues runs,
                    // because that method reads the instance back from modAsset.
                    modAssetFields[j].SetValue(modAsset, moddableValues);

                    modProps.AddRange(GetPropertiesAndvalues(attachedModuleField, moddableValues));
                }
                catch (System.InvalidCastException)
                {
                    Debug.LogError("Invalid cast, module isn't IModdable: " + attachedModuleField.Name);
                }
            }

            // j advances for null modules as well, so later modules still land in their own
            // position.
            j++;
        }

        modSceneInventory.CreateInventory(modProps);
    }

    List<ModProp> GetPropertiesAndvalues(FieldInfo attachedModuleField, object moddableValues)
    {
        FieldInfo[] moddableValuesFields = moddableValues.GetType().GetFields();
        List<ModProp> modProps = new List<ModProp>();
        // Unlike the positional write above, this looks the modAsset field up by the
        // attached-module field's name.
        FieldInfo modAssetField = modAsset.GetType().GetField(attachedModuleField.Name);
        // Every callback below edits this one instance, read back from modAsset once per module.
        object instanceOfModdableValues = modAssetField.GetValue(modAsset);

        // A header row carrying the module's type name precedes that module's property rows.
        modProps.Add(new ModProp { propertyName = attachedModuleField.FieldType.Name, header = true });
        foreach (FieldInfo moddableValuesField in moddableValuesFields)
        {

            object moddableValuesDefaultValue = moddableValuesField.GetValue(moddableValues);

            // The foreach variable is fresh in each iteration, so each callback writes to its own
            // field.
            UnityEngine.Events.UnityAction<object> unityAction = new UnityEngine.Events.UnityAction<object>(value =>
            {
                moddableValuesField.SetValue(instanceOfModdableValues, value);
                // When the values type is a struct, GetValue returned a boxed copy. Writing the
                // box back into modAsset is what makes the edit reach it.
                modAssetField.SetValue(modAsset, instanceOfModdableValues);
            });

            modProps.Add(new ModProp { propertyName = moddableValuesField.Name, propertyValue = moddableValuesDefaultValue, fieldType = moddableValuesField.FieldType, callback = unityAction });
        }
        return modProps;
    }

    public void SaveAsset()
    {
        // If the mods folder cannot be created, the error is logged and nothing is saved.
        // Directory.CreateDirectory below does nothing for folders that already exist.
        if (!Directory.Exists(base_dir))
        {
            Debug.Log("mods directory doesn't exist under user data directory, creating it now");

            try
            {
                Directory.CreateDirectory(base_dir);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Unable to create mods directory '" + base_dir + "': " + e.Message);
                return;
            }
        }

        string modName = modNameInputField.text;
        Directory.CreateDirectory(base_dir + modName);
        Directory.CreateDirectory(base_dir + modName + "/Resources");
        Directory.CreateDirectory(base_dir + modName + "/Scripts");
        Directory.CreateDirectory(base_dir + modName + "/Audio");
        Directory.CreateDirectory(base_dir + modName + "/Meshes");
        Directory.CreateDirectory(base_dir + modName + "/Animations");

        // JsonUtility serializes modAsset as it stands after the dropdown selection and any edits
        // made through the property callbacks. WriteAllText replaces an earlier BuildingData.json.
        string jsonAsset = JsonUtility.ToJson(modAsset);

        File.WriteAllText(base_dir + modName + "/BuildingData.json", jsonAsset);

        Copy();
    }

    /// <summary>
    /// Copies each loaded model file into Resources under the building name; an existing file of
    /// that name is overwritten, so saving the same building twice replaces the earlier models.
    /// </summary>
    public void Copy()
    {
        // Each model is optional. A null loader context skips that copy, and path ends up holding
        // the source of the last file copied.
        if (assetLoaderContextExterior != null)
        {
            path = assetLoaderContextExterior.Filename;
            File.Copy(path, base_dir + modNameInputField.text + "/Resources/" + buildingNameInputField.text + "_Exterior.fbx", true);
        }

        if (assetLoaderContextInterior != null)
        {
            path = assetLoaderContextInterior.Filename;
            File.Copy(path, base_dir + modNameInputField.text + "/Resources/" + buildingNameInputField.text + "_Interior.fbx", true);
        }

        if (assetLoaderContextNav != null)
        {
            path = assetLoaderContextNav.Filename;
            File.Copy(path, base_dir + modNameInputField.text + "/Resources/" + buildingNameInputField.text + "_Nav.fbx", true);
        }
    }
}
