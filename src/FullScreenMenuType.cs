/// <summary>
/// Seven full-screen menu kinds, from Cloning (0) through WinLose (6).
/// </summary>
public enum FullScreenMenuType
{
    Cloning,
    TechTree,
    Exploration,
    MessagingSystem,
    TutorialPrompt,
    CrewManagement,
    WinLose
}
