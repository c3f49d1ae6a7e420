/// <summary>
/// Nine building function kinds, from PowerOutput (0) through AttachmentFunctions (8).
/// </summary>
public enum BuildingFunctionType
{
    PowerOutput,
    OxygenOutput,
    AirQuality,
    CrewHousing,
    CrewRelations,
    ResearchData,
    Resource,
    GeneralAbility,
    AttachmentFunctions
}
