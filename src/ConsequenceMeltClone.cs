/*
 * Does the same as the low-fail-chance consequence: it posts its serialized message, kills the
 * crew member as a Decision death, and returns true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MeltCloneConsequence", menuName = "CloneConsequences/MeltCloneConsequence")]
public class ConsequenceMeltClone : GeneticConsequence
{
    [SerializeField]MessageObject consequenceMessage;
    public override bool DoConsequence(Crew crew, BuildingModule buildingModule)
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(consequenceMessage);

        SceneReferenceController.SR.crewManager.crewDeathManager.KillCrew(crew,CrewDeathType.Decision);
        return true;
    }
}
