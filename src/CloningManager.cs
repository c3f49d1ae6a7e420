/*
 * Runs batch cloning. StartCloning builds a queue of CloneInfo entries, one per remaining genome
 * use, and a coroutine ticks once a second until each clone's time is reached; it then rolls for
 * success and asks the crew manager to create the crew member. Clone time scales the tech-tree
 * default by the average efficiency of the cloning labs, and the success chance is the summed
 * genome potency plus an inflation bonus. Batch state (creatingBatch, remaining uses, the clone
 * counter and the tick count) is shared by the coroutine, the UI entry points and save data. A
 * loaded batch resumes from Initialise, so LoadData has to run before it. The class also keeps the
 * captured-animal list that supplies genomes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Collections.ObjectModel;

public class CloningManager : MonoBehaviour, ISaveable, IInitialise
{
    [Header("General References")]
    public CrewManager crewManager;
    [SerializeField]
    private BuildingManager buildingManager;
    [SerializeField]
    private WildlifeManager wildlifeManager;

    public float removeGenomeCost = 30;

    public int numOfClonesToCreate = 4;
    [SerializeField]
    private int cloneSpeedModifier = 4;
    [SerializeField]
    private int slotAdditionModifier = 2;
    [Header("Tech Tree Genetics Upgrades")]
    public int additionalCloningVatsPerLab;

    public float geneticInstabilityMultiplier = 1;
    public int maxInstability = 100;

    /// <summary>
    /// An ObservableCollection raises a change notification on each Add and Remove made by the
    /// methods below.
    /// </summary>
    public ObservableCollection<AnimalInstance> capturedAnimalList = new ObservableCollection<AnimalInstance>();

    public List<GenomeEffect> genomeEffectsToAdd = new List<GenomeEffect>();
    /// <summary>
    /// Used as the base crew template for every clone the coroutine creates.
    /// </summary>
    public Crew cloneToCreate = new Crew();
    private List<Crew> cloningLabWorkers = new List<Crew>();
    /// <summary>
    /// Queue indexed by cloneNum in the coroutine; SetUpCloneInfos rebuilds it, and its entries are
    /// saved and restored.
    /// </summary>
    public List<CloneInfo> clonesToCreate = new List<CloneInfo>();
    public List<GenomeData> selectedGenomesList = new List<GenomeData>();
    public List<AnimalInstance> selectedAnimalList = new List<AnimalInstance>();
    /// <summary>
    /// Each tick adds one to currentCloneTime, so clone times count one-second ticks of scaled game
    /// time.
    /// </summary>
    WaitForSeconds cloningCheckDelay = new WaitForSeconds(1);
    /// <summary>
    /// Kept so that CancelBatch and CompleteBatch can stop the running timer.
    /// </summary>
    private Coroutine cloneBatchTimerRoutine;

    /// <summary>
    /// Clones resolved in the current batch (a failed roll in a functional lab counts too); it
    /// resets to 0 when the batch ends and is the starting queue index when the coroutine restarts.
    /// </summary>
    [HideInInspector]
    public int clonesCreated = 0;
    [HideInInspector]
    public int sucessfulClones = 0;

    [SerializeField]
    private int batchNum = 0;

    public bool creatingBatch = false;

    /// <summary>
    /// The last computed clone time, shown by the batching UI as the target the tick count runs
    /// toward.
    /// </summary>
    [HideInInspector]
    public float tempTimeToClone;
    /// <summary>
    /// Ticks spent on the current clone; CanCreateBatch zeroes it, and the coroutine calls that
    /// method after each clone.
    /// </summary>
    private int currentCloneTime;

    /// <summary>
    /// Base slots plus the tech-tree upgrade, for example 4 + 1 = 5.
    /// </summary>
    public int CurrentUnlockedSlots
    {
        get { return currentUnlockedSlots + SceneReferenceController.SR.techTreeController.upgradeController.additionalSlotUpgrade; }
    }

    /// <summary>
    /// The tech-tree multiplier scales the base, for example 100 * 0.8 = 80 seconds.
    /// </summary>
    public float DefaultTimeToClone
    {
        get { return defaultTimeToClone * SceneReferenceController.SR.techTreeController.upgradeController.cloningSpeedMultiplier; }
    }

    public List<BuildingModule> listOfCloningLabs;

    [SerializeField]
    private List<BuildingModule> functionalCloningLabs;

    [SerializeField]
    private int numberGenomesOnStart;
    [SerializeField]
    private int debugNumberOfEachSpecialistOnStart;

    [Header("Cloning Parameters")]
    public int totalChanceOfSuccess;
    public int remainingUses;
    public int numberOfUses;
    /// <summary>
    /// Added to the success chance: with a chance of 55, a roll from 0 to 99 succeeds below 65,
    /// that is 65% of the time.
    /// </summary>
    public int successInflation = 10;
    public float mutation;

    public int maxSlots = 6;
    private int currentUnlockedSlots = 4;

    //Set in the editor
    [SerializeField]
    private bool hasGenomesOnStart = true;
    [Header("For Testing")]
    [SerializeField]
    private bool hasSpecialistsOnStart = true;

    //Default clone time (tech tree can reduce the time to create clones)
    [SerializeField]
    private float defaultTimeToClone = 100f;

    public void Initialise(bool isLoaded)
    {
        // A new game seeds the captured-animal list from the editor flags; a loaded game gets its
        // animals from LoadData instead.
        if (!SceneReferenceController.SR.gameController.loadedFromSaveFile)
        {
            if (hasSpecialistsOnStart)
            {
                DebugAddSpecialistSamples(debugNumberOfEachSpecialistOnStart);
            }

            if (hasGenomesOnStart)
            {
                AddStartingSamples(numberGenomesOnStart);
            }
        }

        if (SceneReferenceController.SR.gameController.loadedFromSaveFile)
        {
            // Resumes the timer only if the loaded data had a batch running.
            ContinueCloning();
        }
    }

    public bool CanAccessCloningLab()
    {
        // Called for its side effect of refreshing functionalCloningLabs, which the count below
        // reads.
        FunctionalCloningLabs();

        return functionalCloningLabs.Count > 0;
    }

    public int CountAvailableCloneVats()
    {
        FunctionalCloningLabs();

        int availableSlots = 0;

        for (int i = 0; i < functionalCloningLabs.Count; i++)
        {
            // Only functional labs add vats; for example, labs with 2 and 3 vats give 5.
            availableSlots += functionalCloningLabs[i].cloningLabModule.numOfCloningVats;
        }

        return availableSlots;
    }

    //calc clone time if cloning lab exists
    public float CalculateCloneTime()
    {
        // God mode returns 0 without updating tempTimeToClone.
        if (DeveloperMode.DM.godMode)
        {
            return 0;
        }

        float efficiencySum = 0;
        for (int i = 0; i < listOfCloningLabs.Count; i++)
        {
            efficiencySum += listOfCloningLabs[i].buildingEfficiencyScore;
        }

        // The average takes in every lab in the list, functional or not. Example: efficiencies 80
        // and 120 average 100, so the time equals DefaultTimeToClone; a single lab at 50 doubles
        // it, since 100 / 50 = 2.
        float averageEfficiency = efficiencySum / listOfCloningLabs.Count;

        tempTimeToClone = DefaultTimeToClone * (100/averageEfficiency);

        return tempTimeToClone;
    }

    //Create clone function (called from the batch timer once the clone time has passed)
    public int CreateClone(Crew selectedCrewForModification, List<GenomeData> selectedGenomesList, int cloneNum)
    {
        int i = 0;

        // If the queued lab is not functional when the clone comes due, nothing is created and 0
        // is returned, yet the coroutine still spends a use and moves on to the next entry.
        // Otherwise one roll against the potency sum plus inflation decides the outcome.
        if (buildingManager.isBuildingFunctional(clonesToCreate[cloneNum].cloningLabToSpawnIn))
        {
            //Chance to succeed created using genome potency
            if (UnityEngine.Random.Range(0, 100) < totalChanceOfSuccess + successInflation)
            {
                //Adds the selected crew
                Crew geneticModification = new Crew();
                // The crew manager builds the crew from the template and genomes in the queued
                // lab; its names and type are copied onto the CloneInfo for the UI and for saving.
                geneticModification = crewManager.AddedGeneticallyModifiedCrew(selectedCrewForModification, selectedGenomesList, clonesToCreate[cloneNum].cloningLabToSpawnIn, true);

                clonesToCreate[cloneNum].firstName = geneticModification.crewFirstName;
                clonesToCreate[cloneNum].surname = geneticModification.crewLastName;
                clonesToCreate[cloneNum].specialistType = geneticModification.crewSpecialistType;
                clonesToCreate[cloneNum].cloneState = CloneStates.Complete;
                clonesToCreate[cloneNum].cloneLifespan = SceneReferenceController.SR.geneticModificationController.CalculateCrewLifeSpan();

                sucessfulClones++;
            }
            else
            {
                // A failure creates no crew and raises an alert that carries this clone's info.
                clonesToCreate[cloneNum].cloneState = CloneStates.Failed;                
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(clonesToCreate[cloneNum], OutcomePanels.Cloning);                 
            }

            // The count is 1 for success or failure alike, so clonesCreated counts attempts in
            // functional labs.
            i++;
        }
        return i;
    }

    //Check laboratories for working ones
    private List<BuildingModule> FunctionalCloningLabs()
    {
        // Rebuilt on each call so that callers see the labs' current functional state.
        functionalCloningLabs = listOfCloningLabs.Where(x => buildingManager.isBuildingFunctional(x)).ToList();
        return functionalCloningLabs;
    }

    public void StartCloning()
    {
        // The creatingBatch guard keeps a second timer from starting while one is running.
        if (CanCreateBatch() && !creatingBatch)
        {
            creatingBatch = true;
            // The queue has to exist before the coroutine starts, because the coroutine indexes it
            // straight away.
            SetUpCloneInfos();
            SceneReferenceController.SR.menuController.menuControllerCloning.SetCloningStartedUI();
            SceneReferenceController.SR.gameAudioController.beginCloningAudio.Play();
            cloneBatchTimerRoutine = StartCoroutine(CreateCloneBatchTimer());
        }

        else
        {
            SceneReferenceController.SR.gameAudioController.invalidBuildingPlacementAudio.Play();
        }
    }

    public void CancelBatch()
    {
        creatingBatch = false;
        // Emptying the selections before CalculateNumberOfUses leaves remainingUses and
        // numberOfUses at 0 after a cancel.
        EmptyBatch();
        SceneReferenceController.SR.menuController.menuControllerCloning.AddRemoveGenomeSharedFunctions();
        if (cloneBatchTimerRoutine != null)
        {
            StopCoroutine(cloneBatchTimerRoutine);
        }
        clonesCreated = 0;
        CalculateNumberOfUses();
    }

    public void CompleteBatch()
    {
        SceneReferenceController.SR.menuController.menuControllerCloning.CompleteBatching();
        creatingBatch = false;
        if (cloneBatchTimerRoutine != null)
        {
            StopCoroutine(cloneBatchTimerRoutine);
        }
        clonesCreated = 0;
        // When uses remain, the selected genomes are kept for another batch; otherwise the
        // selections are cleared and the inventory UI is refreshed.
        if(remainingUses <= 0)
        {
            EmptyBatch();
            SceneReferenceController.SR.menuController.menuControllerCloning.PopulateBatchInventory();           
        }
    }

    public bool CanCreateBatch()
    {
        // We need some availble stuff to be able to start our batching
        CalculateCloneTime();
        currentCloneTime = 0;
        // Example: 3 remaining uses, 1 clone created, genomes selected and cloning usable give
        // true. CanUseCloning can also raise an alert panel while it checks.
        if (remainingUses > 0 && CanUseCloning() && clonesCreated < remainingUses && selectedGenomesList.Count > 0)
        {         
            return true;
        }
        return false;
    }

    private System.Collections.IEnumerator CreateCloneBatchTimer()
    {
        // Starting at clonesCreated lets a batch resumed from a save continue at the first
        // unresolved queue entry.
        int cloneNum = clonesCreated; // Set our clone num when we start creating
        bool hasUsesRemaining = true;
        while (creatingBatch)
        {
            // Without a functional lab the tick count does not advance, so the current clone
            // pauses while the loop keeps polling each second.
            if (CanAccessCloningLab())
            {
                clonesToCreate[cloneNum].cloneState = CloneStates.InProgress;
                // The target is recomputed on every tick, so a change in lab efficiency takes
                // effect mid-clone. Example: with a target of 200, ticks raise the count from 0 to
                // 200, and the next tick creates the clone.
                if (currentCloneTime < CalculateCloneTime())
                {
                    SceneReferenceController.SR.menuController.menuControllerCloning.ShowBatchingStatus(currentCloneTime, tempTimeToClone);
                    currentCloneTime++; // Ticks towards current clone timer
                }
                else
                {                  
                    var amountOfClones = CreateClone(cloneToCreate, selectedGenomesList, cloneNum);
                    clonesCreated += amountOfClones;

                    //We can't really call this until the creation of the clone so we reset to default time
                    tempTimeToClone = DefaultTimeToClone;
                    CanCreateBatch();
                    // This spends one use. Example: with 3 uses, the clones at indexes 0, 1 and 2
                    // are resolved, the third leaves 0, and the batch completes on that same pass.
                    hasUsesRemaining = HasUsesRemaining();
                    cloneNum++;                  
                }
                SceneReferenceController.SR.menuController.menuControllerCloning.UpdateCloneBatch();
            }

            if (!hasUsesRemaining)
            {
                CompleteBatch();
                yield break;
            }

            yield return cloningCheckDelay;
        }
    }

    public void ResetCloning()
    {
        // This does not stop the coroutine directly; with creatingBatch false, its loop exits at
        // the next while check after the current wait.
        numOfClonesToCreate = 0;
        clonesToCreate.Clear();
        selectedGenomesList.Clear();
        creatingBatch = false;
    }

    public bool CanUseCloning()
    {
        BuildingModule a = SceneReferenceController.SR.menuController.menuControllerCloning.selectedCloningLab;


        // No labs at all: the player is alerted and cloning is refused.
        if (listOfCloningLabs.Count == 0)
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_CloningNeedsFunctionalBuildingText", OutcomePanels.Invalid);
            return false;
        }

        // When no lab is functional, only the first lab in the list is checked, first for power
        // and then for workers; if it has both, the method goes on to return true.
        if (!CanAccessCloningLab())
        {
            a = SceneReferenceController.SR.cloningManager.listOfCloningLabs[0];

            if (a.CurrentPower < a.RequiredPower)
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_AlertCloningPowerRequired", OutcomePanels.Invalid);
                return false;
            }

            if (a.allWorkplaceCrew.Count <= 0)
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_AlertCloningWorkersRequired", OutcomePanels.Invalid);
                return false;
            }
        }

        return true;
    }

    public void AddAnimalToList(AnimalInstance animal)
    {
        // Marks the species discovered, then refreshes the UI group indexed by the genome's
        // specialist type and the per-category counts.
        animal.animalDefinition.SetDiscovered(true);
        capturedAnimalList.Add(animal);
        SceneReferenceController.SR.menuController.menuControllerCloning.UpdateOpenGroup((int)animal.animalDefinition.genomeData.genomeSpecialistType);
        SceneReferenceController.SR.menuController.menuControllerCloning.GetNumberOfGenomesPerCategory();
    }

    public void DebugAddSpecialistSamples(int numOfGenomes)
    {
        // The enum's int value is compared with the loop index, which matches types whose values
        // run from 0 to the count minus one. Animals are drawn with replacement, and a type with
        // no definitions is skipped.
        for (int i = 0; i < Enum.GetValues(typeof(CrewSpecialistType)).Length; i++)
        {
            for (int n = 0; n < numOfGenomes; n++)
            {
                List<AnimalDefinition> temp = wildlifeManager.wildlifeSCManager.animalDefinitions.Where(x => ((int)x.genomeData.genomeSpecialistType) == i).ToList();
                if(temp.Count > 0)
                {
                    int random = UnityEngine.Random.Range(0, temp.Count);
                    var animalInstance = new AnimalInstance();
                    animalInstance = wildlifeManager.SetAnimalDefinition(animalInstance, temp[random]);
                    AddAnimalToList(animalInstance);
                }              
            }
        }
    }

    public void AddStartingSamples(int numOfGenomes)
    {
        for (int n = 0; n < numOfGenomes; n++)
        {
            // Each pass refilters the definitions to abundant animals and picks one at random,
            // with replacement.
            List<AnimalDefinition> temp = wildlifeManager.wildlifeSCManager.animalDefinitions.Where(x => x.animalRarity == AnimalRarity.Abundant).ToList();
            int random = UnityEngine.Random.Range(0, temp.Count);
            var animalInstance = new AnimalInstance();
            animalInstance = wildlifeManager.SetAnimalDefinition(animalInstance, temp[random]);
            AddAnimalToList(animalInstance);
        }
    }

    /// <summary>
    /// Groups potency by specialist type and rebuilds totalChanceOfSuccess. Example: potencies 20.7
    /// and 15.2 for one type and 10 for another give entries of 35.9 and 10, and a total of 20 + 15
    /// + 10 = 45.
    /// </summary>
    public List<SpecialistEffect> GenomeSpecialistEffect(List<GenomeData> currentGenomesInUse)
    {
        List<SpecialistEffect> w = new List<SpecialistEffect>();
        SpecialistEffect s = new SpecialistEffect();
        totalChanceOfSuccess = 0;
        for (int i = 0; i < currentGenomesInUse.Count; i++)
        {
            //Leave this check in case we have a list of specialists
            s = w.Where(x => x.crewSpecialistType == currentGenomesInUse[i].genomeSpecialistType).FirstOrDefault();
            // FirstOrDefault yields null for the first genome of a type; later genomes of that
            // type add to the same SpecialistEffect in place.
            if (s == null)
            {
                s = new SpecialistEffect();
                s.crewSpecialistType = currentGenomesInUse[i].genomeSpecialistType;
                s.specialistChance = currentGenomesInUse[i].GenomePotency;
                w.Add(s);
            }
            else
            {
                s.specialistChance += currentGenomesInUse[i].GenomePotency;
            }
            totalChanceOfSuccess += (int)currentGenomesInUse[i].GenomePotency;
        }

        return w;
    }

    /// <summary>
    /// Example: genomes with 3 and 2 uses give 5 for both fields; numberOfUses then keeps the batch
    /// size while remainingUses counts down.
    /// </summary>
    public void CalculateNumberOfUses()
    {
        remainingUses = 0;
        for (int i = 0; i < selectedGenomesList.Count; i++)
        {
            remainingUses += selectedGenomesList[i].numberOfuses;
        }
        numberOfUses = remainingUses;
    }

    public bool HasUsesRemaining()
    {
        // Decrements before testing, so it is called exactly once for each resolved clone.
        remainingUses--;
        SceneReferenceController.SR.menuController.menuControllerCloning.UpdateRemainingUses();
        return remainingUses > 0;
    }

    public float CalculateMutation()
    {
        mutation = 0;
        for (int i = 0; i < selectedGenomesList.Count; i++)
        {
            mutation += selectedGenomesList[i].Mutation;
        }

        // A negative sum is clamped to 0; for example, -5 and 2 give 0.
        if (mutation <= 0)
        {
            mutation = 0;
        }

        return mutation;
    }

    public void EmptyBatch()
    {
        // Both selection lists are cleared together; LoadData fills them in step, one genome for
        // each selected animal.
        selectedAnimalList.Clear();
        selectedGenomesList.Clear();
        SceneReferenceController.SR.menuController.menuControllerCloning.GetNumberOfGenomesPerCategory();
    }

    public void RestartCloning()
    {
        // Restarts only the current clone's timer; the queue and the uses are left as they are.
        currentCloneTime = 0;
    }

    public void ContinueCloning()
    {
        if (creatingBatch)
        {
            // The UI is switched to the started state before the timer resumes.
            SceneReferenceController.SR.menuController.menuControllerCloning.SetCloningStartedUI();
            cloneBatchTimerRoutine = StartCoroutine(CreateCloneBatchTimer());
        }
    }

    public void SetUpCloneInfos()
    {
        CalculateNumberOfUses();
        clonesToCreate.Clear(); // Clears the queue
        FunctionalCloningLabs();
        // One queue entry per use; every entry targets the first lab of the refreshed functional
        // list.
        for (int i = 0; i < numberOfUses; i++)
        {
            CloneInfo cloneInfo = new CloneInfo();
            clonesToCreate.Add(cloneInfo);
            cloneInfo.cloningLabToSpawnIn = functionalCloningLabs[0];
            cloneInfo.cloneState = CloneStates.Queued;
        }
    }
    public void RemoveAnimalAsBait(AnimalInstance animal)
    {
        // Null is ignored; otherwise the animal leaves the captured list and its specialist group
        // in the UI is refreshed.
        if(animal != null)
        {
            capturedAnimalList.Remove(animal);
            SceneReferenceController.SR.menuController.menuControllerCloning.UpdateOpenGroup((int)animal.animalDefinition.genomeData.genomeSpecialistType);
        }
    }

    public void ReturnBaitAsAnimal(AnimalInstance animal)
    {
        // Null is ignored; otherwise the animal goes back into the captured list, raising a
        // collection change like AddAnimalToList but without marking discovery.
        if (animal != null)
        {
            capturedAnimalList.Add(animal);
            SceneReferenceController.SR.menuController.menuControllerCloning.UpdateOpenGroup((int)animal.animalDefinition.genomeData.genomeSpecialistType);
        }
    }

    #region Saving and Loading
    [System.Serializable]
    public struct SaveEntityData
    {
        public int additionalCloningVatsPerLab;
        public float defaultTimeToClone;
        public int numOfClonesToCreate;
        public int slotAdditionModifier;

        public float geneticInstabilityMultiplier;

        public List<string> listOfCloningLabsID;
        public int batchNum;
        public bool creatingBatch;
        public int numberOfUses;
        public int remainingUses;
        public float tempTimeToClone;
        public int currentCloneTime;

        public List<string> capturedAnimalListID;
        public List<string> genomeEffectsToAddID;
        public List<object> capturedAnimalList;
        public List<object> selectedAnimalList;
        public int clonesCreated;
        public int sucessfulClones;
        public List<string> createdClonesID;
        public List<string> inProgressAndCreatedClonesID;
        public List<object> clonesToCreate;
        public List<string> functionalCloningLabsID;
    }

    /// <summary>
    /// Labs are stored as unique IDs, while animals and clone infos are stored as their own nested
    /// save objects.
    /// </summary>
    public object SaveData()
    {
        List<string> cloningLabIDs = new List<string>();        

        List<object> capturedAnimalSaveData = new List<object>();

        List<object> selectedAnimalListData = new List<object>();
        List<object> clonesToCreateData = new List<object>();

        for (int i = 0; i < listOfCloningLabs.Count; i++)
        {
            cloningLabIDs.Add(listOfCloningLabs[i].savableEntity.uniqueID);
        }

        for (int i = 0; i < capturedAnimalList.Count; i++)
        {
            capturedAnimalSaveData.Add(capturedAnimalList[i].SaveData());
        }

        for (int i = 0; i < selectedAnimalList.Count; i++)
        {
            selectedAnimalListData.Add(selectedAnimalList[i].SaveData());
        }

        for (int i = 0; i < clonesToCreate.Count; i++)
        {
            clonesToCreateData.Add(clonesToCreate[i].SaveData());
        }

        return new SaveEntityData
        {
            additionalCloningVatsPerLab = additionalCloningVatsPerLab,
            defaultTimeToClone = this.defaultTimeToClone,
            numOfClonesToCreate = numOfClonesToCreate,
            slotAdditionModifier = slotAdditionModifier,
            batchNum = batchNum,
            creatingBatch = creatingBatch,
            numberOfUses = numberOfUses,
            remainingUses = remainingUses,
            tempTimeToClone = tempTimeToClone,
            currentCloneTime = currentCloneTime,
            listOfCloningLabsID = cloningLabIDs,
            geneticInstabilityMultiplier = geneticInstabilityMultiplier,
            capturedAnimalList = capturedAnimalSaveData,
            selectedAnimalList = selectedAnimalListData,
            clonesToCreate = clonesToCreateData,
            clonesCreated = clonesCreated,
            sucessfulClones = sucessfulClones
        };
    }

    /// <summary>
    /// Lists are appended to, not replaced, so this expects them to start empty. The selected
    /// genomes are not saved directly; they are rebuilt from the selected animals.
    /// </summary>
    public void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;

        additionalCloningVatsPerLab = data.additionalCloningVatsPerLab;
        defaultTimeToClone = data.defaultTimeToClone;
        numOfClonesToCreate = data.numOfClonesToCreate;
        slotAdditionModifier = data.slotAdditionModifier;
        batchNum = data.batchNum;
        // The restored flag is what ContinueCloning checks when Initialise runs afterwards.
        creatingBatch = data.creatingBatch;
        numberOfUses = data.numberOfUses;
        remainingUses = data.remainingUses;
        tempTimeToClone = data.tempTimeToClone;
        currentCloneTime = data.currentCloneTime;
        geneticInstabilityMultiplier = data.geneticInstabilityMultiplier;
        clonesCreated = data.clonesCreated;
        sucessfulClones = data.sucessfulClones;

        for (int i = 0; i < data.listOfCloningLabsID.Count; i++)
        {
            listOfCloningLabs.Add(SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.listOfCloningLabsID[i]));
        }

        for (int i = 0; i < data.selectedAnimalList.Count; i++)
        {
            AnimalInstance currentCapturedAnimal = new AnimalInstance();
            currentCapturedAnimal.LoadData(data.selectedAnimalList[i]);
            selectedAnimalList.Add(currentCapturedAnimal);
            selectedGenomesList.Add(currentCapturedAnimal.animalDefinition.genomeData);
        }

        for (int i = 0; i < data.capturedAnimalList.Count; i++)
        {
            AnimalInstance currentCapturedAnimal = new AnimalInstance();
            currentCapturedAnimal.LoadData(data.capturedAnimalList[i]);
            capturedAnimalList.Add(currentCapturedAnimal);
        }

        for (int i = 0; i < data.clonesToCreate.Count; i++)
        {
            CloneInfo cloneInfo = new CloneInfo();
            // Each CloneInfo resolves its own lab by ID through the prefab manager.
            cloneInfo.LoadData(data.clonesToCreate[i]);
            clonesToCreate.Add(cloneInfo);
        }
    }
    #endregion
}

[System.Serializable]
public class GenomeEffect
{
    public ResourceEffect resourceEffect;
    public float effectMultiplier;
}

/// <summary>
/// A class rather than a struct, so the entry that GenomeSpecialistEffect finds in its list can be
/// updated in place.
/// </summary>
public class SpecialistEffect
{
    public CrewSpecialistType crewSpecialistType;
    public float specialistChance;
}
