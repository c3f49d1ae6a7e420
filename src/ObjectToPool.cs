using UnityEngine;

/// <summary>
/// A pooled body in the world, for a crew member or an animal. Only the fields of its kind are set:
/// crew and crewClickableObject for crew, animal and animalClickableObject for animals.
/// </summary>
public class ObjectToPool : MonoBehaviour
{
    [Header("Crew")]
    public Crew crew;
    public CrewClickableObject crewClickableObject;

    [Header("Animal")]
    public AnimalInstance animal;
    public AnimalClickableObject animalClickableObject;
}
