/// <summary>
/// The oxygen vital, stored under CrewManager.OXYGEN.
/// </summary>
[System.Serializable]
public class OxygenVital : Vital
{
    public OxygenVital()
    {
        id = CrewManager.OXYGEN;
        name = "Oxygen";
        defaultAmount = 100;
        decreaseMultiplyer = 1;
    }
}
