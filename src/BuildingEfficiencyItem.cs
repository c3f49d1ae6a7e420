using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the effect of a building's efficiency: the productivity text and the effect object of the
/// efficiency band the score falls in.
/// </summary>
public class BuildingEfficiencyItem : MonoBehaviour
{
    public Text productivityText;

    [Tooltip("Lowest efficiency percent of each band, in rising order, matching effectInfoObjects.")]
    public List<int> effectPercentThresholds = new List<int>();
    [Tooltip("The effect object shown for each band.")]
    public List<GameObject> effectInfoObjects = new List<GameObject>();

    /// <summary>
    /// Only the highest band whose threshold the percent reaches is shown; below the first
    /// threshold none is.
    /// </summary>
    public void ShowEffectInfo(int efficiencyPercent, string productivity)
    {
        productivityText.text = productivity;

        int shownBand = -1;
        for (int i = 0; i < effectPercentThresholds.Count; i++)
        {
            if (efficiencyPercent >= effectPercentThresholds[i])
            {
                shownBand = i;
            }
        }

        for (int i = 0; i < effectInfoObjects.Count; i++)
        {
            effectInfoObjects[i].SetActive(i == shownBand);
        }
    }
}
