/*
 * Holds the Inspector-assigned references to the gameplay canvases, the HUD pause button, the UI
 * post-processing object and one field per menu sub-controller. Other menus reach each other
 * through these fields. The only behaviour of its own is flipping the post-processing object on
 * and off. PointerOnScrollView is static, so there is one value for the whole game rather than one
 * per MenuController instance.
 */
using UnityEngine;
using UnityEngine.UI;

/*
    This class can be found within the Base Canvas

    The MenuController class is the hub of the in-game UI. It holds the main canvases and the
        pause button, and a reference to every menu sub-controller, so that other classes reach
        a menu through SceneReferenceController.SR.menuController.
*/
public class MenuController : MonoBehaviour
{
#region Variables
    /// <summary>
    /// These public fields are filled in the Inspector. This class only stores them and reads none
    /// of them itself.
    /// </summary>
    [Header("Canvases")]
    public GameObject mainGameplayCanvas;
    public GameObject HUDCanvas;
    public GameObject HUDStatCanvas;

    [Header("HUD Buttons")]
    public Button pauseGameButton;

    /// <summary>
    /// Must be assigned in the Inspector, because ToggleUIPostProcessing dereferences it without a
    /// null check.
    /// </summary>
    [Header("UI Post Processing")]
    [SerializeField] private GameObject uiPostProcessing;

    /// <summary>
    /// True while the pointer is over a scroll view (set by ScrollViewEventTrigger), so scrolling
    /// the view does not also zoom the camera.
    /// </summary>
    public static bool PointerOnScrollView;

    [Header("Generated Menus")]
    public MenuGenerator menuGenerator;

    /// <summary>
    /// Each sub-controller is only held here and never called by this class. A field left
    /// unassigned stays null for every caller that reaches the menu through it.
    /// </summary>
    [Header("Menu Controllers")]
    public MenuControllerNotification menuControllerAlerts;
    public MenuControllerBuilding menuControllerBuilding;
    public MenuControllerBuildingPlacement menuControllerBuildingPlacement;
    public MenuControllerClickableObject menuControllerClickableObject;
    public MenuControllerCloning menuControllerCloning;
    public MenuControllerConsole menuControllerConsole;
    public MenuControllerCrewManagement menuControllerCrewManagement;
    public MenuControllerCrewRelations menuControllerCrewRelations;
    public MenuControllerExploration menuControllerExploration;
    public MenuControllerFullscreenMenus menuControllerFullscreenMenus;
    public MenuControllerGraphicsRaycaster menuControllerGraphicsRaycaster;
    public MenuControllerHUD menuControllerHUD;
    public MenuControllerLenses menuControllerLenses;
    public MenuControllerLocationDisplayPanel menuControllerLocationDisplayPanel;
    public MenuControllerManufacturing menuControllerManufacturing;
    public MenuControllerMessagingSystem menuControllerMessagingSystem;
    public MenuControllerMissionRewards menuControllerMissionRewards;
    public MenuControllerObjective menuControllerObjective;
    public MenuControllerPause menuControllerPause;
    public MenuControllerPhotoMode menuControllerPhotoMode;
    public MenuControllerResources menuControllerResources;
    public MenuControllerStatusTags menuControllerStatusTags;
    public MenuControllerTechTree menuControllerTechTree;
    public MenuControllerThreat menuControllerThreat;
    public MenuControllerToolTip menuControllerToolTip;
    public MenuControllerTutorial menuControllerTutorial;
    public MenuControllerTutorialPrompt menuControllerTutorialPrompt;
    public MenuControllerWheelSelection menuControllerWheelSelection;
#endregion

    /// <summary>
    /// Switches the post processing applied to the UI on or off.
    /// </summary>
    public void ToggleUIPostProcessing()
    {
        // Reads activeSelf, the object's own flag, so the toggle flips correctly even when a
        // parent is inactive. Two calls restore the starting state.
        uiPostProcessing.SetActive(!uiPostProcessing.activeSelf);
    }
}
