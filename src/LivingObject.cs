/*
 * Clickable scene object with maximum and current health values.
 */
using UnityEngine;

[System.Serializable]
public class LivingObject : ClickableObject
{
    [Header("Health")]
    public float maxHealth;
    public float currentHealth;
}
