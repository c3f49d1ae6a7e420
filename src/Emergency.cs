/// <summary>
/// A single internal key, FuelTimeRemaining, valued 0.
/// </summary>
internal enum Emergency
{
    FuelTimeRemaining
}
