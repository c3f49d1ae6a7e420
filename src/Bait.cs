using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bait for a creature trap; an animalID of -1 marks bait that needs no animal.
/// </summary>
[System.Serializable]
public class Bait
{
    public int animalID;
    public AnimalRarity rarity;
    public CrewSpecialistType genomeType;
    public List<AnimalInstance> availableAnimals;
    public AnimalInstance animalInUse;
    public bool currentlyInUse;

    public Bait()
    {
        // Defaults describe generic bait with no specific animal, so SetBait will not log an error
        // for it.
        animalID = -1;
        genomeType = CrewSpecialistType.Generalist;
        rarity = AnimalRarity.Bait;
        availableAnimals = new List<AnimalInstance>(0);
    }

    public Bait(int id, AnimalRarity animalRarity, CrewSpecialistType _genomeType)
    {
        animalID = id;
        genomeType = _genomeType;
        rarity = animalRarity;
        availableAnimals = new List<AnimalInstance>(0);
    }

    public void SetBait()
    {
        // if we have an animal of this type on standby we will use preexisting bait

        currentlyInUse = true;

        // Takes the first standby animal and hands it to the cloning manager so it cannot be used
        // twice.
        if (availableAnimals.Count > 0)   // if availableAnimals has at least one animal of the required rarity use that one. 
        {
            animalInUse = availableAnimals[0];
            SceneReferenceController.SR.cloningManager.RemoveAnimalAsBait(availableAnimals[0]);
        }
        else
        {
            // Missing animals are only an error when a specific animal is required; generic bait
            // proceeds with none.
            if (animalID >= 0)
            {
                Debug.LogError("No available animals for use as bait");
            }
        }
    }

    /// <summary>
    /// Returns the animal taken by SetBait; must pair with it so animalInUse is set before being
    /// handed back.
    /// </summary>
    public void ResetBait()
    {
        currentlyInUse = false;
        SceneReferenceController.SR.cloningManager.ReturnBaitAsAnimal(animalInUse);
        animalInUse = null;
    }

}
