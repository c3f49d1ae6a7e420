/*
 * Adds a copy of the crew member in cloneToRecreate, seeded with genome data from animals that
 * share that member's specialist type. It then forces the copy's specialty and names to match,
 * removes its lifespan and shows the cloning alert. Without a target, it returns before setting
 * the description.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;
using UnityEngine;

public class SelfCloningEventAddPerfectCloneOutcome : EventOutcome
{
    [HideInInspector]
    public Crew cloneToRecreate; 

    private Crew clonedCrew;

    public override void TriggerOutcome(string eventName)
    {
        if (cloneToRecreate == null)
        {
            return;
        }

        outcomeDescription = LocalizationManager.Localize("_CloneAddedReward");

        List<AnimalInstance> animals = SceneReferenceController.SR.wildlifeManager.allAnimals.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == cloneToRecreate.crewSpecialistType).ToList();
        List<GenomeData> validGenomeData = new List<GenomeData>();
        // Adds one entry per matching animal, so animals that share a definition add the same
        // genome data more than once.
        for (int i = 0; i < animals.Count; i++)
        {
            validGenomeData.Add(animals[i].animalDefinition.genomeData);
        }

        //Add crewmember copied from the original, without a lifespan
        clonedCrew = SceneReferenceController.SR.cloningManager.crewManager.AddedGeneticallyModifiedCrew(cloneToRecreate, validGenomeData, cloneToRecreate.currentBuildingModule, false);
        clonedCrew.crewSpecialistType = cloneToRecreate.crewSpecialistType;
        clonedCrew.crewFirstName = cloneToRecreate.crewFirstName;
        clonedCrew.crewLastName = cloneToRecreate.crewLastName;
        clonedCrew.crewLifespan = -1;
        clonedCrew.hasLifespan = false;

        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(clonedCrew, OutcomePanels.Cloning);
    }
}
