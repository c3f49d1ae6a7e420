/// <summary>
/// The sanity vital, stored under CrewManager.SANITY.
/// </summary>
[System.Serializable]
public class SanityVital : Vital
{
    public SanityVital()
    {
        id = CrewManager.SANITY;
        name = "Sanity";
        defaultAmount = 100;
        decreaseMultiplyer = 1;
    }
}
