/*
 * Twelve outcome panel kinds, from Fauna (0) through ThreatAttacking (11).
 */
using UnityEngine;

public enum OutcomePanels
{
    Fauna, Habitat, Cloning, CrewDeath, Emergency, Invalid, Positive, Threat, SubDestroyed, Beacon, Negative, ThreatAttacking
}
