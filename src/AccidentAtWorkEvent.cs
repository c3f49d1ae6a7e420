/*
 * Picks the least efficient working building of one configured kind and, when the event fires,
 * wrecks it and sets the sickness damage of each crew member working there.
 * EventSpecificConditionsMet filters candidates through one of the three Return methods, chosen by
 * malfunctionBuildingType, and stores the pick in associatedBuilding. ActivateEvent acts on that
 * stored building, so the condition check must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;

//This is the class that encapsulates specific event logic like decision effects and outcome calculations
public class AccidentAtWorkEvent : EmergentEvent
{
    /// <summary>
    /// Chooses which of the three candidate filters EventSpecificConditionsMet uses.
    /// </summary>
    public enum MalfunctionBuildingType
    {
        PowerGen,
        OxygenGen,
        ResearchLab
    }

    [Header("Event Specific Properties")]
    public int numberOfBuildingsAffected;

    public MalfunctionBuildingType malfunctionBuildingType;

    //This function checks that there are any building that can be damaged by the event
    public override bool EventSpecificConditionsMet()
    {
        // With two or fewer building modules in the base, the event never qualifies, whatever
        // their kind.
        if(SceneReferenceController.SR.buildingManager.buildingModules.Count <= 2)
        {
            return false;
        }

        List<BuildingModule> buildingsList = new List<BuildingModule>();

        //Select building type
        if (malfunctionBuildingType == MalfunctionBuildingType.PowerGen)
        {
            //Select the power generator of choice that is capable of generating power.
            buildingsList = ReturnPowerGens();
        }
        else if (malfunctionBuildingType == MalfunctionBuildingType.OxygenGen)
        {
            buildingsList = ReturnOxygenGens();
        }
        else if (malfunctionBuildingType == MalfunctionBuildingType.ResearchLab)
        {
            buildingsList = ReturnResearchLabs();
        }

        // If there is no candidate of the chosen kind, the event cannot fire and
        // associatedBuilding keeps its previous value.
        if(buildingsList.Count <= 0)
        {
            return false;
        }

        //Choose the building with the lowest efficiency score

        List<BuildingModule> temp = buildingsList.OrderBy(x => x.buildingEfficiencyScore).ToList();

        if(temp.Count == 0)
        {
            return false;
        }

        // Ascending order puts the lowest efficiency first, so scores of 40, 75 and 90 give the
        // building scoring 40.
        associatedBuilding = temp[0];

        return true;
    }

    public override void ActivateEvent()
    {
        BuildingModule buildingToBeDamaged = associatedBuilding;
        buildingToBeDamaged.BuildingIntegrity = 0;

        for (int i = 0; i < buildingToBeDamaged.buildingRoles.Count; i++)
        {
            if (buildingToBeDamaged.buildingRoles[i].crewMemberInRole != null)
            {
                buildingToBeDamaged.buildingRoles[i].crewMemberInRole.vitalValues.TryGetValue(CrewVitalTypes.SicknessDamage, out VitalInstance radInstance);
                // Each occupied role's crew member gets a sickness damage value one below the
                // incapacitation threshold, so a threshold of 50 gives 49.
                radInstance.currentValue = SceneReferenceController.SR.crewManager.crewIncapacitatedHealthThreshold - 1;
            }
        }
    }

    public List<BuildingModule> ReturnPowerGens()
    {
        // A candidate must be a fully functional, non-hub building with Normal integrity, a power
        // generator module and an efficiency score under 100. The oxygen and research filters
        // below differ only in the module they require.
        List<BuildingModule> validModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType != BuildingTypesEnum.CentralHub && x.powerGeneratorModule != null && x.currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.Normal && x.buildingEfficiencyScore < 100 && x.FullyFunctional).ToList();

        return validModules;
    }

    public List<BuildingModule> ReturnOxygenGens()
    {
        List<BuildingModule> validModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType != BuildingTypesEnum.CentralHub && x.oxygenGeneratorModule != null && x.currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.Normal && x.buildingEfficiencyScore < 100 && x.FullyFunctional).ToList();

        return validModules;
    }

    public List<BuildingModule> ReturnResearchLabs()
    {
        List<BuildingModule> validModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType != BuildingTypesEnum.CentralHub && x.researchModule != null && x.currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.Normal && x.buildingEfficiencyScore < 100 && x.FullyFunctional).ToList();

        return validModules;
    }
}
