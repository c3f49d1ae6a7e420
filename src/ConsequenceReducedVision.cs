/*
 * Clone consequence asset that only posts its serialized message to the menu messaging system,
 * leaving the crew member alive.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReducedVisionConsequence", menuName = "CloneConsequences/ReducedVisionConsequence")]
public class ConsequenceReducedVision : GeneticConsequence
{
    [SerializeField] MessageObject consequenceMessage;
    public override bool DoConsequence(Crew crew, BuildingModule buildingModule)
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(consequenceMessage);
        // Returns false, unlike the consequences that kill the crew member.
        return false;
    }
}
