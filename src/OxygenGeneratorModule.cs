using System;
using UnityEngine;

/// <summary>
/// Oxygen generator part of a building. The oxygen manager sets the output from the building's
/// efficiency on every update; what is left after supplying the grid is kept in oxygenRemaining.
/// </summary>
public class OxygenGeneratorModule : MonoBehaviour
{
    public BuildingModule buildingModule;

    [Header("Oxygen Generator: General")]
    [SerializeField] private float maxOxygenOutput;
    public float MaxOxygenOutput
    {
        get => maxOxygenOutput;
        set => maxOxygenOutput = value;
    }

    public event EventHandler<BuildingModule> OnO2OutputChange;

    private int _currentOxygenOutput;
    /// <summary>
    /// The change event fires only on a real change, so setting the same value again does not
    /// notify listeners.
    /// </summary>
    public int currentOxygenOutput
    {
        get => _currentOxygenOutput;
        set
        {
            if (_currentOxygenOutput != value)
            {
                _currentOxygenOutput = value;
                OnO2OutputChange?.Invoke(this, buildingModule);
            }
        }
    }

    public float oxygenRemaining;

    /// <summary>
    /// Maps efficiency into 20-point bands of MaxOxygenOutput; 0 or below, and anything over 100,
    /// give 0. The result is truncated toward zero.
    /// </summary>
    public int CalculateOxygenOutputFromScore(float efficiencyScore)
    {
        float capacity;

        if (efficiencyScore > 80 && efficiencyScore <= 100)
        {
            capacity = MaxOxygenOutput;
        }
        else if (efficiencyScore > 60 && efficiencyScore <= 80)
        {
            capacity = MaxOxygenOutput * 0.8f;
        }
        else if (efficiencyScore > 40 && efficiencyScore <= 60)
        {
            capacity = MaxOxygenOutput * 0.6f;
        }
        else if (efficiencyScore > 20 && efficiencyScore <= 40)
        {
            capacity = MaxOxygenOutput * 0.4f;
        }
        else if (efficiencyScore > 0 && efficiencyScore <= 20)
        {
            capacity = MaxOxygenOutput * 0.2f;
        }
        else
        {
            capacity = 0;
        }

        return (int)capacity;
    }
}
