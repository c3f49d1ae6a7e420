/// <summary>
/// Whether a vehicle entry in the selection menu can be chosen.
/// </summary>
public enum VechileSelectionUIState { Locked, Unlocked }
