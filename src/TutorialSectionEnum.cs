/// <summary>
/// Seven tutorial sections; None is 0, so unset values read as None.
/// </summary>
public enum TutorialSectionEnum
{
    None,
    BaseGameplayIntroduction,
    ExplorationAndResourceGathering,
    TechTree,
    IntroductionToGenetics,
    Wildlife,
    UnknownTransmission
}
