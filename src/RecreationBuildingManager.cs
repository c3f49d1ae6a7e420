/*
 * Fills the secondary roles of recreation buildings with crew who already hold a role in a
 * building within range and have no recreation role. When a building changes, every recreation
 * building re-detects its range before assignment runs. A destroyed building is removed from the
 * range lists that recorded it, and a loaded game rebuilds the recreation list from the building
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecreationBuildingManager : MonoBehaviour, IInitialise
{
    public List<BuildingModule> recreationBuildings = new();

    public void AssignCrewToRecreationBuilding()
    {
        for (var a = 0; a < recreationBuildings.Count; a++)
        {
            // Only fully functional recreation buildings hand out roles.
            if (recreationBuildings[a].FullyFunctional)
            {
                var originalBuilding = recreationBuildings[a];

                for (var j = 0; j < originalBuilding.secondaryBuildingRoles.Count; j++)
                {
                    if (originalBuilding.secondaryBuildingRoles[j].crewMemberInRole == null)
                    {
                        for (var i = 0;
                             i < originalBuilding.recreationalModule.inRangeBuildingModules.Count;
                             i++)
                        {
                            var searchedBuilding =
                                originalBuilding.recreationalModule
                                    .inRangeBuildingModules[i]; //Find the searchedBuilding

                            for (var k = 0; k < searchedBuilding.buildingRoles.Count; k++)
                            {
                                // The secondary role is checked again inside the loop, so no
                                // further matches are taken once it is filled. Each empty role
                                // takes one crew member, the first found in range order.
                                if (searchedBuilding.buildingRoles[k].crewMemberInRole != null
                                    && searchedBuilding.buildingRoles[k]
                                        .crewMemberInRole.crewRecreationRole == null
                                    && originalBuilding.secondaryBuildingRoles[j].crewMemberInRole == null)
                                {
                                    originalBuilding.secondaryBuildingRoles[j].AssignCrewToRole(
                                        searchedBuilding.buildingRoles[k].crewMemberInRole,
                                        false);

                                    // This is called once for every crew member assigned.
                                    SceneReferenceController.SR.crewManager
                                        .CheckCrewRecreationBuildingIsFullyFunctional();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void CheckRecreationBuildingsInRange(BuildingModule building)
    {
        // Central hub changes trigger no range detection or assignment.
        if (building.buildingType == BuildingTypesEnum.CentralHub) return;


        for (var i = 0;
             i < recreationBuildings.Count;
             i++)
        {
            // Ranges are re-detected for every recreation building before any assignment, so newly
            // in-range buildings are seen.
            recreationBuildings[i].recreationalModule.DetectEligibleModulesRetroactively();
        }

        AssignCrewToRecreationBuilding();
    }

    public void BuildingDestroyedInRecreationRange(BuildingModule destroyedBuilding)
    {
        // Uses the destroyed building's own list of recreation modules in range, so only those
        // range lists are touched.
        for (var j = 0; j < destroyedBuilding.recreationModulesInRange.Count; j++)
        {
            destroyedBuilding.recreationModulesInRange[j].recreationalModule.inRangeBuildingModules.Remove(
                destroyedBuilding);
        }
    }

    // ----------------------------------------------------

    public void Initialise(bool isLoaded)
    {
        // Only a loaded game rebuilds the list, and the recreationalModule check keeps out
        // buildings that lack one.
        if (isLoaded == true)
        {
            for (var i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
            {
                if (SceneReferenceController.SR.buildingManager.buildingModules[i]
                    .recreationalModule)
                {
                    recreationBuildings.Add(
                        SceneReferenceController.SR.buildingManager.buildingModules[
                            i]);
                }
            }
        }
    }
}
