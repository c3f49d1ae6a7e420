using System;
using UnityEngine;

/// <summary>
///     State object for a threat wave
///     There are three states that do something different
///     Wave rolls on an analog
///     Allows the designer to change up difficultys per waves later on
/// </summary>
[Serializable]
public class Wave
{
    private float baseInactiveStateTime;
    public float inactiveStateCounter;

    private float baseTimeBetweenWaves;

    // Time until the threatState changes to active
    // In the active state, there are preparations for an imminint threat attack
    public float timeUntilWaveStarts;

    private float baseDuration;

    // How long the attacking state lasts, while its in this state, the threat will attack -
    // structures

    public float waveTimer;

    private float baseAttackCooldown;
    private float attackCooldown;

    public int maxNumberofAttacks;

    public int attackCounter;

    public int attackDamage;

    #region StateMultipliers

    private float[] stateMultipliers;

    #endregion

    #region NumberOfAttackMultipliers

    private float[] attackNumberMultipliers;

    #endregion

    //configuration currently has access
    public int waveNumber = -1;

    public Wave()
    {
    }

    /// <summary>
    /// Values below zero are dropped without changing the field. The constructor and reset write
    /// the field directly, which gets around this check.
    /// </summary>
    public float AttackCooldown
    {
        get => attackCooldown;
        set
        {
            if (value < 0) return;
            attackCooldown = value;
        }
    }

    //Used for loading
    public Wave(float _baseInactiveStateTime, float _baseDuration,
        float _baseTimeBetweenWaves, int maxAttacks, int _attackDamage, float _baseAttackCooldown,
        float[] _stateMultipliers, float[] _attackNumMultipliers)
    {
        baseInactiveStateTime = _baseInactiveStateTime;
        inactiveStateCounter = _baseInactiveStateTime;

        baseDuration = _baseDuration;
        waveTimer = _baseDuration;

        baseAttackCooldown = _baseAttackCooldown;
        attackCooldown = 0.0f;

        //Set Threat active timer to the time between waves
        timeUntilWaveStarts = _baseTimeBetweenWaves;

        baseTimeBetweenWaves = _baseTimeBetweenWaves;

        maxNumberofAttacks = maxAttacks;
        attackCounter = 0;
        attackDamage = _attackDamage;

        stateMultipliers = _stateMultipliers;
        attackNumberMultipliers = _attackNumMultipliers;
    }

    /// <summary>
    /// Loading replaces only the base values, multipliers and damage. The live counters stay as
    /// they are, so a loaded wave continues from its saved progress.
    /// </summary>
    public void LoadWave(float _loadedInactiveStateTime, float loadedBaseWaveDuration, float loadedBaseAttackCooldown,
        int _attackDamage, float loadedBaseTimeBetweenWaves, float[] _stateMultipliers, float[] _attackNumMultipliers)
    {
        baseInactiveStateTime = _loadedInactiveStateTime;
        baseDuration = loadedBaseWaveDuration;
        baseAttackCooldown = loadedBaseAttackCooldown;
        baseTimeBetweenWaves = loadedBaseTimeBetweenWaves;
        stateMultipliers = _stateMultipliers;
        attackNumberMultipliers = _attackNumMultipliers; //factored in as well!!!
        attackDamage = _attackDamage;
    }

    public void AttackSuccessful()
    {
        // Sets the cooldown back to its full base value after each successful attack.
        attackCooldown = baseAttackCooldown;
    }

    public void ResetWaveCounters()
    {
        inactiveStateCounter = baseInactiveStateTime;
        waveTimer = baseDuration;
        timeUntilWaveStarts = baseTimeBetweenWaves;

        attackCounter = 0;
        attackCooldown = 0.0f;

        //Easier way to do this, just refer to an instantation of threat to adjust settings
        maxNumberofAttacks = SceneReferenceController.SR.threatManager.maxNumberOfAttacksDuringWave;

        //If Threat has more than 1 active state, calculate multipliers based on wave number
        if (stateMultipliers.Length != 0)
        {
            // Waves below 2 use index 0, waves 2 and 3 use index 1, and waves 4 or more use index
            // 2. Each non-empty array needs at least 3 entries.
            if (waveNumber < 2)
                waveTimer *= stateMultipliers[0];

            else if (waveNumber >= 2 && waveNumber < 4)
                waveTimer *= stateMultipliers[1];

            else
                waveTimer *= stateMultipliers[2];
        }

        //If attackNumberMultipliers is not empty, set properties of multipliers
        //Adds chnaces to number of attacks based on the threats current wave number
        if (attackNumberMultipliers.Length == 0)
            return;
        // The cast truncates. For example, 5 attacks times 1.5 gives 7, not 8.
        if (waveNumber < 2)
            maxNumberofAttacks = (int) (maxNumberofAttacks * attackNumberMultipliers[0]);

        else if (waveNumber >= 2 && waveNumber < 4)
            maxNumberofAttacks = (int) (maxNumberofAttacks * attackNumberMultipliers[1]);

        else
            maxNumberofAttacks = (int) (maxNumberofAttacks * attackNumberMultipliers[2]);
    }
}
