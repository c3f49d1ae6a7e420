/// <summary>
/// Names for ids that code refers to directly.
/// </summary>
public static class Glossary
{
    /// <summary>
    /// Animal names; the value is the animal's animalID.
    /// </summary>
    public enum animalName
    {
        Bleeder
    }
}
