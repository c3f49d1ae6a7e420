/*
 * Represents one crew slot in a building or submarine, identified by a GUID and typed by RoleType.
 * AssignCrewToRole links a crew member both ways: it points the crew's matching role field at this
 * slot and adds the crew to the building's list for that role. RemoveCrewFromRole undoes those
 * links for each type. Both end by asking the building to recheck whether it is fully functional.
 * SaveData and LoadData round-trip the role through SaveableData, storing enums as ints and the
 * submarine as its unique ID.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;

[System.Serializable]
public class BuildingRole : ISaveable
{
    public RoleType roleType = RoleType.None;
    public Crew crewMemberInRole;
    public string uniqueID = "-1";

    public CrewSpecialistType specialistTypeRequired;

    public BuildingModule buildingModule;

    public bool autoAssignmentLocked = false;

    [HideInInspector]
    public ControllableUnit submarineModule;

    public BuildingRole()
    {
        // Every new role gets a fresh GUID; LoadData later replaces it with the saved one.
        uniqueID = System.Guid.NewGuid().ToString();
    }

    public void GenerateUniqueID()
    {
        uniqueID = System.Guid.NewGuid().ToString();
    }

    public void AssignCrewToRole(Crew crewToAssign, bool isLoading = false)
    {
        crewMemberInRole = crewToAssign;

        // Clears any bar set by a manual workplace removal, so an explicit assignment lifts it.
        crewToAssign.doNotEnterBuildingModule = null;

        switch (roleType)
        {
            case RoleType.HoldingArea:
                crewToAssign.crewHoldingRole = this;
                break;

            case RoleType.Patient:
                crewToAssign.crewPatientRole = this;
                crewToAssign.SetHospitalBuildingModule(buildingModule);
                buildingModule.medicalBayModule.patientsInHospital.Add(crewToAssign);
                break;

            case RoleType.Recreation:
                // A crew member keeps at most one recreation role; if one is already set, this
                // slot still records the crew in crewMemberInRole but changes nothing else.
                if (crewToAssign.crewRecreationRole == null)
                {
                    crewToAssign.crewRecreationRole = this;
                    crewMemberInRole.SetRecreationBuildingModule(buildingModule);
                    buildingModule.allRecreationCrew.Add(crewToAssign);

                    // The physical maintenance perk is skipped while loading.
                    if (!isLoading)
                    {
                        buildingModule.recreationalModule.ApplyPhysicalMaintenancePerk(crewToAssign);
                    }
                }

                break;

            case RoleType.Residential:
                crewToAssign.crewResidentialRole = this;
                crewMemberInRole.SetResidentialBuildingModule(buildingModule);
                buildingModule.allResidentialCrew.Add(crewToAssign);
                break;

            case RoleType.Submarine:
                crewToAssign.crewSubmarineRole = this;
                // Submarine crew are also assigned to the central hub; this slot's buildingModule
                // may be null, which the check below allows for.
                SceneReferenceController.SR.crewManager.crewAssignmentManager.AssignCrewToCentralHub(crewToAssign, true);
                break;

            case RoleType.Workplace:
                crewToAssign.crewWorkplaceRole = this;
                crewToAssign.SetWorkplaceBuildingModule(buildingModule, true);
                buildingModule.allWorkplaceCrew.Add(crewToAssign);
                break;

            default:
                break;
        }

        if (buildingModule != null)
        {
            buildingModule.BuildingFullyFunctionalCheck();
        }
    }

    /// <summary>
    /// manuallyRemoved leaves residential crew in place and marks a workplace as barred;
    /// crewSearchForNewRole is passed on to SetWorkplaceBuildingModule.
    /// </summary>
    public void RemoveCrewFromRole(bool manuallyRemoved, bool crewSearchForNewRole = true)
    {
        if (crewMemberInRole != null)
        {
            switch (roleType)
            {
                case RoleType.HoldingArea:
                    crewMemberInRole.crewHoldingRole = null;
                    break;

                case RoleType.Patient:
                    crewMemberInRole.crewPatientRole = null;
                    buildingModule.medicalBayModule.patientsInHospital.Remove(crewMemberInRole);
                    crewMemberInRole.SetHospitalBuildingModule(null);

                    // An incapacitated patient who leaves the bay is sent to a residential
                    // building; other patients only have their workplace cleared.
                    if (crewMemberInRole.IsCrewMemberIncapacitated)
                    {
                        crewMemberInRole.isPatient = false;
                        SceneReferenceController.SR.crewManager.crewAssignmentManager.TryToSendCrewToResidentialBuidling(crewMemberInRole, buildingModule);
                    }
                    else
                    {
                        crewMemberInRole.SetWorkplaceBuildingModule(null, crewSearchForNewRole);
                    }
                    break;

                case RoleType.Recreation:
                    // Acts only when the crew's recreation role belongs to this building, so a
                    // slot whose crew now holds another building's recreation role does nothing.
                    if (crewMemberInRole.crewRecreationRole != null && crewMemberInRole.crewRecreationRole.buildingModule.Equals(buildingModule))
                    {
                        buildingModule.allRecreationCrew.Remove(crewMemberInRole);
                        
                        crewMemberInRole.SetRecreationBuildingModule(null);

                        crewMemberInRole.crewRecreationRole = null;

                        buildingModule.recreationalModule.RemovePhysicalMaintenancePerk(crewMemberInRole);

                        // Recalculate recreation manager
                        if (crewMemberInRole.workplaceBuildingModule != null)
                        {
                            // Recreation is reassigned only for crew who still have a workplace.
                            SceneReferenceController.SR.recreationManager.AssignCrewToRecreationBuilding();
                        }
                    }
                    
                    break;

                case RoleType.Residential:
                    if (manuallyRemoved)
                    {
                        // A manual removal of residential crew returns here, skipping the clearing
                        // of crewMemberInRole and the functional check below.
                        return;
                    }

                    crewMemberInRole.crewResidentialRole = null;
                    crewMemberInRole.SetResidentialBuildingModule(null);

                    buildingModule.allResidentialCrew.Remove(crewMemberInRole);

                    break;

                case RoleType.Submarine:
                    crewMemberInRole.crewSubmarineRole = null;

                    // Clearing buildingModule makes the functional check below skip submarine
                    // roles.
                    buildingModule = null;
                    break;

                case RoleType.Workplace:
                    if (manuallyRemoved)
                    {
                        // Records the building being left in doNotEnterBuildingModule, which
                        // AssignCrewToRole clears on the next assignment.
                        crewMemberInRole.doNotEnterBuildingModule = crewMemberInRole.workplaceBuildingModule;
                    }

                    crewMemberInRole.crewWorkplaceRole = null;
                    crewMemberInRole.SetWorkplaceBuildingModule(null, crewSearchForNewRole);
                    buildingModule.allWorkplaceCrew.Remove(crewMemberInRole);

                    // Check if our crew previously had a recreation role
                    if (crewMemberInRole.crewRecreationRole != null)
                    {
                        // Losing a workplace also ends the recreation role, through a non-manual
                        // removal on that role's own slot.
                        crewMemberInRole.crewRecreationRole.RemoveCrewFromRole(false, true);
                    }
                    break;

                default:
                    break;
            }

            crewMemberInRole = null;
        }

        if (buildingModule != null)
        {
            buildingModule.BuildingFullyFunctionalCheck();
        }
    }

    [System.Serializable]
    public struct SaveableData
    {
        public int roleType;
        public string uniqueID;
        public int specialist;
        public string submarineUID;
        /// <summary>
        /// Nullable, so saves that lack this value load as false.
        /// </summary>
        public bool? autoAssignmentLocked;
    }

    public object SaveData()
    {
        // "-1" stands for no submarine, and LoadData checks for it.
        string submarineUID = "-1";

        if (submarineModule != null)
        {
            submarineUID = submarineModule.savableEntity.uniqueID;
        }

        SaveableData sd = new SaveableData()
        {
            roleType = (int)roleType,
            uniqueID = uniqueID,
            specialist = (int)specialistTypeRequired,
            submarineUID = submarineUID,
            autoAssignmentLocked = autoAssignmentLocked
        };

        return sd;
    }

    public void LoadData(object o)
    {
        // Throws if o is not a boxed SaveableData.
        SaveableData sd = (SaveableData)o;
        roleType = (RoleType)sd.roleType;
        uniqueID = sd.uniqueID;
        specialistTypeRequired = (CrewSpecialistType)sd.specialist;

        autoAssignmentLocked = sd.autoAssignmentLocked ?? false;

        if (!sd.submarineUID.Equals("-1"))
        {
            submarineModule = SceneReferenceController.SR.prefabManager.GetControllableUnit(sd.submarineUID);
        }
    }
}
