using UnityEngine;

public class ScenarioManager : MonoBehaviour
{
    public CustomScenarioSettings scenarioSettings = new();
    /// <summary>
    /// Default of 12; IncrementStartingCrew may add a negative amount and has no bounds.
    /// </summary>
    public int startingCrew = 12;

    public MenuControllerGameStart menuControllerGameStart;

    public void IncrementStartingCrew(int amount)
    {
        startingCrew += amount;
        menuControllerGameStart.SetStartingCrewText(startingCrew);
    }

    /// <summary>
    /// Copies the starting crew into the settings; call before SaveScenarioSettings so the saved
    /// settings hold it.
    /// </summary>
    public void SetScenario()
    {
        scenarioSettings.scenarioStartingCrew = startingCrew;
    }


    public void SaveScenarioSettings()
    {
        // Game.current is null in the main menu, so the settings go into the Game the new scene keeps.
        Game.current = new Game();
        Game.current.scenarioSettings = scenarioSettings;
    }
}
