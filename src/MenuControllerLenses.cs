/*
 * Every lens toggle calls LensController first and then sets the panel and button highlight
 * through SetLensUI, so the UI follows the requested flag. The power lens keeps the chosen grid in
 * selectedPowerGrid and the spawned grid buttons in powerGridButtons. GeneratePowerGridUIButtons
 * rebuilds both the buttons and the readout, SelectPowerGrid narrows the lens to one grid, and
 * UpdatePowerGridInformation can be called with any grid to refresh the readout. The recreation
 * and habitat panels have no toggles here; their Update methods only read the LensController
 * flags.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/*
    This class can be found within the Base Canvas

    The MenuControllerLenses class is the UI side of the lenses. It switches a lens through the
        LensController and shows the lens' panel and button highlight while it is on.

        The oxygen lens panel shows the oxygen counts of the OxygenManager, the power lens panel
        lists a button per power grid (selecting one shows only that grid) with the output and
        demand of the selected grid, and the recreation and habitat lens panels follow their
        lens' state.
*/
public class MenuControllerLenses : MonoBehaviour
{
#region Variables
    /// <summary>
    /// Must be assigned, since every toggle and the two Update methods dereference it.
    /// </summary>
    public LensController lensController;

    [Header("Oxygen Lens")]
    public GameObject o2LensPanel;
    public GameObject o2LensButtonHighlight;
    public Text oxygenatedBuildingsText;
    public Text unoxygenatedBuildingsText;
    public Text buildingsWithUnsafeAirText;
    public Text buildingsWithDangerousAirText;

    [Header("Power Lens")]
    public GameObject powerLensPanel;
    public GameObject powerLensButtonHighlight;
    public GameObject powerGridButtonPrefab;
    public Transform powerGridButtonParent;
    public Text powerGridNameText;
    public Text powerGridOutputText;
    public Text powerGridDemandText;
    /// <summary>
    /// Owns the spawned buttons. They are destroyed and the list is cleared on each rebuild, so
    /// only one set of buttons is ever tracked.
    /// </summary>
    private readonly List<GameObject> powerGridButtons = new List<GameObject>();
    /// <summary>
    /// Null means all grids are shown. Only SelectPowerGrid sets it; a toggle clears it, and so
    /// does a rebuild once the grid no longer exists.
    /// </summary>
    private PowerGrid selectedPowerGrid;

    [Header("Resource Lens")]
    public GameObject resourceLensPanel;
    public GameObject resourceLensButtonHighlight;

    [Header("Crew Lens")]
    public GameObject crewLensPanel;
    public GameObject crewLensButtonHighlight;

    [Header("Recreation Lens")]
    public GameObject recreationLensPanel;
    public Text buildingsWithRecreationText;

    [Header("Habitat Lens")]
    public GameObject habitatLensPanel;
#endregion

#region Lens Toggles
    /// <summary>
    /// The counts are read once, when the lens is enabled. They do not change while the lens stays
    /// on unless it is toggled again.
    /// </summary>
    public void ToggleO2Lens(bool enabled)
    {
        lensController.ToggleOxygenLens(enabled);
        SetLensUI(o2LensPanel, o2LensButtonHighlight, enabled);

        if (enabled)
        {
            OxygenManager oxygenManager = SceneReferenceController.SR.oxygenManager;
            // Has to run before the four counts are read, so they reflect the current buildings.
            oxygenManager.UpdateOxygenLensRelatedInformation();
            oxygenatedBuildingsText.text = oxygenManager.oxygenatedBuildings.ToString();
            unoxygenatedBuildingsText.text = oxygenManager.unoxygenatedBuildings.ToString();
            buildingsWithUnsafeAirText.text = oxygenManager.buildingsWithUnsafeAir.ToString();
            buildingsWithDangerousAirText.text = oxygenManager.buildingsWithDangerousAir.ToString();
        }
    }

    /// <summary>
    /// Turning the power lens on shows every grid; a grid button narrows it to one grid.
    /// </summary>
    public void TogglePowerLens(bool enabled)
    {
        // Cleared before the lens changes, so reopening the power lens always starts with every
        // grid shown.
        selectedPowerGrid = null;
        lensController.TogglePowerLens(enabled);
        SetLensUI(powerLensPanel, powerLensButtonHighlight, enabled);

        if (enabled)
        {
            // Runs only on enable. While the lens is off, the old buttons stay hidden under the
            // panel until the next enable destroys them.
            GeneratePowerGridUIButtons();
        }
    }

    /// <summary>
    /// Without an argument the resource lens is switched to the opposite of its current state.
    /// </summary>
    public void ToggleResourceLens()
    {
        // Reads resourceLensActive and passes its opposite, so false becomes true.
        ToggleResourceLens(!lensController.resourceLensActive);
    }

    public void ToggleResourceLens(bool enabled)
    {
        lensController.ToggleResourceLens(enabled);
        SetLensUI(resourceLensPanel, resourceLensButtonHighlight, enabled);
    }

    public void ToggleCrewLens(bool enabled)
    {
        lensController.ToggleCrewLens(enabled);
        SetLensUI(crewLensPanel, crewLensButtonHighlight, enabled);
    }

    /// <summary>
    /// Either object may be left unassigned; only the ones present are switched.
    /// </summary>
    private void SetLensUI(GameObject lensPanel, GameObject buttonHighlight, bool enabled)
    {
        if (lensPanel != null)
        {
            lensPanel.SetActive(enabled);
        }

        if (buttonHighlight != null)
        {
            buttonHighlight.SetActive(enabled);
        }
    }
#endregion

#region Power Grids
    /// <summary>
    /// Rebuilds the list of grid buttons from the power grids that exist now.
    /// </summary>
    public void GeneratePowerGridUIButtons()
    {
        for (int i = 0; i < powerGridButtons.Count; i++)
        {
            // Unity's Destroy takes effect later in the frame, so the list is cleared right after
            // to keep old and new buttons from mixing.
            Destroy(powerGridButtons[i]);
        }
        powerGridButtons.Clear();

        List<PowerGrid> powerGrids = SceneReferenceController.SR.powerGridManager.allPowerGrids;

        // A selected grid that no longer exists is dropped.
        if (selectedPowerGrid != null && !powerGrids.Contains(selectedPowerGrid))
        {
            // Dropping the stale grid makes the refresh below show the totals instead of a removed
            // grid.
            selectedPowerGrid = null;
        }

        for (int i = 0; i < powerGrids.Count; i++)
        {
            // A fresh local on each pass gives every listener its own grid. Capturing
            // powerGrids[i] would share the single loop variable i across all buttons.
            PowerGrid powerGrid = powerGrids[i];
            GameObject powerGridButton = Instantiate(powerGridButtonPrefab, powerGridButtonParent);
            // GetComponentInChildren returns the first Text found on the button or its children,
            // which becomes the grid's label.
            powerGridButton.GetComponentInChildren<Text>().text = powerGrid.powerGridName;
            powerGridButton.GetComponent<Button>().onClick.AddListener(() => SelectPowerGrid(powerGrid));
            powerGridButtons.Add(powerGridButton);
        }

        // Passing the current selection shows either the totals (when null) or the still-selected
        // grid.
        UpdatePowerGridInformation(selectedPowerGrid);
    }

    private void SelectPowerGrid(PowerGrid powerGrid)
    {
        selectedPowerGrid = powerGrid;
        // The lens is narrowed by the grid's powerGridUID rather than by the object.
        lensController.SetPowerGridLens(powerGrid.powerGridUID);
        UpdatePowerGridInformation(powerGrid);
    }

    /// <summary>
    /// Shows the grid's output and demand when it is the selected grid; other grids are ignored.
    /// With no grid selected the panel shows the totals of all grids.
    /// </summary>
    public void UpdatePowerGridInformation(PowerGrid powerGrid)
    {
        // With grids of output 10 and 5, the readout shows "15" and the name is blank. With no
        // grids, both sums read "0".
        if (selectedPowerGrid == null)
        {
            List<PowerGrid> powerGrids = SceneReferenceController.SR.powerGridManager.allPowerGrids;
            powerGridNameText.text = string.Empty;
            powerGridOutputText.text = powerGrids.Sum(x => x.totalGridPowerOutput).ToString();
            powerGridDemandText.text = powerGrids.Sum(x => x.totalGridPowerDemand).ToString();
            return;
        }

        // Callers can pass any grid that changed without overwriting the readout of the selected
        // one.
        if (powerGrid != selectedPowerGrid)
        {
            return;
        }

        powerGridNameText.text = powerGrid.powerGridName;
        powerGridOutputText.text = powerGrid.totalGridPowerOutput.ToString();
        powerGridDemandText.text = powerGrid.totalGridPowerDemand.ToString();
    }
#endregion

#region Recreation and Habitat Lenses
    /// <summary>
    /// Shows how many of the colony's non-habitat buildings are in range of a recreation building.
    /// </summary>
    public void UpdateRecreationLensUI()
    {
        // The panel's visibility follows the lens flag on every call. When the lens is off, the
        // count text is left as it was.
        recreationLensPanel.SetActive(lensController.recreationLensActive);
        if (!lensController.recreationLensActive)
        {
            return;
        }

        // The same lazy constructed check as the lens itself: a building with roles is built.
        List<BuildingModule> buildings = SceneReferenceController.SR.buildingManager.buildingModules
            .Where(x => !x.habitationModule && !x.recreationalModule && x.buildingRoles.Count > 0).ToList();
        int inRange = buildings.Count(x => x.recreationBuildingInRange);
        // For example, 3 of 5 buildings in range shows "3/5". With no qualifying buildings, it
        // shows "0/0".
        buildingsWithRecreationText.text = inRange + "/" + buildings.Count;
    }

    public void UpdateHabitatLensUI()
    {
        // Only the panel's visibility is kept in step with habitatLensActive; no counts are shown.
        habitatLensPanel.SetActive(lensController.habitatLensActive);
    }
#endregion
}
