/*
 * Holds an exploration submarine's expedition data: the assigned expedition object, one crew role
 * per required crew member, the sub's name and its active and completed flags. It also holds a
 * spotlight that can be aimed and then restored. SetUpSubmarineRoles reads
 * expeditionObjectReferance, so that field must be set first. Saving stores the expedition as a
 * unique ID, "-1" for none, and each role through its own SaveData. Loading rebuilds the roles in
 * the same order, then asks the unit's manager to restore the unit's state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplorationSubmarineModule : MonoBehaviour, ISaveable
{
    public ControllableUnit controllableUnit;

    [HideInInspector]
    public List<BuildingRole> submarineRoles = new List<BuildingRole>();

    [HideInInspector]
    public string subName;
    [HideInInspector]
    public ExpeditionObject expeditionObjectReferance;
    [HideInInspector]
    public bool expeditionActive;
    [HideInInspector]
    public bool expeditionCompleted;

    [SerializeField]
    GameObject submarineSpotlightObject;
    Quaternion originalSpotlightRotation;

    [System.Serializable]
    private struct SaveEntityData
    {
        public string subName;
        public string expeditionUID;
        public List<object> expeditionRoleData;
        public bool expeditionActive;
        public bool expeditionComplete;
    }
    public void ClearCrewReferances()
    {
        // Each role is told to remove its crew, but the roles themselves stay in the list.
        for (int i = 0; i < submarineRoles.Count; i++)
        {
            submarineRoles[i].RemoveCrewFromRole(false,true);
        }
    }

    public void SetUpSubmarineRoles(){
        // Replaces any earlier roles. Only the last role can require the expedition's specialist
        // type. For example, 4 crew with a specialist required gives three Generalist roles and
        // then one specialist, and 0 crew gives an empty list.
        submarineRoles = new List<BuildingRole>();
        for (int i = 0; i < expeditionObjectReferance.requiredCrewTotalAmmount; i++)
        {
            BuildingRole b = new BuildingRole();
            b.roleType = RoleType.Submarine;
            if (i == expeditionObjectReferance.requiredCrewTotalAmmount-1 && expeditionObjectReferance.specialistRequired)
            {
                b.specialistTypeRequired = expeditionObjectReferance.requiredCrewSpecialistType;
            }
            else
            {
                b.specialistTypeRequired = CrewSpecialistType.Generalist;
            }
            submarineRoles.Add(b);
        }
    }

    public void PointSpotLightAtTarget(Transform target){
        // The rotation before aiming is stored for ResetSpotLight. Aiming twice without a reset
        // stores the already-aimed rotation.
        originalSpotlightRotation = submarineSpotlightObject.transform.rotation;
        submarineSpotlightObject.transform.LookAt(target);
    }
    public void ResetSpotLight(){
        submarineSpotlightObject.transform.rotation = originalSpotlightRotation;
    }

    public object SaveData()
    {
        string savedExpeditionObjectUID;
        if (expeditionObjectReferance != null)
        {
            savedExpeditionObjectUID = expeditionObjectReferance.GetComponent<SavableEntity>().uniqueID;
        }
        else
        {
            savedExpeditionObjectUID = "-1";
        }

        // Role data is saved in list order, which LoadData relies on to rebuild the roles.
        List<object> savedExpeditionRoleData = new List<object>();
        for (int i = 0; i < submarineRoles.Count; i++)
        {
            
            savedExpeditionRoleData.Add(submarineRoles[i].SaveData());
        }

        return new SaveEntityData()
        {
            subName = subName,
            expeditionUID = savedExpeditionObjectUID,
            expeditionRoleData = savedExpeditionRoleData,
            expeditionActive = expeditionActive,
            expeditionComplete = expeditionCompleted
        };
    }
    public void LoadData(object SaveObject)
    {
        SaveEntityData d = (SaveEntityData)SaveObject;

        subName = d.subName;

        string savedExpeditionObjectUID = d.expeditionUID;
        if (!savedExpeditionObjectUID.Equals("-1"))
        {
            expeditionObjectReferance = SceneReferenceController.SR.prefabManager.GetUniqueExpeditionObject(d.expeditionUID);
        }


        // The current roles are replaced, and each new role loads its own saved entry. The unit's
        // state is restored only after all of this module's fields are set.
        submarineRoles = new List<BuildingRole>();
        for (int i = 0; i < d.expeditionRoleData.Count; i++)
        {
            BuildingRole newRole = new BuildingRole();
            newRole.LoadData(d.expeditionRoleData[i]);
            submarineRoles.Add(newRole);
        }

        expeditionActive = d.expeditionActive;
        expeditionCompleted = d.expeditionComplete;

        controllableUnit.controllableUnitManager.LoadState(controllableUnit);
    }
}
