/// <summary>
/// The health vital, stored under CrewManager.HEALTH.
/// </summary>
[System.Serializable]
public class HealthVital : Vital
{
    public HealthVital()
    {
        id = CrewManager.HEALTH;
        name = "Health";
        defaultAmount = 100;
        decreaseMultiplyer = 1;
    }
}
