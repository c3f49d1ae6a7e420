/*
 * Drives the placement panel while an object is placed. SetBuildingPlacementPanel shows or hides
 * the whole panel, and SetBuildingPlacementPanelType picks exactly one of three control groups
 * from the module's buildingType. It also shows or hides the relay information, which
 * UpdateMiningRelayPlacedInformationUI fills by counting through the building and unit managers
 * reached via SceneReferenceController.SR. The counts are computed on each call rather than
 * tracked, so the update must be called again whenever relays or submarine assignments change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/*
    This class can be found within the Base Canvas

    The MenuControllerBuildingPlacement class shows the placement panel while a building is being
        placed, with the controls that fit the kind of object (tunnel, power line or building).

        While a mining relay is being placed, it also shows the mining relay information panel
        with how many relays are placed and how many mining submarines are free to assign.
*/
public class MenuControllerBuildingPlacement : MonoBehaviour
{
#region Variables

    [Header("Placement Panel")]
    public GameObject buildingPlacementPanel;
    public GameObject buildingPlacementControls;
    public GameObject tunnelPlacementControls;
    public GameObject powerLinePlacementControls;

    [Header("Mining Relay Information")]
    public GameObject miningRelayInformationPanel;
    public Text placedMiningRelaysText;
    public Text availableMiningSubmarinesText;
#endregion

    public void SetBuildingPlacementPanel(bool active)
    {
        buildingPlacementPanel.SetActive(active);
    }

    /// <summary>
    /// Shows the controls for the kind of object being placed, and the mining relay information
    /// when it is a mining relay.
    /// </summary>
    public void SetBuildingPlacementPanelType(BuildingModule buildingModule)
    {
        // The two flags cannot both be true, so exactly one control group ends up active. Any
        // other buildingType falls through to the general building controls.
        bool isTunnel = buildingModule.buildingType == BuildingTypesEnum.ConnectingTunnel;
        bool isPowerLine = buildingModule.buildingType == BuildingTypesEnum.PowerLine;

        tunnelPlacementControls.SetActive(isTunnel);
        powerLinePlacementControls.SetActive(isPowerLine);
        buildingPlacementControls.SetActive(!isTunnel && !isPowerLine);

        // Whether the relay panel shows depends on the presence of a miningRelayModule, not on
        // buildingType. buildingModule itself must not be null.
        if (buildingModule.miningRelayModule != null)
        {
            miningRelayInformationPanel.SetActive(true);
            // The panel is refreshed as soon as it opens, so it never shows counts left over from
            // an earlier placement.
            UpdateMiningRelayPlacedInformationUI();
        }
        else
        {
            DeactiveMiningRelationInformationPanel();
        }
    }

    public void DeactiveMiningRelationInformationPanel()
    {
        miningRelayInformationPanel.SetActive(false);
    }

    /// <summary>
    /// Counts the placed mining relays and the mining submarines not assigned to any relay.
    /// </summary>
    public void UpdateMiningRelayPlacedInformationUI()
    {
        int placedMiningRelays = SceneReferenceController.SR.buildingManager.buildingModules
            .Count(x => x.miningRelayModule != null);
        // A submarine counts only when it has a miningSubmarineModule and no target relay. For
        // example, three submarines with one assigned shows "2".
        int availableMiningSubmarines = SceneReferenceController.SR.controllableUnitManager.controllableUnits
            .Count(x => x.miningSubmarineModule != null && x.miningSubmarineModule.targetMiningRelayModule == null);

        placedMiningRelaysText.text = placedMiningRelays.ToString();
        availableMiningSubmarinesText.text = availableMiningSubmarines.ToString();
    }
}
