/// <summary>
/// Two internal enums: three selection panel kinds, and twenty-one building sub-panels valued 0 to
/// 20, with Stockpile first and MarineStabiliser last.
/// </summary>
internal enum SelectedObjPanels
{
    Building,
    Crew,
    SelectedObject
}

internal enum SelectedObjBuildingPanels
{
    Stockpile,
    PowerGenerator,
    Oxygen,
    VehicleManufacturing,
    SonarTower,
    ResearchAndDevelopment,
    Cloning,
    Manufacturing,
    AllCrewDetails,
    TunnelModule,
    Construction,
    SubCommand,
    MiningRelay,
    AnimalTrap,
    OilThumper,
    PowerGrid,
    ObservationTower,
    SonarBeacon,
    Hospital,
    CentralHub,
    MarineStabiliser
}
