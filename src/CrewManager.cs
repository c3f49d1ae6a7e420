/*
 * Owns the crew roster of the scene. It spawns and clones crew records, fetches a pooled visual
 * for each, and runs three repeating coroutines that consume food, recompute vitals and apply air
 * quality damage. Health is not kept as a running total: each vitals tick rebuilds it as the
 * maximum minus several per-crew affector values, which the food, air, insomnia and injury code
 * raise or lower. Hungry crew join a queue that ProcessFood serves from high quality food first,
 * then low quality food. Crew at zero health or oxygen go to the death manager, and
 * RemoveAllDeadCrew detaches whatever is staged for removal and triggers a loss when the roster is
 * empty. Initialise must run before any spawning, since GenerateNewCrew reads the vital
 * definitions and name pools it builds, and SaveData/LoadData carry the roster through a
 * serializable struct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Pathfinding;
using SLua;
using UnityEngine;

/// <summary>
/// Marked CustomLuaClass for SLua, and Initialise also publishes this instance as the Lua global
/// crewManager, so scripts can reach its public members.
/// </summary>
[CustomLuaClass]
public class CrewManager : MonoBehaviour, ISaveable, IInitialise
{
    #region Critical Gameplay Variables

    /// <summary>
    /// Summary counters rebuilt from allCrew at the end of every CheckCrewVitals pass, so between
    /// passes they can lag the lists. injuredCrew is not in the save struct, so after a load it
    /// holds its default until the first pass.
    /// </summary>
    [Header("Crew Information")] public int totalCrew;
    public int unemployedCrew;
    public int employedCrew;
    public int injuredCrew;

    /// <summary>
    /// Written into SaveEntityData as testInt1 and testInt2 and read back in LoadData, where a
    /// missing nullable value is replaced by a fixed fallback.
    /// </summary>
    public int? testSave1NullableProp;
    public int testSave2NonNullableProp;

    [Header("Sub Managers")]
    // sub managers
    public CrewNavigationManager crewNavigationManager;
    public CrewStateManager crewStateManager;
    public CrewManagerUtilities crewManagerUtilities;
    public CrewObjectPoolManager crewObjectPoolManager;
    public CrewAssignmentManager crewAssignmentManager;
    public CrewDeathManager crewDeathManager;

    [Header("Crew")] 
    //Crew
    public int numberOfStartingCrew;

    /// <summary>
    /// Live roster that every loop in this class walks. Crew join it in AddCrew,
    /// AddedGeneticallyModifiedCrew and LoadData, and within this class they leave it in
    /// RemoveAllDeadCrew.
    /// </summary>
    [Header("Crew Lists")] public ObservableCollection<Crew> allCrew = new ObservableCollection<Crew>();
    public ObservableCollection<Crew> allDeadCrew = new ObservableCollection<Crew>();
    /// <summary>
    /// Staging list drained by RemoveAllDeadCrew, which detaches roles and the pooled object before
    /// dropping each entry from allCrew.
    /// </summary>
    public List<Crew> deadCrewToBeRemoved = new List<Crew>();
    /// <summary>
    /// Temporary buffer that the employment count helpers overwrite; its contents only mean
    /// something inside those calls.
    /// </summary>
    private List<Crew> allEmployedCrew = new List<Crew>();
    /// <summary>
    /// Unemployed crew without duplicates, maintained by TryAddCrewMemberToUnemployedList and
    /// SuspendCrew, and saved as crewRefUID strings rather than whole records.
    /// </summary>
    [SerializeField] public List<Crew> allUnemployedCrew = new List<Crew>();

    [SerializeField] public Transform crewParent;
    [SerializeField] private GameObject crewPrefab;
    public List<Sprite> allCrewSprites = new List<Sprite>();
    /// <summary>
    /// Name pools filled by PopulateCrewNames from Lua tables or built-in defaults. GenerateNewCrew
    /// indexes them at random, so both must be non-empty before any crew are generated.
    /// </summary>
    private List<string> allFirstName = new List<string>();
    private List<string> allLastName = new List<string>();

    [SerializeField] [Header("Materials")] private Material crewSilhouette;
    [SerializeField] private Material crewXrayMaterial;
    /// <summary>
    /// Both arrays have two slots, and Initialise sets both slots of each to the same material.
    /// </summary>
    [HideInInspector] public Material[] crewDefaultMaterials = new Material[2];
    [HideInInspector] public Material[] xrayMaterials = new Material[2];

    /// <summary>
    /// Objective flags. The zero-mutation pair is set in GenerateNewCrew when a clone has no
    /// lifespan. Of the four, only hasClonedGeneralist is written to and restored from the save
    /// struct.
    /// </summary>
    [Header("Objectives")] public bool hasClonedGeneralist;
    public bool hasCloneSpecialist;
    public bool hasClonedZeroMutationGeneralist;
    public bool hasClonedZeroMutationSpecialist;

    //Add Here to add Extra Vitals
    #endregion

    #region Crew Vital Variables

    [Header("Crew Vital ID's")]
    public const int HEALTH = 1;
    /// <summary>
    /// These ids key each crew's vitalValues. GenerateNewCrew adds one entry per definition under
    /// that definition's id, and the rest of this class looks values up by these constants.
    /// </summary>
    public const int HUNGER = 2;
    public const int OXYGEN = 3;
    public const int SANITY = 4;

    /// <summary>
    /// Built in Initialise and shared by all crew. GenerateNewCrew rewrites defaultAmount on these
    /// shared objects, so a rewrite only affects crew generated afterwards.
    /// </summary>
    public List<Vital> vitalDefinitions;
    
    [Header("Crew Vital Variables")]
    //Specific Effects all should be contained in different vitals
    public float crewIncapacitatedHealthThreshold;
    /// <summary>
    /// Once hunger is below hungryThreshold, DecreaseHungerVital queues a food request. The
    /// comparison uses the value from before that tick's drop.
    /// </summary>
    public int hungryThreshold;
    public int hungerDepleteBaseAmount;
    /// <summary>
    /// Hunger restored per unit of food. ProcessFood divides the missing hunger by this to find how
    /// many units a crew needs, so it must be non-zero.
    /// </summary>
    public int foodEatenHungerBaseAmount;
    /// <summary>
    /// noFoodHealthDecrease is added to a starving crew's NoFoodHealthAffector each food tick and
    /// subtracted whenever they eat. The two low quality values push LowQualityFoodHealthAffector
    /// up for low quality meals and down for high quality ones.
    /// </summary>
    public float noFoodHealthDecrease;
    public float lowQualityFoodHealthDecrease;
    public float lowQualityFoodHealthIncrease;

    public int lowSanityThreshold = 15;

    /// <summary>
    /// Cleared and refilled on each CheckCrewFood with the crew whose hunger reached zero that
    /// tick.
    /// </summary>
    [Header("Starving Crew References")]
    private List<Crew> starvingCrew = new List<Crew>();

    #endregion

    #region Messages

    [SerializeField] [Header("Messages")] public MessageObject crewMurderedMessage;
    [SerializeField] public MessageObject lowOnSuppliesMessage;

    #endregion

    # region Events

    /// <summary>
    /// Count events carry the current number. The specialist, total, employed, unemployed and
    /// injured counts are all raised together at the end of every CheckCrewVitals pass.
    /// </summary>
    public event EventHandler<int> TotalCrewEventHandler;
    public event EventHandler<int> UnemployedCrewEventHandler;
    public event EventHandler<int> EmployedCrewEventHandler;
    public event EventHandler<int> InjuredCrewEventHandler;
    public event EventHandler<int> GeneralistCrewEventHandler;
    public event EventHandler<int> ScientistCrewEventHandler;
    public event EventHandler<int> EngineerCrewEventHandler;
    public event EventHandler<int> ExplorerCrewEventHandler;
    public event EventHandler<int> WorshiperCrewEventHandler;
    /// <summary>
    /// Objective events carry the flag's value and are raised from the cloning code below.
    /// </summary>
    public event EventHandler<bool> HasClonedGeneralist;
    public event EventHandler<bool> HasClonedZeroMutationGeneralist;
    public event EventHandler<bool> HasClonedSpecialist;
    public event EventHandler<bool> HasClonedZeroMutationSpecialist;

    /// <summary>
    /// Raised by the housing and recreation checks with the number of crew whose assigned building
    /// is fully functional.
    /// </summary>
    public event EventHandler<int> HousedCrewEventHandler;
    public event EventHandler<int> RecreationalCrewEventHandler;

    #endregion

    /// <summary>
    /// Read-only view of the serialized maxMutatedLifespan, which defaults to 60.
    /// </summary>
    public float MaxMutatedLifespan
    {
        get { return maxMutatedLifespan; }
    }

    /// <summary>
    /// Order matters here. The vital definitions and name pools must exist before StartingCrew,
    /// because GenerateNewCrew reads both. The coroutines start only after the first crew exist,
    /// and the day change subscription drives DayChanged's insomnia adjustment.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        // New Vital objects are built on every call, so any defaultAmount written during earlier
        // generation is discarded.
        vitalDefinitions = new List<Vital>
        {
            new HealthVital(),
            new HungerVital(),
            new OxygenVital(),
            new SanityVital()
        };

        //Makes this Class available as a lua global
        LuaController.lua.state["crewManager"] = this;

        //sets material
        crewDefaultMaterials[0] = crewSilhouette;
        crewDefaultMaterials[1] = crewSilhouette;

        xrayMaterials[0] = crewXrayMaterial;
        xrayMaterials[1] = crewXrayMaterial;

        PopulateCrewNames();

        //Set Crew
        StartingCrew();
        // Starts the food, vitals and air loops; each waits one full delay before its first pass.
        ToggleCoroutines(true);

        //Add menu crew vitals
        SceneReferenceController.SR.menuController.menuControllerClickableObject.InitCrewVitals();

        // Subscribed with +=, so if Initialise ran twice, DayChanged would run twice per day
        // change.
        SceneReferenceController.SR.dayCycleController.OnDayChange += DayChanged;
    }

    /// <summary>
    /// Spawns crew only for a new game; when loading from a save, allCrew is filled by LoadData
    /// instead. The tutorial always uses numberOfStartingCrew.
    /// </summary>
    public void StartingCrew()
    {
        if (!SceneReferenceController.SR.gameController.loadedFromSaveFile)
        {
            if (SceneReferenceController.SR.persistantController.isTutorialSelected)
            {
                AddCrew(numberOfStartingCrew, CrewSpecialistType.Generalist);
            }
            else
            {
                // The null-conditional chain yields null when Game.current or its scenarioSettings
                // is missing, and ?? then falls back to numberOfStartingCrew.
                AddCrew(Game.current?.scenarioSettings?.scenarioStartingCrew ?? numberOfStartingCrew, CrewSpecialistType.Generalist);
            }
        }
    }

    #region Toggle Coroutines

    /// <summary>
    /// Setting a flag false ends its loop the next time that loop wakes and checks it; no coroutine
    /// is stopped directly. Each call with true starts three more coroutines. If the old loops have
    /// not yet woken and seen false, they keep running alongside the new ones.
    /// </summary>
    public void ToggleCoroutines(bool toggle)
    {
        if (toggle == true)
        {
            crewConsumingFood = true;
            checkingCrewVitals = true;

            crewCheckAirQuality = true;
            StartCoroutine(RepeatedCrewConsumeFood());
            StartCoroutine(RepeatedCheckCrewVitals());
            StartCoroutine(RepeatedCrewAirQualityCheck());
        }
        else
        {
            crewConsumingFood = false;
            checkingCrewVitals = false;
            crewCheckAirQuality = false;
        }
    }

    #endregion

    #region Crew Spawning

    /// <summary>
    /// Spawns numOfCrew generalist-style records of the given specialist type. Each one goes
    /// through the same sequence: generate, assign to the central hub, set the location, fetch a
    /// pooled object, then add to allCrew. A count of zero or less adds nothing.
    /// </summary>
    public void AddCrew(int numOfCrew, CrewSpecialistType crewSpecialistType)
    {
        for (int i = 0; i < numOfCrew; i++)
        {
            Crew newCrew = new Crew();
            GenerateNewCrew(newCrew);

            newCrew.crewSpecialistType = crewSpecialistType;

            //Spawn at the central hub
            crewAssignmentManager.AssignCrewToCentralHub(newCrew, false);
            // Sets currentBuildingModule to the hub before the visual is fetched, whatever the
            // assignment call left there.
            newCrew.currentBuildingModule = SceneReferenceController.SR.buildingManager.centralHubModule;
            //Get crew object
            crewObjectPoolManager.GetCrewObject(newCrew);

            allCrew.Add(newCrew);

            // Cleared once the crew is in allCrew, so every new member starts without a workplace.
            newCrew.SetWorkplaceBuildingModule(null);
        }

        // Runs once after the whole batch, including when no crew were added.
        SceneReferenceController.SR.menuController.menuControllerCrewManagement.ApplyDropdownFilter();
    }

    /// <summary>
    /// Same spawn steps as AddCrew for a single clone, except that GenerateNewCrew receives the
    /// template and genomes. The specialist type, resource effects and lifespan therefore come from
    /// the genetic modification controller. The clone starts at the central hub, and the method
    /// returns the new record.
    /// </summary>
    public Crew AddedGeneticallyModifiedCrew(Crew selectedCrewMemberForCloning, List<GenomeData> listOfGenomesUsedInCloneBatch, BuildingModule buildingToSpawnIn, bool displayNotification = true)
    {
        Crew _cloneCrew = new Crew();

        GenerateNewCrew(_cloneCrew, selectedCrewMemberForCloning, listOfGenomesUsedInCloneBatch, buildingToSpawnIn);
        
        //spawn cloned crew at Central Hub
        crewAssignmentManager.AssignCrewToCentralHub(_cloneCrew, false);
        _cloneCrew.currentBuildingModule = SceneReferenceController.SR.buildingManager.centralHubModule;
        //Get crew object
        crewObjectPoolManager.GetCrewObject(_cloneCrew);

        allCrew.Add(_cloneCrew);

        _cloneCrew.SetWorkplaceBuildingModule(null);

        // Each of these two events is raised only when its flag is already true. This method sets
        // neither flag, so a false flag means no event.
        if (hasCloneSpecialist)
        {
            HasClonedSpecialist?.Invoke(this, hasCloneSpecialist);
        }

        if (hasClonedGeneralist)
        {
            HasClonedGeneralist?.Invoke(this, hasClonedGeneralist);
        }

        // With false, no alert panel is shown for this clone.
        if(displayNotification)
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(_cloneCrew, OutcomePanels.Cloning);

        return _cloneCrew;
    }
    
    
    /// <summary>
    /// Plain spawn: a null template and null genomes select the non-clone branch, which places the
    /// crew at the central hub.
    /// </summary>
    public void GenerateNewCrew(Crew newCrew)
    {
        GenerateNewCrew(newCrew, null, null, null);
    }
    
    /// <summary>
    /// Fills a blank Crew with a new GUID, a random appearance and name, one VitalInstance per
    /// definition, and tracking fields reset to defaults. Clone mode is chosen only when both the
    /// genome list and the template are non-null; if either is null, the crew is generated as a
    /// normal spawn.
    /// </summary>
    public void GenerateNewCrew(Crew newCrew, Crew selectedCrewMemberForCloning, List<GenomeData> listOfGenomesUsedInCloneBatch, BuildingModule buildingToSpawnIn)
    {
        newCrew.iCurrentState = crewStateManager.crewIdleState;
        newCrew.crewRefUID = Guid.NewGuid().ToString();
        // Integer Random.Range excludes its upper bound, so the body type is 0, 1 or 2 and the
        // skin material index set below is 0 or 1.
        newCrew.crewBodyTypeIndex = UnityEngine.Random.Range(0, 3);
        newCrew.crewDescription = "";
        // Name and sprite picks use the same exclusive bound. An empty name pool makes Range(0, 0)
        // return 0, and indexing the empty list then fails.
        newCrew.crewFirstName = allFirstName[UnityEngine.Random.Range(0, allFirstName.Count)];
        newCrew.crewLastName = allLastName[UnityEngine.Random.Range(0, allLastName.Count)];
        newCrew.crewSpriteIndex = UnityEngine.Random.Range(0, allCrewSprites.Count);

        //Set crew vitals
        for (int i = 0; i < vitalDefinitions.Count; i++)
        {
            //Default Vital Random Ranges
            if (vitalDefinitions[i].id == HUNGER)
            {
                // Re-rolled on the shared definition for every crew, so each crew starts with its
                // own hunger. The float roll between 80 and 100 is truncated, so 93.7 becomes 93.
                vitalDefinitions[i].defaultAmount = (int)UnityEngine.Random.Range(80f, 100f);
            }
            if (vitalDefinitions[i].id == OXYGEN)
            {
                // Oxygen always starts full at 100.
                vitalDefinitions[i].defaultAmount = 100;
            }

            // Current and max both start at the default, so every vital begins full. The
            // definition's multiplier becomes the instance's rate, which DecreaseHungerVital later
            // reads as decreaseMultiplier.
            newCrew.vitalValues.Add(vitalDefinitions[i].id, new VitalInstance(vitalDefinitions[i].id,
                vitalDefinitions[i].defaultAmount, vitalDefinitions[i].defaultAmount, vitalDefinitions[i].decreaseMultiplyer));
        }

        //If these are being populated, they are cloning based on another crew, if they are null they are just created as a normal crew
        if (listOfGenomesUsedInCloneBatch != null && selectedCrewMemberForCloning != null)
        {
            SceneReferenceController.SR.geneticModificationController.SetCloneSpecialistType(listOfGenomesUsedInCloneBatch, newCrew);
            SceneReferenceController.SR.geneticModificationController.SetCloneResourceEffects(newCrew, SceneReferenceController.SR.cloningManager.genomeEffectsToAdd);

            // Read after SetCloneSpecialistType, so the specialist test below sees the clone's new
            // type.
            newCrew.crewLifespan = SceneReferenceController.SR.geneticModificationController.CalculateCrewLifeSpan();

            // Any value above -1 switches on the countdown in CheckCrewLifespan. A value of -1 or
            // lower means no lifespan, which counts as a zero-mutation clone and sets the
            // generalist or specialist objective flag depending on the type.
            if (newCrew.crewLifespan > -1) newCrew.hasLifespan = true;
            else if(newCrew.crewSpecialistType == CrewSpecialistType.Generalist)
            {
                hasClonedZeroMutationGeneralist = true;
                HasClonedZeroMutationGeneralist?.Invoke(this, hasClonedZeroMutationGeneralist);
            }
            else
            {
                hasClonedZeroMutationSpecialist = true;
                HasClonedZeroMutationSpecialist?.Invoke(this, hasClonedZeroMutationSpecialist);
            }

        }
        else
        {
            // Only normal spawns set the hub here; clones get it from AddedGeneticallyModifiedCrew
            // right after generation.
            newCrew.currentBuildingModule = SceneReferenceController.SR.buildingManager.centralHubModule;
        }

        //Set tracking
        newCrew.destinationBuildingModule = null;

        // No residence, an identity rotation and floor 0 mean every new crew starts unhoused on
        // the ground floor, which DayChanged treats as unhoused.
        newCrew.crewResidentialRole = null;

        newCrew.crewLastViewedRotation = Quaternion.identity;

        newCrew.crewSkinMaterialIndex = UnityEngine.Random.Range(0, 2);

        newCrew.currentCrewFloor = 0;
    }

    public void RemoveAllCrewFromBuilding(BuildingModule buildingModule)
    {
        crewAssignmentManager.RemoveAllCrewFromBuilding(buildingModule);
    }

    /// <summary>
    /// Takes a crew member out of both pools. If they hold a workplace role they leave it through
    /// the assignment manager, and they are then dropped from allUnemployedCrew. A crew not in that
    /// list is left as is.
    /// </summary>
    public void SuspendCrew(Crew crew)
    {
        if (crew.crewWorkplaceRole != null)
        {
            crewAssignmentManager.RemoveCrewFromBuilding(crew, crew.crewWorkplaceRole.buildingModule, false, true, false);
        }

        if (allUnemployedCrew.Contains(crew))
        {
            allUnemployedCrew.Remove(crew);
        }
    }

    /// <summary>
    /// Reverses SuspendCrew: the crew goes back on the unemployed list and then leaves their
    /// submarine role, so crewSubmarineRole must be non-null when this is called.
    /// </summary>
    public void UnsuspendCrew(Crew crew)
    {
        TryAddCrewMemberToUnemployedList(crew);

        crew.crewSubmarineRole.RemoveCrewFromRole(false, true);
    }

    /// <summary>
    /// Returns true after adding. A duplicate is logged as an error, leaves the list unchanged and
    /// returns false.
    /// </summary>
    public bool TryAddCrewMemberToUnemployedList(Crew crew)
    {
        if (!allUnemployedCrew.Contains(crew))
        {
            allUnemployedCrew.Add(crew);

            return true;
        }

        //Should never happen
        Debug.LogError($"Trying to add {crew.crewFirstName} {crew.crewLastName} to unemployed list when they are already in the list.");
        return false;
    }

    #endregion

    #region Crew Vitals

    /// <summary>
    /// Each loop yields once before its first pass and then repeats while its flag is true. The
    /// flag is checked right after each wait, so once it is seen false no further pass runs.
    /// </summary>
    private bool checkingCrewVitals = true;
    /// <summary>
    /// Cached WaitForSeconds objects are reused on every iteration: vitals every 4 s, food every 4
    /// s, air quality every 8 s.
    /// </summary>
    readonly WaitForSeconds checkVitalsDelay = new WaitForSeconds(4f);
    public IEnumerator RepeatedCheckCrewVitals()
    {
        yield return checkVitalsDelay;
        while (checkingCrewVitals == true)
        {
            CheckCrewVitals();
            yield return checkVitalsDelay;
        }
    }
    private bool crewConsumingFood = true;

    public const float consumeFoodDelayValue = 4f;
    readonly WaitForSeconds consumeFoodDelay = new WaitForSeconds(4f);

    public IEnumerator RepeatedCrewConsumeFood()
    {
        yield return consumeFoodDelay;
        while (crewConsumingFood == true)
        {
            CheckCrewFood();
            yield return consumeFoodDelay;
        }
    }

    private bool crewCheckAirQuality = true;
    readonly WaitForSeconds checkAirQualityDelay = new WaitForSeconds(8f);

    public IEnumerator RepeatedCrewAirQualityCheck()
    {
        yield return checkAirQualityDelay;
        while (crewCheckAirQuality == true)
        {
            // Walks allCrew from the end. AirQualityDamage dereferences currentBuildingModule, so
            // every crew must have one when this pass runs.
            for (int i = allCrew.Count - 1; i >= 0; i--)
            {
                AirQualityDamage(allCrew[i]);
            }

            yield return checkAirQualityDelay;
        }
    }

    /// <summary>
    /// One vitals tick, wrapped by the Lua hooks PopulationConsumeFoodStart and
    /// PopulationConsumeFoodExit. For each crew it rebuilds health, then chooses one of three
    /// paths: death, oxygen death, or an incapacitation check. Afterwards it purges staged dead
    /// crew, recounts the summary fields and raises every count event.
    /// </summary>
    public void CheckCrewVitals()
    {

        LuaController.RunHookScriptFunction("PopulationConsumeFoodStart");

        for (int i = allCrew.Count - 1; i >= 0; i--)
        {
            allCrew[i].vitalValues.TryGetValue(HEALTH, out var health);

            // Rebuilt from scratch each tick rather than accumulated. For example, with a max of
            // 100 and affectors of 10 (food), 5 (air), 0 (injury), 20 (no food), 0 (no oxygen) and
            // 4 (insomnia), health becomes 61.
            health.currentValue = health.maxValue - allCrew[i].LowQualityFoodHealthAffector - allCrew[i].LowQualityAirHealthAffector - allCrew[i].InjuryHealthAffector - allCrew[i].NoFoodHealthAffector - allCrew[i].NoOxygenHealthAffector - allCrew[i].InsomniaHealthAffector;

            if (health.currentValue <= 0)
            {
                //Get Death Type
                CrewDeathType deathType = CrewDeathType.Unknown;
                // The cause comes from the most recent affector alone; any value not listed leaves
                // the death type as Unknown.
                switch (allCrew[i].mostRecentHealthAffecter)
                {
                    case CrewHealthAffector.LowQualityFood:
                        deathType = CrewDeathType.Malnourishment;
                        break;
                    case CrewHealthAffector.LowQualityAir:
                        deathType = CrewDeathType.Pollution;
                        break;
                    case CrewHealthAffector.Insomnia:
                        deathType = CrewDeathType.Insomnia;
                        break;
                    case CrewHealthAffector.Injury:
                        deathType = CrewDeathType.Injury;
                        break;
                    case CrewHealthAffector.NoFood:
                        deathType = CrewDeathType.Starvation;
                        break;
                    case CrewHealthAffector.NoOxygen:
                        deathType = CrewDeathType.Suffocation;
                        break;
                    default:
                        break;
                }

                // Clamped to 0 before KillCrew, so negative health from stacked affectors is not
                // passed on.
                health.currentValue = 0;
                crewDeathManager.KillCrew(allCrew[i], deathType);
            }
            else
            {
                //Update Oxygen levels
                if (allCrew[i].currentBuildingModule != null)
                {
                    // Crew without a current building skip the oxygen update, so their oxygen
                    // neither refills nor drains this tick.
                    UpdateIndividualCrewOxygen(allCrew[i], health);
                }

                //Get Oxygen vital
                allCrew[i].vitalValues.TryGetValue(OXYGEN, out var oxygen);

                // Reached only by crew whose health is still above zero; empty oxygen kills them
                // as suffocation regardless of health.
                if (oxygen.currentValue <= 0)
                {
                    oxygen.currentValue = 0;

                    crewDeathManager.KillCrew(allCrew[i], CrewDeathType.Suffocation);
                }
                else
                {
                    //Incapacitated stuff
                    if (health.currentValue > 0 && (int)health.currentValue <= (int)crewIncapacitatedHealthThreshold && allCrew[i].IsCrewMemberIncapacitated == false)
                    {
                        // Both sides are truncated to int before comparing: with a threshold of
                        // 30.7 and health of 30.9, 30 <= 30 incapacitates. The flag is set only
                        // once per episode, and the crew loses any workplace role at that moment.
                        allCrew[i].IsCrewMemberIncapacitated = true;

                        if (allCrew[i].crewWorkplaceRole != null)
                            allCrew[i].crewWorkplaceRole.RemoveCrewFromRole(false, true);
                    }
                    
                    // Checked every tick, so an incapacitated crew who is not yet a patient keeps
                    // asking the hospital for a treatment slot until one is given.
                    if (allCrew[i].IsCrewMemberIncapacitated == true && allCrew[i].isPatient == false)
                    {
                        SceneReferenceController.SR.hospitalManager.FindAvailableTreatmentSlot(allCrew[i]);
                        
                    }
                }
            }
        }

        // Clears whatever is staged for removal before recounting, so the counts and events below
        // exclude those crew.
        RemoveAllDeadCrew();

        //Update UI events
        totalCrew = allCrew.Count;
        employedCrew = GetEmployedCrewAmount();
        unemployedCrew = GetUnemployedCrewAmount();
        injuredCrew = GetInjuredCrewAmount();

        //Update crew specialist events
        int amount = allCrew.Where(x => x.crewSpecialistType == CrewSpecialistType.Generalist).ToList().Count;
        // Each specialist count is its own pass over allCrew, and the events fire even when the
        // count is unchanged.
        GeneralistCrewEventHandler?.Invoke(this, amount);

        amount = allCrew.Where(x => x.crewSpecialistType == CrewSpecialistType.Scientist).ToList().Count;
        ScientistCrewEventHandler?.Invoke(this, amount);

        amount = allCrew.Where(x => x.crewSpecialistType == CrewSpecialistType.Engineer).ToList().Count;
        EngineerCrewEventHandler?.Invoke(this, amount);

        amount = allCrew.Where(x => x.crewSpecialistType == CrewSpecialistType.Explorer).ToList().Count;
        ExplorerCrewEventHandler?.Invoke(this, amount);

        TotalCrewEventHandler?.Invoke(this, totalCrew);
        EmployedCrewEventHandler?.Invoke(this, employedCrew);
        UnemployedCrewEventHandler?.Invoke(this, unemployedCrew);
        InjuredCrewEventHandler?.Invoke(this, injuredCrew);

        LuaController.RunHookScriptFunction("PopulationConsumeFoodExit");
    }

    /// <summary>
    /// Runs each definition's before, update and after hooks, completing one vital for all crew
    /// before moving to the next vital. Crew with no instance under that id are skipped.
    /// </summary>
    public void UpdateCrewVitalsWithLua()
    {
        for (int j = 0; j < vitalDefinitions.Count; j++)
        {
            for (int i = 0; i < allCrew.Count; i++)
            {
                allCrew[i].vitalValues.TryGetValue(vitalDefinitions[j].id, out VitalInstance vitalInstance);

                if (vitalInstance != null)
                {
                    vitalDefinitions[j].VitalBeforeUpdate(vitalInstance);
                    vitalDefinitions[j].VitalUpdate(allCrew[i], vitalInstance);
                    vitalDefinitions[j].VitalAfterUpdate(vitalInstance);
                }
            }
        }
    }

    /// <summary>
    /// Oxygen gains 5 per call when the building's current oxygen meets its requirement or the crew
    /// is walking to a building; otherwise it loses 1. The result is clamped to 0..max. Losing 1
    /// per 4 s vitals tick, a full 100 drains in 100 ticks, about 400 seconds. Returns the new
    /// value, or 0 when the crew has no oxygen vital.
    /// </summary>
    private float UpdateIndividualCrewOxygen(Crew crew, VitalInstance crewHealth)
    {
        crew.vitalValues.TryGetValue(OXYGEN, out var crewOxygen);

        if (crewOxygen != null)
        {
            if (crew.currentBuildingModule.CurrentOxygen >= crew.currentBuildingModule.RequiredOxygen)
            {
                crewOxygen.currentValue += 5;
            }
            else if (crew.iCurrentState == crewStateManager.crewMovingToBuilding)
            {
                crewOxygen.currentValue += 5;
            }
            else
            {
                crewOxygen.currentValue -= 1;//make this 1 as the amount of oxygen affects the time to fully deplete, so 2 and 1 oxigen do not have the same result
            }

            crewOxygen.currentValue = Mathf.Clamp(crewOxygen.currentValue, 0, crewOxygen.maxValue);

            return crewOxygen.currentValue;
        }

        return 0;
    }

    /// <summary>
    /// Runs on the 8 s air loop. Safe air lowers LowQualityAirHealthAffector by
    /// lowQualityAirHealthDecrease, while Unsafe and Dangerous both raise it by that same amount.
    /// Any other threshold value leaves it unchanged.
    /// </summary>
    void AirQualityDamage(Crew crew)
    {
        OxygenManager.AirQualityThresholds airQualityThreshold = SceneReferenceController.SR.oxygenManager.CalculateAirQualityThreshold(crew.currentBuildingModule.CurrentAirQuality);
        switch (airQualityThreshold)
        {
            case OxygenManager.AirQualityThresholds.Safe:
                crew.LowQualityAirHealthAffector -= lowQualityAirHealthDecrease;
                break;
            case OxygenManager.AirQualityThresholds.Unsafe:
                crew.LowQualityAirHealthAffector += lowQualityAirHealthDecrease;
                break;
            case OxygenManager.AirQualityThresholds.Dangerous:
                crew.LowQualityAirHealthAffector += lowQualityAirHealthDecrease;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Step applied per air quality pass for each crew; defaults to 1.
    /// </summary>
    public float lowQualityAirHealthDecrease = 1;

    /// <summary>
    /// Per day change, crew with neither a residence nor a patient role gain 2
    /// InsomniaHealthAffector, and housed non-patients lose 2. Patients are left unchanged whether
    /// or not they are housed.
    /// </summary>
    public void DayChanged(object o, int value)
    {
        for (int i = 0; i < allCrew.Count; i++)
        {
            if (allCrew[i].crewResidentialRole == null
                && allCrew[i].crewPatientRole == null)
            {
                allCrew[i].InsomniaHealthAffector += 2;
            }
            else if (allCrew[i].crewPatientRole == null)
            {
                allCrew[i].InsomniaHealthAffector -= 2;
            }
        }
    }

    #region Crew Food Health

    /// <summary>
    /// Food tick. Crew are sorted by lowest hunger first, and ties go to the higher
    /// LowQualityFoodHealthAffector. This order decides who enqueues a food request first within
    /// this tick, and the queue is served in that order. Starving crew take damage before the queue
    /// is processed.
    /// </summary>
    private void CheckCrewFood()
    {
        starvingCrew.Clear();

        //Order crew by hungriest and increase hunger for each
        List<Crew> tempList = allCrew.OrderBy(x => x.vitalValues[HUNGER].currentValue).ThenByDescending(x => x.LowQualityFoodHealthAffector).ToList();


        // God mode only skips the hunger drop; requests already queued are still served by
        // ProcessFood below.
        if (DeveloperMode.DM.godMode == false)
        {
            for (int i = 0; i < tempList.Count; i++)
            {
                DecreaseHungerVital(tempList[i]);
            }
        }

        //Process the starving crew
        if (starvingCrew.Count > 0)
            StarvingCrewTakeDamage(starvingCrew);

        ProcessFood();
    }

    /// <summary>
    /// The drop is hungerDepleteBaseAmount times the instance multiplier, and it is halved by
    /// default once hunger is below hungerSlowdownThreshold. For example, with a base of 2, a
    /// multiplier of 1 and hunger at 40, the factor is 0.5 and hunger falls to 39.
    /// </summary>
    private void DecreaseHungerVital(Crew crew)
    {
        crew.vitalValues.TryGetValue(HUNGER, out var crewHunger);

        float decreaseValue = crewHunger.decreaseMultiplier;

        if (crewHunger.currentValue < hungerSlowdownThreshold)
        {
            decreaseValue *= hungerDropPercentage;
        }

        // Both branches subtract the same amount; the lower branch also queues a food request.
        if (crewHunger.currentValue >= hungryThreshold)
        {
            crewHunger.currentValue -= hungerDepleteBaseAmount * decreaseValue;
        }
        else if (crewHunger.currentValue < hungryThreshold)
        {
            crewHunger.currentValue -= hungerDepleteBaseAmount * decreaseValue; ;
            RequestFood(crew);
        }

        // Clamped at zero and marked as starving for this tick; CheckCrewFood then applies
        // starvation damage.
        if (crewHunger.currentValue <= 0)
        {
            crewHunger.currentValue = 0;
            starvingCrew.Add(crew);
        }
    }

    /// <summary>
    /// FIFO queue of crew waiting to eat, without duplicates. Entries left when food runs out stay
    /// queued for later ticks.
    /// </summary>
    public Queue<Crew> foodRequests = new Queue<Crew>();

    [Tooltip("The activation point in which the slowdown will occur e.g. 'var = 45' The slowdown effect will take place when crew hunger is below 45 percent.")]
    [Range(0, 100)]
    [SerializeField] public float hungerSlowdownThreshold = 45;

    [Tooltip(
        "The percent of how quickly the hunger bar drops e.g. 1 = hunger value drops as normal, 0 = hunger value does not drop., 0.5 = hunger bar drops at half rate.")]
    [Range(0, 1f)]
    [SerializeField] public float hungerDropPercentage = .5f;

    /// <summary>
    /// Ignores crew already queued, so a crew who stays hungry over several ticks holds only one
    /// place. Each new entry also triggers the resource controller's food check.
    /// </summary>
    public void RequestFood(Crew crew)
    {
        if (foodRequests.Contains(crew))
        {
            return;
        }

        foodRequests.Enqueue(crew);
        SceneReferenceController.SR.resourceController.CheckIfFoodIsFull();
    }

    /// <summary>
    /// Serves queued crew in order, each up to a full hunger bar. It uses high quality food first,
    /// then covers any shortfall with low quality food. High quality meals lower the no-food and
    /// low-quality-food affectors, while low quality meals raise LowQualityFoodHealthAffector
    /// unless the crew is incapacitated or their recreation building is a mess hall.
    /// </summary>
    public void ProcessFood()
    {
        // First requires at least one building module with a stockpile and throws if there is
        // none.
        StockpileModule stockpileModuleToAccess = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.stockpileModule != null).First().stockpileModule;

        // Runs once per request queued when the pass starts; the index only counts iterations, and
        // each iteration dequeues the oldest request. Returning early once total food is 0 leaves
        // the remaining requests queued.
        for (int i = foodRequests.Count - 1; i >= 0; i--)
        {
            if (SceneReferenceController.SR.resourceController.TotalFoodCount() <= 0)
            {
                //This is the exit point of the processing
                return;
            }

            var crew = foodRequests.Dequeue();

            crew.vitalValues.TryGetValue(HUNGER, out VitalInstance currentCrewHunger);
            crew.vitalValues.TryGetValue(HEALTH, out VitalInstance currentCrewHealthReference);

            // Food units needed to refill hunger. For example, with max 100, current 40 and 10
            // hunger per unit, (100 - 40) / 10 gives 6 units.
            int foodAmountRequired = Mathf.RoundToInt((currentCrewHunger.maxValue - currentCrewHunger.currentValue) / foodEatenHungerBaseAmount);

            // The full need is met from high quality food. Otherwise, a partial high quality stock
            // is used up before low quality food; with no high quality food, low quality food
            // alone is used.
            if (SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.HighQualityFood] >= foodAmountRequired)
            {
                //Take full amount of required food, hunger full and update health
                currentCrewHunger.currentValue += foodEatenHungerBaseAmount * foodAmountRequired;
                SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.HighQualityFood] -= foodAmountRequired;
                crew.NoFoodHealthAffector -= noFoodHealthDecrease;

                crew.LowQualityFoodHealthAffector -= lowQualityFoodHealthIncrease;
            }
            else if (SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.HighQualityFood] < foodAmountRequired && SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.HighQualityFood] > 0)
            {
                //reduce food required by the amount of high quality food left
                int foodAmountRequiredReduced = foodAmountRequired - (int)SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.HighQualityFood];
                // Continuing the example with 4 high quality units: the shortfall is 6 - 4 = 2,
                // hunger rises by 10 * 4 to 80, and high quality stock drops to 0. Two low quality
                // units would then bring hunger to 100, while only one would stop it at 90.
                currentCrewHunger.currentValue += foodEatenHungerBaseAmount * (foodAmountRequired - foodAmountRequiredReduced);

                SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.HighQualityFood] -= SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.HighQualityFood];
                crew.LowQualityFoodHealthAffector -= lowQualityFoodHealthIncrease;

                if (SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood] < foodAmountRequiredReduced)
                {
                    float lowQualityFoodLeft = SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood];
                    SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood] -= SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood];

                    currentCrewHunger.currentValue += foodEatenHungerBaseAmount * lowQualityFoodLeft;
                    crew.NoFoodHealthAffector -= noFoodHealthDecrease;

                    if (crew.IsCrewMemberIncapacitated == false)
                    {
                        // When crewRecreationRole is null, the null-conditional gives null, which
                        // is not MessHall, so the low quality penalty applies.
                        if(crew.crewRecreationRole?.buildingModule.recreationalModule.recreationBuildingType != RecreationBuildingTypes.MessHall)
                        {
                            crew.LowQualityFoodHealthAffector += lowQualityFoodHealthDecrease;
                        }
                    }
                }
                else //allfoodrequired < allfood
                {
                    SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood] -= foodAmountRequiredReduced;

                    currentCrewHunger.currentValue += foodEatenHungerBaseAmount * foodAmountRequiredReduced;
                    crew.NoFoodHealthAffector -= noFoodHealthDecrease;

                    if (crew.IsCrewMemberIncapacitated == false)
                    {
                        if (crew.crewRecreationRole?.buildingModule.recreationalModule.recreationBuildingType != RecreationBuildingTypes.MessHall)
                        {
                            crew.LowQualityFoodHealthAffector += lowQualityFoodHealthDecrease;
                        }
                    }
                }
            }
            else if (SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood] >= foodAmountRequired)
            {
                //take full amount of food, hunger full
                currentCrewHunger.currentValue += foodEatenHungerBaseAmount * foodAmountRequired;
                // Reached only when no high quality food is left and low quality stock covers the
                // whole need.
                SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood] -= foodAmountRequired;

                crew.NoFoodHealthAffector -= noFoodHealthDecrease;

                if (crew.IsCrewMemberIncapacitated == false)
                {
                    if (crew.crewRecreationRole?.buildingModule.recreationalModule.recreationBuildingType != RecreationBuildingTypes.MessHall)
                    {
                        crew.LowQualityFoodHealthAffector += lowQualityFoodHealthDecrease;
                    }
                }
            }
            else if (SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood] > 0)
            {
                //reduce food required by the amount of low quality food left
                float lowQualityFoodLeft = SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood];
                // Partial low quality meal: every remaining unit is eaten, each restoring
                // foodEatenHungerBaseAmount, and the stock drops to 0.
                SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood] -= SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood];

                currentCrewHunger.currentValue += foodEatenHungerBaseAmount * lowQualityFoodLeft;

                crew.NoFoodHealthAffector -= noFoodHealthDecrease;

                if (crew.IsCrewMemberIncapacitated == false)
                {
                    if (crew.crewRecreationRole?.buildingModule.recreationalModule.recreationBuildingType != RecreationBuildingTypes.MessHall)
                    {
                        crew.LowQualityFoodHealthAffector += lowQualityFoodHealthDecrease;
                    }
                }
            }

            // Both food totals are pushed out after every served request, truncated to int.
            SceneReferenceController.SR.resourceController.highQualityFoodEventHandler?.Invoke(this, (int)SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.HighQualityFood]);
            SceneReferenceController.SR.resourceController.lowQualityFoodEventHandler?.Invoke(this, (int)SceneReferenceController.SR.resourceController.allResources[(int)ResourcesID.LowQualityFood]);
        }
    }

    /// <summary>
    /// Adds noFoodHealthDecrease to each listed crew's NoFoodHealthAffector. The health loss shows
    /// up on the next CheckCrewVitals pass, which rebuilds health from the affectors.
    /// </summary>
    public void StarvingCrewTakeDamage(List<Crew> starvingCrew)
    {
        for (int i = 0; i < starvingCrew.Count; i++)
        {
            starvingCrew[i].NoFoodHealthAffector += noFoodHealthDecrease;
        }
    }

    #endregion

    #endregion

    #region Exploration related crew function

    /// <summary>
    /// Adds up the number of entries in every exploration submarine's submarineRoles list.
    /// </summary>
    public int GetCrewOnExpedition()
    {
        int numOfCrew = 0;
        for (int i = 0; i < SceneReferenceController.SR.explorationManager.explorationSubs.Count; i++)
        {
            for (int j = 0; j < SceneReferenceController.SR.explorationManager.explorationSubs[i].explorationSubmarineModule.submarineRoles.Count; j++)
            {
                numOfCrew++;
            }
        }

        return numOfCrew;
    }

    #endregion

    #region Crew Lifespan Functionality

    /// <summary>
    /// Upper bound exposed through MaxMutatedLifespan; this class only reads it there.
    /// </summary>
    [Header("Lifespan")] [SerializeField] private float maxMutatedLifespan = 60;

    /// <summary>
    /// Each call decrements the lifespan of every crew that has one, and kills a crew once the
    /// value goes below zero. A lifespan of 3 therefore dies on the fourth call. The loop walks
    /// backwards over allCrew.
    /// </summary>
    public void CheckCrewLifespan()
    {
        for (int i = allCrew.Count() - 1; i >= 0; i--)
        {
            if (allCrew[i].hasLifespan)
            {
                allCrew[i].crewLifespan--;

                if (allCrew[i].crewLifespan < 0)
                {
                    crewDeathManager.KillCrew(allCrew[i], CrewDeathType.Age);
                }
            }
        }
    }

    #endregion

    #region Crew Harmful Functionality

    //This function shouldnt be utilised until the Lua functionality is finished being remade
    public void InjureCrew(int numberToInjure)
    {
        // Clamps the request to the roster size, then walks allCrew from the start, giving each
        // crew not yet incapacitated an InjuryHealthAffector of 100 minus the threshold. That
        // assignment replaces any earlier injury value: with a threshold of 30 it becomes 70, so a
        // crew at health 100 with no other affectors rebuilds to 30 on the next vitals pass and is
        // incapacitated there. If the end of the list is reached first, the loop logs and stops
        // with fewer injured.
        if (numberToInjure > allCrew.Count)
        {
            numberToInjure = allCrew.Count;
        }

        int i = 0;

        //Cycles through the list of crew until enough crew have been injured
        while (numberToInjure > 0)
        {
            //Check if they are already incapacitated
            if (allCrew[i].IsCrewMemberIncapacitated == false)
            {
                //They are not incapacitated

                //Add health affector to injured crew
                allCrew[i].InjuryHealthAffector = 100 - crewIncapacitatedHealthThreshold;

                numberToInjure--;
            }

            i++;

            //Check that the crew count is not in excess, if it is break loop and display error
            if (i >= allCrew.Count)
            {
                Debug.LogError("Too many crew incapacitated, could not injure");
                break;
            }

        }
    }

    #endregion

    #region Killing Crew

    /// <summary>
    /// Detaches each staged dead crew from every role, returns their pooled object, and removes
    /// them from both allCrew and the staging list. It walks the staging list from the end so the
    /// index stays valid as entries drop out.
    /// </summary>
    public void RemoveAllDeadCrew()
    {
        for (int i = deadCrewToBeRemoved.Count - 1; i >= 0; i--)
        {
            Crew crew = deadCrewToBeRemoved[i];

            // The submarine role is cleared first, and auto assignment is locked on the dead
            // record.
            if (crew.crewSubmarineRole != null)
            {
                crew.crewSubmarineRole.RemoveCrewFromRole(false, false);
                crew.autoAssignmentLocked = true;
            }

            // Unity's object truth test: a missing or destroyed current module skips all of the
            // role cleanup below.
            if (crew.currentBuildingModule)
            {
                //If the dead crew is there safety clean up
                if (crew.crewResidentialRole != null)
                {
                    crew.crewResidentialRole.RemoveCrewFromRole(false, false);
                }

                // The workplace role is cleared whenever workplaceBuildingModule is set, so
                // crewWorkplaceRole is expected to be non-null whenever that module is.
                if (crew.workplaceBuildingModule != null)
                {
                    crew.crewWorkplaceRole.RemoveCrewFromRole(false, false);
                }

                //If the dead crew is there safety clean up
                if (crew.hospitalBuildingModule)
                {
                    crew.crewPatientRole.RemoveCrewFromRole(false, false);
                }

                //if crew is on expedition submarine, they are returned. if so they have a submarine role
                if (crew.crewSubmarineRole != null)
                {
                    crew.crewSubmarineRole.RemoveCrewFromRole(false, false);
                }

                // Cleared last: removing the other roles can send the crew member back to the hub.
                if (crew.crewHoldingRole != null)
                {
                    crew.crewHoldingRole.RemoveCrewFromRole(false, false);
                }
            }

            SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateBuildingCrewInternalScrollView();

            //Despawn Crew visuals
            if (crew.crewObject != null)
            {
                // A crew with no pooled object is only logged, and the record is still removed
                // below.
                SceneReferenceController.SR.crewManager.crewObjectPoolManager.ReturnCrewObject(crew.crewObject, crew);
            }
            else
            {
                Debug.LogError("Crew being killed does not have an associated poolable crew object");
            }

            allCrew.Remove(crew);

            deadCrewToBeRemoved.Remove(crew);
        }

        //if all crew are dead, LOSE
        if (allCrew.Count == 0)
        {
            // Checked on every call, including calls where nothing was staged, so an empty roster
            // at any vitals pass ends the game.
            SceneReferenceController.SR.objectiveController.ObjectiveLose();
        }
    }

    #endregion

    #region Average States

    /// <summary>
    /// Sums the current sanity of crew that have the vital, then divides by the whole roster count.
    /// Crew without the vital still count in the divisor.
    /// </summary>
    public int CalculateAverageCrewSanity()
    {
        float averageSanity = 0;

        for (int i = 0; i < allCrew.Count; i++)
        {
            allCrew[i].vitalValues.TryGetValue(SANITY, out var crewSanity);

            if (crewSanity != null)
            {
                averageSanity += crewSanity.currentValue;
            }
        }

        // CalculateAverage already truncates, so RoundToInt below leaves the value unchanged:
        // sanity values of 50 and 51 give 101 / 2 = 50.5, which becomes 50.
        averageSanity = CalculateAverage(averageSanity);

        return Mathf.RoundToInt(averageSanity);
    }

    /// <summary>
    /// Same method as the sanity average, applied to hunger.
    /// </summary>
    public int CalculateAverageCrewHunger()
    {
        float averageHunger = 0;

        for (int i = 0; i < allCrew.Count; i++)
        {
            allCrew[i].vitalValues.TryGetValue(HUNGER, out var crewHunger);

            if (crewHunger != null)
            {
                averageHunger += crewHunger.currentValue;
            }
        }

        averageHunger = CalculateAverage(averageHunger);

        return Mathf.RoundToInt(averageHunger);
    }

    /// <summary>
    /// Same method as the sanity average, applied to oxygen.
    /// </summary>
    public int CalculateAverageCrewOxygen()
    {
        float averageOxygen = 0;

        for (int i = 0; i < allCrew.Count; i++)
        {
            allCrew[i].vitalValues.TryGetValue(OXYGEN, out var crewOxygen);

            if (crewOxygen != null)
            {
                averageOxygen += crewOxygen.currentValue;
            }
        }

        averageOxygen = CalculateAverage(averageOxygen);

        return Mathf.RoundToInt(averageOxygen);
    }

    /// <summary>
    /// Integer average over allCrew.Count with truncation, or 0 for an empty roster instead of
    /// dividing by zero.
    /// </summary>
    public int CalculateAverage(float total)
    {
        if (allCrew.Count > 0)
        {
            return (int)(total / allCrew.Count);
        }

        return 0;
    }

    #endregion

    #region Employment Calculations

    /// <summary>
    /// Employed means holding a workplace role, whatever the crew's health.
    /// </summary>
    public int GetEmployedCrewAmount()
    {
        allEmployedCrew.Clear();
        allEmployedCrew = allCrew.Where(x => x.crewWorkplaceRole != null).ToList();

        return allEmployedCrew.Count;
    }

    /// <summary>
    /// Unemployed means no workplace role and not incapacitated, so an incapacitated crew without a
    /// job is counted as neither employed nor unemployed. The count comes from allCrew, not from
    /// allUnemployedCrew.
    /// </summary>
    public int GetUnemployedCrewAmount()
    {
        allEmployedCrew.Clear();
        for (int i = 0; i < allCrew.Count; i++)
        {
            if (allCrew[i].crewWorkplaceRole == null && allCrew[i].IsCrewMemberIncapacitated == false)
            {
                allEmployedCrew.Add(allCrew[i]);
            }
        }

        return allEmployedCrew.Count;
    }

    /// <summary>
    /// Injured here means incapacitated.
    /// </summary>
    public int GetInjuredCrewAmount()
    {
        List<Crew> allInjuredCrew = allCrew.Where(x => x.IsCrewMemberIncapacitated == true).ToList();

        return allInjuredCrew.Count;
    }

    #endregion

    #region Housing

    /// <summary>
    /// Counts crew with a residential role whose building is fully functional and reports that
    /// number through HousedCrewEventHandler.
    /// </summary>
    public void CheckCrewLivingQuartersIsFullyFunctional()
    {
        //Check they are housed, and are in a fully functional living quarters building
        var housedCrew = allCrew.Where(x => x.crewResidentialRole != null).ToList().Where(x => x.crewResidentialRole.buildingModule.FullyFunctional).ToList();

        //ui check
        HousedCrewEventHandler?.Invoke(this, housedCrew.Count);
    }

    #endregion

    /// <summary>
    /// Same count for recreation roles, reported through RecreationalCrewEventHandler.
    /// </summary>
    public void CheckCrewRecreationBuildingIsFullyFunctional()
    {
        //Check they have a recreation role, and are in a fully functional recreation building
        var recreationalCrew = allCrew.Where(x => x.crewRecreationRole != null).ToList().Where(x => x.crewRecreationRole.buildingModule.FullyFunctional).ToList();

        //ui check
        RecreationalCrewEventHandler?.Invoke(this, recreationalCrew.Count);
    }

    /// <summary>
    /// Float percentage truncated to int: 3 of 8 crew gives 37.5, which becomes 37.
    /// </summary>
    public int GetPercentageRecreationCrew()
    {
        var recreationalCrew = allCrew.Where(x => x.crewRecreationRole != null).ToList();

        return (int)((float)recreationalCrew.Count / (float)allCrew.Count * 100);
    }

    /// <summary>
    /// Picks up to amount crew in three passes over allCrew: first crew without a workplace, then
    /// crew working anywhere but steam or oxygen generators, then anyone not yet picked. For
    /// example, with amount 3, one idle crew and one lab worker, the result is the idle crew, the
    /// lab worker and the first generator worker in list order. An amount of 0 returns an empty
    /// list at the first check, and fewer crew than amount returns all of them.
    /// </summary>
    public List<Crew> FindLeastImportantCrew(int amount)
    {
        List<Crew> importantCrew = new List<Crew>();

        //Find crew that are not doing anything and return
        for (int i = 0; i < allCrew.Count; i++)
        {
            if (importantCrew.Count < amount)
            {
                if (allCrew[i].workplaceBuildingModule == null)
                {
                    importantCrew.Add(allCrew[i]);
                }
            }
        }

        //if enough crew are found return them
        if (importantCrew.Count == amount)
        {
            return importantCrew;
        }

        //Otherwise, return crew who are not working at a generator
        for (int i = 0; i < allCrew.Count; i++)
        {
            if (importantCrew.Count < amount)
            {
                if (allCrew[i].workplaceBuildingModule != null &&
                    allCrew[i].workplaceBuildingModule.buildingType != BuildingTypesEnum.SteamGenerator &&
                    allCrew[i].workplaceBuildingModule.buildingType != BuildingTypesEnum.OxygenGenerator)
                {
                    importantCrew.Add(allCrew[i]);
                }
            }
        }

        //if enough crew are found return them
        if (importantCrew.Count == amount)
        {
            return importantCrew;
        }

        for (int i = 0; i < allCrew.Count; i++)
        {
            if (importantCrew.Count < amount && !importantCrew.Contains(allCrew[i]))
            {
                importantCrew.Add(allCrew[i]);
            }
        }

        return importantCrew;
    }

    #region File Handling

    /// <summary>
    /// Saves the living and dead rosters through each Crew's own SaveData, and the unemployed list
    /// as crewRefUID strings. Of the objective flags, only hasClonedGeneralist is stored, under
    /// hasClonedCrew.
    /// </summary>
    public object SaveData()
    {
        //save crew data
        List<Crew.SavableEntityData> crewToSave = new List<Crew.SavableEntityData>();
        for (int i = 0; i < allCrew.Count; i++)
        {
            crewToSave.Add((Crew.SavableEntityData)allCrew[i].SaveData());
        }

        //save dead crew data
        List<Crew.SavableEntityData> deadCrewToSave = new List<Crew.SavableEntityData>();
        for (int i = 0; i < allDeadCrew.Count; i++)
        {
            deadCrewToSave.Add((Crew.SavableEntityData)allDeadCrew[i].SaveData());
        }

        List<string> allUnemployedCrewUIDs = new List<string>(allUnemployedCrew.Count);
        for (int i = 0; i < allUnemployedCrew.Count; i++)
        {
            allUnemployedCrewUIDs.Add(allUnemployedCrew[i].crewRefUID);
        }

        return new SaveEntityData() 
        { 
            totalCrew = totalCrew,
            unemployedCrew = unemployedCrew,
            employedCrew = employedCrew,
            allCrew = crewToSave,
            allDeadCrew = deadCrewToSave,
            allUnemployedCrewUID = allUnemployedCrewUIDs,
            hasClonedCrew = hasClonedGeneralist,

            testInt1 = testSave1NullableProp,
            testInt2 = testSave2NonNullableProp
        };
    }
    
    /// <summary>
    /// Appends to the existing lists rather than replacing them, so it expects a manager with empty
    /// rosters. The living roster is rebuilt before the unemployed UIDs are resolved, because those
    /// lookups search allCrew.
    /// </summary>
    public void LoadData(object loadData)
    {
        var SaveData = (SaveEntityData)loadData;
        totalCrew = SaveData.totalCrew;
        unemployedCrew = SaveData.unemployedCrew;
        employedCrew = SaveData.employedCrew;

        // A null testInt1, as in data with no value for that optional field, becomes a fixed
        // fallback value.
        testSave1NullableProp = SaveData.testInt1 ?? 666;
        testSave2NonNullableProp = SaveData.testInt2;

        for (int i = 0; i < SaveData.allCrew.Count; i++)
        {
            Crew crew = new Crew();
            crew.LoadData(SaveData.allCrew[i]);

            allCrew.Add(crew);
        }

        for (int i = 0; i < SaveData.allDeadCrew.Count; i++)
        {
            Crew deadCrew = new Crew();
            deadCrew.LoadDeadCrewData(SaveData.allDeadCrew[i]);

            allDeadCrew.Add(deadCrew);
        }

        for (int i = 0; i < SaveData.allUnemployedCrewUID.Count; i++)
        {
            // FirstOrDefault gives null when no living crew has the saved UID; that entry is
            // logged and skipped.
            Crew unemployedCrew = allCrew.Where(x => x.crewRefUID == SaveData.allUnemployedCrewUID[i]).FirstOrDefault();

            if (unemployedCrew == null)
            {
                Debug.LogError("Null Crew Object in allUnemployedCrew");
                continue;
            }
            else
            {
                allUnemployedCrew.Add(unemployedCrew);
            }
        }

        hasClonedGeneralist = SaveData.hasClonedCrew;
    }

    #endregion

    /// <summary>
    /// Replaces both name pools. Each one takes the Lua global table of the same name when it
    /// exists and has entries, and otherwise falls back to the built-in list with a warning.
    /// </summary>
    private void PopulateCrewNames()
    {
        //Clean lua script provided names
        allFirstName.Clear();
        allLastName.Clear();

        //Get lua tables
        LuaTable tableFirstNames = (LuaTable)LuaController.lua.state["possibleCrewFirstNames"];
        LuaTable tableLastNames = (LuaTable)LuaController.lua.state["possibleCrewLastNames"];

        //Populate first names from lua
        if (tableFirstNames == null || tableFirstNames.IsEmpty)
        {
            //Default basic set just in case
            Debug.LogWarning("Lua table possibleCrewFirstNames is not defined when it should contain some names. Defaulting to a basic set of names.");
            string[] defaultFirstNameTable = { "Alma", "Bruno", "Cora", "Dario", "Elin", "Felix", "Greta", "Hugo", "Ines", "Jonas", "Kira", "Leon", "Mira", "Nils", "Olga", "Pavel", "Quinn", "Rosa", "Stefan", "Tilda", "Umar", "Vera", "Wendel", "Xenia", "Yusuf", "Zora", "Anton", "Bianca", "Cyril", "Dagny", "Emil", "Freya", "Gustav", "Hanne", "Ivo", "Jorun", "Kasimir", "Lotte", "Magnus" };
            allFirstName.AddRange(defaultFirstNameTable);
        }
        else
        {
            //Add lua names
            for (int i = 1; i <= tableFirstNames.length(); i++)
            {
                // Lua tables are 1-based, so indices run from 1 through length() inclusive, and
                // each entry is cast to string.
                allFirstName.Add((string)tableFirstNames[i]);
            }
        }

        //Populate last names from lua
        if (tableLastNames == null || tableLastNames.IsEmpty)
        {
            //Default basic set just in case
            Debug.LogWarning("Lua table possibleCrewLastNames is not defined when it should contain some names. Defaulting to a basic set of names.");
            string[] defaultLastNameTable = { "Ashdown", "Birchwell", "Coldmere", "Dunhollow", "Eastbrook", "Fenwick", "Greystone", "Hollins", "Ivers", "Juniper", "Kettleby", "Lindqvist", "Marlowe", "Northcott", "Oakridge", "Pennington", "Quarry", "Redfern", "Saltmarsh", "Thornbury", "Underhill", "Vance", "Westerly", "Yardley", "Zeller", };
            allLastName.AddRange(defaultLastNameTable);

        }
        else
        {
            //Add lua names
            for (int i = 1; i <= tableLastNames.length(); i++)
            {
                allLastName.Add((string)tableLastNames[i]);
            }
        }
    }

    /// <summary>
    /// Serializable snapshot written by SaveData and read by LoadData. isAutoAssignCrew and
    /// highestCrewId are not filled by SaveData, so they keep their defaults in saves produced
    /// here.
    /// </summary>
    [Serializable]
    public struct SaveEntityData : IDeserializable
    {
        public int totalCrew;
        public int unemployedCrew;
        public int employedCrew;

        public bool isAutoAssignCrew;
        public int highestCrewId;
        public List<Crew.SavableEntityData> allCrew;
        public List<Crew.SavableEntityData> allDeadCrew;
        public List<string> allUnemployedCrewUID;
        public bool hasClonedCrew;

        /// <summary>
        /// OptionalField lets data that lacks these members still deserialize, leaving testInt1
        /// null and testInt2 at 0 before the callback below.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        public int? testInt1;
        [OptionalField(VersionAdded = 2)]
        public int testInt2;

        /// <summary>
        /// Runs after deserialization and overwrites testInt2 with a fixed value, so LoadData sees
        /// that value rather than the stored one.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            testInt2 = -777;
        }

        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// Interface for structs that provide both deserialization callbacks.
    /// </summary>
    public interface IDeserializable
    {
        [OnDeserialized]
        void OnDeserialized(StreamingContext context);

        [OnDeserializing]
        void OnDeserializing(StreamingContext context);
    }

    /// <summary>
    /// Holds a single version number; nothing in this class reads or writes it.
    /// </summary>
    public struct SaveEntityDataVersion
    {
       public int versionID;
    }
}
