/// <summary>
/// Holds one queued clone's target cloning lab, specialist type, names, state and lifespan, and
/// converts them to and from a serializable struct. The lab is stored as its unique ID and resolved
/// again through the prefab manager on load. SaveData therefore needs cloningLabToSpawnIn to be
/// set, and the lab must be resolvable by that ID when LoadData runs.
/// </summary>
public class CloneInfo
{
    public BuildingModule cloningLabToSpawnIn;

    public CrewSpecialistType  specialistType;
    public string firstName;
    public string surname;
    public CloneStates cloneState;
    public int cloneLifespan;

    #region Saving and Loading
    [System.Serializable]
    public struct SaveEntityData
    {
        public string cloningLabID;
        public CrewSpecialistType crewSpecialistType;
        public string firstName;
        public string surname;
        public CloneStates cloneState;
        public int cloneLifespan;
    }

    public object SaveData()
    {
        string cloningLabID = cloningLabToSpawnIn.savableEntity.uniqueID;

        return new SaveEntityData
        {
            cloningLabID = cloningLabID,
            crewSpecialistType = specialistType,
            firstName = firstName,
            surname = surname,
            cloneState = cloneState,
            cloneLifespan = cloneLifespan
        };
    }

    public void LoadData(object loadData)
    {
  
        SaveEntityData data = (SaveEntityData)loadData;

        cloningLabToSpawnIn = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.cloningLabID);

        specialistType = data.crewSpecialistType;    
        firstName = data.firstName;
        surname = data.surname;
        cloneState = data.cloneState;
        cloneLifespan = data.cloneLifespan;
    }
    #endregion
}
