using UnityEngine;
using System.Linq;
using Assets.SimpleLocalization;

//SelfCloningEvent
//Create a clone of an existing crew member, based on a previous one with their impacts, however sacrifice an alive one in their place.
//So you have to choose to kill someone, as well as try choose one with the right specialization.

//Uses
//SelfCloningEventAddPerfectCloneOutcome AND
//SelfCloningEventKillCrewOutcome

public class SelfCloningEvent : EmergentEvent
{
    private Crew mutatedClone;

    [SerializeField]
    private SelfCloningEventKillCrewOutcome killOutcome;

    [SerializeField]
    private SelfCloningEventAddPerfectCloneOutcome cloneOutcome;

    /// <summary>
    /// The event needs at least one successful clone and a fully functional cloning lab, and it
    /// only looks for the lab when some crew member has a lifespan.
    /// </summary>
    public override bool EventSpecificConditionsMet()
    {
        if (SceneReferenceController.SR.cloningManager.sucessfulClones <= 0)
        {
            return false;
        }

        for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
        {
            if (SceneReferenceController.SR.crewManager.allCrew[i].hasLifespan)
            {
                associatedBuilding = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.CloningLab && x.FullyFunctional).FirstOrDefault();
                if (associatedBuilding != null)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public override void ActivateEvent()
    {
        // There is no break, so the last crew member with a lifespan in the list is the one
        // chosen.
        for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
        {
            if (SceneReferenceController.SR.crewManager.allCrew[i].hasLifespan)
            {
                mutatedClone = SceneReferenceController.SR.crewManager.allCrew[i];
            }
        }

        if(mutatedClone == null)
        {
            return;
        }

        //Event messages
        eventActivateMessage.messageBodyTextValuesForInjection = new string[]{ mutatedClone.crewFirstName, mutatedClone.crewLastName, LocalizationManager.Localize(string.Format("{0}{1}", "_", mutatedClone.crewSpecialistType.ToString())) };
        // outcomeMessages must have at least two entries.
        outcomeMessages[1].messageBodyTextValuesForInjection = new string[] { mutatedClone.crewFirstName, mutatedClone.crewLastName };

        // Both outcomes share the same crew member, so one is recreated and the other is killed.
        cloneOutcome.cloneToRecreate = mutatedClone;
        killOutcome.targetClone = mutatedClone;
    }
}
