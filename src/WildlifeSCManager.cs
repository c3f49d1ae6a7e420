using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Asset holding every animal definition in the game.
/// </summary>
public class WildlifeSCManager : ScriptableObject
{
    public List<AnimalDefinition> animalDefinitions = new List<AnimalDefinition>();

    /// <summary>
    /// The definition with this animalID, or null when there is none.
    /// </summary>
    public AnimalDefinition GetAnimalDefinition(int id)
    {
        return animalDefinitions.FirstOrDefault(x => x.animalID == id);
    }

    /// <summary>
    /// A random definition of this rarity, or null when there is none.
    /// </summary>
    public AnimalDefinition GetRandomAnimalDefinition(AnimalRarity animalRarity)
    {
        List<AnimalDefinition> definitionsOfRarity = animalDefinitions.Where(x => x.animalRarity == animalRarity).ToList();

        if (definitionsOfRarity.Count == 0)
        {
            return null;
        }

        return definitionsOfRarity[Random.Range(0, definitionsOfRarity.Count)];
    }
}
