/// <summary>
/// Four stockpile kinds; AllResources is 0, so it is the default.
/// </summary>
public enum StockpileTypeEnum
{
    AllResources, Food, BuildingMaterial, Fuel
}
