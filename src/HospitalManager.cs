using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the placed hospitals and finds a free patient bed for incapacitated crew.
/// </summary>
public class HospitalManager : MonoBehaviour
{
    public List<BuildingModule> hospitalBuildings = new List<BuildingModule>();

    /// <summary>
    /// Takes the first free patient role of the first fully functional hospital in list order and
    /// starts that hospital's treatment. Nothing happens when every bed is taken; the crew manager
    /// retries on its next tick.
    /// </summary>
    public void FindAvailableTreatmentSlot(Crew crew)
    {
        for (int i = 0; i < hospitalBuildings.Count; i++)
        {
            BuildingModule hospital = hospitalBuildings[i];
            if (hospital == null || !hospital.FullyFunctional)
            {
                continue;
            }

            for (int j = 0; j < hospital.secondaryBuildingRoles.Count; j++)
            {
                BuildingRole role = hospital.secondaryBuildingRoles[j];
                if (role.roleType == RoleType.Patient && role.crewMemberInRole == null)
                {
                    if (SceneReferenceController.SR.crewManager.crewAssignmentManager.AssignPatientToHospital(crew, role))
                    {
                        hospital.medicalBayModule.CheckTreatableCrew();
                        return;
                    }
                }
            }
        }
    }
}
