/*
 * Holds one crew member's state: a vitals dictionary keyed by vital id, six clamped
 * health-affector values, state-machine references, building and role assignments, pathing data
 * and last-view data. Health affectors are written through properties that clamp them and record
 * the latest cause. GetCrewAilments reads those affectors together with the vitals to pick a
 * single ailment label. SaveData flattens the member into SavableEntityData, replacing object
 * references with string UIDs ("-1" when absent) and states with indices into the crew state
 * manager's list. LoadData reverses this and then re-registers the member with buildings, roles,
 * submarine and pathing, so those objects and the state list must already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Controls Indivdual Crew members personal stats, workplace and general movement
/// Controls the personal stats' effectors
/// </summary>
public class Crew : ISaveable
{
    //-------------Crew Header------------
    [Header("Crew Game Object")]
    public ObjectToPool crewObject;
    //-------------Crew Header------------
    [Header("Crew State")]
    public ICrewState iPreviousState;
    /// <summary>
    /// Both states are saved as their index in crewStateManager.allStates; on load an index of -1
    /// falls back to the first state in that list.
    /// </summary>
    public ICrewState iCurrentState;
    /// <summary>
    /// Saved and restored as a plain value; nothing in this class reads it.
    /// </summary>
    public float stateWaitTime;

    //-------------Crew Header------------
    [Header("Crew Details")]
    public string crewRefUID;
    /// <summary>
    /// The fields from here to crewBodyTypeIndex are copied one-for-one into SavableEntityData and
    /// back on load.
    /// </summary>
    public int crewSpriteIndex;
    public string crewFirstName;
    public string crewLastName;
    public string crewRole;
    public string crewStatus;
    public string crewDescription;
    public int crewBodyTypeIndex;

    /// <summary>
    /// Neither SaveData nor either load method writes this field, so it does not survive a save
    /// round trip.
    /// </summary>
    public string crewDeathTypeLocalizationKey;

    /// <summary>
    /// hasLifespan and crewLifespan are saved and loaded as a pair.
    /// </summary>
    public bool hasLifespan;
    public int crewLifespan;
    /// <summary>
    /// Saved and restored directly, separately from crewPatientRole, which is rebuilt from the
    /// hospital role UID.
    /// </summary>
    public bool isPatient;


    //-------------Crew Header------------

    public List<GenomeEffect> genomeEffects = new List<GenomeEffect>();
    /// <summary>
    /// Not written by SaveData, so this list does not survive a save round trip.
    /// </summary>
    public List<SpecialistEffect> specialistEffects = new List<SpecialistEffect>();

    /// <summary>
    /// Keyed by vital id. The Modify and MaxHealth methods below expect keys 1 to 4 to be present,
    /// and the whole dictionary is stored in the save struct as the same reference.
    /// </summary>
    [Header("Crew Personal stats")]
    public Dictionary<int, VitalInstance> vitalValues = new Dictionary<int, VitalInstance>();

    // Below are private as they should constantly be refreshed with updates,;
    // the public properties below seek to do this.
    [Header("Crew Vitals")]
    [HideInInspector]
    private float lowQualityFoodHealthAffector;
    /// <summary>
    /// 100 / 3 is integer division, so this cap is 33, not 33.33; the air and insomnia caps below
    /// are the same.
    /// </summary>
    [HideInInspector]
    public float lowQualityFoodHealthAffectorMax = 100 / 3;
    /// <summary>
    /// Each affector setter overwrites this with its own cause on every write, even when the value
    /// is clamped or unchanged, so it names the affector written last rather than the largest one.
    /// </summary>
    [HideInInspector]
    public CrewHealthAffector mostRecentHealthAffecter;
    [HideInInspector]
    private float lowQualityAirHealthAffector;
    [HideInInspector]
    public float lowQualityAirHealthAffectorMax = 100 / 3;
    /// <summary>
    /// Caps below: injury 67, no food 100, no oxygen 100. Each setter clamps its value into the
    /// range 0 to its cap.
    /// </summary>
    [HideInInspector]
    private float insomniaHealthAffector;
    [HideInInspector]
    public float insomniaHealthAffectorMax = 100 / 3;
    [HideInInspector]

    private float injuryHealthAffector;
    [HideInInspector]
    public float injuryHealthAffectorMax = 67;
    [HideInInspector]
    private float noFoodHealthAffector;
    [HideInInspector]
    public float noFoodHealthAffectorMax = 100;
    [HideInInspector]
    private float noOxygenHealthAffector;
    [HideInInspector]
    public float noOxygenHealthAffectorMax = 100;

    //-------------Crew Header------------
    [Header("Crew Incapacitated")]
    private bool isCrewMemberIncapacitated;


    //-------------Crew Header------------
    [Header("Crew Building Details")]
    public BuildingModule livingQuartersBuildingModule;
    /// <summary>
    /// Of these module fields, only destination and current are saved as UIDs; the rest are reached
    /// again through the roles restored on load or through the setters below.
    /// </summary>
    public BuildingModule destinationBuildingModule;
    public BuildingModule currentBuildingModule;
    public BuildingModule workplaceBuildingModule;
    public BuildingModule hospitalBuildingModule;
    public BuildingModule recreationBuildingModule;
    public BuildingModule doNotEnterBuildingModule;
    /// <summary>
    /// Copied by neither SaveData nor either load method.
    /// </summary>
    public bool autoAssignmentLocked;
    public BuildingModule stackBuildingModule;

    //-------------Header------------
    [Header("Crew Building Viewed Transform Details")]
    public float crewLastViewedTime;
    /// <summary>
    /// When SaveData runs, this is compared against the positive and negative infinity vectors, and
    /// a match is logged as an error; the value is still saved.
    /// </summary>
    public bool hasLastViewPosition;
    public Vector3 crewLastViewedPosition;
    /// <summary>
    /// Saved as Euler angles in a SerializableVector3 and rebuilt with Quaternion.Euler on load.
    /// </summary>
    public Quaternion crewLastViewedRotation;
    public int currentCrewFloor;

    //-------------Header------------
    [Header("Crew Visual Properties")]
    public int crewSkinMaterialIndex;
    public int crewJumpsuitWMaterialIndex;

    //-------------Header------------
    [Header("Crew Pathfinding")]
    public NavMeshPath navMeshPath;
    /// <summary>
    /// Not saved. Only the scalar path timing fields below survive, and LoadData asks the
    /// assignment manager to path the crew member again.
    /// </summary>
    public CheckPathDetails crewNavMeshPathDetails;
    public float pathLastActivePosition;
    public float walkSpeed;
    public float pathEstinmatedTime;
    public float pathTimeElapsed;

    //-------------Header------------
    [Header("Crew Genetic Modification")]
    public CrewSpecialistType crewSpecialistType;
    /// <summary>
    /// Saved and loaded as-is; nothing in this class reads it.
    /// </summary>
    public float crewGeneticInstability = 0;
    /// <summary>
    /// Each role is saved as its owning module's UID plus the role's own UID. The submarine role is
    /// the exception: its module comes from submarineModule rather than buildingModule.
    /// </summary>
    public BuildingRole crewWorkplaceRole;
    public BuildingRole crewResidentialRole;
    public BuildingRole crewHoldingRole;
    public BuildingRole crewPatientRole;
    public BuildingRole crewSubmarineRole;
    public BuildingRole crewRecreationRole;
    /// <summary>
    /// The attribute applies only to the field below, which is not saved.
    /// </summary>
    [HideInInspector]
    public bool onTransportSubmarine;


    /// <summary>
    /// Not written by SaveData even though the save struct has a matching field.
    /// </summary>
    public float crewSanityEffector = 1;

    /// <summary>
    /// Raised with true whenever IsCrewMemberIncapacitated is set to true.
    /// </summary>
    public event EventHandler<bool> onRequiresTreatment;
    /// <summary>
    /// The unemployed and employed events are raised by SetWorkplaceBuildingModule with false and
    /// true respectively. OnCrewUnhoused is raised by SetResidentialBuildingModule.
    /// </summary>
    public event EventHandler<bool> OnCrewBecomeUnemployed;
    public event EventHandler<bool> OnCrewBecomeEmployed;
    public event EventHandler<bool> OnCrewUnhoused;

    /// <summary>
    /// Clamps into 0 to 33 and records LowQualityFood as the latest cause. Example: setting 40
    /// stores 33, and setting -5 stores 0. GetCrewAilments treats a value at the cap as
    /// "Malnourished".
    /// </summary>
    public float LowQualityFoodHealthAffector
    {
        get { return lowQualityFoodHealthAffector; }
        set
        {
            lowQualityFoodHealthAffector = value;
            mostRecentHealthAffecter = CrewHealthAffector.LowQualityFood;
            if (lowQualityFoodHealthAffector > lowQualityFoodHealthAffectorMax)
            {
                lowQualityFoodHealthAffector = lowQualityFoodHealthAffectorMax;
            }
            if (lowQualityFoodHealthAffector < 0)
            {
                lowQualityFoodHealthAffector = 0;
            }
        }
    }

    /// <summary>
    /// Same clamp to 0 to 33, recording LowQualityAir; a value at the cap reads as "Respiratory
    /// Problems" in GetCrewAilments.
    /// </summary>
    public float LowQualityAirHealthAffector
    {
        get { return lowQualityAirHealthAffector; }
        set
        {
            lowQualityAirHealthAffector = value;
            mostRecentHealthAffecter = CrewHealthAffector.LowQualityAir;
            if (lowQualityAirHealthAffector > lowQualityAirHealthAffectorMax)
            {
                lowQualityAirHealthAffector = lowQualityAirHealthAffectorMax;
            }
            if (lowQualityAirHealthAffector < 0)
            {
                lowQualityAirHealthAffector = 0;
            }
        }
    }
    /// <summary>
    /// Same clamp to 0 to 33, recording Insomnia; a value at the cap reads as "Insomnia" in
    /// GetCrewAilments.
    /// </summary>
    public float InsomniaHealthAffector
    {
        get { return insomniaHealthAffector; }
        set
        {
            insomniaHealthAffector = value;
            mostRecentHealthAffecter = CrewHealthAffector.Insomnia;
            if (insomniaHealthAffector > insomniaHealthAffectorMax)
            {
                insomniaHealthAffector = insomniaHealthAffectorMax;
            }
            if (insomniaHealthAffector < 0)
            {
                insomniaHealthAffector = 0;
            }
        }
    }

    /// <summary>
    /// Clamps into 0 to 67 and records Injury. GetCrewAilments does not read this value; "Injured"
    /// there comes from the incapacitated flag.
    /// </summary>
    public float InjuryHealthAffector
    {
        get { return injuryHealthAffector; }
        set
        {
            injuryHealthAffector = value;
            mostRecentHealthAffecter = CrewHealthAffector.Injury;
            if (injuryHealthAffector > injuryHealthAffectorMax)
            {
                injuryHealthAffector = injuryHealthAffectorMax;
            }
            if (injuryHealthAffector < 0)
            {
                injuryHealthAffector = 0;
            }
        }
    }

    /// <summary>
    /// Clamps into 0 to 100 and records NoFood as the latest cause.
    /// </summary>
    public float NoFoodHealthAffector
    {
        get { return noFoodHealthAffector; }
        set
        {
            noFoodHealthAffector = value;
            mostRecentHealthAffecter = CrewHealthAffector.NoFood;
            if (noFoodHealthAffector > noFoodHealthAffectorMax)
            {
                noFoodHealthAffector = noFoodHealthAffectorMax;
            }
            if (noFoodHealthAffector < 0)
            {
                noFoodHealthAffector = 0;
            }
        }
    }

    /// <summary>
    /// Clamps into 0 to 100 and records NoOxygen as the latest cause.
    /// </summary>
    public float NoOxygenHealthAffector
    {
        get { return noOxygenHealthAffector; }
        set
        {
            noOxygenHealthAffector = value;
            mostRecentHealthAffecter = CrewHealthAffector.NoOxygen;
            if (noOxygenHealthAffector > noOxygenHealthAffectorMax)
            {
                noOxygenHealthAffector = noOxygenHealthAffectorMax;
            }
            if (noOxygenHealthAffector < 0)
            {
                noOxygenHealthAffector = 0;
            }
        }
    }

    /// <summary>
    /// The event fires on every assignment of true, including when the flag is already true;
    /// assigning false raises nothing. The load methods write the backing field directly, so
    /// loading an incapacitated crew member does not fire it.
    /// </summary>
    public bool IsCrewMemberIncapacitated
    {
        get { return isCrewMemberIncapacitated; }
        set
        {
            isCrewMemberIncapacitated = value;
            // Only the true transition notifies listeners that treatment is needed.
            if (value == true)
            {
                onRequiresTreatment?.Invoke(this, true);
            }
        }
    }

    /// <summary>
    /// Return Current Vital Value
    /// </summary>
    /// <param name="pVitalName"></param>
    /// <returns></returns>
    public float GetVitalValue(int pVitalName)
    {
        // Checks the id against CrewManager's vitalDefinitions before reading this crew member's
        // own dictionary. An id with no definition becomes an ArgumentException, because First
        // throws InvalidOperationException on an empty match.
        Vital currentStat;
        try
        {
            currentStat = SceneReferenceController.SR.crewManager.vitalDefinitions.Where(vd => vd.id == pVitalName).First();
        }
        catch (InvalidOperationException)
        {
            throw new System.ArgumentException("Unrecognised vital name " + pVitalName);
        }

        VitalInstance match = null;
        // The lookup uses the definition's id, which equals pVitalName because the Where filter
        // matched on it.
        vitalValues.TryGetValue(currentStat.id, out match);



        return (float)match?.currentValue;
    }

    //dict
    public int GetCrewVitalValue(int keyID)
    {
        // Returns the vital rounded with Mathf.Round, which sends exact halves to the even
        // neighbour: 42.5 gives 42 and 43.5 gives 44. GetCrewAilments compares these rounded
        // values against its thresholds.
        VitalInstance matchingValue = null;

        try
        {
            matchingValue = vitalValues.Where(x => x.Key == keyID).FirstOrDefault().Value;
        }
        catch (Exception)
        {
            throw new ArgumentException("Unrecognised Vital ID" + keyID);
        }

        return (int)Mathf.Round(matchingValue.currentValue);
    }

    /// <summary>
    /// Collects every matching ailment in a fixed priority order but returns only the first, so the
    /// order of the checks decides the label. Example: with both insomnia at its cap and hunger
    /// low, the result is "Insomnia".
    /// </summary>
    public string GetCrewAilments()
    {
        List<string> ailments = new List<string>(0);

        if (LowQualityAirHealthAffector >= lowQualityAirHealthAffectorMax)
        {
            ailments.Add("Respiratory Problems");
        }
        if (LowQualityFoodHealthAffector >= lowQualityFoodHealthAffectorMax)
        {
            ailments.Add("Malnourished");
        }
        if (InsomniaHealthAffector >= insomniaHealthAffectorMax)
        {
            ailments.Add("Insomnia");
        }
        if (isCrewMemberIncapacitated == true)
        {
            ailments.Add("Injured");
        }
        // Starving is tested before Hungry so the stronger label wins. Example: with
        // hungryThreshold 30, a hunger of 24 gives "Starving" and a hunger of 27 gives "Hungry".
        if (GetCrewVitalValue(CrewManager.HUNGER) < SceneReferenceController.SR.crewManager.hungryThreshold - 5)
        {
            ailments.Add("Starving");
        }
        if (GetCrewVitalValue(CrewManager.HUNGER) < SceneReferenceController.SR.crewManager.hungryThreshold)
        {
            ailments.Add("Hungry");
        }
        // The oxygen threshold is a fixed 50, unlike hunger, which uses the manager's threshold.
        if (GetCrewVitalValue(CrewManager.OXYGEN) < 50)
        {
            ailments.Add("Suffocating");
        }
        // Guarantees ailments[0] below always has an element.
        if (!ailments.Any())
        {
            ailments.Add("No Ailments");
        }
        return ailments[0];
    }


    public void SetCrewObjectRef(ObjectToPool currentObject)
    {
        // SaveData records only whether this reference is set; LoadData asks the crew object pool
        // manager for an object instead of restoring the reference.
        crewObject = currentObject;
    }


    public void ModifyHungerVital(float statModifier)
    {
        // Expects key 2 to be present. The multiplier changes by statModifier percent of its
        // current value: 1.5 with statModifier 10 becomes 1.5 + 0.015 * 10 = 1.65, and a negative
        // modifier lowers it.
        vitalValues.TryGetValue(2, out VitalInstance vital);
        vital.decreaseMultiplier += ((vital.decreaseMultiplier / 100) * statModifier);
    }

    public void ModifyOxygenVital(float statModifier)
    {
        // Same percentage adjustment, applied to the instance under key 3.
        vitalValues.TryGetValue(3, out VitalInstance vital);
        vital.decreaseMultiplier += ((vital.decreaseMultiplier / 100) * statModifier);
    }

    public void ModifyHealthVital(float statModifier)
    {
        // Same percentage adjustment, applied to the instance under key 1.
        vitalValues.TryGetValue(1, out VitalInstance vital);
        vital.decreaseMultiplier += ((vital.decreaseMultiplier / 100) * statModifier);
    }
    /// <summary>
    /// Scales the maximum of key 1 multiplicatively without touching currentValue. Example: max 100
    /// with 1.2 becomes 120 while current stays where it was.
    /// </summary>
    public void IncreaseMaxHealthVital(float statModifier)
    {
        vitalValues.TryGetValue(1, out VitalInstance vital);
        vital.maxValue *= statModifier;
    }

    public void DecreaseMaxHealthVital(float statModifier)
    {
        vitalValues.TryGetValue(1, out VitalInstance vital);
        // Divides by the modifier, so calling Increase then Decrease with the same value restores
        // the original maximum.
        vital.maxValue /= statModifier;

        // Keeps current within the reduced maximum. Example: max 100 divided by 1.25 is 80, so a
        // current of 95 drops to 80.
        if (vital.currentValue > vital.maxValue)
        {
            vital.currentValue = vital.maxValue;
        }
    }

    public void ModifySanityVital(float statModifier)
    {
        vitalValues.TryGetValue(4, out VitalInstance vital);
        // Same percentage adjustment, applied to the instance under key 4.
        vital.decreaseMultiplier += ((vital.decreaseMultiplier / 100) * statModifier);
    }

    /// <summary>
    /// Used to Apply and modify resource rates and/or vitals based on the culture of the colony
    /// </summary>
    /// <param name="genomeEffectsToAdd"></param>
    public void AddResourceEffects(List<GenomeEffect> genomeEffectsToAdd)
    {
        // Replaces the list reference outright; earlier effects are dropped, not merged.
        genomeEffects = genomeEffectsToAdd;
    }


    //used to update skill score when assigned crew
    public void UpdateCurrentBuildingSkillScore()
    {
        // Only the module the crew member is currently in is recalculated; with no current module
        // nothing happens.
        if (currentBuildingModule != null)
        {
            currentBuildingModule.CalculateBuildingSkillScore();
        }
    }
    public VitalInstance ReturnVitalInstance(int id)
    {
        // Returns null when the id is absent, unlike the Modify methods, which go on to use the
        // result.
        vitalValues.TryGetValue(id, out VitalInstance instance);
        return instance;
    }


    /// <summary>
    /// Flat, serializable snapshot of a crew member. Object references are swapped for string UIDs,
    /// with "-1" meaning none, and states for list indices. crewAge, crewSanityEffector and
    /// crewWorshipInfluence are never set by SaveData.
    /// </summary>
    [Serializable]
    public struct SavableEntityData
    {
        /// <summary>
        /// True when the crew member had a pooled object at save time.
        /// </summary>
        public bool hasObjectToPool;
        //-------------Crew Header------------
        
        
        //cannot serilize State Transforms
        public int iPreviousStateIndex;
        public int iCurrentStateIndex;
        public float stateWaitTime;

        /// <summary>
        /// These fields keep the same names as the Crew fields they copy, so SaveData and both load
        /// methods map them one-to-one.
        /// </summary>
        public string crewRefUID;
        public int crewSpriteIndex;
        public string crewFirstName;
        public string crewLastName;
        public string crewRole;
        public string crewStatus;
        public string crewDescription;
        public int crewAge;
        public int crewBodyTypeIndex;


        //cannot serialize private fields
        public Dictionary<int, VitalInstance> vitalValues;

        //Cannot sterilize the position of buildings, so use the ids
        public string destinationBuildingModuleUID;
        /// <summary>
        /// Either UID is "-1" when the matching module was null at save time.
        /// </summary>
        public string currentBuildingModuleUID;

        public float crewLastViewedTime;
        public bool hasLastViewPosition;
        /// <summary>
        /// SerializableVector3 is used because the position and rotation are stored as vectors; the
        /// rotation holds Euler angles.
        /// </summary>
        public SerializableVector3 crewLastViewedPosition;
        public SerializableVector3 crewLastViewedRotation;
        public int currentCrewFloor;

        public int crewSkinMaterialIndex;
        public int crewJumpsuitWMaterialIndex;

        //cannot save navmesh path data, and havent got currentPath data to reacquire
        public float pathLastActivePosition;
        public float walkSpeed;
        public float pathEstinmatedTime;
        public float pathTimeElapsed;

        public float crewGeneticInstability;
        public List<GenomeEffect> genomeEffects;
        public float crewSanityEffector;
        public float crewWorshipInfluence;
        public CrewSpecialistType crewSpecialistType;
        public bool isPatient;
        public bool isCrewMemberIncapacitated;

        /// <summary>
        /// Filled from crewResidentialRole, not from livingQuartersBuildingModule.
        /// </summary>
        public string livingQuartersBuildingModuleUID;
        public string livingQuartersRoleUID;
        public string workplaceBuildingModuleUID;
        public string hospitalBuildingModuleUID;
        public string recreationBuildingModuleUID;
        /// <summary>
        /// SaveData always writes "-1" to both secondary recreation fields, and neither load method
        /// reads them.
        /// </summary>
        public string secondaryRecreationBuildingModuleUID;
        /// <summary>
        /// LoadData restores the workplace, patient and holding roles; it does not read
        /// crewRecreationRoleID.
        /// </summary>
        public string crewWorkplaceRoleID;
        public string crewPatientRoleID;
        public string crewRecreationRoleID;
        public string crewSecondaryRecreationRoleID;

        /// <summary>
        /// The holding area's module and role are saved and restored as a pair.
        /// </summary>
        public string holdingAreaModuleID;
        public string crewHoldingAreaRoleID;

        /// <summary>
        /// Taken from the submarine role's submarineModule. LoadData resolves it with
        /// GetControllableUnit, not GetUniqueBuildingModule.
        /// </summary>
        public string crewSubmarineUID;
        public string crewSubmarineRoleID;
        public bool hasLifespan;
        public int crewLifespan;

        /// <summary>
        /// The affectors are saved through their properties and reloaded through their setters, so
        /// restored values are clamped again on load.
        /// </summary>
        public float lowQualityFoodHealthAffector;
        public float lowQualityAirHealthAffector;
        public float insomniaHealthAffector;
        public float injuryHealthAffector;
        public float noFoodHealthAffector;
        public float noOxygenHealthAffector;
    }

    /// <summary>
    /// Returns the boxed struct for the save system. Each optional reference defaults to "-1" and
    /// is replaced by a UID only when the reference is set, so a null role never causes a
    /// dereference here.
    /// </summary>
    public object SaveData()
    {
        //save Residential Data
        string workplaceModuleUID = "-1";
        // Despite the local names, these two hold the residential role's module and role UIDs and
        // are written to the livingQuarters fields.
        string workplaceUID = "-1";
        if (crewResidentialRole != null)
        {
            workplaceModuleUID = crewResidentialRole.buildingModule.savableEntity.uniqueID;
            workplaceUID = crewResidentialRole.uniqueID;
        }

        //save Workplace Data
        string workplaceModuleID = "-1";
        string crewWorkplaceRoleID = "-1";
        if (crewWorkplaceRole != null)
        {
            workplaceModuleID = crewWorkplaceRole.buildingModule.savableEntity.uniqueID;
            crewWorkplaceRoleID = crewWorkplaceRole.uniqueID;
        }

        //save Hospital Data
        string hospitalModuleID = "-1";
        string crewHospitalRoleID = "-1";
        if (crewPatientRole != null)
        {
            hospitalModuleID = crewPatientRole.buildingModule.savableEntity.uniqueID;
            crewHospitalRoleID = crewPatientRole.uniqueID;
        }

        //save Recreation Data
        string recreationModuleID = "-1";
        string crewRecreationRoleID = "-1";
        if (crewRecreationRole != null)
        {
            recreationModuleID = crewRecreationRole.buildingModule.savableEntity.uniqueID;
            crewRecreationRoleID = crewRecreationRole.uniqueID;
        }

        // Both secondary recreation IDs stay "-1"; no role feeds them.
        string crewSecondaryRecreationRoleID = "-1";
        string secondaryRecreationModuleID = "-1";
        crewSecondaryRecreationRoleID = "-1";
        crewSecondaryRecreationRoleID = "-1";

        //save Holding Area Data
        string holdingModuleID = "-1";
        string crewHoldingRoleID = "-1";
        if (crewHoldingRole != null)
        {
            holdingModuleID = crewHoldingRole.buildingModule.savableEntity.uniqueID;
            crewHoldingRoleID = crewHoldingRole.uniqueID;
        }

        //save Submarine Data
        string submarineModuleID = "-1";
        string crewSubmarineRoleID = "-1";
        if (crewSubmarineRole != null)
        {
            submarineModuleID = crewSubmarineRole.submarineModule.savableEntity.uniqueID;
            crewSubmarineRoleID = crewSubmarineRole.uniqueID;
        }

        string crewDestinationModuleID = "-1";
        if (destinationBuildingModule != null)
        {
            crewDestinationModuleID = destinationBuildingModule.savableEntity.uniqueID;
        }

        string currentModuleID = "-1";
        if (currentBuildingModule != null)
        {
            currentModuleID = currentBuildingModule.savableEntity.uniqueID;
        }

        bool hasBuildingPool = false;
        // Only the presence of the pooled object is recorded, not the object itself.
        if (crewObject != null)
        {
            hasBuildingPool = true;
        }

        if (crewLastViewedPosition == Vector3.positiveInfinity || crewLastViewedPosition == Vector3.negativeInfinity)
        {
            Debug.LogError(crewFirstName + " " + crewLastName + "'s LastViewedPosition is: " + crewLastViewedPosition);
        }
        // State indices come from IndexOf, which yields -1 for a state not in allStates; both load
        // methods map -1 to index 0.
        return new SavableEntityData


        {
            hasObjectToPool = hasBuildingPool,
            //cannot serilize State Transforms
            iPreviousStateIndex = SceneReferenceController.SR.crewManager.crewStateManager.allStates.IndexOf(iPreviousState),
            iCurrentStateIndex = SceneReferenceController.SR.crewManager.crewStateManager.allStates.IndexOf(iCurrentState),
            stateWaitTime = stateWaitTime,
            crewRefUID = crewRefUID,
            crewSpriteIndex = crewSpriteIndex,
            crewFirstName = crewFirstName,
            crewLastName = crewLastName,
            crewRole = crewRole,
            crewStatus = crewStatus,
            crewDescription = crewDescription,

            crewBodyTypeIndex = crewBodyTypeIndex,

            //cannot serialize private fields
            vitalValues = vitalValues,

            //Cannot sterilize the position of buildings, so use the ids
            destinationBuildingModuleUID = crewDestinationModuleID,
            currentBuildingModuleUID = currentModuleID,

            crewLastViewedTime = crewLastViewedTime,
            hasLastViewPosition = hasLastViewPosition,
            crewLastViewedPosition = crewLastViewedPosition,
            crewLastViewedRotation = crewLastViewedRotation.eulerAngles,
            currentCrewFloor = currentCrewFloor,

            crewSkinMaterialIndex = crewSkinMaterialIndex,
            crewJumpsuitWMaterialIndex = crewJumpsuitWMaterialIndex,

            //cannot save navmesh path data
            pathLastActivePosition = pathLastActivePosition,
            walkSpeed = walkSpeed,
            pathEstinmatedTime = pathEstinmatedTime,
            pathTimeElapsed = pathTimeElapsed,

            crewGeneticInstability = crewGeneticInstability,
            genomeEffects = genomeEffects,
            crewSpecialistType = crewSpecialistType,
            isPatient = isPatient,
            isCrewMemberIncapacitated = isCrewMemberIncapacitated,

            livingQuartersBuildingModuleUID = workplaceModuleUID,
            livingQuartersRoleUID = workplaceUID,
            workplaceBuildingModuleUID = workplaceModuleID,
            hospitalBuildingModuleUID = hospitalModuleID,
            recreationBuildingModuleUID = recreationModuleID,
            secondaryRecreationBuildingModuleUID = secondaryRecreationModuleID,
            crewWorkplaceRoleID = crewWorkplaceRoleID,
            crewPatientRoleID = crewHospitalRoleID,
            crewRecreationRoleID = crewRecreationRoleID,
            crewSecondaryRecreationRoleID = crewSecondaryRecreationRoleID,
            holdingAreaModuleID = holdingModuleID,
            crewHoldingAreaRoleID = crewHoldingRoleID,
            crewSubmarineUID = submarineModuleID,
            crewSubmarineRoleID = crewSubmarineRoleID,
            crewLifespan = crewLifespan,
            hasLifespan = hasLifespan,

            lowQualityFoodHealthAffector = LowQualityFoodHealthAffector,
            lowQualityAirHealthAffector = LowQualityAirHealthAffector,
            insomniaHealthAffector = InsomniaHealthAffector,
            injuryHealthAffector = InjuryHealthAffector,
            noFoodHealthAffector = NoFoodHealthAffector,
            noOxygenHealthAffector = NoOxygenHealthAffector,
        };
    }

    public void LoadDeadCrewData(object loadData)
    {
        // Restores only the value fields, without reacquiring a pooled object, reattaching roles
        // or paths, or touching buildings. SaveData is an unboxed copy, so the -1 corrections
        // below stay local to this method.
        SavableEntityData SaveData = (SavableEntityData)loadData;

        //CrewState

        //cannot serilize State Transforms
        if (SaveData.iPreviousStateIndex == -1)
        {
            // A state missing at save time falls back to the first entry in allStates.
            SaveData.iPreviousStateIndex = 0;
        }
        iPreviousState = SceneReferenceController.SR.crewManager.crewStateManager.allStates[SaveData.iPreviousStateIndex];

        if (SaveData.iCurrentStateIndex == -1)
        {
            SaveData.iCurrentStateIndex = 0;
        }
        iCurrentState = SceneReferenceController.SR.crewManager.crewStateManager.allStates[SaveData.iCurrentStateIndex];

        stateWaitTime = SaveData.stateWaitTime;
        crewRefUID = SaveData.crewRefUID;
        crewSpriteIndex = SaveData.crewSpriteIndex;
        crewFirstName = SaveData.crewFirstName;
        crewLastName = SaveData.crewLastName;
        crewRole = SaveData.crewRole;
        crewStatus = SaveData.crewStatus;
        crewDescription = SaveData.crewDescription;
        crewBodyTypeIndex = SaveData.crewBodyTypeIndex;

        vitalValues = SaveData.vitalValues;

        crewLastViewedTime = SaveData.crewLastViewedTime;
        hasLastViewPosition = SaveData.hasLastViewPosition;
        crewLastViewedPosition = SaveData.crewLastViewedPosition;
        crewLastViewedRotation = Quaternion.Euler(SaveData.crewLastViewedRotation);
        currentCrewFloor = SaveData.currentCrewFloor;
        crewSkinMaterialIndex = SaveData.crewSkinMaterialIndex;
        crewJumpsuitWMaterialIndex = SaveData.crewJumpsuitWMaterialIndex;

        pathLastActivePosition = SaveData.pathLastActivePosition;
        walkSpeed = SaveData.walkSpeed;
        pathEstinmatedTime = SaveData.pathEstinmatedTime;
        pathTimeElapsed = SaveData.pathTimeElapsed;

        crewGeneticInstability = SaveData.crewGeneticInstability;
        genomeEffects = SaveData.genomeEffects;
        crewSpecialistType = SaveData.crewSpecialistType;
        isPatient = SaveData.isPatient;
        // Assigns the field directly, so onRequiresTreatment is not raised.
        isCrewMemberIncapacitated = SaveData.isCrewMemberIncapacitated;

        crewLifespan = SaveData.crewLifespan;
        hasLifespan = SaveData.hasLifespan;

        // Setting through the properties reapplies the clamps. Because NoOxygen is assigned last,
        // mostRecentHealthAffecter always ends as NoOxygen after loading.
        LowQualityFoodHealthAffector = SaveData.lowQualityFoodHealthAffector;
        LowQualityAirHealthAffector = SaveData.lowQualityAirHealthAffector;
        InsomniaHealthAffector = SaveData.insomniaHealthAffector;
        InjuryHealthAffector = SaveData.injuryHealthAffector;
        NoFoodHealthAffector = SaveData.noFoodHealthAffector;
        NoOxygenHealthAffector = SaveData.noOxygenHealthAffector;
    }

    /// <summary>
    /// Restores the same fields as LoadDeadCrewData, then re-links the crew member to the live
    /// scene: pooled object, residence, workplace, hospital, holding area, destination, current
    /// module, submarine and path. Roles are restored before the destination block because that
    /// block picks a building from them.
    /// </summary>
    public void LoadData(object loadData)
    {
        // An unboxed copy: later writes to SaveData.currentBuildingModuleUID change only this
        // local value and steer the current-module block below.
        SavableEntityData SaveData = (SavableEntityData)loadData;

        //CrewState

        //cannot serilize State Transforms
        if (SaveData.iPreviousStateIndex == -1)
        {
            SaveData.iPreviousStateIndex = 0;
        }
        iPreviousState = SceneReferenceController.SR.crewManager.crewStateManager.allStates[SaveData.iPreviousStateIndex];

        if (SaveData.iCurrentStateIndex == -1)
        {
            SaveData.iCurrentStateIndex = 0;
        }
        iCurrentState = SceneReferenceController.SR.crewManager.crewStateManager.allStates[SaveData.iCurrentStateIndex];

        stateWaitTime = SaveData.stateWaitTime;
        crewRefUID = SaveData.crewRefUID;
        crewSpriteIndex = SaveData.crewSpriteIndex;
        crewFirstName = SaveData.crewFirstName;
        crewLastName = SaveData.crewLastName;
        crewRole = SaveData.crewRole;
        crewStatus = SaveData.crewStatus;
        crewDescription = SaveData.crewDescription;
        crewBodyTypeIndex = SaveData.crewBodyTypeIndex;

        vitalValues = SaveData.vitalValues;

        crewLastViewedTime = SaveData.crewLastViewedTime;
        hasLastViewPosition = SaveData.hasLastViewPosition;
        crewLastViewedPosition = SaveData.crewLastViewedPosition;
        crewLastViewedRotation = Quaternion.Euler(SaveData.crewLastViewedRotation);
        currentCrewFloor = SaveData.currentCrewFloor;
        crewSkinMaterialIndex = SaveData.crewSkinMaterialIndex;
        crewJumpsuitWMaterialIndex = SaveData.crewJumpsuitWMaterialIndex;

        pathLastActivePosition = SaveData.pathLastActivePosition;
        walkSpeed = SaveData.walkSpeed;
        pathEstinmatedTime = SaveData.pathEstinmatedTime;
        pathTimeElapsed = SaveData.pathTimeElapsed;

        crewGeneticInstability = SaveData.crewGeneticInstability;
        genomeEffects = SaveData.genomeEffects;
        crewSpecialistType = SaveData.crewSpecialistType;
        isPatient = SaveData.isPatient;
        isCrewMemberIncapacitated = SaveData.isCrewMemberIncapacitated;

        crewLifespan = SaveData.crewLifespan;
        hasLifespan = SaveData.hasLifespan;

        LowQualityFoodHealthAffector = SaveData.lowQualityFoodHealthAffector;
        LowQualityAirHealthAffector = SaveData.lowQualityAirHealthAffector;
        InsomniaHealthAffector = SaveData.insomniaHealthAffector;
        InjuryHealthAffector = SaveData.injuryHealthAffector;
        NoFoodHealthAffector = SaveData.noFoodHealthAffector;
        NoOxygenHealthAffector = SaveData.noOxygenHealthAffector;

        //Reaquire ObjectToPool

        CrewManager crewManager = SceneReferenceController.SR.crewManager;
        // Reacquires a pooled scene object for this crew member, since the saved data only flagged
        // that one existed.
        crewManager.crewObjectPoolManager.GetCrewObject(this);

        //load Residential Data
        if (SaveData.livingQuartersRoleUID != "-1")
        {
            // A missing module is logged and skipped, leaving crewResidentialRole null for the
            // rest of the load.
            BuildingModule livingQuarterModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.livingQuartersBuildingModuleUID);
            if (livingQuarterModule != null)
            {
                crewResidentialRole = livingQuarterModule.buildingRoles.Where(x => x.uniqueID == SaveData.livingQuartersRoleUID).FirstOrDefault();
                crewResidentialRole.AssignCrewToRole(this, true);
            }
            else
            {
                Debug.LogError("Crew loaded in with SaveData.livingQuartersBuildingModuleUID, but no matching residential building could be found.");
            }
        }
      
        //load Workplace Data
        if (SaveData.crewWorkplaceRoleID != "-1")
        {
            BuildingModule workplaceModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.workplaceBuildingModuleUID);
            if (workplaceModule != null)
            {
                // Runs the full setter with the search flag on before the role is attached, so the
                // employed event and any recreation assignment fire during load.
                SetWorkplaceBuildingModule(workplaceModule, true);
                crewWorkplaceRole = workplaceModule.buildingRoles.Where(x => x.uniqueID == SaveData.crewWorkplaceRoleID).FirstOrDefault();
                crewWorkplaceRole.AssignCrewToRole(this, true);
            }
            else
            {
                Debug.LogError("Crew loaded in with SaveData.workplaceBuildingModuleUID, but no matching workplace building could be found.");
            }
        }

        //load Hospital Data
        if (SaveData.crewPatientRoleID != "-1")
        {
            // Patient roles are looked up in secondaryBuildingRoles rather than buildingRoles.
            if (SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.hospitalBuildingModuleUID) == null)
            {
                Debug.LogError("Crew (Patient) could not find their Hospital");
            }
            else
            {
                hospitalBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.hospitalBuildingModuleUID);
                crewPatientRole = hospitalBuildingModule.secondaryBuildingRoles.Where(x => x.uniqueID == SaveData.crewPatientRoleID).FirstOrDefault();
                crewPatientRole.AssignCrewToRole(this, true);

                // After the patient is attached, the medical bay rechecks which crew it can treat.
                hospitalBuildingModule.medicalBayModule.CheckTreatableCrew();
            }
          
        }


        if (SaveData.crewHoldingAreaRoleID != "-1")
        {
            BuildingModule holdingAreaModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.holdingAreaModuleID);
            if (holdingAreaModule != null)
            {
                crewHoldingRole = holdingAreaModule.buildingRoles.Where(x => x.uniqueID == SaveData.crewHoldingAreaRoleID).FirstOrDefault();
                crewHoldingRole.AssignCrewToRole(this, true);
            }
            else
            {
                Debug.LogError("Crew loaded in with SaveData.holdingAreaModuleID, but no matching holding area building could be found.");
            }
        }

        //load destination data and assign crew onto path
        if (SaveData.destinationBuildingModuleUID != "-1")
        {
            // A destination UID that no longer resolves leaves destinationBuildingModule null.
            destinationBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.destinationBuildingModuleUID);
            if (destinationBuildingModule != null)
            {
                // A crew member saved while heading to a dock is set to idle and rerouted. The
                // fallback order is workplace, then residence, then holding area, then the central
                // hub, and the chosen module's UID becomes the current module for the block below.
                if (destinationBuildingModule.dockModule)
                {
                    iCurrentState = crewManager.crewStateManager.crewIdleState;
                    if (crewWorkplaceRole != null)
                    {
                        SaveData.currentBuildingModuleUID = crewWorkplaceRole.buildingModule.savableEntity.uniqueID;
                        crewManager.crewAssignmentManager.CheckCrewPathToDestination(this, crewWorkplaceRole.buildingModule, true);
                    }
                    else
                    {
                        if (crewResidentialRole != null)
                        {
                            SaveData.currentBuildingModuleUID = crewResidentialRole.buildingModule.savableEntity.uniqueID;
                            crewManager.crewAssignmentManager.CheckCrewPathToDestination(this, crewResidentialRole.buildingModule, true);
                        }
                        else
                        {
                            if (crewHoldingRole != null)
                            {
                                SaveData.currentBuildingModuleUID = crewHoldingRole.buildingModule.savableEntity.uniqueID;
                                crewManager.crewAssignmentManager.CheckCrewPathToDestination(this, crewHoldingRole.buildingModule, true);
                            }
                            else
                            {
                                SaveData.currentBuildingModuleUID = SceneReferenceController.SR.buildingManager.centralHubModule.savableEntity.uniqueID;
                                SceneReferenceController.SR.crewManager.crewAssignmentManager.AssignCrewToCentralHub(this, true);
                            }
                        }
                    }
                }
                else
                {
                    // For a non-dock destination, or one that was not found, the module just
                    // fetched is kept as the destination.
                    destinationBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.destinationBuildingModuleUID);
                }
            }
            else
            {
                destinationBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.destinationBuildingModuleUID);
            }

        }


        //assign current data
        if (SaveData.currentBuildingModuleUID != "-1")
        {
            // When a workplace role exists and the crew member is elsewhere, a path to the
            // workplace is requested.
            currentBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(SaveData.currentBuildingModuleUID);
            if (crewWorkplaceRole != null)
            {

                if (currentBuildingModule != crewWorkplaceRole.buildingModule)
                {
                    crewManager.crewAssignmentManager.CheckCrewPathToDestination(this, crewWorkplaceRole.buildingModule, true);
                }
            }
        }
        else
        {
            // No saved current module: the crew member is placed in the central hub and an error
            // is logged.
            currentBuildingModule = SceneReferenceController.SR.buildingManager.centralHubModule;
            Debug.LogError(SaveData.crewFirstName + " " + SaveData.crewLastName + " has a null current building module on load. Assigning the central hub as their new current building module.");
        }

        //Load crew into Submarine
        if (SaveData.crewSubmarineUID != "-1")
        {
            // Any failure while finding the submarine or its role, including a null unit or a role
            // that does not match, is caught and logged instead of stopping the load.
            ControllableUnit targetSubmarine = SceneReferenceController.SR.prefabManager.GetControllableUnit(SaveData.crewSubmarineUID);
            try
            {
                crewSubmarineRole = targetSubmarine.explorationSubmarineModule.submarineRoles.Where(x => x.uniqueID == SaveData.crewSubmarineRoleID).FirstOrDefault();
                crewSubmarineRole.AssignCrewToRole(this, true);
            }
            catch
            {
                Debug.LogError("Crew member has non-null crewSubmarineID, but cannot find a matching submarine On Load. crewSubmarineID: " + SaveData.crewSubmarineUID);
            }
        }

        // Crew saved mid-walk get a fresh path to their destination, since the NavMesh path itself
        // was not saved. The last argument here is false, whereas the other path requests in this
        // method pass true.
        if(iCurrentState == SceneReferenceController.SR.crewManager.crewStateManager.crewMovingToBuilding)
        {
            if (destinationBuildingModule != null)
            {
                crewManager.crewAssignmentManager.CheckCrewPathToDestination(this, destinationBuildingModule, false);
            }

        }
    }



    /// <summary>
    /// Assigns crew a new workplace or unassigns workplace lcoation and role 
    /// </summary>
    /// <param name="buildingModule">Null == Unassigned</param>
    public void SetWorkplaceBuildingModule(BuildingModule buildingModule, bool searchForNextRole = true)
    {
        // The module is stored even when searchForNextRole is false; in that case no recreation
        // assignment happens and no event is raised.
        workplaceBuildingModule = buildingModule;
        if (!searchForNextRole)
        {
            return;
        }

        // Triggers the recreation manager's assignment pass (it takes no arguments) before the
        // employment events fire.
        if (buildingModule != null && buildingModule.recreationBuildingInRange == true)
        {
            SceneReferenceController.SR.recreationManager.AssignCrewToRecreationBuilding();
        }

        // Null means unassigned: listeners are told the crew member is unemployed, and any
        // recreation role is removed.
        if (workplaceBuildingModule == null)
        {
            OnCrewBecomeUnemployed?.Invoke(this, false);
            if (crewRecreationRole != null )
            {
                crewRecreationRole.RemoveCrewFromRole(false, true);
            }
        }
        else
        {
            OnCrewBecomeEmployed?.Invoke(this, true);
        }
    }

    /// <summary>
    /// The unhoused event fires only when both living quarters and workplace are null. A crew
    /// member with a workplace but no quarters raises nothing.
    /// </summary>
    public void SetResidentialBuildingModule(BuildingModule buildingModule)
    {
        livingQuartersBuildingModule = buildingModule;
        if (livingQuartersBuildingModule == null && workplaceBuildingModule == null)
        {
            OnCrewUnhoused?.Invoke(this, true);
        }
    }

    public void SetHospitalBuildingModule(BuildingModule buildingModule)
    {
        // These two setters only store the module and raise no events.
        hospitalBuildingModule = buildingModule;
    }

    public void SetRecreationBuildingModule(BuildingModule buildingModule)
    {
        recreationBuildingModule = buildingModule;
    }
}
