/*
 * Holds the fixed data for one species as a ScriptableObject asset and reads and writes its
 * changing progress record through the wildlife manager, keyed by animalID. Each read of
 * DatabaseEntry fetches the entry again, and each setter writes a full replacement entry that
 * copies the other fields and changes one, but only when the value differs. The displayed name,
 * Latin name, description, rarity and image all fall back to "_Unknown" or the unknown icon until
 * the entry is discovered.
 */
using Assets.SimpleLocalization;
using UnityEngine;

[CreateAssetMenu(fileName = "Animal Definition", menuName = "ScriptableObjects/Animal Definition", order = 1)]
public class AnimalDefinition : ScriptableObject
{
    [Header("Animal Details")]
    public int animalID;
    public string animalNameLocalisationKey;
    public string animalNameLatin;
    public string animalDescriptionLocalisationKey;

    /// <summary>
    /// Filled on first use from the scene reference controller, so the asset needs no serialized
    /// scene reference to reach the manager.
    /// </summary>
    WildlifeManager cachedWildlifeManager;
    WildlifeManager WildlifeManager
    {
        get
        {
            if(cachedWildlifeManager == null)
            {
                cachedWildlifeManager = SceneReferenceController.SR.wildlifeManager;
                return cachedWildlifeManager;
            }

            return cachedWildlifeManager;
        }
    }

    /// <summary>
    /// Per-species progress record held by the wildlife manager; noOfGenomeHunters is the count
    /// written by SetTargeted and read by GetPopulationState.
    /// </summary>
    [System.Serializable]
    public struct FaunaDataEntry
    {
        public int animalID;
        public bool isDiscovered;
        public bool hasBeenCaptured;
        public int noOfGenomeHunters;
        public bool isStabilising;
    }

    /// <summary>
    /// Keeps only the last fetched copy; DatabaseEntry asks the manager again on every access, so a
    /// setter that reads four fields makes four lookups.
    /// </summary>
    FaunaDataEntry? databaseEntry;
    public FaunaDataEntry DatabaseEntry
    {
        get
        {
            databaseEntry = WildlifeManager.GetFaunaEntry(animalID);
            return databaseEntry.Value;
        }
    }

    /// <summary>
    /// Starting record for a species that has no progress yet: undiscovered, not captured, no
    /// hunters and not stabilising.
    /// </summary>
    public FaunaDataEntry DefaultData()
    {
        return new FaunaDataEntry()
        {
            animalID = animalID,
            isDiscovered = false,
            hasBeenCaptured = false,
            noOfGenomeHunters = 0,
            isStabilising = false
        };
    }

    /// <summary>
    /// The whole entry is rebuilt because DatabaseEntry returns a struct by value, and a field
    /// changed on that copy would never reach the manager.
    /// </summary>
    public void SetDiscovered(bool isDiscovered)
    {
        if (DatabaseEntry.isDiscovered != isDiscovered)
        {
            WildlifeManager.SetFaunaEntry(
                animalID,
                new FaunaDataEntry()
                {
                    animalID = animalID,
                    isDiscovered = isDiscovered,
                    hasBeenCaptured = DatabaseEntry.hasBeenCaptured,
                    noOfGenomeHunters = DatabaseEntry.noOfGenomeHunters,
                    isStabilising = DatabaseEntry.isStabilising
                });
        }
    }

    public void SetHasBeenCaptured(bool hasBeenCaptured)
    {
        if (DatabaseEntry.hasBeenCaptured != hasBeenCaptured)
        {
            WildlifeManager.SetFaunaEntry(
                animalID,
                new FaunaDataEntry()
                {
                    animalID = animalID,
                    isDiscovered = DatabaseEntry.isDiscovered,
                    hasBeenCaptured = hasBeenCaptured,
                    noOfGenomeHunters = DatabaseEntry.noOfGenomeHunters,
                    isStabilising = DatabaseEntry.isStabilising
                });
        }
    }

    /// <summary>
    /// The comparison runs before the clamp. With 0 stored, SetTargeted(-1) differs from 0, is
    /// clamped to 0, and writes the same 0 back.
    /// </summary>
    public void SetTargeted(int value)
    {
        if (DatabaseEntry.noOfGenomeHunters != value)
        {
            value = value < 0 ? 0 : value;

            WildlifeManager.SetFaunaEntry(
                animalID,
                new FaunaDataEntry()
                {
                    animalID = animalID,
                    isDiscovered = DatabaseEntry.isDiscovered,
                    hasBeenCaptured = DatabaseEntry.hasBeenCaptured,
                    noOfGenomeHunters = value,
                    isStabilising = DatabaseEntry.isStabilising
                });
        }
    }

    public void SetStabilising(bool value)
    {
        if (DatabaseEntry.isStabilising != value)
        {
            WildlifeManager.SetFaunaEntry(
                animalID,
                new FaunaDataEntry()
                {
                    animalID = animalID,
                    isDiscovered = DatabaseEntry.isDiscovered,
                    hasBeenCaptured = DatabaseEntry.hasBeenCaptured,
                    noOfGenomeHunters = DatabaseEntry.noOfGenomeHunters,
                    isStabilising = value
                });
        }
    }

    /// <summary>
    /// With hunters and no stabilising the result is Declining. One hunter while stabilising gives
    /// Stable, and two or more give Declining, so 3 hunters with isStabilising true is Declining.
    /// With no hunters, stabilising gives Stabilising and anything else gives Stable.
    /// </summary>
    public PopulationState GetPopulationState()
    {
        if (DatabaseEntry.noOfGenomeHunters > 0)
        {
            if (DatabaseEntry.isStabilising == false)
            {
                return PopulationState.Declining;
            }
            else if (DatabaseEntry.isStabilising == true && DatabaseEntry.noOfGenomeHunters == 1)
            {
                return PopulationState.Stable;
            }
            else if (DatabaseEntry.isStabilising == true && DatabaseEntry.noOfGenomeHunters > 1)
            {
                return PopulationState.Declining;
            }
        }
        else if (DatabaseEntry.isStabilising)
        {
            return PopulationState.Stabilising;
        }

        return PopulationState.Stable;
    }

    /// <summary>
    /// Turns the state into a one-character arrow for display, with an empty string for any other
    /// enum value.
    /// </summary>
    public string GetPopulationStateString()
    {
        string str = GetPopulationState() switch
        {
            PopulationState.Declining => "v",
            PopulationState.Stable => "-",
            PopulationState.Stabilising => "^",
            _ => "",
        };

        return str;
    }

    /// <summary>
    /// Returns a localisation key, not text; every undiscovered species shares the "_Unknown" key.
    /// </summary>
    public string GetNameLocalisationKey()
    {
        if (!DatabaseEntry.isDiscovered)
        {
            return "_Unknown";
        }

        return animalNameLocalisationKey;
    }

    public string GetLatinNameKey()
    {
        if (!DatabaseEntry.isDiscovered)
        {
            return "_Unknown";
        }

        return animalNameLatin;
    }

    public string GetDescriptionKey()
    {
        if (!DatabaseEntry.isDiscovered)
        {
            return "_Unknown";
        }

        return animalDescriptionLocalisationKey;
    }

    public string GetAnimalRarityKey()
    {
        if (!DatabaseEntry.isDiscovered)
        {
            return "_Unknown";
        }

        // Indexes the manager's array by the rarity's integer value, so the array needs an entry
        // at each AnimalRarity value's index.
        return WildlifeManager.animalRarityLocalisationKeys[(int)animalRarity];
    }

    public Sprite GetAnimalImage()
    {
        if (!DatabaseEntry.isDiscovered)
        {
            return WildlifeManager.unknownIcon;
        }

        return animalSprite;
    }


    [Header("Genome Details")]
    public GenomeData genomeData;
    public AnimalRarity animalRarity;
    public ObjectPoolableType objectPoolableType;
    public BiomeTypes preferredBiome;
    public WildlifeStates currentState;
    public IAnimalDoCurrentState currentStateInterface;

    #region Art Assets
    public bool hasArtAsset;
    public Sprite animalSprite;
    #endregion

    public int maxAnimalSpeed = 5;

    [Header("Habitat distribution")]
    public int populationMin;
    public int populationMax;
    public int weightedDistribution;
    public int runtimeDistributionCounter;

    #region Generic Hunting Properties
    [Header("Hunting & Gathering")]
    public int baseCaptureTime = 10;
    public int captureTimeReductionPerAttribute = 100;
    public int maxReductionsAvailable = 2;
    public float captureTime;
    #endregion
}
