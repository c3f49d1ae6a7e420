/*
 * Keeps a crew-morale value between 0 and 100 and recomputes it on a repeating timer that
 * Initialise must start. Each tick drops expired and per-tick affectors, then rebuilds affectors
 * from the current crew, death, hunger and recreation situation. It adds their amounts to a base
 * value, clamps the sum, maps it to a state and eases the UI value toward it. Zero morale starts a
 * delayed game-over check, and 10 or less triggers a last-ditch event. Saving and loading cover
 * the values, the state and both affector lists.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Assertions;
using System.Linq;
using Unity.Profiling;

public class CrewRelationsManager : MonoBehaviour, ISaveable, IInitialise
{
    static readonly ProfilerMarker s_Marker = new ProfilerMarker("CrewRelationsInvokeRepeating");

    #region Localisation
    /// <summary>
    /// Keys are listed from Critical to Excellent, the same order as the state branches in
    /// SetRelationState.
    /// </summary>
    public string[] crewRelationsLocalisationKeys = new string[]
    {
        "_CrewRelationsStateCriticalText",
        "_CrewRelationsStatePoorText",
        "_CrewRelationsStateNormalText",
        "_CrewRelationsStatePositiveText",
        "_CrewRelationsStateExcellentText"
    };
    #endregion

    [Header("Affectors: Values")]
    public float verylowThresold;
    public float lowThresold;
    public float mediumThresold;
    public float highThresold;
    public float veryHighThresold;

    [Header("Crew Relations: Values")]
    public float currentCrewRelationValue;
    /// <summary>
    /// Starting point of every recalculation. AddCrewRelationsValue caps it at 100 but sets no
    /// lower bound.
    /// </summary>
    public float baseCrewRelationValue;
    /// <summary>
    /// Used both as the InvokeRepeating interval and as the seconds taken off each timed affector
    /// per tick, so timeRemaining is counted in seconds.
    /// </summary>
    public float crewRelationTick; // in seconds

    /// <summary>
    /// Eased toward the real value at moveTowardsSpeed units per unscaled second.
    /// </summary>
    public float currentDisplayCrewRelationValue;
    public float moveTowardsSpeed;

    [Header("Affectors: Other")]
    public CrewRelationStates crewRelationState = CrewRelationStates.Normal;

    #region Affectors
    [Header("Negative Affectors")]
    public Affector individualCrewDeathAffector;
    public Affector individualCrewUnhousedAffector;
    public Affector individualCrewNoLightAffector;
    public Affector individualCrewUnemployedAffector;
    public Affector individualCrewHungryAffector;
    public Affector individualCrewStarvingAffector;

    /// <summary>
    /// Holds copies of the serialized affectors, never the assets themselves. affectorsToRemove is
    /// a scratch list that is emptied at the end of UpdateCrewAffectors.
    /// </summary>
    public List<Affector> allActiveAffectors = new List<Affector>();
    public List<Affector> affectorsToRemove = new List<Affector>();
    private Affector currentAffector;

    [Header("Crew Relations Event Affector")]
    [SerializeField] private Affector crewRelationsEventAffector;
    [SerializeField] private Affector persistantRecreationAffector;
    #endregion

    #region AccessorsAndMutators
    /// <summary>
    /// The setter clamps to 0–100: 130 is stored as 100 and -5 is stored as 0.
    /// </summary>
    public float CurrentCrewRelationValue
    {
        get { return currentCrewRelationValue; }
        set
        {
            if (value >= 100)
            {
                value = 100;
            }
            else if (value <= 00)
            {
                value = 0.00f;
            }

            currentCrewRelationValue = value;
        }
    }
    #endregion

    //Data save system
    #region Save/Load
    [System.Serializable]
    public struct SavableEntityData
    {
        public float currentCrewRelationValue;
        public float baseCrewRelationValue;
        public float crewRelationTick;

        public float currentDisplayCrewRelationValue;

        public CrewRelationStates crewRelationState;

        public List<Affector.SavableEntityData> allActiveAfectors;
        public List<Affector.SavableEntityData> afectorsToRemove;
    }

    /// <summary>
    /// Each affector is converted through its own SaveData, and the cast requires that method to
    /// return Affector.SavableEntityData.
    /// </summary>
    public object SaveData()
    {
        List<Affector.SavableEntityData> allActiveAfectors = new List<Affector.SavableEntityData>();
        for (int i = 0; i < this.allActiveAffectors.Count; i++)
        {
            allActiveAfectors.Add((Affector.SavableEntityData)this.allActiveAffectors[i].SaveData());
        }

        List<Affector.SavableEntityData> afectorsToRemove = new List<Affector.SavableEntityData>();
        for (int i = 0; i < this.affectorsToRemove.Count; i++)
        {
            afectorsToRemove.Add((Affector.SavableEntityData)this.affectorsToRemove[i].SaveData());
        }


        var data = new SavableEntityData()
        {
            currentCrewRelationValue = this.currentCrewRelationValue,
            baseCrewRelationValue = this.baseCrewRelationValue,
            crewRelationTick = this.crewRelationTick,

            currentDisplayCrewRelationValue = this.currentDisplayCrewRelationValue,

            crewRelationState = this.crewRelationState,

            allActiveAfectors = allActiveAfectors,
            afectorsToRemove = afectorsToRemove
        };

        return data;
    }

    /// <summary>
    /// Loaded entries are appended to the lists already present rather than replacing them.
    /// </summary>
    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        this.currentCrewRelationValue = data.currentCrewRelationValue;
        this.baseCrewRelationValue = data.baseCrewRelationValue;
        this.crewRelationTick = data.crewRelationTick;

        this.currentDisplayCrewRelationValue = data.currentDisplayCrewRelationValue;

        this.crewRelationState = data.crewRelationState;

        for (int i = 0; i < data.allActiveAfectors.Count; i++)
        {
            // AnimationCurve is not restored directly; it is rebuilt from the parallel curveTimes
            // and curveTimeValues lists, which must be the same length.
            Affector affector = ScriptableObject.CreateInstance<Affector>();
            affector.LoadData(data.allActiveAfectors[i]);

            affector.affectorCurve = new AnimationCurve();

            for (int j = 0; j < affector.curveTimes.Count; j++)
            {
                affector.affectorCurve.AddKey(affector.curveTimes[j], affector.curveTimeValues[j]);
            }
            this.allActiveAffectors.Add(affector);
        }

        for (int i = 0; i < data.afectorsToRemove.Count; i++)
        {
            Affector affector = new Affector();
            affector.LoadData(data.afectorsToRemove[i]);

            affector.affectorCurve = new AnimationCurve();

            for (int j = 0; j < affector.curveTimes.Count; j++)
            {
                affector.affectorCurve.AddKey(affector.curveTimes[j], affector.curveTimeValues[j]);
            }
            this.affectorsToRemove.Add(affector);
        }
    }
    #endregion

    #region CrewRelationsManagement

    /// <summary>
    /// isLoaded is ignored. The first update runs after one tick and then repeats every tick. Each
    /// call adds another repeating invoke, so calling this twice doubles the update rate.
    /// </summary>
    public void Initialise(bool isLoaded)
    {

        // Register the repeating crew relations update
        InvokeRepeating("UpdateCrewRelation", crewRelationTick, crewRelationTick);
    }

    /// <summary>
    /// Updates all crew relation affectors
    /// </summary>
    public void UpdateCrewAffectors()
    {
        // Removal is deferred to a second loop so the list is not changed while it is being
        // indexed. An affector that is both timed and Cumulative can be queued twice; the second
        // Remove finds nothing.
        for (int i = 0; i < allActiveAffectors.Count; i++)
        {
            if (allActiveAffectors[i].isTimed == true)
            {
                // Example: with a 5-second tick, 12 seconds left becomes 7, then 2, then -3, and
                // the affector is removed on the third tick.
                allActiveAffectors[i].timeRemaining -= crewRelationTick;

                if (allActiveAffectors[i].timeRemaining <= 0)
                {
                    affectorsToRemove.Add(allActiveAffectors[i]);
                }
            }

            // Cumulative and Persistent affectors are cleared every tick because
            // CalculateIndividualCrewAffectors rebuilds them from the current situation. Only
            // affectors of other types survive, until they expire if they are timed.
            if (allActiveAffectors[i].type == AffectorType.Cumulative || allActiveAffectors[i].type == AffectorType.Persistent)
            {
                affectorsToRemove.Add(allActiveAffectors[i]);
            }
        }
        for (int i = 0; i < affectorsToRemove.Count; i++)
        {
            RemoveAffector(affectorsToRemove[i]);
        }
        affectorsToRemove.Clear();
    }

    private void CalculateIndividualCrewAffectors()
    {
        // Every matching crew member calls AddAffector again. Repeated calls for one affector id
        // merge into a single entry, which grows only if that affector is Cumulative.
        for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
        {
            if (SceneReferenceController.SR.crewManager.allCrew[i].crewResidentialRole == null)
            {
                AddAffector(individualCrewUnhousedAffector);
            }

            if (SceneReferenceController.SR.crewManager.allCrew[i].currentBuildingModule != null
                && SceneReferenceController.SR.crewManager.allCrew[i].currentBuildingModule.buildingType != BuildingTypesEnum.CentralHub
                && !SceneReferenceController.SR.crewManager.allCrew[i].currentBuildingModule.Lit)
            {
                AddAffector(individualCrewNoLightAffector);
            }

            // Crew count as unemployed only with no workplace, submarine or hospital assignment,
            // and only while the game time state is not Intro.
            if (SceneReferenceController.SR.crewManager.allCrew[i].crewWorkplaceRole == null && SceneReferenceController.SR.crewManager.allCrew[i].crewSubmarineRole == null && SceneReferenceController.SR.crewManager.allCrew[i].hospitalBuildingModule == null && Game.current.gameTimeState != GameTimeState.Intro)
            {
                AddAffector(individualCrewUnemployedAffector);
            }
        }

        // Each recent death, hungry crew member or starving crew member counts as one more add of
        // the matching affector.
        for (int i = 0; i < SceneReferenceController.SR.criticalCrewController.NumberOfRecentDeaths; i++)
        {
            AddAffector(individualCrewDeathAffector);
        }

        for (int i = 0; i < SceneReferenceController.SR.criticalCrewController.NumberOfHungryCrew; i++)
        {
            AddAffector(individualCrewHungryAffector);
        }

        for (int i = 0; i < SceneReferenceController.SR.criticalCrewController.NumberOfStarvingCrew; i++)
        {
            AddAffector(individualCrewStarvingAffector);
        }

        if (SceneReferenceController.SR.threatManager.threatRevealed)
        {
            // The amount is set before adding because AddAffector copies baseAffectAmount into the
            // new entry's total.
            CalculateRecreationAffectorAmount();
            AddAffector(persistantRecreationAffector);
        }
    }

    /// <summary>
    /// Maps the recreation percentage to a fixed amount: 40 gives -10, 74 gives 0, 75 gives 10, and
    /// 100 or more gives 20. This writes to the serialized affector itself.
    /// </summary>
    private void CalculateRecreationAffectorAmount()
    {
        int percentage = SceneReferenceController.SR.crewManager.GetPercentageRecreationCrew();

        if (percentage < 25)
        {
            persistantRecreationAffector.baseAffectAmount = -15;
            return;
        }
        if (percentage < 50)
        {
            persistantRecreationAffector.baseAffectAmount = -10;
            return;
        }
        if (percentage < 75)
        {
            persistantRecreationAffector.baseAffectAmount = 0;
            return;
        }
        if (percentage < 100)
        {
            persistantRecreationAffector.baseAffectAmount = 10;
            return;
        }
        persistantRecreationAffector.baseAffectAmount = 20;
    }
    /// <summary>
    /// Invoked by its name string from Initialise and cancelled by name in CrewRelationsGameOver,
    /// so renaming it breaks both.
    /// </summary>
    public void UpdateCrewRelation()
    {
        CalculateCrewRelations();
    }

    /// <summary>
    /// Recalculates immediately rather than waiting for the next tick. A negative diff can push the
    /// base below 0; only the final value is clamped.
    /// </summary>
    public void AddCrewRelationsValue(float diff)
    {
        baseCrewRelationValue += diff;
        if (baseCrewRelationValue > 100)
            baseCrewRelationValue = 100;

        UpdateCrewRelation();
    }

    public void CalculateCrewRelations()
    {
        float affectedValue = baseCrewRelationValue;

        // Pruning must come before rebuilding, or the affectors just added for this tick would be
        // removed straight away.
        UpdateCrewAffectors();

        CalculateIndividualCrewAffectors();

        // Example: base 60, an unhoused total of -8 and an event of +5 give 57.
        for (int i = 0; i < allActiveAffectors.Count; i++)
        {
            affectedValue += allActiveAffectors[i].totalAffectAmount;
        }
        // A sum of exactly 0 becomes 1, so it does not start the game-over timer. A negative sum
        // is still clamped to 0 by the property and does start it.
        if (affectedValue == 0)
        {
            affectedValue = 1;
        }
        if (affectedValue > 100)
        {
            affectedValue = 100;
        }

        CurrentCrewRelationValue = affectedValue;

        SetRelationState();

        if (CurrentCrewRelationValue <= 0 && !DeveloperMode.DM.godMode)
        {
            // A new coroutine starts on every tick that ends at 0, so several timers can be
            // pending; each re-checks the value on its own.
            StartCoroutine(CrewRelationsGameOverTimer());
        }

        UpdateDisplayValue();

        if (CurrentCrewRelationValue <= 10)
        {
            // This is called again on every tick while the value stays at 10 or below.
            SceneReferenceController.SR.eventTriggerManager.ActivateLastDitchEvent();
        }
    }
    
    /// <summary>
    /// Start a 5 minute timer to trigger game over because Morale has hit 0%
    /// </summary>
    IEnumerator CrewRelationsGameOverTimer()
    {
        // WaitForSeconds uses scaled time, so a changed time scale stretches or shrinks the 300
        // seconds.
        yield return new WaitForSeconds(300.0f);
        if (CurrentCrewRelationValue <= 0 && !DeveloperMode.DM.godMode)
        {
            CrewRelationsGameOver();
        }
    }
    
    /// <summary>
    /// Add Cumulative or Persistent Crew Relations Affectors
    /// </summary>
    public void AddAffector(Affector affector)
    {
        // Looks the affector up by id. The first add stores a copy whose total equals the base
        // amount and whose count is 1. Later adds change the entry only for Cumulative affectors;
        // any other type stays at one instance.
        currentAffector = null;

        for (int i = 0; i < allActiveAffectors.Count; i++)
        {
            if (allActiveAffectors[i].id == affector.id)
            {
                currentAffector = allActiveAffectors[i];
                break;
            }
            else
            {
                currentAffector = null;
            }
        }

        if (currentAffector == null)
        {
            Affector affectorCopy = (Affector)SYLALIAUtilities.CreateCopyScriptableObject(affector);
            affectorCopy.totalAffectAmount = affector.baseAffectAmount;
            affectorCopy.numberOfCrewAffected = 1f;
            allActiveAffectors.Add(affectorCopy);
        }
        else
        {
            if (currentAffector != null && affector.type == AffectorType.Cumulative)
            {
                // t is how many whole base amounts have built up, divided by 100. Example: base -2
                // and total -6 give 3, so t is 0.03, and -2 times the curve value at 0.03 is
                // added. With a curve value of 1, the total becomes -8.
                float t = ((int)(currentAffector.totalAffectAmount / affector.baseAffectAmount)) * 0.01f;

                currentAffector.totalAffectAmount += affector.baseAffectAmount * MathUtilities.GetCurveValue(affector.affectorCurve, t);
                currentAffector.numberOfCrewAffected++;
            }
        }
    }

    /// <summary>
    /// Remove the given Crew Relations Affector
    /// </summary>
    void RemoveAffector(Affector affector)
    {
        // Removes by reference, so it only matches the copies held in the list.
        allActiveAffectors.Remove(affector);
    }

    /// <summary>
    /// Remove max 1 Cummulative Crew Relations Affector
    /// </summary>
    public void RemoveAffector(int affectorID)
    {
        // Removes at most the first entry with that id. If none matches, null is passed and
        // nothing is removed.
        allActiveAffectors.Remove(allActiveAffectors.FirstOrDefault(x => x.id == affectorID));
    }

    /// <summary>
    /// Set up the event affector for the time and amount specified
    /// </summary>
    public void SetUpCrewRelationsAffector(float amount, float duration, string description, int ID)
    {
        Affector affector = (Affector)SYLALIAUtilities.CreateCopyScriptableObject(crewRelationsEventAffector);
        affector.isTimed = true;
        affector.timeRemaining = duration;
        affector.baseAffectAmount = amount;
        affector.name = description;
        // Example: ID 7 becomes 701. A second call with the same ID finds the existing entry in
        // AddAffector and is dropped unless the template is Cumulative.
        affector.id = ID * 100 + 1;

        AddAffector(affector);
    }

    #endregion

    #region Interpolation - Update
    private void Update()
    {
        // Nothing is eased until the game loop is ready, because the menu controller is needed for
        // the UI update.
        if (!SceneReferenceController.SR.gameController.isGameLoopReady) return;

        if (currentDisplayCrewRelationValue != CurrentCrewRelationValue)
        {
            UpdateDisplayValue();
        }
    }

    /// <summary>
    /// Update the Crew Relations UI Value on the menu controller.
    /// </summary>
    public void UpdateDisplayValue()
    {
        // MoveTowards never overshoots the target. Example: a speed of 20 and a frame of 0.05
        // seconds move the value by at most 1.
        currentDisplayCrewRelationValue = Mathf.MoveTowards(currentDisplayCrewRelationValue, CurrentCrewRelationValue, moveTowardsSpeed * Time.unscaledDeltaTime);
        SceneReferenceController.SR.menuController.menuControllerCrewRelations.SetCrewRelationsUI(currentDisplayCrewRelationValue, currentCrewRelationValue);
    }
    #endregion

    #region State management	
    /// <summary>
    /// Set the current Crew Relations state based on the threshold values.
    /// </summary>
    public void SetRelationState()
    {
        // The first threshold met wins. Example: with thresholds 80, 60, 40, 20 and 0, a value of
        // 55 becomes Normal.
        if (CurrentCrewRelationValue >= veryHighThresold)
        {
            crewRelationState = CrewRelationStates.Excellent;
        }
        else if (CurrentCrewRelationValue >= highThresold)
        {
            crewRelationState = CrewRelationStates.Positive;
        }
        else if (CurrentCrewRelationValue >= mediumThresold)
        {
            crewRelationState = CrewRelationStates.Normal;
        }
        else if (CurrentCrewRelationValue >= lowThresold)
        {
            crewRelationState = CrewRelationStates.Poor;
        }
        else if (CurrentCrewRelationValue >= verylowThresold)
        {
            crewRelationState = CrewRelationStates.Critical;
        }
    }

    /// <summary>
    /// Trigger gameover for Crew Relations.
    /// </summary>	
    public void CrewRelationsGameOver()
    {
        // Stopping the tick first prevents further recalculation or timers after the objective is
        // lost.
        CancelInvoke("UpdateCrewRelation");

        SceneReferenceController.SR.objectiveController.ObjectiveLose();
    }
    #endregion
}
