/*
 * Runtime record for one animal, linking its species definition, its pooled scene object and its
 * state machine data. SaveData stores only the species ID. LoadData looks the definition up again
 * through the wildlife manager, so these methods do not restore the state, the position or the
 * capture mark.
 */
using UnityEngine;

public class AnimalInstance : ISaveable
{
    [HideInInspector]
    [Header("General References")]
    public WildlifeManager wildlifeManager;
    public ObjectToPool animalObject;
    public AnimalDefinition animalDefinition;
    public ClickableObject clickableObject;

    [Header("Animal Details")]
    public int animalInstanceID;

    [Header("State Properties")]
    public string currentStateString;
    public IAnimalDoCurrentState previousStateInterface;
    public IAnimalDoCurrentState currentStateInterface;

    public float stateTime;
    public int wanderPositionsRemaining;

    public bool discovered;
    /// <summary>
    /// Set and cleared by the capture assign methods. AnimalEnterState clears it on start and keeps
    /// the animal in that state while it is set.
    /// </summary>
    public bool markedForCapture;

    public float maxAnimalSpeed;

    public Vector3 currentPosition = Vector3.zero;
    public Vector3 lastViewedPosition = Vector3.zero;
    public bool hasLastViewedPosition;
    public float heightAboveTerrain;
    public float terrainHeight;

    public Biome currentBiome;

    public void AssignUnitForCapture()
    {
        markedForCapture = true;
    }

    public void DeassignUnitForCapture()
    {
        markedForCapture = false;
    }

    public void AssignWildlifeController(WildlifeManager _wildlifeManager)
    {
        wildlifeManager = _wildlifeManager;
    }

    [System.Serializable]
    public struct SaveEntityData
    {
        public int animalDefinitionID;
    }
    public object SaveData()
    {
        return (new SaveEntityData()
        {
            animalDefinitionID = animalDefinition.animalID,
        });
    }

    public void LoadData(object loadData)
    {
        // The argument must be a boxed SaveEntityData, like the one SaveData returns, or this cast
        // throws.
        SaveEntityData instanceData = (SaveEntityData)loadData;
        animalDefinition = SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetAnimalDefinition(instanceData.animalDefinitionID);
    }
}
