/*
 * Console command that maps an accepted fish name to a fixed index in animalDefinitions and passes
 * that definition to wildlifeManager.SpawnSpecificFish. Any other name, or any other argument
 * count, returns false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Developer.DeveloperConsole
{
    /// <summary>
    /// Spawns a specifc fish.
    /// </summary>
    public class SpawnSpecificFish : ConsoleCommand
    {
        /// <summary>
        /// Must hold at least three entries, in the order the names below map to: 0 anglerfish, 1
        /// atlantictorpedoray, 2 johndory.
        /// </summary>
        public List<AnimalDefinition> animalDefinitions;

        public override bool Operation(string[] args)
        {
            int animalDefinitionElementNumber = -1;
            if (args.Length != 1)
                return false;

            // Names are compared exactly. DeveloperConsole lower-cases a lone argument, so
            // "AnglerFish" still matches.
            if (args[0] == "anglerfish")
            {
                animalDefinitionElementNumber = 0;
            }
            else if (args[0] == "atlantictorpedoray")
            {
                animalDefinitionElementNumber = 1;
            }
            else if (args[0] == "johndory")
            {
                animalDefinitionElementNumber = 2;
            }
            else
            {
                animalDefinitionElementNumber = -1;
                return false;
            }

            SceneReferenceController.SR.wildlifeManager.SpawnSpecificFish(animalDefinitions[animalDefinitionElementNumber]);
            return true;
        }
    }
}
