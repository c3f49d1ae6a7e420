/*
 * Controls UI selection for one scene's EventSystem. SetSelectedButton maps a building type to the
 * starting button of its panel and passes it to SetSelectedUIElement, which in MainScene tells the
 * input controller a building was selected before changing the EventSystem selection. On console
 * versions, Update moves the uiHighLight material onto the Image of the selected object each frame
 * and clears the material of the object it styled before.
 */
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class EventSystemController : MonoBehaviour
{
    [SerializeField]
    private EventSystem eventSystem;

    [SerializeField]
    public InputSystemUIInputModule inputSystemUIInputModule;

    [SerializeField]
    private Material defaultUIMaterial;

    [SerializeField]
    private Material uiHighLight;

    /// <summary>
    /// The object that last received the highlight material in Update, kept so its material can be
    /// cleared later.
    /// </summary>
    [SerializeField]
    private GameObject previouslySelectedGameObject;

    [SerializeField]
    [Header("Building Specific")]
    private GameObject buildingSpecificTabStartingButton;

    [SerializeField]
    [Header("Crew")]
    private GameObject crewTabStartingButton;

    [Header("Main Menu Start Selections")]
    public GameObject mainMenuStartSelection;
    public GameObject languageSelection;

    [SerializeField]
    [Header("PowerGenerator")]
    private GameObject powerGenStartingButton;
    [SerializeField]
    [Header("Stockpile")]
    private GameObject stockpileStartingButton;

    [SerializeField]
    [Header("Add Crew")]
    public GameObject addCrewSlider;
    [SerializeField]
    [Header("Light Tower")]
    private GameObject lightTowerStartingButton;
    [SerializeField]
    [Header("Sonar Tower")]
    private GameObject sonarTowerStartingButton;
    [Header("Genetics")]
    [SerializeField]
    private GameObject geneticsStartingButton;
    [SerializeField]
    [Header("Embryonics")]
    private GameObject embryonicsStartingButton;

    /*
        Set Selected UI element in a function, in the main scene the input controller is told a building is selected first
    */
    public void SetSelectedUIElement(GameObject currentGameObject)
    {

        //if we select the ui in the main scene, the input controller is notified
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            // BuildingSelected runs before the selection changes; in any other scene, judged by
            // the active scene's name, only the EventSystem selection is set.
            SceneReferenceController.SR.inputController.BuildingSelected();
        }

        // Passing null clears the current selection.
        eventSystem.SetSelectedGameObject(currentGameObject);
    }


    /// <summary>
    /// Picks the first button to select for a building's panel. All three stockpile types share one
    /// button, both light types share another, and any building type not tested here falls back to
    /// the crew tab button; for example, FuelStockpile selects stockpileStartingButton.
    /// </summary>
    public void SetSelectedButton(BuildingTypesEnum buildingTypesEnum)
    {

        if (buildingTypesEnum == BuildingTypesEnum.TidalGenerator)
        {
            SetSelectedUIElement(powerGenStartingButton);
        }
        else if (buildingTypesEnum == BuildingTypesEnum.FoodStockpile)
        {
            SetSelectedUIElement(stockpileStartingButton);
        }
        else if (buildingTypesEnum == BuildingTypesEnum.FuelStockpile)
        {
            SetSelectedUIElement(stockpileStartingButton);
        }
        else if (buildingTypesEnum == BuildingTypesEnum.BuildingMaterialStockpile)
        {
            SetSelectedUIElement(stockpileStartingButton);
        }
        else if (buildingTypesEnum == BuildingTypesEnum.IncandescentLight || buildingTypesEnum == BuildingTypesEnum.HalogenLight)
        {
            SetSelectedUIElement(lightTowerStartingButton);
        }else if (buildingTypesEnum == BuildingTypesEnum.SonarTower)
        {
            SetSelectedUIElement(sonarTowerStartingButton);
        }
        else
        {
            SetSelectedUIElement(crewTabStartingButton);
        }
    }

    /// <summary>
    /// Styling runs every frame but only on console versions; selected objects must carry an Image
    /// component here, because GetComponent&lt;Image&gt;() is dereferenced without a null check.
    /// </summary>
    private void Update()
    {
        //Changing the styling of the UI Elements
        if (VersionController.VC.isConsoleVersion)
        {
            if (eventSystem.currentSelectedGameObject != null)
            {
                //If current selected has changed since the previous selction - the previous styles need to be removed
                if (previouslySelectedGameObject != null && eventSystem.currentInputModule != previouslySelectedGameObject)
                {
                    previouslySelectedGameObject.GetComponent<Image>().material = null;

                }
                // The highlight is applied once per selection: after the selected object gets
                // uiHighLight, this test fails on later frames until its material changes again.
                if (eventSystem.currentSelectedGameObject.GetComponent<Image>().material != uiHighLight)
                {

                    // Recorded before styling, so the next change of selection can strip the
                    // material from this object.
                    previouslySelectedGameObject = eventSystem.currentSelectedGameObject;
                    eventSystem.currentSelectedGameObject.GetComponent<Image>().material = uiHighLight;
                }
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {

    }
}
