using UnityEngine;

/// <summary>
/// Holds the level's end state; both end methods show their screen before setting the flags.
/// </summary>
public class ObjectiveController : MonoBehaviour
{
    [Header("General References")]
    public CrewManager crewManager;

    [Header("Objective Settings")]
    public int populationGoal;                          //set to the goal of your level
    public bool isCompletedObjective;                   //win the level is this is true
    public bool isFailedObjctive;                       //lose the level if this is true
    public bool isEndScreen;

    public void ObjectiveWin()
    {
        SceneReferenceController.SR.menuController.menuControllerObjective.ActivateWinScreen();
        isCompletedObjective = true;
        // Set in both outcomes so other code can tell that an end screen is showing, whether the
        // level was won or lost.
        isEndScreen = true;
    }

    public void ObjectiveLose()
    {
        SceneReferenceController.SR.menuController.menuControllerObjective.ActivateLoseScreen();
        isFailedObjctive = true;
        isEndScreen = true;
    }
}
