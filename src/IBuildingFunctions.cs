/// <summary>
/// Twelve building hooks: eleven void callbacks, two of which take a BuildingModule, plus
/// OnValidityCheck, which returns a ValidityResponse.
/// </summary>
public interface IBuildingFunctions
{
    void OnPrePlacement();
    void OnCancelPrePlacement();
    void OnPlacementComplete();
    void OnConstructionComplete();
    void OnFunctional();
    void OnNonFunctional();
    void OnSelect();
    void OnDeselect();
    void OnDestroyBuilding();
    void OnConnectionCompleteMale(BuildingModule buildingModule);
    void OnConnectionCompleteFemale(BuildingModule buildingModule);
    ValidityResponse OnValidityCheck();
}
