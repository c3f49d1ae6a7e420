/*
 * Builds the tutorial log screen and the new-tutorial popup. Start creates one selection button
 * per tutorial asset. Opening the log picks the current tutorial, then the most recent one, then
 * the first runtime instance. SetSelectedTutorial asks the manager to activate the prompt and then
 * fills the UI. SetupCurrentTutorialUI hides every step slot, localizes the header and
 * descriptions, and sizes the overview. Then it fills each step's description and media, choosing
 * sizes and render textures from how many clips and images the step has. The popup coroutine
 * clears the manager's current tutorial, which changes what the next log opening selects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;
public class MenuControllerTutorialPrompt : MonoBehaviour
{
    public MenuController menuController;

    public TutorialStepUIObject overviewStepUIObject;
    public List<TutorialStepUIObject> tutorialStepUIObjects;
    public Canvas tutorialPromptCanvas;
    public RectTransform contentParentRectTransform;

    [SerializeField]
    [Header("Tutorial Size Presets")]
    private float tutorialBodyHeightPresetOuter;
    [SerializeField]
    private float tutorialBodyHeightPresetInner;
    [SerializeField]
    [Header("Overview Size Presets")]
    private float overviewLargeHightPresetOuter;
    [SerializeField]
    private float overviewLargeHightPresetInner;
    [SerializeField]
    private float overviewSmallHightPresetOuter;
    [SerializeField]
    private float overviewSmallHightPresetInner;

    private bool disableTutorial = false;
    public bool DisableTutorial { 
        get { 
            return disableTutorial;
            }
        set {
            disableTutorial = value;
            // The setter pushes the opposite value to the tutorial manager's isTutorialsAllowed flag,
            // so both stay in step.
            SceneReferenceController.SR.tutorialManager.isTutorialsAllowed = !value;
        }
    }

    public Vector2 videoSizeMedium;
    public Vector2 videoSizeLarge;
    public Vector2 imageSizeSmall;
    public Vector2 imageSizeMedium;
    public Vector2 imageSizeLarge;
    public List<RenderTexture> renderTextureSmall;
    public List<RenderTexture> renderTextureLarge;


    public Animator tutorialPopUpAnimator;
    public Text tutorialPopUpText;
    public Text tutorialHeaderText;
    public Text overallTutorialDescriptionText;
    public Text overallTutorialStrategyDescriptionText;
    public GameObject tutorialSelectionButtonParent;

    private List<TutorialSelectionItem> tutorialButtons = new List<TutorialSelectionItem>();

    public GameObject TutorialSelectionButtonPrefab;


    private void Start()
    {
        // The button list starts empty and gains one entry per pass, so tutorialButtons[i] is
        // always the button created for allTutorials[i].
        var allTutorials = SceneReferenceController.SR.tutorialManager.tutorialsScriptableObjects;

        for (int i = 0; i < allTutorials.Count; i++)
        {
            var TutorialSelectionButton = Instantiate(TutorialSelectionButtonPrefab, tutorialSelectionButtonParent.transform);
            tutorialButtons.Add(TutorialSelectionButton.GetComponent<TutorialSelectionItem>());
            // The object name includes the asset name and the ID, so each button can be told apart
            // in the hierarchy.
            TutorialSelectionButton.name = string.Format("TutorialSelection ({0}) ({1})", allTutorials[i].name, allTutorials[i].tutorialPromptInformation.id);

            tutorialButtons[i].tutorialID = allTutorials[i].tutorialPromptInformation.id;
            // The button receives the header key, not localized text.
            tutorialButtons[i].labelText = allTutorials[i].tutorialPromptInformation.tutorialHeaderKey;
        }
    }
    public void OpenTutorialLogScreen()
    {
        tutorialPromptCanvas.gameObject.SetActive(true);

        // Selection order: the current tutorial, then the most recent one, then instance 0. The
        // last case needs at least one runtime instance.
        if (SceneReferenceController.SR.tutorialManager.currentTutorial != null)
        {
            SetSelectedTutorial(SceneReferenceController.SR.tutorialManager.currentTutorial);
        }
        else if (SceneReferenceController.SR.tutorialManager.mostRecentTutorial)
        {
            SetSelectedTutorial(SceneReferenceController.SR.tutorialManager.mostRecentTutorial);
        }
        else
        {
            SetSelectedTutorial(SceneReferenceController.SR.tutorialManager.tutorialsRuntimeInstances[0]);
        }

        return;
    }

    public void CloseTutorialLogScreen()
    {
        // Closing only switches input back to the PlayerControls action map; the canvas is not
        // deactivated here.
        SceneReferenceController.SR.inputController.SetCurrentActionMap(SceneReferenceController.SR.inputController.inputManager.PlayerControls);
    }

    public void ResetTutorialUIObjects()
    {
        // The inner loop runs over the images count but also indexes videoClipRawImages with j, so
        // each step needs at least as many raw images as images.
        for (int i = 0; i < tutorialStepUIObjects.Count; i++)
        {
            for (int j = 0; j < tutorialStepUIObjects[i].images.Count; j++)
            {
                tutorialStepUIObjects[i].images[j].gameObject.SetActive(false);
                tutorialStepUIObjects[i].videoClipRawImages[j].gameObject.SetActive(false);
            }
            tutorialStepUIObjects[i].gameObject.SetActive(false);
        }
    }


    public void ActivateTutorialPromptUI(Tutorial tutorial)
    {
        // The manager is notified before the UI is rebuilt.
        SceneReferenceController.SR.tutorialManager.RequestTutorialPrompt(tutorial);

        ResetTutorialUIObjects();

        SetupCurrentTutorialUI(tutorial.tutorialPromptInformation);
    }

    public void OnClickActivateTutorial(int value)
    {
        // A value of -1 returns at once without searching.
        if (value == -1)
        {
            return;
        }
        if (!SceneReferenceController.SR.tutorialManager.isTutorialsAllowed)
        {
            return;
        }

        // Matches only tutorials that are not yet completed, and marks the match completed before
        // showing it. The first click on ID 3 shows that tutorial; a second click on ID 3 finds
        // nothing and returns.
        var tf = SceneReferenceController.SR.tutorialManager.tutorialsRuntimeInstances.FirstOrDefault(
            _ => _.tutorialPromptInformation.id == value &&
            !_.tutorialPromptInformation.hasTutorialCompleted);

        if (tf == null) return;

        // This flag is set even though the manager's RequestTutorialPrompt runs afterwards.
        tf.tutorialPromptInformation.hasTutorialCompleted = true;

        ActivateTutorialPromptUI(tf);
    }

    public void OnClickTutorialSelection(int value)
    {
        // Acts like a radio group: the button whose ID matches is selected and every other one is
        // deselected. An unknown ID deselects all of them, FirstOrDefault returns null, and
        // SetSelectedTutorial returns, so the panel keeps its previous content.
        for (int i = 0; i < tutorialButtons.Count; i++)
        {
            if (value == tutorialButtons[i].tutorialID)
            {
                tutorialButtons[i].ActivateSelectedState();
            }
            else
            {
                tutorialButtons[i].DeactivateSelectedState();
            }
        }

        SetSelectedTutorial(SceneReferenceController.SR.tutorialManager.tutorialsRuntimeInstances.FirstOrDefault(
            _ => _.tutorialPromptInformation.id == value));
    }

    public void SetSelectedTutorial(Tutorial selectedTutorial)
    {
        if (selectedTutorial == null)
        {
            return;
        }
        // Called before the UI is filled, and only for a tutorial that is not null.
        SceneReferenceController.SR.tutorialManager.ActivateTutorialPrompt();

        SetupCurrentTutorialUI(selectedTutorial.tutorialPromptInformation);
        
    }

    public void SetupCurrentTutorialUI(TutorialPromptInformation tutorialPromptInformation)
    {
        ResetTutorialUIObjects();

        // The localized tutorial name is passed as an argument to the "_TutorialMainHeader" entry,
        // so the header is that entry with the name inserted.
        tutorialHeaderText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_TutorialMainHeader", Assets.SimpleLocalization.LocalizationManager.Localize(tutorialPromptInformation.tutorialHeaderKey));
        overallTutorialDescriptionText.text = Assets.SimpleLocalization.LocalizationManager.Localize(tutorialPromptInformation.tutorialDescriptionKey);
        overallTutorialStrategyDescriptionText.text = Assets.SimpleLocalization.LocalizationManager.Localize(tutorialPromptInformation.strategyDescriptionLocalisationKey);


        // These counters are declared outside the step loop, so they keep counting across steps.
        // If two steps each have two clips, the first step uses renderTextureSmall[0] and [1] and
        // the second uses [2] and [3]. Each texture list must therefore hold as many entries as
        // the whole prompt consumes.
        int smallTextureIndex = 0;
        int largeTextureIndex = 0;

        // Long overview text gets the large height presets; otherwise the small ones are used.
        if (tutorialPromptInformation.longOverviewText)
        {
            overviewStepUIObject.SetRectTransforms(overviewLargeHightPresetOuter, overviewLargeHightPresetInner);
        }
        else
        {
            overviewStepUIObject.SetRectTransforms(overviewSmallHightPresetOuter, overviewSmallHightPresetInner);
        }

        // Step i is shown in tutorialStepUIObjects[i], so there must be at least as many step
        // objects as steps.
        for (int i = 0; i < tutorialPromptInformation.tutorialSteps.Count; i++)
        {
            tutorialStepUIObjects[i].gameObject.SetActive(true);
            tutorialStepUIObjects[i].descriptionText.text = Assets.SimpleLocalization.LocalizationManager.Localize(tutorialPromptInformation.tutorialSteps[i].descriptionLocalisationKey);


            // Both counts are taken before the media loop, so sizing depends on the step's totals
            // and not on each entry's position. An entry with both a clip and a sprite counts
            // towards both.
            int numVideoClips = tutorialPromptInformation.tutorialSteps[i].tutorialMedia.Count(_ => _.videoClip != null);
            int numImages = tutorialPromptInformation.tutorialSteps[i].tutorialMedia.Count(_ => _.sprite != null);

            tutorialStepUIObjects[i].SetRectTransforms(tutorialBodyHeightPresetOuter, tutorialBodyHeightPresetInner);

            // The same index j selects the raw image, the image and the media entry, so slot j
            // always shows media entry j.
            for (int j = 0; j < tutorialPromptInformation.tutorialSteps[i].tutorialMedia.Count; j++)
            {
                if (tutorialPromptInformation.tutorialSteps[i].tutorialMedia[j].videoClip != null)
                {
                    tutorialStepUIObjects[i].videoClipRawImages[j].gameObject.SetActive(true);
                    tutorialStepUIObjects[i].videoClipRawImages[j].GetComponent<VideoPlayer>().clip = tutorialPromptInformation.tutorialSteps[i].tutorialMedia[j].videoClip;
                    tutorialStepUIObjects[i].videoClipRawImages[j].GetComponent<VideoPlayer>().Play();

                    // Two clips give each one a small render texture and the medium size. One clip
                    // gives it a large texture and the large size. Any other count plays the clip
                    // but leaves its texture and size as they were.
                    if (numVideoClips == 2)
                    {
                        tutorialStepUIObjects[i].videoClipRawImages[j].texture = renderTextureSmall[smallTextureIndex];
                        tutorialStepUIObjects[i].videoClipRawImages[j].GetComponent<VideoPlayer>().targetTexture = renderTextureSmall[smallTextureIndex];
                        smallTextureIndex++;
                        tutorialStepUIObjects[i].videoClipRawImages[j].rectTransform.sizeDelta = videoSizeMedium;
                    }
                    else if (numVideoClips == 1)
                    {
                        tutorialStepUIObjects[i].videoClipRawImages[j].texture = renderTextureLarge[largeTextureIndex];
                        tutorialStepUIObjects[i].videoClipRawImages[j].GetComponent<VideoPlayer>().targetTexture = renderTextureLarge[largeTextureIndex];
                        largeTextureIndex++;
                        tutorialStepUIObjects[i].videoClipRawImages[j].rectTransform.sizeDelta = videoSizeLarge;
                    }

                    // The large frame is used only when the step has exactly one clip and that
                    // clip is not marked smallVideo; every other case uses the small frame.
                    if (numVideoClips == 1 && !tutorialPromptInformation.tutorialSteps[i].tutorialMedia[j].smallVideo)
                    {
                        tutorialStepUIObjects[i].SetVideoFrameLarge();
                    }
                    else
                    {
                        tutorialStepUIObjects[i].SetVideoFrameSmall();
                    }
                }

                if (tutorialPromptInformation.tutorialSteps[i].tutorialMedia[j].sprite != null)
                {
                    tutorialStepUIObjects[i].images[j].gameObject.SetActive(true);
                    tutorialStepUIObjects[i].images[j].sprite = tutorialPromptInformation.tutorialSteps[i].tutorialMedia[j].sprite;

                    // Images are sized by how many the step has: three or more use the small size,
                    // two use medium, one uses large. A step with four sprites therefore shows
                    // four small images.
                    if (numImages >= 3)
                    {
                        tutorialStepUIObjects[i].images[j].rectTransform.sizeDelta = imageSizeSmall;
                    }
                    else if (numImages == 2)
                    {
                        tutorialStepUIObjects[i].images[j].rectTransform.sizeDelta = imageSizeMedium;

                    }
                    else if (numImages == 1)
                    {
                        tutorialStepUIObjects[i].images[j].rectTransform.sizeDelta = imageSizeLarge;
                    }
                }
            }
        }

        // Rebuilds the layout immediately so the sizes and visibility set above apply in this
        // frame. These lines read step objects 0 to 2, so at least three must exist.
        LayoutRebuilder.ForceRebuildLayoutImmediate(tutorialStepUIObjects[0].parentRectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(tutorialStepUIObjects[1].parentRectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(tutorialStepUIObjects[2].parentRectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentParentRectTransform);
    }
    public void ActivatePopUp(string popupText)
    {
        tutorialPopUpAnimator.gameObject.SetActive(true);
        // The "New Tutorial Available" prefix is a literal string and is not localized.
        tutorialPopUpText.text = string.Format("New Tutorial Available: {0}", popupText);
        tutorialPopUpAnimator.SetBoolParam("Active", true);
    }

    /// <summary>
    /// Must be run with StartCoroutine. WaitForSecondsRealtime waits the full two seconds even
    /// while the game's time scale is zero, and only then is the manager's current tutorial
    /// cleared.
    /// </summary>
    public IEnumerator DeactivePopUp()
    {
        tutorialPopUpAnimator.SetBoolParam("Active", false);
        yield return new WaitForSecondsRealtime(2);
        SceneReferenceController.SR.tutorialManager.currentTutorial = null;
    }
}
