using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the countdown of timed buildings: each one's active time grows every tick, its timer tag
/// shows the time left, and the building is destroyed when the time runs out. A building and its
/// timer tag share an index in the two lists, because the tag is created right after the building
/// is added.
/// </summary>
public class TemporaryBuildingsManager : MonoBehaviour
{
    private List<BuildingModule> timedBuildings = new List<BuildingModule>();
    public List<ObjectTag> timedStatusTags = new List<ObjectTag>();

    [SerializeField] private float tickSeconds = 1f;

    private void Start()
    {
        StartCoroutine(TimedBuildingsCountdown());
    }

    public void AddTimedBuilding(BuildingModule buildingModule)
    {
        if (!timedBuildings.Contains(buildingModule))
        {
            timedBuildings.Add(buildingModule);
        }
    }

    /// <summary>
    /// Gives the 1-based position of the building among the timed buildings, found by its game
    /// object's instance ID; an unlisted building returns 0.
    /// </summary>
    public int GetBuildingNumber(int instanceID)
    {
        for (int i = 0; i < timedBuildings.Count; i++)
        {
            if (timedBuildings[i] != null && timedBuildings[i].gameObject.GetInstanceID() == instanceID)
            {
                return i + 1;
            }
        }

        return 0;
    }

    public void RemoveBuildingAndStatusTagFromLists(BuildingModule buildingModule)
    {
        int index = timedBuildings.IndexOf(buildingModule);
        if (index < 0)
        {
            return;
        }

        timedBuildings.RemoveAt(index);
        if (index < timedStatusTags.Count)
        {
            timedStatusTags.RemoveAt(index);
        }
    }

    /// <summary>
    /// Walks the list backwards because destroying a building removes it from the lists.
    /// </summary>
    IEnumerator TimedBuildingsCountdown()
    {
        WaitForSeconds tickDelay = new WaitForSeconds(tickSeconds);

        while (true)
        {
            yield return tickDelay;

            for (int i = timedBuildings.Count - 1; i >= 0; i--)
            {
                if (timedBuildings[i] == null)
                {
                    timedBuildings.RemoveAt(i);
                    if (i < timedStatusTags.Count)
                    {
                        timedStatusTags.RemoveAt(i);
                    }
                    continue;
                }

                TimedBuildingModule timedBuildingModule = timedBuildings[i].timedBuildingModule;
                timedBuildingModule.currentTime += tickSeconds;

                if (i < timedStatusTags.Count && timedStatusTags[i] != null)
                {
                    timedStatusTags[i].timerImage.fillAmount = 1 - (timedBuildingModule.currentTime / timedBuildingModule.timeToDestroy);
                }

                if (timedBuildingModule.currentTime >= timedBuildingModule.timeToDestroy)
                {
                    SceneReferenceController.SR.buildingManager.DestroyBuilding(timedBuildings[i], false);
                }
            }
        }
    }
}
