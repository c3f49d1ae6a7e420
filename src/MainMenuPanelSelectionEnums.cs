/// <summary>
/// Main menu panels opened through MenuControllerGameStart.OpenSecondaryMenu; the value is the
/// panel's index in the secondary menu list.
/// </summary>
public enum MainMenuPanelSelectionEnums
{
    /// <summary>
    /// The new game settings panel a new game begins from.
    /// </summary>
    Beginning = (int)SecondaryMenuObjects.NewGameSettings
}
