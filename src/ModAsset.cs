/// <summary>
/// The moddable values of one building, written by the mod editor to BuildingData.json. Field 0 is
/// the mod's prefab index; every field after it matches the field of BuildingModule.AttachedModules
/// with the same name and position (the editor fills them by position, placement reads them by
/// name), so the order here must follow AttachedModules. A module with moddable values gets its
/// ModdableValues struct; a module without any keeps an empty object slot, which JSON leaves out.
/// </summary>
[System.Serializable]
public class ModAsset
{
    public string modID;
    public BuildingModule.ModdableValues buildingModule;
    public LightModule.ModdableValues lightModule;
    public PowerGeneratorModule.ModdableValues powerGeneratorModule;
    public ProductionModule.ModdableValues productionModule;
    public object oxygenGeneratorModule;
    public object vehicleManufacturingModule;
    public object cloningLabModule;
    public object sonarModule;
    public object sonarTowerModule;
    public object stockpileModule;
    public object elevatorModule;
    public object tunnelModule;
    public object tunnelConnectionModule;
    public object habitationModule;
    public object submarineCommandModule;
    public object powerLineModule;
    public object recreationalModule;
    public object researchModule;
    public object hospitalModule;
    public object footprint;
    public AreaOfEffectModule.ModdableValues areaOfEffectModule;
    public object dockModule;
    public object stabiliserModule;
}
