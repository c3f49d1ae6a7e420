/// <summary>
/// Four expedition enums; Biome is 3 in ExpeditionColourTypes but 2 in
/// ExpeditionDestinationObjectType, so an integer cast between them changes the name.
/// </summary>
public enum ExpeditionAssignableResources { Crew, Food, Fuel }
public enum ExpeditionClass { Tech, Ancient, Bio }
public enum ExpeditionColourTypes { PointOfInterest, BuildingMaterial, Fuel, Biome, Habitat }
public enum ExpeditionDestinationObjectType { PointOfInterest, LargeResouceDeposit, Biome, Habitat}
