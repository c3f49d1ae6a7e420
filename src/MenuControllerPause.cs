using Assets.SimpleLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
    This class can be found within the Exploration Command Canvas and the Pause Menu

    The MenuControllerPause class handles the pausing of the game and the game speed controls, 
        highlighting the currently selected time scale button on both the HUD and the exploration menu.

    It also keeps the displayed current day and time of day up to date, on the exploration menu 
        when it is open and on the HUD otherwise.

note: The time scale buttons are set up with list indexes (in the UI game objects) which will need to be changed if additional buttons are ever added. Please note this when changing these values.*/
public class MenuControllerPause : MonoBehaviour, IInitialise
{
    public MenuController menuController;

    public bool localizationUpdated;

    [Header("HUD Time Controls")]
    [SerializeField] private Text currentNumberOfDaysText;
    [SerializeField] private Text currentTimeText;

    [SerializeField] private List<GameObject> buttonSelectedList;

    [Header("Exploration Menu Time Controls")]
    [SerializeField] private Text currentNumberOfDaysExplorationText;
    [SerializeField] private Text currentTimeExplorationText;

    [SerializeField] private List<GameObject> buttonExplorationSelectedList;
    private int currentTimeScaleNumber; // set whenever the timescale buttons are called - this way can re-apply after time text is updated

    /// <summary>
    /// Starts by highlighting button index 1, whether or not the game was loaded.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        ShowHightlight(1);
    }

    /// <summary>
    /// Runs every frame: the highlight is applied again after a language change, and the day and
    /// time text is refreshed every frame.
    /// </summary>
    public void Update()
    {
        // need to update text time scale
        if (localizationUpdated)
        {
            ShowHightlight(currentTimeScaleNumber);
            localizationUpdated = false;
		}

		SetDayTimeUIText();
    }
    public void ResetCanvasAfterPause()
    {
    }
    public void PauseMenu()
    {
        SceneReferenceController.SR.inputController.PauseGame(); // Pauses the Game.
    }
    public void CheckTimeHighlight()
    {
        // The highlight index counts the speed steps 0, 1, 2 and 4.
        ShowHightlight(Mathf.Min(SceneReferenceController.SR.timeController.currentTimeSpeed, 3));
    }
    /// <summary>
    /// buttonNum must be a valid index in both lists; it is stored so the highlight can be applied
    /// again after localisation updates.
    /// </summary>
    public void ShowHightlight(int buttonNum)
    {
        currentTimeScaleNumber = buttonNum;
		// disables all buttons in the exploration list
		for (int i = 0; i < buttonExplorationSelectedList.Count; i++)
        {
            buttonExplorationSelectedList[i].SetActive(false);
        }
        // highlights the selected time scale on the exploration pause menu
        buttonExplorationSelectedList[buttonNum].SetActive(true);

        // disables all buttons in the game list
        for (int i = 0; i < buttonSelectedList.Count; i++)
        {
            buttonSelectedList[i].SetActive(false);
        }
        //// highlights the selected time scale on the game Pause menu
        buttonSelectedList[buttonNum].SetActive(true);
    }
    public void SetSpeed(int speed)
    {
        SceneReferenceController.SR.timeController.SetTime(speed);
    }
    public void SetDayTimeUIText()
    {
		//// The logic behind which string needs to be set changes dependant on the UI being displayed.
		if (menuController.menuControllerExploration.subCommandCanvas.activeSelf)
        {
            currentNumberOfDaysExplorationText.text = LocalizationManager.Localize("_Day") + ": " + SceneReferenceController.SR.dayCycleController.CurrentNumberedDay.ToString();
            currentTimeExplorationText.text = SceneReferenceController.SR.dayCycleController.currentTimeString;
        }
        else
        {
            currentNumberOfDaysText.text = LocalizationManager.Localize("_Day") + ": " + SceneReferenceController.SR.dayCycleController.CurrentNumberedDay.ToString();
            currentTimeText.text = SceneReferenceController.SR.dayCycleController.currentTimeString; 
        }
    }
}
