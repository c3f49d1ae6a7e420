/*
 * Keeps UI selection and console highlighting on a persistent EventSystem. It uses the same
 * building-to-button mapping as EventSystemController, but looks the buttons up through
 * SceneReferenceController's console menu controller on each call instead of holding them in
 * fields. It also selects the main menu's new game button. Its Update checks for an Image
 * component before touching materials.
 */
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.InputSystem.UI;

public class EventSystemPersistentController : MonoBehaviour
{
    public MenuController menuController;
    public EventSystem eventSystem;
    public InputSystemUIInputModule inputModule;
    public GameObject previouslySelectedGameObject;
    public Material uiHighLight;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Acts only in MainMenuScene, where it selects the new game button; it reaches the EventSystem
    /// through SceneReferenceController's persistent controller rather than through the local
    /// eventSystem field.
    /// </summary>
    public void SetFirstSelectedButton()
    {
        if (SceneManager.GetActiveScene().name == "MainMenuScene")
        {
            SceneReferenceController.SR.persistantController.persistentEventSystem.eventSystem.SetSelectedGameObject(SceneReferenceController.SR.menuControllerGameStart.newGameButton);
        }
    }
    /// <summary>
    /// Highlights the selection on console versions the same way EventSystemController does, but
    /// skips objects without an Image instead of dereferencing them.
    /// </summary>
    private void Update()
    {

        //Changing the styling of the UI Elements
        if (VersionController.VC.isConsoleVersion)
        {
            if (eventSystem.currentSelectedGameObject != null)
            {
                //If current selected has changed since the previous selction - the previous styles need to be removed
                if (previouslySelectedGameObject != null && previouslySelectedGameObject.GetComponent<Image>() != null && eventSystem.currentInputModule != previouslySelectedGameObject)
                {
                    previouslySelectedGameObject.GetComponent<Image>().material = null;

                }

                // The highlight is set only when the selected object has an Image and does not
                // already use uiHighLight, so each selection is styled once.
                if (eventSystem.currentSelectedGameObject.GetComponent<Image>() != null && eventSystem.currentSelectedGameObject.GetComponent<Image>().material != uiHighLight)
                {
                    // Only objects that actually received the highlight are remembered, so the
                    // clear step targets the object last styled here.
                    previouslySelectedGameObject = eventSystem.currentSelectedGameObject;
                    eventSystem.currentSelectedGameObject.GetComponent<Image>().material = uiHighLight;
                }
            }
        }
    }
    /// <summary>
    /// In MainScene the input controller's BuildingSelected runs before the selection changes;
    /// elsewhere only the EventSystem selection is set.
    /// </summary>
    public void SetSelectedUIElement(GameObject currentGameObject)
    {

        //if we select the ui in the main scene, the input controller is notified
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            SceneReferenceController.SR.inputController.BuildingSelected();
        }
        eventSystem.SetSelectedGameObject(currentGameObject);
    }
    /*
        Used to set selected ui game object to building type tabs
    */
    public void SetSelectedButton(BuildingTypesEnum buildingTypesEnum)
    {
        // The buttons are read from menuControllerConsole on every call, so the current values are
        // used. Stockpiles share one button, the two light types share another, and any other type
        // falls back to the crew tab.
        if (buildingTypesEnum == BuildingTypesEnum.TidalGenerator)
        {
            SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.powerGenStartingButton);
        }
        else if (buildingTypesEnum == BuildingTypesEnum.FoodStockpile)
        {
            SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.stockpileStartingButton);
        }
        else if (buildingTypesEnum == BuildingTypesEnum.FuelStockpile)
        {
            SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.stockpileStartingButton);
        }
        else if (buildingTypesEnum == BuildingTypesEnum.BuildingMaterialStockpile)
        {
            SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.stockpileStartingButton);
        }
        else if (buildingTypesEnum == BuildingTypesEnum.IncandescentLight || buildingTypesEnum == BuildingTypesEnum.HalogenLight)
        {
            SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.lightTowerStartingButton);
        }else if (buildingTypesEnum == BuildingTypesEnum.SonarTower)
        {
            SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.sonarTowerStartingButton);
        }

        else
        {
            SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.crewTabStartingButton);
        }
    }

}
