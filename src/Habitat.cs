/*
 * Represents a clickable habitat holding one or more habitants drawn from a biome, and saves and
 * restores its state. PopulateHabitat or LoadData fills the habitants list and picks the mesh by
 * rarity, and Start then derives rarityTagIndex from the first habitant. OnHabitatLit,
 * TrackHabitat and the Discovered setter keep the habitat's place in the sonar tower manager's
 * scannedHabitats list in step with its IsTaggedBySonar flag. Hover and selection swap materials
 * only while the habitat is lit, and selection opens the habitat panel. Each Habitant advances its
 * own counter on Tick.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class Habitat : ClickableObject, ISaveable
{
    /// <summary>
    /// Invoked by the Discovered setter on every permitted assignment; Deselect clears all
    /// subscribers.
    /// </summary>
    public UnityEngine.Events.UnityAction habitatDiscoveredAction;


    [Header("Habitat Lens")]
    public GameObject habitatLensGameObject;

    public MeshRenderer habitatLensRenderer;

    public Renderer visualObject;

    [Header("Mesh & Materials")]
    public MeshFilter mainMesh;
    public MeshFilter lensMesh;
    public Material defaultMat;
    public Material highlightMat;
    public Material depletedMat;

    public List<Habitant> habitants = new List<Habitant>(0);

    [HideInInspector] public float distanceToSonarTower = Mathf.Infinity;//Habitats hold a reference to the distance of the nearest sonartower. If populations are changed then when attaching the proper buildings the nearest tower needs to be recalculated.

    public bool seenByObservationTower;
    public bool trackedByObservationTower;
    /// <summary>
    /// This is the backing field for Discovered. LoadData writes it directly, so loading neither
    /// invokes habitatDiscoveredAction nor updates the animal definitions.
    /// </summary>
    private bool discovered;

    public bool cannotProduceSamples;

    public bool isDiscoverable = true;

    public bool trapPlacementTriggersThreat;

    [HideInInspector]
    public int rarityTagIndex;

    [Header("Save Load")]
    public SavableEntity savableEntity;
    public int biomeIndex;

    public bool Discovered
    {
        get { return discovered; }
        set 
        {
            if(discovered && !value) { return; } //Can't undiscover a habitat
            discovered = value;
            // Fires even when the value equals the current state, so setting true twice invokes
            // the action twice.
            habitatDiscoveredAction?.Invoke();
            // When the habitat is now discovered, TrackHabitat takes its Discovered branch, which
            // removes the habitat from scannedHabitats and returns before IsTaggedBySonar is
            // touched.
            if (IsTaggedBySonar)
            {
                TrackHabitat(false);
            }
            // Every habitant's animal definition receives the same discovered state.
            for (int i = 0; i < habitants.Count; i++)
            {
                habitants[i].AnimalDefinition.SetDiscovered(value);
            }
        }
    }

    internal override void Awake()
    {
        // Subscribes before base.Awake runs, and OnDestroy removes the same handler.
        onLit.AddListener(OnHabitatLit);
        base.Awake();
    }

    private void OnDestroy()
    {
        onLit.RemoveListener(OnHabitatLit);
    }

    private void OnHabitatLit(bool toggle)
    {
        // Only a lit habitat already queued in scannedHabitats is converted. It gets tagged and
        // leaves the queue, so later lit events do nothing for it.
        if (toggle && SceneReferenceController.SR.sonarTowerManager != null && SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Contains(this))
        {
            IsTaggedBySonar = true;
            SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Remove(this);
        }
    }

    public void Start()
    {
        // Only the first habitant decides the tag. With no habitants an error is logged and
        // rarityTagIndex keeps its value.
        if(habitants.Count > 0)
        {
            switch (habitants[0].AnimalDefinition.animalRarity)
            {
                case AnimalRarity.Abundant:
                    rarityTagIndex = 25;
                    break;
                case AnimalRarity.Common:
                    rarityTagIndex = 26;
                    break;
                case AnimalRarity.Uncommon:
                    rarityTagIndex = 27;
                    break;
                case AnimalRarity.Rare:
                    rarityTagIndex = 28;
                    break;
                default:
                    break;
            }
        }
        else Debug.LogError("No habitants in Habitat");
    }

    public override string GetName()
    {
        if (habitants.Count > 0)
        {
            // Also overwrites objectName, so the stored name follows the first habitant's rarity.
            return objectName = "_Habitat" + habitants[0].AnimalDefinition.animalRarity.ToString();
        }
        else return base.GetName();
    }

    public override void HoverEnter()
    {
        //This prevent the highlight material from being shown off if the lens is not turned on.
        if (!Lit) { return; }

        // While a selection locks the highlight, hovering leaves the material alone.
        if (!lockObjectHighlight)
        {
            if (cannotProduceSamples)
            {
                visualObject.material = depletedMat;
                return;
            }
            else
            {
                visualObject.material = highlightMat;
                return;
            }
        }

    }

    public override void HoverExit()
    {
        if (!lockObjectHighlight)
        {
            visualObject.material = defaultMat;
        }
    }

    public override void Select()
    {
        //This prevent the highlight material from being shown off if the lens is not turned on.
        if (!Lit) { return; }

        base.Select();

        // The depleted material takes precedence over the highlight whenever samples cannot be
        // produced.
        if (cannotProduceSamples)
        {
            visualObject.material = depletedMat;
        }
        else
        {
            visualObject.material = highlightMat;
        }

        // Locking makes HoverEnter and HoverExit ignore the mouse until Deselect unlocks it.
        lockObjectHighlight = true;

        SceneReferenceController.SR.menuController.menuControllerClickableObject.SelectMainPanel(SceneReferenceController.SR.menuController.menuControllerClickableObject.mainSelectionPanels[2]);
        // The panel refresh delegate captures this habitat, so later refreshes redisplay it.
        SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate = () => SceneReferenceController.SR.menuController.menuControllerClickableObject.DisplayHabitatPanel(this);
    }

    public override void Deselect()
    {
        base.Deselect();

        // Dropping every subscriber here means listeners added while the habitat was selected do
        // not survive a deselect.
        habitatDiscoveredAction = null;
        visualObject.material = defaultMat;
        lockObjectHighlight = false;
    }

    public void TrackHabitat(bool track)
    {
        // The observation tower flag is stored whether or not the habitat is discovered.
        trackedByObservationTower = track;

        if (Discovered)//Discovered habitats will no longer produce sonar tower syphon and markers.
        {
            SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Remove(this);
            return;
        }
        else
        {
            if (track)
            {
                SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Add(this);
            }
            else
            {
                SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Remove(this);
            }
        }
        // This line is reached only for undiscovered habitats, where the tag flag then mirrors
        // track.
        IsTaggedBySonar = track;
    }

    public void PopulateHabitat(Biome newBiome, int index)
    {
        Habitant tempHabitant;

        // Choose a habitant based off the distribution in the biome
        if (newBiome.GetHabitantFromDistribution(index, out tempHabitant))
        {
            // Habitants are appended, so a second call adds another habitant and the meshes follow
            // the newest one.
            habitants.Add(tempHabitant);

            // Set the mesh to the appropriate size based on the rarity from the scriptable object
            mainMesh.mesh = SceneReferenceController.SR.terrainGenerator.habitatRarityMeshes[(int)tempHabitant.AnimalDefinition.animalRarity-1];
            // The rarity enum is offset by one: a rarity value of 1 picks mesh index 0. Both the
            // main and lens meshes use the same entry.
            lensMesh.mesh = SceneReferenceController.SR.terrainGenerator.habitatRarityMeshes[(int)tempHabitant.AnimalDefinition.animalRarity - 1];
        }
    }

    public void HabitatTargeted()
    {
        // Targeting starts the threat only when the flag is set and the gather genome task is not
        // yet complete.
        if (trapPlacementTriggersThreat && !SceneReferenceController.SR.threatManager.isGatherGenomeTaskComplete)
        {
            // Trigger Threat
            SceneReferenceController.SR.threatManager.SetStateActive(10,9999,9999,70);
        }
    }

    [System.Serializable]
    public class Habitant
    {
        public AnimalDefinition AnimalDefinition;
        public int MaxPopulation;

        public float captureTime;//Habitant's capture time, this is how long it takes for their population to increase by 1.
        public int counter;

        public event EventHandler<int> OnPopulationChange;
        private int population;
        public int Population 
        { 
            get { return population; }
            set 
            { 
                // Handlers receive the value passed to the setter before clamping. For example,
                // setting 12 with MaxPopulation 10 reports 12 but stores 10.
                OnPopulationChange?.Invoke(this, value);
                population = value;
                // Only the upper bound is enforced; negative values are stored as given.
                if (population >= MaxPopulation) { population = MaxPopulation; }
                
            }
        }

        public bool cannotProduceSamples;

        public Habitant(int ID, int pop, int maxPop)
        {
            AnimalDefinition = SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetAnimalDefinition(ID);
            MaxPopulation = maxPop;
            // MaxPopulation is assigned first so the Population setter clamps a pop above maxPop
            // against the right cap.
            Population = pop;
            captureTime = AnimalDefinition.captureTime;
        }

        public Habitant(int ID, int pop, int maxPop, int _counter)
        {
            AnimalDefinition = SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetAnimalDefinition(ID);
            MaxPopulation = maxPop;
            Population = pop;
            // The extra argument restores a saved Tick counter.
            counter = _counter;
            captureTime = AnimalDefinition.captureTime;
        }

        public void Tick()
        {
            if (cannotProduceSamples)
            {
                return;
            }

            if(Population <= 0)
            {
                return;
            }

            if(Population < MaxPopulation)//If this habitant's population is not full.
            {
                // With captureTime 3 the counter goes 1, then 2, and reaching 3 resets it to 0. It
                // stops advancing while the population is at the cap.
                counter += 1;
                if (counter >= captureTime)//captureRateTime determines how many wave pulses must occur before a habitant can grow in population.
                {
                    counter = 0;
                }
            }
        }
    }

    [System.Serializable]
    public struct SavableEntityData
    {
        public SerializedTransform transform;
        public int[] animalIDs;
        public int[] animalPopulations;
        public int[] animalMaxPopulations;
        public int[] habitantReplenishCounters;
        public bool trackedBySonarTower;
        public bool seenByObservationTower;
        public bool trackedByObservationTower;
        public bool discovered;
        public bool isDiscoverable;
        public int biomeIndex;
        public bool isTaggedBySonarTower;
        public bool hasSnappedBuilding;
        /// <summary>
        /// Nullable so that a record lacking this value loads as false in LoadData.
        /// </summary>
        public bool? cannotProduceSamples;
    }

    public object SaveData()
    {
        int[] animalIDs = new int[habitants.Count];
        int[] animalPopulations = new int[habitants.Count];
        int[] animalMaxPopulations = new int[habitants.Count];
        int[] habitantReplenishCounters = new int[habitants.Count];

        // Fills index i of every array from habitant i, which keeps the arrays aligned for
        // LoadData.
        for (int i = 0; i < habitants.Count; i++)
        {
            animalIDs[i] = habitants[i].AnimalDefinition.animalID;
            animalPopulations[i] = habitants[i].Population;
            animalMaxPopulations[i] = habitants[i].MaxPopulation;
            habitantReplenishCounters[i] = habitants[i].counter;
        }

        return new SavableEntityData
        {
            transform = new SerializedTransform(transform),
            animalIDs = animalIDs,
            animalPopulations = animalPopulations,
            animalMaxPopulations = animalMaxPopulations,
            habitantReplenishCounters = habitantReplenishCounters,
            seenByObservationTower = seenByObservationTower,
            trackedByObservationTower = trackedByObservationTower,
            discovered = discovered,
            isDiscoverable = isDiscoverable,
            biomeIndex = biomeIndex,
            isTaggedBySonarTower = IsTaggedBySonar,
            hasSnappedBuilding = hasSnappedBuilding,
            cannotProduceSamples = cannotProduceSamples,
        };
    }

    public void LoadData(object loadData)
    {
        // The argument must be a boxed SavableEntityData; any other type makes the cast throw.
        SavableEntityData habitatData = (SavableEntityData)loadData;
        
        SYLALIAUtilities.DeserializeTransform(transform, habitatData.transform);
        seenByObservationTower = habitatData.seenByObservationTower;
        trackedByObservationTower = habitatData.trackedByObservationTower;
        discovered = habitatData.discovered;
        isDiscoverable = habitatData.isDiscoverable;
        biomeIndex = habitatData.biomeIndex;
        // Replaces any existing habitants rather than merging, sized to the saved ID count.
        habitants = new List<Habitant>(habitatData.animalIDs.Length);
        // Assigned directly instead of through TrackHabitat, so scannedHabitats is not updated
        // here.
        IsTaggedBySonar = habitatData.isTaggedBySonarTower;
        hasSnappedBuilding = habitatData.hasSnappedBuilding;
        this.cannotProduceSamples = habitatData.cannotProduceSamples ?? false;

        // animalIDs drives the loop, so the other three arrays must be at least as long.
        for (int i = 0; i < habitatData.animalIDs.Length; i++)
        {
            habitants.Add(new Habitant(habitatData.animalIDs[i], habitatData.animalPopulations[i], habitatData.animalMaxPopulations[i], habitatData.habitantReplenishCounters[i]));

            // Habitats flagged to trigger threats keep their own meshes. Otherwise the mesh
            // follows each habitant in turn, and the last one wins.
            if (!trapPlacementTriggersThreat)
            {
                // Set the mesh to the appropriate size based on the rarity from the scriptable object
                mainMesh.mesh = SceneReferenceController.SR.terrainGenerator.habitatRarityMeshes[(int)habitants[i].AnimalDefinition.animalRarity-1];
                lensMesh.mesh = SceneReferenceController.SR.terrainGenerator.habitatRarityMeshes[(int)habitants[i].AnimalDefinition.animalRarity - 1];
            }
        }

        // Reparents the loaded habitat under the resource scene parent.
        transform.SetParent(SceneReferenceController.SR.objectPlacement.resourceSceneParentTransform);

        // Also, habitats need to be discoverable by the player thing.
        SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats.Add(this);
    }
}
