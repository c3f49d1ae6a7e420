/// <summary>
/// Tutorial state contract with start, step and exit hooks and three bool objective checks;
/// TutorialExecuteStep returns an ITutorialExecuteState.
/// </summary>
public interface ITutorialExecuteState
{
    void TutorialStartState(AdvisorController advisorController);
    ITutorialExecuteState TutorialExecuteStep(AdvisorController advisorController);
    bool TutorialExecuteObjetive1(AdvisorController advisorController);
    bool TutorialExecuteObjective2(AdvisorController advisorController);
    bool TutorialExecuteObjective3(AdvisorController advisorController);
    void TutorialExitState(AdvisorController advisorController);
}
