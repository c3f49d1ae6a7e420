/// <summary>
/// Five submarine kinds; NULL is 2, so the default value is MiningDrone.
/// </summary>
public enum SubmarineType { MiningDrone, ConstructionDrone, NULL, Exploration, Transportation }
