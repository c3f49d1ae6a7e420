/// <summary>
/// Construction task for housing; the asset sets the building type and count.
/// </summary>
public class ResidentialModuleBuildingTask : ConstructionTaskBase
{
}
