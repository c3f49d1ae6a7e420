/// <summary>
/// Vital ids as an enum; cast to int they are the keys of Crew.vitalValues.
/// </summary>
public enum VitalTypeEnum
{
    Health = 1,
    Food = 2,
    Oxygen = 3
}
