/// <summary>
/// Serializable custom-scenario options, holding only the starting crew count.
/// </summary>
[System.Serializable]
public class CustomScenarioSettings
{
    public int scenarioStartingCrew;
    public CustomScenarioSettings()
    {

    }
}
