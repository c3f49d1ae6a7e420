/// <summary>
/// Three multiplier targets: power, food and capture rate.
/// </summary>
public enum ModuleMultipliers
{
    Power,
    Food,
    CaptureRate
}
