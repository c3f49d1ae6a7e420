/// <summary>
/// Twelve internal button keys for building functions, from DisconnectPower (0) to
/// OpenEmbryonicsSequencingPanel (11).
/// </summary>
internal enum BuildingFunctionButtons
{
    DisconnectPower,
    DisconnectOxygen,
    ConnectingTunnel,
    SonarPing,
    ConstructionDrone,
    MiningDrone,
    Submarine,
    HuntingDrone,
    HuntingForAnimals,
    ViewCrew,
    OpenCloningPanel,
    OpenEmbryonicsSequencingPanel
}
