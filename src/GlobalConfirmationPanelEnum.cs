/// <summary>
/// Fourteen confirmation-panel cases valued 0 to 13, with SaveFileError first and
/// KeyBindingsConfirmation last.
/// </summary>
public enum GlobalConfirmationPanelEnum
{
    SaveFileError,
    LoadFileError,
    ResolutionChange,
    DeleteAllSaves,
    LoadFileConfirmation,
    DeleteFileConfirmation,
    NewSaveFile,
    OverwriteSaveFile,
    OutdatedSaveVersion,
    ConfirmExitGame,
    ChangedSettingsConfirmation,
    InvalidSaveFileName,
    ReturnToMainMenuConfirmation,
    KeyBindingsConfirmation
}
