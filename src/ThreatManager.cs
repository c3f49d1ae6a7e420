/*
 * Runs a hostile "threat" that attacks the player's buildings, both in timed waves and,
 * separately, against buildings left unlit. A coroutine ticks an IThreatState state machine once a
 * second over a shared Wave object. Wave attacks pick a random eligible building, spawn a tentacle
 * prefab on it, count the attack against the wave cap and add the building to the damage-over-time
 * list. A second coroutine tracks how long each unlit building has stayed dark, then either hovers
 * an anomaly tentacle over one or attacks it. Initialise or LoadData must run first, because only
 * they create wave, currentState and the threat loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;
using UnityEngine.Events;


/// <summary>
/// Marine Threat Manager that controles the threat  
/// </summary>
public class ThreatManager : MonoBehaviour, ISaveable, IInitialise
{
    /// <summary>
    /// When false, Initialise on a new game creates no Wave, no state and no loop, so the
    /// state-changing methods below have nothing to act on.
    /// </summary>
    [SerializeField] private bool threatActive = true;

    /// <summary>
    /// Saved and restored with the threat's data.
    /// </summary>
    [HideInInspector] public bool threatRevealed = false;
    [HideInInspector] public bool isGatherGenomeTaskComplete = false;

    [Header("Game Design Variables")]
    public int attackDamage;
    [Tooltip("How long, in seconds, should the threat stay inactive for at the start of the game")]
    public float threatInactiveTimePeriod;
    [Tooltip("How many seconds of warning should the player get before a wave begins")]
    public float waveWarningTimePeriod;
    [Tooltip("What building types should the threat ignore during the wave")]
    public BuildingTypesEnum[] buildingsToIgnore;


    [Header("Wave variables")]
    public float baseDuration;
    public float baseAttackPowerModifier;
    public float baseTimeBetweenWaves;
    public int maxNumberOfAttacksDuringWave;
    public float baseAttackCooldown;

    [Tooltip("Game state wave duration multipliers. Depending on the state of the game, the wave duration will be baseDuration x stateMultipliers[state]")]
    public float[] stateMultipliers;
    [Tooltip("Game state max attack number multipliers. Depending on the GameState the max number of attacks during a wave will be maxNumberOfAttacksDuringWave x attackNumberMultipliers[state]")]
    public float[] attackNumberMultipliers;

    [Header("Tentacle Variables")]
    public GameObject tentacleAttackSmallPrefab;
    public GameObject tentacleAttackLargePrefab;
    public GameObject attackLightGameObject;
    public float attackLightGameObjectYOffset;
    public GameObject damageParticleSystem;
    public GameObject impactParticleSystem;
    public ControllableUnit selectedSubmarineForAttack;


    [Header("Threat mitigation")]
    public Color uvModeColour;
    /// <summary>
    /// Backing field for UVMode; switching it off only takes effect once the area light manager
    /// runs its callback.
    /// </summary>
    bool uvMode;

    Coroutine threatLoopEnumerator;
    /// <summary>
    /// Cached one-second wait, reused on every ThreatLoop tick so no new object is allocated each
    /// second.
    /// </summary>
    WaitForSeconds threatLoopDelay = new WaitForSeconds(1.0f);

    /// <summary>
    /// Shared with the states, which receive it on enter, exit, update and load; ThreatLoop passes
    /// it by ref so a state may replace it.
    /// </summary>
    public Wave wave = null;
    /// <summary>
    /// Each OnUpdateState returns the state to use on the next tick, which may be itself.
    /// </summary>
    IThreatState currentState;

    [Header("Building")]
    public ObservableCollection<ControllableUnit> attackableControllableUnits = new ObservableCollection<ControllableUnit>();
    /// <summary>
    /// Rebuilt from scratch by GetAttackbleBuildings before every random pick.
    /// </summary>
    List<BuildingModule> attackableBuildings = new List<BuildingModule>(0);
    /// <summary>
    /// Each building is added only once; the list is saved as unique IDs and rebuilt on load.
    /// </summary>
    public List<BuildingModule> buildingsToReceiveDOT = new List<BuildingModule>(0);
    /// <summary>
    /// Shared by AttackTargetBuilding, ActivateTentacle and TentacleAnimationEventReceiver, so it
    /// must point at the attacked building when the tentacle's damage event fires.
    /// </summary>
    BuildingModule targetedBuildingModule;
    [SerializeField] public bool attackInLight = true;
    public event EventHandler<bool> OnUVModeToggle;
    public event EventHandler<bool> OnThreatWaveAttack;

    [Header("Darkness activity")]
    [Tooltip("The time before a building in the darkness gets affected by the Anomaly")]
    public int timeUntilAttack = 30;
    [Tooltip("The percentage chance of the Anomaly attacking a building in the dark")]
    public float attackChance = 50.0f;
    [Tooltip("How long the Anomaly tentacle will hover a building in the darkness")]
    public int anomalyHoverTime = 30;
    public GameObject anomalyTentacle;

    [SerializeField]
    private bool activeInDarkness = false;
    BuildingModule targetForDarknessActions;
    Coroutine ThreatInDarknessRoutine;
    [SerializeField]
    private int countdownToDarknessAction;

    /// <summary>
    /// Pairs an unlit building with the number of darkness-loop ticks it has spent in the list.
    /// </summary>
    protected class BuildingTracker
    {
        public BuildingModule bm;
        public int tracker;
    }
    List<BuildingTracker> validBuildingsForDarknessActions = new List<BuildingTracker>(0);

    public bool UVMode
    {
        get => uvMode;
        // Returns early on an unchanged value so the power boost, tooltips and event fire only on
        // a real change. Turning on sets the field at once, but turning off sets it only in the
        // light manager's callback, so the getter still reads true during that transition.
        set
        {
            if (uvMode == value)
            {
                uvMode = value;
                return;
            }

            SceneReferenceController.SR.powerGridManager.UVModePowerBoost(value);

            if (SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.isLoaded)
            {
                SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.UVModeTooltips(value);
            }

            OnUVModeToggle?.Invoke(this, value);

            if (value)
            {
                SceneReferenceController.SR.areaLightManager.SetUVMode(value, null);
                uvMode = value;
            }
            else
            {
                SceneReferenceController.SR.areaLightManager.SetUVMode(value, () =>
                {
                    uvMode = value;
                });
            }
        }
    }

    public bool ActiveInDarkness
    {
        get { return activeInDarkness; }
        // Setting true starts the darkness routine if none is running. Setting false does not stop
        // a running routine, which ends only when no tracked unlit building remains.
        set
        {
            activeInDarkness = value;
            if (activeInDarkness && ThreatInDarknessRoutine == null)
            {
                ThreatInDarknessRoutine = StartCoroutine(DoDarknessActions());
            }
        }
    }

    /// <summary>
    /// Ticks the state machine once a second for as long as the component runs the coroutine.
    /// </summary>
    IEnumerator ThreatLoop()
    {
        while (true)
        {
            currentState = currentState.OnUpdateState(ref wave);
            yield return threatLoopDelay;
        }
    }

    /// <summary>
    /// Exits the current state and jumps straight into the attack state, skipping any remaining
    /// countdown.
    /// </summary>
    public void StartWaveImmediate()
    {
        currentState.OnExitState(wave);
        currentState = new ThreatWaveAttackState(wave);
    }

    /// <summary>
    /// The countdown is always written, but if the threat is already active the state is kept, so
    /// this call only retimes the next wave.
    /// </summary>
    public void SetStateActive(float timeUntilWaveStart)
    {
        wave.timeUntilWaveStarts = timeUntilWaveStart;
        if(currentState is ThreatActiveState )
        {
            return;
        }
        currentState.OnExitState(wave);
        currentState = new ThreatActiveState(wave);
    }

    public void SetStateInactive()
    {
        currentState.OnExitState(wave);
        currentState = new ThreatInactiveState();
    }

    /// <summary>
    /// Overwrites the wave's length, attack cap and cooldown, then applies the start delay through
    /// the other overload.
    /// </summary>
    public void SetStateActive(float timeUntilWaveStart, float waveLength, int maxNumberOfAttacks, float attackCooldown)
    {
        wave.waveTimer = waveLength;
        wave.maxNumberofAttacks = maxNumberOfAttacks;
        wave.AttackCooldown = attackCooldown;
        SetStateActive(timeUntilWaveStart);
    }

    /// <summary>
    /// Only zeroes the timer; ending the wave is left to whichever state reads waveTimer.
    /// </summary>
    public void StopThreatAttack()
    {
        wave.waveTimer = 0.0f;
    }

    public void ThreatWaveAttackInitialised()
    {
        OnThreatWaveAttack?.Invoke(this, true);
    }

    public void AddTargetBuilding(BuildingModule bm)
    {
        // Unity's bool conversion also rejects destroyed objects; there is no duplicate check,
        // since GetAttackbleBuildings clears the list before refilling it.
        if (bm)
        {
            attackableBuildings.Add(bm);
        }
    }

    public void RemoveTargetBuilding(BuildingModule bm)
    {
        if(bm)
        {
            attackableBuildings.Remove(bm);
        }
    }

    public void Initialise(bool isLoaded)
    {
        //When starting a new game
        if(isLoaded == false && threatActive == true)
        {
            wave = new Wave(threatInactiveTimePeriod, baseDuration, baseTimeBetweenWaves, maxNumberOfAttacksDuringWave, attackDamage, baseAttackCooldown, stateMultipliers, attackNumberMultipliers);
            currentState = new ThreatInactiveState();
            threatLoopEnumerator = StartCoroutine(ThreatLoop());
        }

        // Future buildings are hooked through the collection-changed event, and the loop below
        // hooks the buildings that already exist; ignored building types get no light handler.
        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged += TrackBuildingLitStatus;

        for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
        {
            if (IsBuildingTypeValid(SceneReferenceController.SR.buildingManager.buildingModules[i]))
            {
                SceneReferenceController.SR.buildingManager.buildingModules[i].OnLit += HandleLightStatus;
            }
        }
        SetUVModeUnlockState();
    }

    /// <summary>
    /// Added buildings get the light handler if their type is not ignored. Removed buildings are
    /// unhooked whatever their type, and every tracker for them is purged by reference so the
    /// darkness loop cannot pick them.
    /// </summary>
    void TrackBuildingLitStatus(object sender, NotifyCollectionChangedEventArgs args)
    {
        var newElements = args.NewItems;
        var oldElements = args.OldItems;
        BuildingModule bm;

        if (newElements != null)
        {
            for (int i = 0; i < newElements.Count; i++)
            {
                bm = newElements[i] as BuildingModule;
                if (IsBuildingTypeValid(bm))
                {
                    Debug.Log("Tracking new building", bm.gameObject);
                    bm.OnLit += HandleLightStatus;
                }
            }
        }

        if (oldElements != null)
        {
            for (int i = 0; i < oldElements.Count; i++)
            {
                bm = oldElements[i] as BuildingModule;
                Debug.Log("Untracking building", bm.gameObject);
                bm.OnLit -= HandleLightStatus;
                validBuildingsForDarknessActions.RemoveAll(t => ReferenceEquals(t.bm, bm));
            }
        }
    }

    /// <summary>
    /// Removes only the first tracker that matches the building, then stops.
    /// </summary>
    void RemoveBuildingTracker(BuildingModule bm)
    {
        for(int i = 0; i < validBuildingsForDarknessActions.Count; i++)
        {
            if(validBuildingsForDarknessActions[i].bm.Equals(bm))
            {
                validBuildingsForDarknessActions.RemoveAt(i);
                break;
            }
        }
    }

    #region Threat in the darkness
    /// <summary>
    /// Lit buildings leave the darkness list; a building going dark gets a fresh tracker at 0, and
    /// the routine is started if darkness activity is on and none is running.
    /// </summary>
    void HandleLightStatus(object sender, bool active)
    {
        var bm = sender as BuildingModule;
        if(sender == null)
        {
            return;
        }
        if (active)
        {
            RemoveBuildingTracker(bm);
        }
        else
        {
            validBuildingsForDarknessActions.Add(new BuildingTracker() { bm = bm, tracker = 0 });
            if (activeInDarkness && ThreatInDarknessRoutine == null)
            {
                ThreatInDarknessRoutine = StartCoroutine(DoDarknessActions());
            }
        }
   }

    /// <summary>
    /// Returns the first tracker in list order that is old enough and whose building is intact,
    /// fully built and not being repaired, or null if none qualifies. Example: with timeUntilAttack
    /// 30 and trackers aged 12 and 31, the second building is returned.
    /// </summary>
    BuildingModule GetTargetForDarknessAction(List<BuildingTracker> buildingTrackers)
    {
        for (int i = 0; i < buildingTrackers.Count; i++)
        {
            if (buildingTrackers[i].tracker >= timeUntilAttack &&
                buildingTrackers[i].bm.BuildingIntegrity > 0 &&
                buildingTrackers[i].bm.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete &&
                buildingTrackers[i].bm.currentBuildingIntegrityState != BuildingModule.BuildingIntegrityState.Repairing &&
                buildingTrackers[i].bm.currentBuildingIntegrityState != BuildingModule.BuildingIntegrityState.MarkedForRepair)
            {
                return buildingTrackers[i].bm;
            }
        }

        return null;
    }

    /// <summary>
    /// Runs one step per second while any unlit building is tracked. Each step lowers the countdown
    /// and ages every tracker. Actions happen only when the countdown hits zero and the next wave
    /// is more than 30 seconds away.
    /// </summary>
    IEnumerator DoDarknessActions()
    {
        Debug.Log("Darkness coroutine started");
        countdownToDarknessAction = timeUntilAttack;
        bool anomaly = false;
        AnomalyBehaviour anom = null;

        // Retracts the anomaly and unhooks itself once the hovered building is lit; the loop also
        // calls it with true when the hover time runs out.
        void anomNotLit(bool lit)
        {
            if (lit)
            {
                PlayCreatureRetractSFX();
                anom.Retract();
                targetForDarknessActions.onLit.RemoveListener(anomNotLit);
                targetForDarknessActions = null;
            }
        }

        while (validBuildingsForDarknessActions.Count > 0)
        {
            countdownToDarknessAction--;
            for(int i= 0; i < validBuildingsForDarknessActions.Count; i++)
            {
                validBuildingsForDarknessActions[i].tracker++;
            }

            // The action type is chosen once per cycle, when the countdown reaches 18 and no
            // anomaly exists. With timeUntilAttack 30, that is 12 seconds into the cycle. There is
            // a 50% chance of an anomaly; otherwise the attackChance test may play an audio cue
            // before the attack.
            if(countdownToDarknessAction == 18 && anom == null)
            {
                anomaly =  UnityEngine.Random.value < 0.5f;
                if(anomaly)
                {
                    Debug.Log("Action type Anomaly");
                }
                else if (UnityEngine.Random.value < attackChance)
                {
                    Debug.Log("Action type slap");
                    SceneReferenceController.SR.gameAudioController.PlayAudioSection(SceneReferenceController.SR.gameAudioController.threatActive, 25, 42, 2);
                }
            }

            // If a wave is 30 seconds or less away, this branch is skipped and the else branch
            // below restarts the countdown, so no darkness action happens that cycle.
            if (countdownToDarknessAction == 0 && wave.timeUntilWaveStarts > 30)
            {
                if(anom != null)
                {
                    anomNotLit(true);
                    countdownToDarknessAction = timeUntilAttack;
                }
                else if (anomaly)
                {
                    // The anomaly target is chosen at random from every tracked building, without
                    // the age and integrity filter used for attacks.
                    targetForDarknessActions = validBuildingsForDarknessActions[UnityEngine.Random.Range(0, validBuildingsForDarknessActions.Count)].bm;
                    var gm = Instantiate(anomalyTentacle, targetForDarknessActions.transform.position, Quaternion.identity);
                    anom = gm.GetComponent<AnomalyBehaviour>();
                    targetForDarknessActions.onLit.AddListener(anomNotLit);
                    countdownToDarknessAction = anomalyHoverTime;
                }
                else
                {
                    // A darkness attack passes false, so it does not count toward the wave cap; if
                    // no building qualifies, the target is null and AttackTargetBuilding does
                    // nothing.
                    targetForDarknessActions = GetTargetForDarknessAction(validBuildingsForDarknessActions);
                    targetedBuildingModule = targetForDarknessActions;
                    AttackTargetBuilding(false);
                    Debug.Log("Attack and reset");
                    targetForDarknessActions = null;
                    countdownToDarknessAction = timeUntilAttack;
                }
            }
            else if (countdownToDarknessAction <= 0)
            {
                countdownToDarknessAction = timeUntilAttack;
            }

            yield return new WaitForSeconds(1);
        }

        // Clearing the handle lets HandleLightStatus or ActiveInDarkness start a fresh routine
        // later.
        ThreatInDarknessRoutine = null;
    }
    #endregion

    #region Tentacle
    /// <summary>
    /// Animates a tentacle with an animation that is dependant on the size of the target that it's attacking
    /// </summary>
    /// <param name="target"></param>
    public void ActivateTentacle(Transform target, ThreatAttackGroup threatAttackGroup)
    {
        // Only the Small and Large groups spawn a prefab, parented to the target so it follows it;
        // the other groups spawn nothing, but the sound positioning and delayed audio below still
        // run.
        switch (threatAttackGroup)
        {
            case ThreatAttackGroup.Small:
                var gameObject = Instantiate(tentacleAttackSmallPrefab, target.transform);
                break;
            case ThreatAttackGroup.Large:
                Instantiate(tentacleAttackLargePrefab, target.transform);
                break;
            case ThreatAttackGroup.Big:
                break;
            case ThreatAttackGroup.Dome:
                break;
            case ThreatAttackGroup.Extractor:
                break;
            case ThreatAttackGroup.Long:
                break;
            case ThreatAttackGroup.Tall:
                break;
            case ThreatAttackGroup.Unique:
                break;
            default:
                break;
        }
        // Uses targetedBuildingModule rather than the target parameter; AttackTargetBuilding
        // passes that building's own transform, so the two agree.
        SceneReferenceController.SR.gameAudioController.attackImpactSound.transform.position = targetedBuildingModule.transform.position;

        StartCoroutine(AttackAnimation());

    }

    IEnumerator AttackAnimation()
    {
        // After three seconds, plays the wave-start clip starting seven seconds into it.
        yield return new WaitForSeconds(3);

        SceneReferenceController.SR.gameAudioController.threatWaveStart.time = 7.0f;
        SceneReferenceController.SR.gameAudioController.threatWaveStart.Play();
    }

    /// <summary>
    /// Toggles on and off if the Light is on the attackLightGameObject.
    /// </summary>
    /// <param name="isOn"></param>
    public void SetAttackLightTarget(bool isOn, Transform target)
    {
        // Places the light attackLightGameObjectYOffset above the target before switching it on or
        // off.
        attackLightGameObject.transform.position = new Vector3(target.position.x, target.position.y + attackLightGameObjectYOffset, target.position.z);
        attackLightGameObject.SetActive(isOn);
    }

    public void AttackHit(BuildingModule target)
    {
    }
    
    /// <summary>
    /// The target argument is ignored; only the attack alert UI is hidden.
    /// </summary>
    public void CompleteAttack(BuildingModule target = null)
    {
        SceneReferenceController.SR.menuController.menuControllerThreat.DeactivateAttackUI();
    }
    #endregion

    /// <summary>
    /// A wave attack, so it is subject to the wave's attack cap.
    /// </summary>
    public void TryToAttack()
    {
        if (GetTargetedBuilding())
        {
            AttackTargetBuilding(true);
        }
    }

    void GetAttackbleBuildings()
    {
        // Checks run from cheapest to type filtering. In UV mode, lit buildings are skipped even
        // when attackInLight is true.
        attackableBuildings.Clear();
        for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
        {
            var bm = SceneReferenceController.SR.buildingManager.buildingModules[i];
            
            //Check if the building is attackable
            if (bm.attackable == false)
                continue;


            //check if the building can be attacked
            if (uvMode && bm.Lit)
                continue;

            if (attackInLight == false && bm.Lit == true)
                continue;

            //If the building has 0 integrity
            if (bm.BuildingIntegrity <= 0)
                continue;


            //if the building isn't undercontruction 
            if (bm.BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete)
                continue;


            if (bm.currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.Repairing ||
                bm.currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.MarkedForRepair)
                continue;

            //if the building is a type that shouldn't be attacked
            if(IsBuildingTypeValid(bm) == false)
            {
                continue;
            }


            AddTargetBuilding(bm);
        }

    }

    /// <summary>
    /// Once the wave cap is reached, no building is targeted until the next wave.
    /// </summary>
    bool GetTargetedBuilding()
    {
        // Example: with maxNumberofAttacks 3 and attackCounter 3 this returns false and leaves the
        // previous target in place.
        if (wave.attackCounter < wave.maxNumberofAttacks)
        {
            targetedBuildingModule = GetRandomBuilding();
            if (targetedBuildingModule != null)
                return true;
        }

        return false;
    }

    public BuildingModule GetRandomBuilding()
    {
        // Rebuilds the eligible list on every call, so each pick scans all buildings.
        GetAttackbleBuildings();

        if (attackableBuildings.Count > 0)
        {
            return attackableBuildings[UnityEngine.Random.Range(0, attackableBuildings.Count)];
        }

        return null;
    }

    /// <summary>
    /// Wave attacks increment the counter and notify the wave. Every attack lights the target,
    /// raises the alert, adds the building to the damage-over-time list if it is new, spawns the
    /// tentacle and posts a localised alert.
    /// </summary>
    void AttackTargetBuilding(bool waveAttack)
    {
        if (targetedBuildingModule != null)
        {
            if (waveAttack)
            {
                wave.attackCounter++;
                wave.AttackSuccessful();
            }
            SetAttackLightTarget(true, targetedBuildingModule.transform);

            //Activate menu alert
            SceneReferenceController.SR.menuController.menuControllerThreat.ActivateAttackUI(targetedBuildingModule.gameObject);

            if (!buildingsToReceiveDOT.Contains(targetedBuildingModule))
            {

                //State that the building is being tentacluled
                targetedBuildingModule.UnderAttackFromThreat = true;
                buildingsToReceiveDOT.Add(targetedBuildingModule);

            }

            ActivateTentacle(targetedBuildingModule.transform, targetedBuildingModule.threatAttackGroup);
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_ThreatAttackObject", Assets.SimpleLocalization.LocalizationManager.Localize(targetedBuildingModule.objectName)), OutcomePanels.Negative);
        }
    }

    /// <summary>
    /// This is called at the end of the attack, should jump off the next attack.
    /// </summary>
    /// <param name="buildingModule"></param>
    /// <returns></returns>
    IEnumerator AttackFinished(ControllableUnit buildingModule)
    {
        // Uses real time, so the two-second wait is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(2.0f);
        attackLightGameObject.SetActive(false);
        RetractTentacleAnimation();
    }


    public void RetractTentacleAnimation()
    {
        SceneReferenceController.SR.gameAudioController.PlayRandomThreatSound();
    }

    public void PlayCreatureRetractSFX()
    {
        SceneReferenceController.SR.gameAudioController.PlayRandomThreatSound();
    }

    /// <summary>
    /// A linear scan of buildingsToIgnore; an empty array makes every type valid.
    /// </summary>
    bool IsBuildingTypeValid(BuildingModule bm)
    {
        for (int i = 0; i < buildingsToIgnore.Length; i++)
        {
            if (bm.buildingType == buildingsToIgnore[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Public function used by animation event to apply damage temp.
    /// </summary>
    public void TentacleAnimationEventReceiver(int applyDamage)
    {
        // A positive argument applies the wave's damage to the current target and plays the attack
        // effect; zero or a negative value only plays an impact sound.
        if (applyDamage > 0)
        {
            targetedBuildingModule.BuildingIntegrity -= wave.attackDamage;
            SceneReferenceController.SR.gameAudioController.threatAttackEffect.Play();
        }
        SceneReferenceController.SR.gameAudioController.PlayRandomBuildingImpact();
    }

    #region Save Load
    /// <summary>
    /// The wave and state are stored as object references, and buildings as unique IDs; the two
    /// darkness arrays are parallel, with index i in each describing the same tracker.
    /// </summary>
    [Serializable]
    public struct SaveEntityData
    {
        public bool uvMode;
        public Wave wave;
        public IThreatState currentState;
        public string targetBuildingModuleUID;
        public List<string> buildingDOTIDs;
        public string[] validBuildingsForDarknessActions;
        public int[] buildingTrackers;
        public bool activeInDark;
        public int countDown;
        public bool threatRevealed;
        public bool isGatherGenomeTaskComplete;
    }

    public object SaveData()
    {
        // "-1" marks that no building is targeted; LoadData checks for the same value.
        string buildingUID = "-1";
        if (targetedBuildingModule != null)
            buildingUID = targetedBuildingModule.savableEntity.uniqueID;

        List<string> buildingDOTID = new List<string>(buildingsToReceiveDOT.Count);
        for (int i = 0; i < buildingsToReceiveDOT.Count; i++)
        {
            buildingDOTID.Add(buildingsToReceiveDOT[i].savableEntity.uniqueID);
        }

        // Both arrays are filled with the same index so each building ID stays beside its tracker
        // age.
        string[] validBuildingsForDarknessActionsUIDs = new string[validBuildingsForDarknessActions.Count];
        int[] buildingTrackers = new int[validBuildingsForDarknessActions.Count];
        for(int i = 0; i < validBuildingsForDarknessActions.Count; i++)
        {
            validBuildingsForDarknessActionsUIDs[i] = validBuildingsForDarknessActions[i].bm.savableEntity.uniqueID;
            buildingTrackers[i] = validBuildingsForDarknessActions[i].tracker;
        }

        return new SaveEntityData
        {
            uvMode = this.uvMode,
            wave = this.wave,
            currentState = this.currentState,
            targetBuildingModuleUID = buildingUID,
            buildingDOTIDs = buildingDOTID,
            activeInDark = activeInDarkness,
            countDown = countdownToDarknessAction,
            validBuildingsForDarknessActions = validBuildingsForDarknessActionsUIDs,
            buildingTrackers = buildingTrackers,
            threatRevealed = this.threatRevealed,
            isGatherGenomeTaskComplete = this.isGatherGenomeTaskComplete
        };
    }

    public void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;
        // Goes through the property setter, so the power boost, tooltips and light changes are
        // applied as on a live toggle.
        UVMode = data.uvMode;
        wave = data.wave;
        // Reapplies the current inspector tuning values to the restored wave.
        wave.LoadWave(threatInactiveTimePeriod, baseDuration, baseAttackCooldown, attackDamage, baseTimeBetweenWaves, stateMultipliers, attackNumberMultipliers);
        currentState = data.currentState;
        if(currentState == null)
        {
            Debug.LogError("Threat current state is null duing Load, this should not be the case");
            currentState = new ThreatInactiveState();
        }

        // The state is restored before the loop below starts, so the first tick already sees it.
        currentState.OnLoad(wave);

        if (data.targetBuildingModuleUID != "-1")
        {
            targetedBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.targetBuildingModuleUID);
        }

        // Refreshes the eligible building list against the restored UV mode.
        GetAttackbleBuildings();

        // DOT buildings whose ID no longer resolves are logged and skipped.
        for (int i = 0; i < data.buildingDOTIDs.Count; i++)
        {
            BuildingModule bm = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.buildingDOTIDs[i]);
            if (bm == null)
            {
                Debug.LogError("Load Error: Couldn't find building to recieve DOT in Threat Manager");
                continue;
            }
            else
            {
                buildingsToReceiveDOT.Add(bm);
            }
        }

        threatLoopEnumerator = StartCoroutine(ThreatLoop());
        // Trackers whose building cannot be found are dropped; the shared index keeps each ID
        // paired with its saved age.
        for (int i = 0; i < data.validBuildingsForDarknessActions.Length; i++)
        {
            BuildingModule bm = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.validBuildingsForDarknessActions[i]);
            if (bm != null)
            {
                validBuildingsForDarknessActions.Add(new BuildingTracker() { bm = bm, tracker = data.buildingTrackers[i] });
            }
        }

        isGatherGenomeTaskComplete = data.isGatherGenomeTaskComplete;
        countdownToDarknessAction = data.countDown;
        // Set after the trackers and countdown are restored. If this starts the routine, its first
        // step resets the countdown to timeUntilAttack.
        ActiveInDarkness = data.activeInDark;
        threatRevealed = data.threatRevealed;
    }

    public void SetUVModeUnlockState()
    {
        // Shows or hides UV button index 1 to match the upgrade unlock flag.
        SceneReferenceController.SR.menuController.menuControllerThreat.ultraVioletButtons[1].gameObject.SetActive(SceneReferenceController.SR.upgradeController.isUVModeUnlocked);
    }

    #endregion

}
