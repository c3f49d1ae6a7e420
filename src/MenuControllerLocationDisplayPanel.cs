/*
 * Fills the biome information panel's texts for one biome, and only while that panel is active, so
 * a closed panel is left unchanged. The name and description are localized from the biome's keys.
 * Exploration is shown as the scans done, capped at biomeScansToExplore.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

/*
    This class can be found within the Exploration Canvas

    The MenuControllerLocationDisplayPanel class shows the information of a biome: its name,
        description and how far it has been explored, with the count of its species and resources.
*/
public class MenuControllerLocationDisplayPanel : MonoBehaviour
{
#region Variables
    [Header("Biome Information Panel")]
    public GameObject biomeInformationPanel;
    public Text biomeNameText;
    public Text biomeDescriptionText;
    public Text biomeExploredText;
    public Text biomeSpeciesCountText;
    public Text biomeResourceCountText;

    /// <summary>
    /// Scans needed for a biome to count as explored.
    /// </summary>
    public int biomeScansToExplore = 3;
#endregion

    /// <summary>
    /// Refreshes the panel with the biome's information when the panel is open.
    /// </summary>
    public void UpdateBiomeInformationPanel(Biome biome)
    {
        // The texts are refreshed only while the panel is active, so opening the panel does not
        // update them by itself.
        if (!biomeInformationPanel.activeSelf)
        {
            return;
        }

        biomeNameText.text = LocalizationManager.Localize(biome.biomeName);
        biomeDescriptionText.text = LocalizationManager.Localize(biome.biomeDescription);
        // The cap keeps extra scans from going past the target, e.g. 5 scans with
        // biomeScansToExplore 3 shows "3/3".
        biomeExploredText.text = Mathf.Min(biome.biomeUnlockAmount, biomeScansToExplore) + "/" + biomeScansToExplore;
        biomeSpeciesCountText.text = biome.UnlockedSpeciesInfos.Count + "/" + biome.animalSpecies.Count;
        biomeResourceCountText.text = biome.totalResourceAmount.Count.ToString();
    }
}
