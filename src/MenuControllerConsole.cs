/*
 * Sets up controller-specific UI. On console builds it turns on the dot sight and hides every
 * object in the PC-only list. It also holds the buttons that other menu code focuses for
 * controller navigation, and shows or hides the disconnected-controller panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuControllerConsole : MonoBehaviour, IInitialise
{
    [Header("General References")]
    public MenuController menuController;

    [Header ("HUD")]
    [SerializeField]
    private GameObject dotSightCanvas;

    [Header ("Controller")]
    [SerializeField]
    private bool canDisplayDisconnectedControllerPanel;
    [SerializeField]
    private GameObject DisconnectedContorllerPanel;

    [Header("Selected Button GameObjects")]
    public GameObject buildingSpecificTabStartingButton;
    public GameObject crewTabStartingButton;
    public GameObject powerGenStartingButton;
    public GameObject stockpileStartingButton;
    public GameObject addCrewSlider;
    public GameObject lightTowerStartingButton;
    public GameObject sonarTowerStartingButton;
    public GameObject geneticsStartingButton;
    public GameObject embryonicsStartingButton;
    public GameObject techTreeStartingButton;
    public GameObject manufacturingStartingButton;
    public GameObject buildingSelectionStartingButton;
    public GameObject huntingDroneStartingButton;
    public GameObject geneticsCrewSelectionStartingButton;
    public GameObject geneticsSelectSpecimenStartingButton;
    public GameObject geneticBatchingButton;
    public GameObject startResearchButton;
    public GameObject messagingSystemStartingButton;
    public GameObject explorationStartingButton;

    public List<GameObject> allPCSpecificUI;
    /// <summary>
    /// The dot sight canvas is shown only on console builds and hidden otherwise, so its state
    /// always matches the build on each initialisation.
    /// </summary>
    public void Initialise (bool isLoaded)    
    {
        if (VersionController.VC.isConsoleVersion == true)
        {
            dotSightCanvas.SetActive(true);
        }
        else
        {
            dotSightCanvas.SetActive(false);
        }

        if (VersionController.VC.isConsoleVersion == true)
        {
            DisableAllPCSpecficUI();
        }
    }

    void Update() {
    }

    /// <summary>
    /// The panel appears only when the inspector flag allows it; hiding it is not gated.
    /// </summary>
    public void EnableDisconnectedContorllerPanel () {
        if (canDisplayDisconnectedControllerPanel == true) {
            DisconnectedContorllerPanel.SetActive(true);
        }
    }

    public void DisableDisconnectedContorllerPanel () {
        DisconnectedContorllerPanel.SetActive(false);
    }

    /// <summary>
    /// Deactivates each listed object; nothing here turns them back on.
    /// </summary>
    public void DisableAllPCSpecficUI () {
        for (int i = 0; i < allPCSpecificUI.Count; i++) {
            allPCSpecificUI[i].SetActive(false);
        }
    }
}
