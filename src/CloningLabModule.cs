/*
 * Holds a cloning lab's vat count and passes animals to the shared cloning manager. A freshly
 * placed lab adds the manager's bonus vats per lab to its count. The vat count is the only saved
 * state, and LoadData marks the lab as loaded so that the later Start skips the bonus. When
 * construction completes, a flag on the cinematic manager lets only the first lab to finish while
 * the flag is unset play the camera cinematic.
 */
using UnityEngine;

public class CloningLabModule : MonoBehaviour, ISaveable, IBuildingFunctions
{
    #region Save & Load
    [System.Serializable]
    public struct SaveEntityData
    {
        public int numOfCloningVats;
    }
    #endregion

    [Header("Generic References")]
    public BuildingModule buildingModule;
    public CloningManager cloningManager;

    public int numOfCloningVats;

    private bool loadedFromSave;

    void Start()
    {
        // Runs after LoadData in the usual save-restore flow; a loaded count already includes
        // the bonus vats, so the bonus is only added for a lab that was not loaded.
        cloningManager = SceneReferenceController.SR.cloningManager;
        if (!loadedFromSave && cloningManager.additionalCloningVatsPerLab > 0)
        {
            numOfCloningVats += cloningManager.additionalCloningVatsPerLab;
        }
    }

    /// <summary>
    /// Relies on cloningManager, which Start fills from the scene references; the lab only passes
    /// the animal on and keeps no list of its own.
    /// </summary>
    public void AddFishToCloningLab(AnimalInstance animal)
    {
        cloningManager.AddAnimalToList(animal);
    }

    #region Save & Load Methods

    public object SaveData()
    {
        return new SaveEntityData
        {
            numOfCloningVats = this.numOfCloningVats
        };
    }

    public void LoadData(object loadData)
    {
        // The cast throws if the object is not this class's SaveEntityData.
        SaveEntityData saveData = (SaveEntityData)loadData;

        numOfCloningVats = saveData.numOfCloningVats;
        loadedFromSave = true;
    }
    #endregion


    #region BuildingFunctions
    public void OnPrePlacement() { }

    public void OnCancelPrePlacement() { }

    public void OnPlacementComplete() { }

    public void OnConstructionComplete()
    {
        // The flag is set before the cinematic starts, so any later lab that finishes construction
        // skips it.
        if (!SceneReferenceController.SR.cineMachineManager.firstCloningLabEventTriggered)
        {
            SceneReferenceController.SR.cineMachineManager.firstCloningLabEventTriggered = true;
            StartCoroutine(SceneReferenceController.SR.cineMachineManager.BuildingConstructedCinematic(transform, new Vector3(-20, 20, -20), 0.0f, "_CloningLabConstructed"));
        }
    }

    public void OnFunctional() { }

    public void OnNonFunctional() { }

    public void OnSelect() { }

    public void OnDeselect() { }

    public void OnDestroyBuilding() { }

    public void OnConnectionCompleteMale(BuildingModule buildingModule) { }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule) { }

    public ValidityResponse OnValidityCheck()
    {
        // A cloning lab never blocks placement; it reports valid with an empty message.
        return new ValidityResponse(true, "");
    }

    #endregion
}
