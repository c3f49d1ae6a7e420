/*
 * Console command that marks points of interest, large resource deposits and habitats as tagged by
 * sonar and adds them to the sonar tower manager's scanned lists. It accepts either a category and
 * a count ("resource 3", "pointofinterest 2", "habitat 1") or one count that applies to all three.
 * Any other argument count, a non-number or an unknown category returns false, so other commands
 * with the same word can try. Items already in a scanned list are skipped, so repeated calls
 * reveal new ones until none remain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Scripts.Developer.DeveloperConsole
{
    [CreateAssetMenu(fileName = "SpawnExpeditionCommand", menuName = "DeveloperConsole/SpawnExpeditionCommand")]
    public class SpawnExpeditionCommand : ConsoleCommand
    {
        public override bool Operation(string[] args)
        {
            int resourcesToGeneratePin = 0;
            int pointsOfInterestToGenerate = 0;
            int habitatsToGenerate = 0;

            // Two arguments name one category; the other counts stay 0.
            if (args.Length == 2)
            {
                if (!int.TryParse(args[1], out int numToSpawn))
                {
                    return false;
                }
                else
                {
                    // Category words are compared exactly. DeveloperConsole lower-cases arguments
                    // only when fewer than two are given, so here they must be typed in lower
                    // case.
                    if (args[0] == "resource")
                    {
                        resourcesToGeneratePin = numToSpawn;
                    }

                    else if (args[0] == "pointofinterest")
                    {
                        pointsOfInterestToGenerate = numToSpawn;
                    }

                    else if (args[0] == "habitat")
                    {
                        habitatsToGenerate = numToSpawn;
                    }

                    else
                    {
                        return false;
                    }
                }
            }
            else if (args.Length == 1)
            {
                if (!int.TryParse(args[0], out int numToSpawn))
                {
                    return false;
                }
                else
                {
                    resourcesToGeneratePin = numToSpawn;
                    pointsOfInterestToGenerate = numToSpawn;
                    habitatsToGenerate = numToSpawn;
                }
            }
            else
            {
                return false;
            }

            // A zero or negative count reveals nothing in its category, because the loops below
            // never run.
            int currentHabitatsScanned = 0;
            int currentResourcesRevealed = 0;

            // Each pass takes at most one unscanned point of interest per type, so a count of 2
            // with three types reveals up to 6.
            for (int i = 0; i < pointsOfInterestToGenerate; i++)
            {
                List<PointOfInterest> pointsOfInterestToReveal = new List<PointOfInterest>();

                // The enum is walked by index, casting each value from 0 up to the number of names
                // minus 1.
                for (int j = 0; j < System.Enum.GetNames(typeof(PointOfInterestTypes)).Length; j++)
                {
                    PointOfInterest pointOfInterestOfType = (from x in SceneReferenceController.SR.pointOfInterestController.pointsOfInterest
                                                             where x.pointOfInterestType == (PointOfInterestTypes)j && !SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Contains(x)
                                                             select x).FirstOrDefault();

                    if (pointOfInterestOfType != null)
                    {
                        pointsOfInterestToReveal.Add(pointOfInterestOfType);
                    }
                }

                // Adding to scannedPointsOfInterest here makes the next pass's query skip these
                // and pick fresh ones.
                for (int x = 0; x < pointsOfInterestToReveal.Count; x++)
                {
                    pointsOfInterestToReveal[x].IsTaggedBySonar = true;
                    SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Add(pointsOfInterestToReveal[x]);
                }


            }

            // Only large deposits count. They are revealed in list order until
            // resourcesToGeneratePin have been tagged, although the loop still visits every
            // resource.
            for (int i = 0; i < SceneReferenceController.SR.resourceManager.resourceList.Count; i++)
            {
                if (SceneReferenceController.SR.resourceManager.resourceList[i].isLargeResourceDeposit
                    && currentResourcesRevealed < resourcesToGeneratePin
                    && !SceneReferenceController.SR.sonarTowerManager.scannedResources.Contains(SceneReferenceController.SR.resourceManager.resourceList[i]))
                {
                    SceneReferenceController.SR.resourceManager.resourceList[i].IsTaggedBySonar = true;
                    SceneReferenceController.SR.sonarTowerManager.scannedResources.Add(SceneReferenceController.SR.resourceManager.resourceList[i]);
                    currentResourcesRevealed++;
                }
            }

            // Habitats have no size filter; the first habitatsToGenerate unscanned ones in list
            // order are tagged.
            for (int i = 0; i < SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats.Count; i++)
            {
                if (currentHabitatsScanned < habitatsToGenerate
                    && !SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Contains(SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i]))
                {
                    SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i].IsTaggedBySonar = true;
                    SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Add(SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i]);
                    currentHabitatsScanned++;
                }
            }

            // Returns true even when fewer items were available than asked for: asking for 5
            // habitats with only 2 unscanned tags those 2.
            return true;
        }
    }
}
