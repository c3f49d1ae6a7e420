/// <summary>
/// A single initialiser that takes a bool named isLoaded.
/// </summary>
public interface IInitialise
{
    void Initialise(bool isLoaded);
}
