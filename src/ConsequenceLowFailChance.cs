/*
 * Clone consequence asset that posts its serialized message to the menu messaging system, then
 * kills the given crew member with the Decision death type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LowFailChanceConsequence", menuName = "CloneConsequences/LowFailChanceConsequence")]
public class ConsequenceLowFailChance : GeneticConsequence
{
    [SerializeField] MessageObject consequenceMessage;
    public override bool DoConsequence(Crew crew, BuildingModule buildingModule)
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(consequenceMessage);
        SceneReferenceController.SR.crewManager.crewDeathManager.KillCrew(crew, CrewDeathType.Decision);

        // Returns true once the crew member has been killed; the reduced-vision consequence
        // returns false.
        return true;
    }
}
