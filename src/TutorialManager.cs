using System.Collections.Generic;
using UnityEngine;


public class TutorialManager : MonoBehaviour
{
    #region Definitions
    public enum TutorialType
    {
        BuildingPlaced,
        Fullscreen,
        Trigger
    }
    #endregion

    #region Variables
    /// <summary>
    /// Scriptable object list of all tutorial prompts.
    /// </summary>
    /// <value>Currently this gets populated by the scriptable object inspector.</value>
    public List<Tutorial> tutorialsScriptableObjects;

    [HideInInspector] public List<Tutorial> tutorialsRuntimeInstances;
    public bool isTutorialsAllowed = true;

    public Tutorial mostRecentTutorial;
    public Tutorial currentTutorial;

    /// <summary>
    /// A queue that stores tutorials as they are played, will dequeue them for serialization/save data.
    /// </summary>
    /// <value>tutorials are added/removed when queued and played.</value>
    public Queue<Tutorial> tutorialPromptQueue = new Queue<Tutorial>();

    public float displayTime = 0.0f;


    /// <summary>
    /// A persistent timer for debugging and removing tutorials from the screen
    /// </summary>
    public float timer;
    #endregion

    #region Functions
    /// <summary>
    /// Plays runtime copies so that play-mode changes leave the scriptable object assets untouched.
    /// </summary>
    public void Awake()
    {
        for (int i = 0; i < tutorialsScriptableObjects.Count; i++)
            tutorialsRuntimeInstances.Add(SYLALIAUtilities.CreateCopyScriptableObject(tutorialsScriptableObjects[i]) as Tutorial);
    }

    #region Editor Only Functions
    [ContextMenu("Updates Tutorial Id's")]
    /// <summary>
    /// Sets the id of all the scriptable objects to match their index in the collection.
    /// </summary>
    public void UpdateTutorialIDs()
    {
        for (int i = 0; i < tutorialsScriptableObjects.Count; i++)
        {
            tutorialsScriptableObjects[i].tutorialPromptInformation.id = i;
            tutorialsScriptableObjects[i].tutorialPromptInformation.hasTutorialCompleted = false;
        }
    }

    /// <summary>
    /// Sets the localisation keys based the scriptable object names of all contained within the tutorialsScriptableObjects collection.
    /// </summary>
    [ContextMenu("Set Localisation Keys")]
    public void UpdateLocalisationKeys()
    {
        for (int i = 0; i < tutorialsScriptableObjects.Count; i++)
        {
            tutorialsScriptableObjects[i].tutorialPromptInformation.tutorialHeaderKey = "_" + tutorialsScriptableObjects[i].name + "Header";
            tutorialsScriptableObjects[i].tutorialPromptInformation.tutorialDescriptionKey = "_" + tutorialsScriptableObjects[i].name + "Description";
            tutorialsScriptableObjects[i].tutorialPromptInformation.strategyDescriptionLocalisationKey = "_" + tutorialsScriptableObjects[i].name + "StrategyDescription";

            for (int x = 0; x < tutorialsScriptableObjects[i].tutorialPromptInformation.tutorialSteps.Count; x++)
            {
                tutorialsScriptableObjects[i].tutorialPromptInformation.tutorialSteps[x].descriptionLocalisationKey = "_" + tutorialsScriptableObjects[i].name + "Step" + (x + 1).ToString() + "Description";
            }
        }
    }
    #endregion

    public void Update()
    {
        UpdateQueuedTutorials();
    }

    /// <summary>
    /// Updates tutorials within its inspector queue, deciding which ones to display.
    /// Used only for debugging.
    /// </summary>
    public void UpdateQueuedTutorials()
    {
        if (currentTutorial == null && tutorialPromptQueue.Count > 0)
        {
            currentTutorial = tutorialPromptQueue.Dequeue();
            mostRecentTutorial = currentTutorial;

            SceneReferenceController.SR.menuController.menuControllerTutorialPrompt.ActivatePopUp(Assets.SimpleLocalization.LocalizationManager.Localize(currentTutorial.tutorialPromptInformation.tutorialHeaderKey));
        }

        //Removes tutorials from the screen after they've been displayed for displayTime.
        if (currentTutorial != null)
        {
            timer -= Time.unscaledDeltaTime;
        }

        // When currentTutorial is null the timer is not reset here, so once it has run out this
        // fires and starts a deactivation coroutine every frame.
        if (timer <= 0.0f)
        {
            timer = displayTime;
            StartCoroutine(SceneReferenceController.SR.menuController.menuControllerTutorialPrompt.DeactivePopUp());
        }
    }


    /// <summary>
    /// Requests a tutorial from the current queue to display on the GUI.
    /// </summary>
    /// <param name="tutorial">The tutorial user is requesting the system to play</param>
    public void RequestTutorialPrompt(Tutorial tutorial)
    {
        tutorialPromptQueue.Enqueue(tutorial);
    }

    public void ActivateTutorialPrompt()
    {
        SceneReferenceController.SR.inputController.inputManager.Disable();
    }
    #endregion
}
