/*
 * Living object that adds a character's sex, age, height and weight to health.
 */
using System;
using Pathfinding;
using UnityEngine;

[System.Serializable]
public class PlayerCharacter : LivingObject
{
    [Header("Character Details")]
    public Sexes currentSex;
    public enum Sexes
    {
        Male, Female
    }

    public int currentAge;
    public float currentHeight;
    public float currentWeight;
}
