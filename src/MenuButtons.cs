/// <summary>
/// Seven menu actions, from ReturnToGame (0) through UserReport (6).
/// </summary>
public enum MenuButtons
{
    ReturnToGame,
    NewGame,
    LoadMenu,
    ExitToMenu,
    OpenModScene,
    SaveMenu,
    UserReport,
}
