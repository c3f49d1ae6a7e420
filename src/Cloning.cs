/// <summary>
/// Three internal keys: CloneName is 0, Health 1 and Lifespan 2.
/// </summary>
internal enum Cloning
{
    CloneName,
    Health,
    Lifespan
}
