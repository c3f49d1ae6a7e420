/// <summary>
/// The hunger vital, stored under CrewManager.HUNGER.
/// </summary>
[System.Serializable]
public class HungerVital : Vital
{
    public HungerVital()
    {
        id = CrewManager.HUNGER;
        name = "Hunger";
        defaultAmount = 100;
        decreaseMultiplyer = 1;
    }
}
