/// <summary>
/// Five secondary menu objects, from LanguageSelect (0) through NewGameSettings (4).
/// </summary>
public enum SecondaryMenuObjects
{
    LanguageSelect,
    SaveGamePanel,
    SettingsUI,
    ModActiveListPanel,
    NewGameSettings
}
