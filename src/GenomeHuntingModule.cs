/*
 * Links a building to the first habitat collider found in a box around it and counts down a
 * capture timer for one targeted habitant, turning each finished countdown into a new animal
 * instance added to the cloning manager's captured list. DelayedStart, or LoadData when loading,
 * registers the module, finds the habitat, builds one bait per animal definition filled with the
 * player's captured animals, and picks a bait. The bait's rarity plus one decides which habitants
 * are trappable, and SetTargetHabitant copies one of them into the index-aligned filteredAnimals,
 * counters and cachedPopulations lists. CatchGenome advances the countdown by one step per call
 * while active mirrors the building's fully functional flag. After each capture the bait is used
 * up and replaced by more of the same species, another bait of equal rarity, or no bait.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections.Specialized;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class GenomeHuntingModule : MonoBehaviour, ISaveable, IBuildingFunctions
{
    /// <summary>
    /// Remaining capture time for each entry of filteredAnimals; CatchGenome lowers it toward zero
    /// and resets it to the habitant's captureTime.
    /// </summary>
    public List<float> counters = new List<float>();
    /// <summary>
    /// Population seen when the target was set; CatchGenome only rewrites the bar's population text
    /// when the live value differs from this.
    /// </summary>
    private List<int> cachedPopulations = new List<int>(0);
    /// <summary>
    /// Bars matched by index to counters; CatchGenome updates them only while both lists have the
    /// same length.
    /// </summary>
    public List<ProgressBar> progressBars = new List<ProgressBar>(0);
    /// <summary>
    /// Index into trappableHabitants of the current target; -1 until the first SetTargetHabitant
    /// call.
    /// </summary>
    private int targetAnimalIndex = -1;

    [Header("General References")]
    public BuildingModule buildingModule;

    /// <summary>
    /// Half-extent of the OverlapBox used to find the habitat; the vertical half-extent gets an
    /// extra 50.
    /// </summary>
    public float habitatRadius;
    public LayerMask habitatLayer;

    #region Capture
    /// <summary>
    /// Copy of the building's fully functional flag, set through GenomeHunting; CatchGenome does
    /// nothing while it is false.
    /// </summary>
    private bool active;
    /// <summary>
    /// Index into captureSpeeds; SetCaptureSpeed ignores indices outside the array.
    /// </summary>
    public int captureSpeed = 0;
    /// <summary>
    /// Multipliers picked by captureSpeed; for example, index 2 makes each CatchGenome call
    /// subtract 3 times the research capture multiplier.
    /// </summary>
    [Header("Capture")]
    public float[] captureSpeeds = new float[] { 1f, 1.5f, 3f };
    #endregion
    
    /// <summary>
    /// Holds at most one habitant, the current target; index 0 is what the hunter counts, OnDestroy
    /// and LoadData read.
    /// </summary>
    [Header("Habitat Info")]
    public List<Habitat.Habitant> filteredAnimals = new List<Habitat.Habitant>(0);
    private int targetIndexInHabitat;
    /// <summary>
    /// Habitants whose rarity value equals the bait rarity plus one; rebuilt on every bait change.
    /// </summary>
    [SerializeField]
    public List<Habitat.Habitant> trappableHabitants;
    [HideInInspector]
    public Habitat targetHabitat;
    private Biome targetBiome;
    /// <summary>
    /// Rarities this building accepts, tested in SnapValidationCheck as bit 1 &lt;&lt; rarity.
    /// </summary>
    [SerializeField]
    private AnimalRarityMask capturableRarities;


    #region Bait
    /// <summary>
    /// One bait per animal definition, in definition order, each listing the captured animals of
    /// that species.
    /// </summary>
    [Header("Bait")]
    public List<Bait> baitList = new List<Bait>();
    /// <summary>
    /// A negative animalID means no bait; ChangeCurrentBait(-1) installs a fresh Bait for that
    /// case.
    /// </summary>
    [SerializeField]
    private Bait currentBait = null;
    #endregion

    /// <summary>
    /// Raised once per counter on each active CatchGenome call while any habitant is trappable.
    /// </summary>
    public event EventHandler<BuildingModule> OnCounterValueChanged;
    /// <summary>
    /// Hook this event to notify the owner of the building that a fish capture event has occured (e.g. gain XP).
    /// </summary>
    public event EventHandler<BuildingModule> OnFishCapture;
    /// <summary>
    /// Set when a capture brings the target population to zero or below; cleared only after a
    /// capture leaves it positive while bars are assigned.
    /// </summary>
    [HideInInspector]
    public bool isHabitatDepleted;
    /// <summary>
    /// The habitat lookup must run before GetBaitList, which reads targetBiome and targetHabitat;
    /// ChangeCurrentBait then fills trappableHabitants and picks target 0.
    /// </summary>
    public void DelayedStart()
    {
        SceneReferenceController.SR.wildlifeAcquisitionManager.genomeHuntingModules.Add(this);

        SetUpTrappableAnimals();
        GetBaitList();
        ChangeCurrentBait(new Bait());

        // No habitant matched the no-bait rarity, so there is nothing to check.
        if (this.trappableHabitants.Count < 1)
            return;

        // Compares in enum order, so Mythic and every rarity declared after it add the cannot-trap
        // tag.
        if (this.trappableHabitants[0].AnimalDefinition.animalRarity >= AnimalRarity.Mythic)
        {
            this.buildingModule.AddStatusTag(TagType.Building, ((int)Tags.Error_CannotTrapAnimalError).ToString(), 14, 
                SubTagTypes.WaitingForResourcesToBeDelivered,
                this.buildingModule.gameObject, this.transform.position, -1, "-1");
        }        
    }


    /// <summary>
    /// Uses only the first collider returned; with none, targetHabitat and targetBiome keep their
    /// previous values. Marking every habitant discovered lets their baits pass the discovery test
    /// in GetFilteredBaitList.
    /// </summary>
    private void SetUpTrappableAnimals()
    {
        // OverlapBox takes half sizes, so habitatRadius 20 gives a box 40 wide, 140 tall and 40
        // deep centred on the building.
        Collider[] c = Physics.OverlapBox(this.transform.position, new Vector3(habitatRadius, habitatRadius + 50, habitatRadius), 
            Quaternion.identity, habitatLayer);
        if (c.Length == 0)
            return;

        targetHabitat = c[0].GetComponentInParent<Habitat>();
        if (targetHabitat != null)
        {
            targetBiome = SceneReferenceController.SR.biomeController.generatedBiomes[targetHabitat.biomeIndex];
            for (int k = 0; k < this.targetHabitat.habitants.Count; k++)
            {
                this.targetHabitat.habitants[k].AnimalDefinition.SetDiscovered(true);
            }
            this.targetHabitat.HabitatTargeted();
        }
        else
        {
            Debug.LogError("GenomeHuntingModule: Couldn't find a habitat. This shouldn't happen.");
        }
    }

    /// <summary>
    /// Replaces currentBait with a fresh no-bait entry, builds one bait per animal definition, then
    /// files each captured animal under every bait with its animalID, so a bait's availableAnimals
    /// count is how many of that species the player holds. The population handlers added at the end
    /// are removed again in OnDestroyBuilding.
    /// </summary>
    private void GetBaitList()
    {
        baitList = new List<Bait>(targetBiome.animalSpecies.Count);
        currentBait = new Bait();        
        for (int j = 0; j < SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.animalDefinitions.Count; j++)
        {
            Bait b = new Bait(SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.animalDefinitions[j].animalID,
                SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.animalDefinitions[j].animalRarity,
                SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.animalDefinitions[j].genomeData.genomeSpecialistType);
            baitList.Add(b);
        }

        for (int i = 0; i < SceneReferenceController.SR.cloningManager.capturedAnimalList.Count; i++)
        {
            for (int k = 0; k < baitList.Count; k++)
            {
                if(SceneReferenceController.SR.cloningManager.capturedAnimalList[i].animalDefinition.animalID == baitList[k].animalID)
                {
                    baitList[k].availableAnimals.Add(SceneReferenceController.SR.cloningManager.capturedAnimalList[i]);
                }
            }
        }

        // Subscribes to every habitant, not only the target, so a population change on any of them
        // updates the empty-habitat tag with that habitant's value.
        for (int k = 0; k < this.targetHabitat.habitants.Count; k++)
        {
            this.targetHabitat.habitants[k].OnPopulationChange += OnTargetPopulationChanged;
        }
    }

    /// <summary>
    /// Keeps availableAnimals in step with the captured list after GetBaitList has filled it: added
    /// items are appended to matching baits and removed items taken out. Does nothing while no
    /// biome is known or the bait list is empty. A Reset notification carries neither item list, so
    /// it changes nothing here.
    /// </summary>
    private void BaitListChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        IList newIL = args.NewItems;
        IList oldIL = args.OldItems;

        if (targetBiome != null && baitList.Count > 0 && newIL != null)
        {
            for (int i = 0; i < newIL.Count; i++)
            {
                AnimalInstance instance = (AnimalInstance)newIL[i];

                for (int k = 0; k < baitList.Count; k++)
                {
                    if (instance.animalDefinition.animalID == baitList[k].animalID)
                    {
                        baitList[k].availableAnimals.Add(instance);
                    }
                }
            }
        }

        if (targetBiome != null && baitList.Count > 0 && oldIL != null)
        {
            for (int i = 0; i < oldIL.Count; i++)
            {
                AnimalInstance instance = (AnimalInstance)oldIL[i];

                for (int k = 0; k < baitList.Count; k++)
                {
                    if (instance.animalDefinition.animalID == baitList[k].animalID)
                    {
                        baitList[k].availableAnimals.Remove(instance);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Entry 0 is always a fresh no-bait entry, followed by baits in baitList order.
    /// </summary>
    public List<Bait> GetFilteredBaitList()
    {
        List<Bait> returnList = new List<Bait>(0);
        returnList.Add(new Bait());

        for (int progress = 0; progress < baitList.Count; progress++)
        {
            // && binds tighter than ||, so a bait in use is listed even when undiscovered or out
            // of animals.
            if (SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetAnimalDefinition(baitList[progress].animalID).DatabaseEntry.isDiscovered
                && baitList[progress].availableAnimals.Count > 0 || baitList[progress].currentlyInUse)
            {
                returnList.Add(baitList[progress]);
            }
        }

        return returnList;
    }

    /// <summary>
    /// Returns the current bait's position in the filtered list: 0 for no bait, and -2 when the
    /// current bait is not listed.
    /// </summary>
    public int GetCurrentBaitIndex()
    {
        List<Bait> filteredList = GetFilteredBaitList();
        if (currentBait.animalID == -1)
        {
            return 0;
        }

        for (int progress = 0; progress < filteredList.Count; progress++)
        {
            if (filteredList[progress].animalID == currentBait.animalID)
            {
                return progress;
            }
        }

        return -2; //if nothing is found
    }

    /// <summary>
    /// An ID with no matching bait leaves the bait and the target unchanged.
    /// </summary>
    public void ChangeCurrentBait(int newAnimalID)
    {
        if(newAnimalID == -1)
        {
            ChangeCurrentBait(new Bait());
            return;
        }

        for (int progress = 0; progress < baitList.Count; progress++)
        {
            if (baitList[progress].animalID == newAnimalID)
            {
                ChangeCurrentBait(baitList[progress]);
                return;
            }
        }
    }

    /// <summary>
    /// Releases the old bait, claims the new one, and sets the wanted rarity value to 1 for no bait
    /// or to the bait's rarity plus one. For example, a bait of rarity value 2 targets habitants of
    /// rarity value 3.
    /// </summary>
    private void ChangeCurrentBait(Bait animal)
    {
        if (currentBait.animalID >= 0)
        {
            currentBait.ResetBait();
        }

        currentBait = animal;
        int baitRarity;
        if (animal.animalID < 0)
        {
            baitRarity = 1;
        }
        else
        {
            currentBait.SetBait();
            baitRarity = (int)currentBait.rarity + 1;
        }

        trappableHabitants = new List<Habitat.Habitant>(0);

        // A real bait that ends up with no animalInUse leaves the trappable list empty, so
        // SetTargetHabitant below clears the target.
        if (animal.animalID < 0 || currentBait.animalInUse != null)
        {
            for (int progress = 0; progress < targetHabitat.habitants.Count; progress++)
            {
                if ((int)targetHabitat.habitants[progress].AnimalDefinition.animalRarity == baitRarity)
                {
                    trappableHabitants.Add(targetHabitat.habitants[progress]);
                    targetIndexInHabitat = progress;
                }
            }
        }
        // Forced so the target lists rebuild even when index 0 was already selected.
        SetTargetHabitant(0, true);
    }

    public int GetTargetAnimalIndex()
    {
        return this.targetAnimalIndex;
    }

    public List<Habitat.Habitant> GetTrappableAnimals()
    {
        return this.trappableHabitants;
    }

    /// <summary>
    /// Moves one unit of the hunter count from the old target to the new one, then rebuilds
    /// filteredAnimals, counters and cachedPopulations with one entry. If index is not below the
    /// trappable count, the lists stay empty and CatchGenome has nothing to count.
    /// </summary>
    public void SetTargetHabitant(int index, bool force)
    {
        if (force || targetAnimalIndex != index)
        {
            // The old target is read from filteredAnimals, which still holds it even when the
            // trappable list was just rebuilt by ChangeCurrentBait.
            if (filteredAnimals.Count > 0)
            {
                filteredAnimals[0].AnimalDefinition.SetTargeted(filteredAnimals[0].AnimalDefinition.DatabaseEntry.noOfGenomeHunters - 1);
            }

            targetAnimalIndex = index;
            if (targetAnimalIndex >= 0 && trappableHabitants.Count > 0)
            {
                // Adds this module to the new target's hunter count.
                trappableHabitants[targetAnimalIndex].AnimalDefinition.SetTargeted(trappableHabitants[targetAnimalIndex].AnimalDefinition.DatabaseEntry.noOfGenomeHunters + 1);
            }

            counters.Clear();
            filteredAnimals.Clear();
            cachedPopulations.Clear();
            if (trappableHabitants.Count > index)
            {
                cachedPopulations.Add(trappableHabitants[targetAnimalIndex].Population);
                filteredAnimals.Add(trappableHabitants[targetAnimalIndex]);
                counters.Add(trappableHabitants[targetAnimalIndex].captureTime);
                // Refreshes the empty-habitat tag for the new target right away.
                CheckPopulation(filteredAnimals[0].Population);
            }
        }
        else
        {
            // A non-forced call with the current index changes nothing and is only logged.
            Debug.LogError("Force: " + force + ", prevIndex: " + targetAnimalIndex + ", newIndex: " + index);
        }
    }

    /// <summary>
    /// Reads FullyFunctional once so active is correct before the building's event next fires.
    /// </summary>
    private void OnEnable()
    {
        buildingModule.OnBuildingFullyFunctional += GenomeHunting;
        SceneReferenceController.SR.cloningManager.capturedAnimalList.CollectionChanged += BaitListChanged;

        GenomeHunting(this, buildingModule.FullyFunctional);
    }
    /// <summary>
    /// The final GenomeHunting call sets active from the building's current state rather than
    /// clearing it.
    /// </summary>
    private void OnDisable()
    {
        buildingModule.OnBuildingFullyFunctional -= GenomeHunting;
        SceneReferenceController.SR.cloningManager.capturedAnimalList.CollectionChanged -= BaitListChanged;

        GenomeHunting(this, buildingModule.FullyFunctional);
    }

    private void GenomeHunting(object sender, bool value)
    {
        active = value;
    }

    /// <summary>
    /// One countdown step per call. With captureSpeed 1 (1.5) and a research multiplier of 2, each
    /// call subtracts 3, so a captureTime of 30 finishes after 10 calls. While the population is
    /// zero the counter is held at captureTime. Capture can rebuild the lists through a bait
    /// change, and the loop re-reads counters.Count, so it stops when the lists shrink.
    /// </summary>
    public void CatchGenome()
    {
        if (active)
        {
            int completedHuntIndex = -1;

            for (int i = 0; i < counters.Count; i++)
            {
                if (filteredAnimals[i].Population > 0)
                {
                    counters[i] -= 1 * captureSpeeds[captureSpeed] * SceneReferenceController.SR.researchManager.captureRateMultiplier;
                }
                else
                {
                    counters[i] = filteredAnimals[i].captureTime;
                }
                    
                // UI is updated only while bars and counters line up one to one.
                if (progressBars.Count == counters.Count)
                {
                    progressBars[i].UpdateProgressBar(counters[i]);
                    if (filteredAnimals[i].Population != cachedPopulations[i])
                    {
                        // Negative populations are never shown.
                        if (filteredAnimals[i].Population >= 0)
                        {
                            progressBars[i].secondaryText.text = filteredAnimals[i].Population.ToString();
                        }
                    }
                }

                if (this.trappableHabitants.Count > 0)
                {
                    OnCounterValueChanged?.Invoke(this, this.buildingModule);
                }

                // A finished countdown restarts at captureTime; habitants flagged
                // cannotProduceSamples finish without yielding an animal or the capture event.
                if (counters[i] <= 0)
                {
                    completedHuntIndex = i;
                    counters[i] = filteredAnimals[i].captureTime;
                    if (!filteredAnimals[i].cannotProduceSamples)
                    {
                        Capture(completedHuntIndex);
                        OnFishCapture?.Invoke(this, this.buildingModule);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empties the previously assigned list, then adopts bars; bars needs at least one entry per
    /// filtered animal.
    /// </summary>
    public void AssignProgressBars(List<ProgressBar> bars)
    {
        progressBars.Clear();
        progressBars = bars;
        for (int i = 0; i < filteredAnimals.Count; i++)
        {
            progressBars[i].progressBar.maxValue = filteredAnimals[i].captureTime;
            progressBars[i].gameObject.SetActive(true);
            progressBars[i].progressBar.value = counters[i];
        }
    }

    /// <summary>
    /// Leaves progressBars empty, so CatchGenome skips UI updates while counters has entries.
    /// </summary>
    public void ClearProgressBars()
    {
        progressBars.Clear();
    }

    /// <summary>
    /// Builds a new animal from the target's definition, hands it to the cloning and acquisition
    /// managers, and takes one from the habitat's population.
    /// </summary>
    private void Capture(int indexInFilterList)
    {
        if (filteredAnimals[indexInFilterList].Population != 0)
        {
            AnimalInstance animal = new AnimalInstance();
            animal = SceneReferenceController.SR.wildlifeManager.SetAnimalDefinition(animal, filteredAnimals[indexInFilterList].AnimalDefinition);
            SceneReferenceController.SR.cloningManager.AddAnimalToList(animal);
            SceneReferenceController.SR.wildlifeAcquisitionManager.Capture(animal);

            filteredAnimals[indexInFilterList].Population--;
            // With no bars assigned and the population still positive, neither branch runs, so
            // isHabitatDepleted keeps its value.
            if (filteredAnimals[indexInFilterList].Population > 0 && progressBars.Count > 0)
            {
                progressBars[indexInFilterList].secondaryText.text = filteredAnimals[indexInFilterList].Population.ToString();
                isHabitatDepleted = false;
            }
            else if (filteredAnimals[indexInFilterList].Population <= 0)
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(filteredAnimals[indexInFilterList], OutcomePanels.Habitat);

                isHabitatDepleted = true;
                CheckPopulation(filteredAnimals[indexInFilterList].Population);
            }

            // Uses up the bait: the same species is reused while animals remain, then the first
            // other bait of equal rarity that has animals, and finally no bait with a cannot-trap
            // tag on the building.
            if (currentBait.animalID >= 0)
            {
                currentBait.currentlyInUse = false;
                currentBait.animalInUse = null;
                
                if (currentBait.availableAnimals.Count > 0)
                {
                    currentBait.SetBait();
                    return;
                }
                else
                {
                    for (int progress = 0; progress < baitList.Count; progress++)
                    {
                        // The current bait is passed over here because its available count is
                        // already zero.
                        if (baitList[progress].rarity == currentBait.rarity && baitList[progress].availableAnimals.Count > 0)
                        {
                            ChangeCurrentBait(baitList[progress]);
                            return;
                        }
                    }
                    // Counters are cleared before the switch; ChangeCurrentBait(-1) then retargets
                    // habitants of rarity value 1 and SetTargetHabitant refills the lists.
                    counters.Clear();
                    ChangeCurrentBait(-1);

                    buildingModule.AddStatusTag(TagType.Building, ((int)Tags.Error_CannotTrapAnimalError).ToString(), 14, SubTagTypes.WaitingForResourcesToBeDelivered,
                        buildingModule.gameObject, this.transform.position, -1, "-1");
                }
            }
        }
    }

    /// <summary>
    /// Removes the empty-habitat tag when population is above zero and adds it at zero or below.
    /// </summary>
    public void CheckPopulation(int population)
    {
        if (population > 0)
        {
            buildingModule.RemoveObjectStatusTag(((int)Tags.Error_CannotTrapAnimalError_EmptyHabitat).ToString());
            return;
        }
        buildingModule.AddStatusTag(TagType.Building, ((int)Tags.Error_CannotTrapAnimalError_EmptyHabitat).ToString(), 14, SubTagTypes.FaunaPopulationEmpty,
            buildingModule.gameObject, this.transform.position, -1, "-1");
    }

    public void OnTargetPopulationChanged(object sender, int value)
    {
        CheckPopulation(value);
    }

    /// <summary>
    /// With three speeds, an index of 3 or -1 leaves captureSpeed unchanged.
    /// </summary>
    public void SetCaptureSpeed(int index)
    {
        if (index < captureSpeeds.Length && index >= 0)
            captureSpeed = index;

        return;
    }
    /// <summary>
    /// Saved state. SaveData stores the module's own counters and cachedPopulations lists, which
    /// are reference types, so later changes to them show in the saved object until it is
    /// serialised.
    /// </summary>
    [Serializable]
    public struct SavableEntityData
    {
        public List<float> counters;
        public List<int> cachedPopulations;
        public int targetAnimalIndex;
        public bool active;
        public int captureSpeed;
        
        public int currentBaitID;
        public bool isHabitatDepleted;
    }
    #region SAVELOAD

    /// <summary>
    /// Releases the bait, unsnaps the habitat and marks it unable to produce samples when the
    /// target's population is zero or below, removing it from the stabiliser in that case, then
    /// unregisters the module.
    /// </summary>
    private void OnDestroy()
    {
        if(currentBait.animalID >= 0)
        {
            currentBait.ResetBait();
        }

        if(targetHabitat != null)
        {
            targetHabitat.hasSnappedBuilding = false;
            // With no target, the habitat is treated as not depleted.
            if(filteredAnimals.Count > 0 && filteredAnimals[0].Population <= 0)
            {
                this.targetHabitat.cannotProduceSamples = true;
                SceneReferenceController.SR.buildingManager.RemoveDepletedHabitatFromStabiliser(this.targetHabitat);
            }
            else
            {
                targetHabitat.cannotProduceSamples = false;
            }
        }
        SceneReferenceController.SR.wildlifeAcquisitionManager.genomeHuntingModules.Remove(this);
    }

    /// <summary>
    /// Lists filtered baits whose rarity is one below the first habitant's, plus any of rarity
    /// value 0; a first habitant of rarity value 3 keeps baits of value 2 and 0. Needs a habitat
    /// with at least one habitant.
    /// </summary>
    public List<FaunaTrapInventory.InventoryInfo> GetUIInventoryInfo()
    {
        List<FaunaTrapInventory.InventoryInfo> returnList = new List<FaunaTrapInventory.InventoryInfo>(GetFilteredBaitList().Count);
        List<Bait> currentBaitList = GetFilteredBaitList();

        AnimalRarity tempRarity = (targetHabitat.habitants[0].AnimalDefinition.animalRarity - 1);
        for (int i = 0; i < currentBaitList.Count; i++)
        {
            if(currentBaitList[i].rarity == tempRarity || (int)currentBaitList[i].rarity == 0)
            {
                FaunaTrapInventory.InventoryInfo inventoryInfo = new FaunaTrapInventory.InventoryInfo();
                inventoryInfo.animalID = currentBaitList[i].animalID;
                inventoryInfo.rarity = currentBaitList[i].rarity;
                inventoryInfo.genomeType = currentBaitList[i].genomeType;
                inventoryInfo.availableAnimals = currentBaitList[i].availableAnimals.Count;
                inventoryInfo.currentlyInUse = currentBaitList[i].currentlyInUse;
                returnList.Add(inventoryInfo);
            }
        }

        return returnList;
    }

    public object SaveData()
    {
        var s = new SavableEntityData();
        s.counters = this.counters;
        s.cachedPopulations = this.cachedPopulations;
        s.targetAnimalIndex = this.targetAnimalIndex;

        s.active = this.active;
        s.captureSpeed = this.captureSpeed;

        s.currentBaitID = this.currentBait.animalID;
        s.isHabitatDepleted = this.isHabitatDepleted;

        return s;
    }

    /// <summary>
    /// Rebuilds the runtime links the way DelayedStart does, restores the saved bait by ID, and
    /// retargets through ChangeCurrentBait before the saved counters, populations, speed and
    /// depletion flag are copied over the freshly built ones.
    /// </summary>
    public void LoadData(object loadData)
    {
        SavableEntityData s = (SavableEntityData)loadData;

        #region Biome check

        // Recomputes biome effects from the biome nearest to the building's assets.
        int buildingBiomeIndex = SceneReferenceController.SR.biomeController.GetNearestBiomeIndex(this.buildingModule.buildingAssets.transform.position, 200);
        SceneReferenceController.SR.biomeController.SetBuildingBiomeEffects(this.buildingModule, buildingBiomeIndex);

        #endregion

        SceneReferenceController.SR.wildlifeAcquisitionManager.genomeHuntingModules.Add(this);
        SetUpTrappableAnimals();
        GetBaitList();

        if (s.currentBaitID < 0)
        {
            currentBait = new Bait();
        }
        else
        {
            // If several baits share the ID, the last one wins; with no match the fresh bait from
            // GetBaitList stays.
            for (int i = 0; i < baitList.Count; i++)
            {
                if (baitList[i].animalID == s.currentBaitID)
                {
                    currentBait = baitList[i];
                }
            }
        }
        targetAnimalIndex = s.targetAnimalIndex;

        // Gives the restored bait an animalInUse built from its own definition before
        // ChangeCurrentBait runs.
        if (currentBait.animalID > -1)
        {
            AnimalInstance newInstance = new AnimalInstance();
            newInstance = SceneReferenceController.SR.wildlifeManager.SetAnimalDefinition(
                newInstance, SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetAnimalDefinition(currentBait.animalID));
            currentBait.animalInUse = newInstance;
        }

        ChangeCurrentBait(currentBait);
        // The loaded hunter counts already hold this module, so the count just added goes back.
        if (filteredAnimals.Count > 0)
        {
            filteredAnimals[0].AnimalDefinition.SetTargeted(filteredAnimals[0].AnimalDefinition.DatabaseEntry.noOfGenomeHunters - 1);
        }
        
        // The saved counters replace the ones SetTargetHabitant just built, so the countdown
        // resumes where it was saved.
        this.counters = s.counters;
        this.cachedPopulations = s.cachedPopulations;
        this.captureSpeed = s.captureSpeed;
        this.isHabitatDepleted = s.isHabitatDepleted;

        // active comes from the save, not from FullyFunctional, until the building's event next
        // fires.
        this.GenomeHunting(this, s.active);
    }

    #endregion

    #region IBuildingFunctions

    public void OnPrePlacement()
    {
        // Stub fulfilling the building's OnPrePlacement requirements for when it's built
    }

    public void OnCancelPrePlacement()
    {
        // Stub fulfilling the building's OnCancelPrePlacement requirements for when it's built
    }

    public void OnPlacementComplete()
    {
        // Stub fulfilling the building's OnPlacementComplete requirements for when it's built
    }

    public void OnConstructionComplete()
    {
        //stuff to do when complete
    }

    public void OnFunctional()
    {
        //stuff to do when functional
    }

    public void OnNonFunctional()
    {
        //stuff to do when non-functional
    }

    public void OnSelect()
    {
    }

    /// <summary>
    /// Dropping the bars stops CatchGenome from writing to UI that is no longer shown.
    /// </summary>
    public void OnDeselect()
    {
        ClearProgressBars();
        UnsubscribeEventListeners();
    }

    #region Connections

    public void UnsubscribeEventListeners()
    {

    }

    /// <summary>
    /// Removes the population handlers added for every habitant in GetBaitList.
    /// </summary>
    public void OnDestroyBuilding()
    {
        for (int k = 0; k < this.targetHabitat.habitants.Count; k++)
        {
            this.targetHabitat.habitants[k].OnPopulationChange -= OnTargetPopulationChanged;
        }
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {

    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {

    }

    /// <summary>
    /// Custom checks to see if the building is valid when OnValidityCheck is called
    /// </summary>
    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    /// <summary>
    /// Check to see if there is a compatably rarity animal within the surrounding habitat
    /// </summary>
    public bool SnapValidationCheck(Habitat habitat)
    {
        bool returnBool;
        for (int progress = 0; progress < habitat.habitants.Count; progress++)
        {
            // A habitant of rarity value 2 gives mask bit 4; the check succeeds at the first
            // habitant whose bit is set, and an empty habitat returns false.
            AnimalRarityMask currentMask = (AnimalRarityMask)(1 << (int)habitat.habitants[progress].AnimalDefinition.animalRarity);
            if (capturableRarities.HasFlag(currentMask))
            {
                returnBool = true;
                return returnBool;
            }
        }

        returnBool = false;
        return returnBool;
    }
    #endregion
    #endregion
}
