/// <summary>
/// Eleven internal icon keys, from Power (0) through PoI (10).
/// </summary>
internal enum BuildingIcons
{
    Power,
    Oxygen,
    Research,
    Unemployed,
    Genetics,
    Coal,
    Concrete,
    Iron,
    Hospital,
    SubFactory,
    PoI
}
