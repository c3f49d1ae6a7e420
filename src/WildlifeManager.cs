using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Spawns animals of the biome under the camera and runs each animal's state on a fixed tick: a
/// state's check returns the next state, a new state is started on the tick it becomes current
/// and the old one is exited when it is left. Animals that went back to the pool have left and are
/// dropped. Also keeps each species' saved progress (discovered, captured, hunters, stabilising)
/// under its animalID.
/// </summary>
public class WildlifeManager : MonoBehaviour, ISaveable
{
    #region Save & Load
    [Serializable]
    public struct SavableEntityData
    {
        public List<AnimalDefinition.FaunaDataEntry> faunaEntries;
    }
    #endregion

    [Header("General References")]
    public WildlifeSCManager wildlifeSCManager;
    public WildlifeObjectPoolManager wildlifeObjectPoolManager;
    public AreaLightManager areaLightManager;
    public Transform instantiatedAnimalsParent;

    [Header("States")]
    public AnimalEnterState animalEnterState = new AnimalEnterState();
    public AnimalWanderState animalWanderState = new AnimalWanderState();
    public AnimalLeaveState animalLeaveState = new AnimalLeaveState();
    public AnimalPooledState animalPooledState = new AnimalPooledState();
    public AnimalHuntedState animalHuntedState = new AnimalHuntedState();
    public AnimalCaughtState animalCaughtState = new AnimalCaughtState();

    [Header("Biome")]
    public Biome currentBiome;

    [Header("Spawning")]
    [Tooltip("Animals with a body in the current biome; below this one more is spawned each tick.")]
    public int maxNumberOfAnimals;
    [Tooltip("Animals appear this far from the current biome's centre.")]
    public float spawnMinDistance;
    public float spawnMaxDistance;

    [Header("Update")]
    [Tooltip("Seconds between two state updates of every animal.")]
    public float stateUpdateInterval = 1f;
    private WaitForSeconds stateUpdateDelay;
    [Tooltip("Points an animal swims to in its biome before it leaves; set each time it starts wandering.")]
    public int wanderPositions = 3;

    [Header("Animals")]
    public List<AnimalInstance> allAnimals = new List<AnimalInstance>();
    private int nextAnimalInstanceID;

    [Header("UI")]
    [Tooltip("Indexed by AnimalRarity.")]
    public string[] animalRarityLocalisationKeys;
    public Sprite unknownIcon;

    private Dictionary<int, AnimalDefinition.FaunaDataEntry> faunaEntries = new Dictionary<int, AnimalDefinition.FaunaDataEntry>();

    private void Start()
    {
        stateUpdateDelay = new WaitForSeconds(stateUpdateInterval);
        StartCoroutine(UpdateWildlife());
    }

    private IEnumerator UpdateWildlife()
    {
        while (true)
        {
            yield return stateUpdateDelay;

            UpdateCurrentBiome();
            SpawnAnimals();

            // A state can change the list (an animal leaving), so the loop runs over a copy.
            List<AnimalInstance> animalsToUpdate = new List<AnimalInstance>(allAnimals);
            for (int i = 0; i < animalsToUpdate.Count; i++)
            {
                UpdateAnimalState(animalsToUpdate[i]);
            }

            allAnimals.RemoveAll(x => x.currentStateInterface == animalPooledState);
        }
    }

    /// <summary>
    /// The biome nearest the camera's orbit target. Away from every biome the last one is kept.
    /// </summary>
    private void UpdateCurrentBiome()
    {
        BiomeController biomeController = SceneReferenceController.SR.biomeController;
        int biomeIndex = biomeController.GetNearestBiomeIndex(SceneReferenceController.SR.cameraController.cameraOrbitTarget.transform.position);

        if (biomeIndex > -1)
        {
            currentBiome = biomeController.generatedBiomes[biomeIndex];
        }
    }

    private void SpawnAnimals()
    {
        if (currentBiome == null || currentBiome.animalSpecies.Count == 0)
        {
            return;
        }

        int animalsInBiome = allAnimals.Count(x => x.currentBiome == currentBiome && x.animalObject != null);
        if (animalsInBiome < maxNumberOfAnimals)
        {
            SpawnAnimal(currentBiome.animalSpecies[UnityEngine.Random.Range(0, currentBiome.animalSpecies.Count)]);
        }
    }

    /// <summary>
    /// Adds an animal of the species to the current biome, in its enter state, and gives it a body.
    /// </summary>
    private AnimalInstance SpawnAnimal(AnimalDefinition animalDefinition)
    {
        AnimalInstance animal = SetAnimalDefinition(new AnimalInstance(), animalDefinition);
        animal.currentBiome = currentBiome;
        animal.currentPosition = MathUtilities.RandomPointInAnnulus(currentBiome.Position, spawnMinDistance, spawnMaxDistance);
        animal.currentStateInterface = animalEnterState;

        allAnimals.Add(animal);
        wildlifeObjectPoolManager.GetAnimalObject(animal);

        return animal;
    }

    /// <summary>
    /// Spawns one animal of the species in the current biome, whatever the number of animals.
    /// </summary>
    public void SpawnSpecificFish(AnimalDefinition animalDefinition)
    {
        SpawnAnimal(animalDefinition);
    }

    /// <summary>
    /// Makes the instance an animal of this species with a new instance id, and returns it.
    /// </summary>
    public AnimalInstance SetAnimalDefinition(AnimalInstance animal, AnimalDefinition animalDefinition)
    {
        animal.animalDefinition = animalDefinition;
        animal.maxAnimalSpeed = animalDefinition.maxAnimalSpeed;
        animal.animalInstanceID = nextAnimalInstanceID++;
        animal.AssignWildlifeController(this);

        return animal;
    }

    /// <summary>
    /// Start on entering a state, check, then exit the state that was left. A state set from
    /// outside (for example back to wander on release) is started here on the next update.
    /// </summary>
    private void UpdateAnimalState(AnimalInstance animal)
    {
        if (animal.currentStateInterface != animal.previousStateInterface)
        {
            animal.stateTime = 0;
            animal.currentStateInterface.AnimalStartState(this, animal);
            if (animal.currentStateInterface == animalWanderState)
            {
                animal.wanderPositionsRemaining = wanderPositions;
            }
        }
        else
        {
            animal.stateTime += stateUpdateInterval;
        }

        animal.previousStateInterface = animal.currentStateInterface;
        animal.currentStateInterface = animal.currentStateInterface.AnimalCheckChangeState(this, animal);

        if (animal.currentStateInterface != animal.previousStateInterface)
        {
            animal.previousStateInterface.AnimalExitState(this, animal);
        }

        animal.currentStateString = animal.currentStateInterface.ToString();
        if (animal.animalObject != null)
        {
            animal.animalObject.animalClickableObject.currentStateString = animal.currentStateString;
        }
    }

    /// <summary>
    /// The animal's body got to its destination; its state is checked at once instead of on the
    /// next tick.
    /// </summary>
    public void OnTargetReached(AnimalInstance animal)
    {
        UpdateAnimalState(animal);
    }

    /// <summary>
    /// The saved progress of a species, or its starting record when none has been set.
    /// </summary>
    public AnimalDefinition.FaunaDataEntry GetFaunaEntry(int animalID)
    {
        if (faunaEntries.TryGetValue(animalID, out AnimalDefinition.FaunaDataEntry faunaDataEntry))
        {
            return faunaDataEntry;
        }

        return wildlifeSCManager.GetAnimalDefinition(animalID).DefaultData();
    }

    public void SetFaunaEntry(int animalID, AnimalDefinition.FaunaDataEntry faunaDataEntry)
    {
        faunaEntries[animalID] = faunaDataEntry;
    }

    #region Save & Load Methods
    public object SaveData()
    {
        return new SavableEntityData
        {
            faunaEntries = faunaEntries.Values.ToList()
        };
    }

    public void LoadData(object loadData)
    {
        SavableEntityData entityData = (SavableEntityData)loadData;

        faunaEntries.Clear();
        for (int i = 0; i < entityData.faunaEntries.Count; i++)
        {
            faunaEntries[entityData.faunaEntries[i].animalID] = entityData.faunaEntries[i];
        }
    }
    #endregion
}
