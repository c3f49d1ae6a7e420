/// <summary>
/// A building mod loaded from a mod folder: the prefab it changes (the building's index in the
/// prefab list, as a string), the moddable values to apply and the file names of its replacement
/// meshes. Meshes are looked up as "modName/Resources/meshName"; an empty name keeps the prefab's
/// mesh.
/// </summary>
[System.Serializable]
public class BuildingMod
{
    public string prefabID;
    public string modName;
    public string modMeshName;
    public string modInteriorMeshName;
    public string modNavMeshName;
    public bool active;
    public ModAsset modAsset;
}
