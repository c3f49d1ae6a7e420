/// <summary>
/// Construction task for a recreation building; the asset sets the building type and count.
/// </summary>
public class RecreationModuleBuildingTask : ConstructionTaskBase
{
}
