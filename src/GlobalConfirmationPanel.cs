/*
 * A single reusable modal dialog for save, load, settings and exit confirmations. Activate shows
 * the panel, then ResetButtons hides the input field and all three buttons and strips their
 * runtime listeners. InitButtons then adds a close action to each button, and the switch fills in
 * the header and body text and adds the action for the chosen case. Because the close listener is
 * added first, a click first deactivates the panel and then runs the case's action. Update lets
 * the Return key press the primary button while it is showing. Actions are carried out through
 * persistantController's settings manager, save game controller and exit methods.
 */
using System;
using System.IO;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GlobalConfirmationPanel : MonoBehaviour
{
    /// <summary>
    /// Every button action reaches the game through this reference: settingsManager,
    /// saveGameController, ExitGame and ReturnToMainMenu.
    /// </summary>
    public PersistantController persistantController;

    public InputField primaryInputField;
    public Text placeholderText;
    public Text headerText;
    public Text mainText;

    public Button primaryConfirmationButton;
    public Text primaryConfirmationButtonText;

    public Button secondaryConfirmationButton;
    public Text secondaryConfirmationButtonText;

    public Button tertiaryConfirmationButton;
    public Text tertiaryConfirmationButtonText;

    /// <summary>
    /// filepath is read only by the load and delete cases, and obj only by OverwriteSaveFile. There
    /// obj must be a FileInfo: any other type makes the cast throw, and a null reaches
    /// fileInfo.Name as a NullReferenceException.
    /// </summary>
    public void Activate(GlobalConfirmationPanelEnum globalConfirmationPanelEnum, string filepath = "", System.Object obj = null)
    {
        gameObject.SetActive(true);
        // ResetButtons must run before InitButtons, because its RemoveAllListeners would otherwise
        // remove the close actions that InitButtons has just added.
        ResetButtons();
        InitButtons();


        // A value with no case here keeps the header and body text from the previous activation
        // and shows no buttons, because ResetButtons has hidden them all.
        switch (globalConfirmationPanelEnum)
        {
            #region saveFile

            // The error and information cases show only the primary button, and its only action is
            // the close listener added by InitButtons.
            case GlobalConfirmationPanelEnum.SaveFileError:
                headerText.text = LocalizationManager.Localize("_SLSaveFileErrorTextKey");
                mainText.text = LocalizationManager.Localize("_SLCannotCreateSaveTextKey");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLContinueTextKey");
                break;

            case GlobalConfirmationPanelEnum.LoadFileError:
                headerText.text = LocalizationManager.Localize("_SLLoadFileText"); //Load File
                mainText.text = LocalizationManager.Localize("_SLSaveFileCouldNotLoadText");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLContinueTextKey");
                break;

            case GlobalConfirmationPanelEnum.ResolutionChange:
                headerText.text = LocalizationManager.Localize("_SLConfirmResolutionChangeText");
                mainText.text = LocalizationManager.Localize("_SLConfirmResolutionBodyText");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmTextKey");
                // Confirm passes true and Cancel passes false to the settings manager, and both
                // also close the panel through their earlier close listener.
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.settingsManager.ConfirmResolution(true); });

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                secondaryConfirmationButton.onClick.AddListener(() => { persistantController.settingsManager.ConfirmResolution(false); });

                break;

            case GlobalConfirmationPanelEnum.DeleteAllSaves:
                headerText.text = LocalizationManager.Localize("_SLDeleteAllSaveFilesText");
                mainText.text = LocalizationManager.Localize("_SLDeleteAllSaveFilesBodyText");

                primaryConfirmationButton.gameObject.SetActive(true);
                // Only Confirm deletes; Cancel does nothing but close.
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.saveGameController.DeleteAllSaves(); });
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmTextKey");

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                break;

            case GlobalConfirmationPanelEnum.LoadFileConfirmation:
                headerText.text = LocalizationManager.Localize("_SLLoadSaveFileText");
                mainText.text = LocalizationManager.Localize("_SLLoadSaveUnsavedProgressText");

                primaryConfirmationButton.gameObject.SetActive(true);
                // The lambda captures this call's filepath, so the file chosen when the panel
                // opened is the one loaded on click.
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.saveGameController.LoadGame(filepath); });
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmTextKey");

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                break;

            case GlobalConfirmationPanelEnum.DeleteFileConfirmation:
                headerText.text = LocalizationManager.Localize("_SLDeleteSaveFileText");
                mainText.text = LocalizationManager.Localize("_SLDeleteSaveConfirmationText");
                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.saveGameController.DeleteSave(filepath); });
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmTextKey");

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                break;

            case GlobalConfirmationPanelEnum.NewSaveFile:
                headerText.text = LocalizationManager.Localize("_SLCreateNewSaveHeaderText");
                mainText.text = LocalizationManager.Localize("_SLCreateNewSaveNameText");

                primaryInputField.gameObject.SetActive(true);

                // The default name uses local time without zero padding: day 5, month 3, hour 9,
                // minute 7 and second 3 give "D-5-3-<year>-T-9-7-3".
                DateTime dt = DateTime.Now;
                string date = "D-" + dt.Day.ToString() + "-" + dt.Month.ToString() + "-" + dt.Year.ToString();
                string time = "T-" + dt.Hour.ToString() + "-" + dt.Minute.ToString() + "-" + dt.Second.ToString();
                primaryInputField.text = date + "-" + time;
                primaryInputField.Select();
                primaryInputField.ActivateInputField();
                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButton.onClick.RemoveListener(() => { ClosePanel(); });
                // primaryInputField.text is read when the button is clicked, not when the panel
                // opens, so the name the player typed is the one saved.
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.saveGameController.OnClickConfirmNewSaveFile(primaryInputField.text); });
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SaveLoadSaveButtonText");

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                break;

            case GlobalConfirmationPanelEnum.OverwriteSaveFile:
                // The cast runs before any text is set, so a wrong obj stops Activate with the
                // panel already shown and every button hidden.
                var fileInfo = (FileInfo)obj;
                headerText.text = LocalizationManager.Localize("_SLOverwriteSaveFileText");
                mainText.text = LocalizationManager.Localize("_SLConfirmOverrideSaveFileText", fileInfo.Name);

                primaryInputField.gameObject.SetActive(true);
                // The field holds the save's own name, so Overwrite without typing keeps it.
                primaryInputField.text = fileInfo.Name;
                // Sets the placeholder to the file name as well, so clearing the field still shows
                // which save is being replaced.
                primaryInputField.placeholder.GetComponent<Text>().text = fileInfo.Name;

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButton.onClick.RemoveListener(() => { ClosePanel(); });
                // Sends the existing file's full path together with the name now in the field,
                // which may have been edited.
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.saveGameController.OnClickConfirmOverwriteSaveFile(fileInfo.FullName, primaryInputField.text); });
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmOverwriteSaveText");

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                break;

            // This and the other single-button cases can be dismissed only by the primary button
            // or the Return key.
            case GlobalConfirmationPanelEnum.OutdatedSaveVersion:
                headerText.text = LocalizationManager.Localize("_SLOutdatedSaveFileText");
                mainText.text = LocalizationManager.Localize("_SLOutdatedSaveFileBodyText");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLContinueTextKey");
                break;
            #endregion

            // Exit and return to main menu use the same header and body keys and differ only in
            // the primary action.
            case GlobalConfirmationPanelEnum.ConfirmExitGame:
                headerText.text = LocalizationManager.Localize("_ConfirmExitHeaderText");
                mainText.text = LocalizationManager.Localize("_ConfirmExitBodyText");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmTextKey");
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.ExitGame(); });

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                break;

            // Confirm and Cancel here go to separate settings manager handlers, and both close the
            // panel first.
            case GlobalConfirmationPanelEnum.ChangedSettingsConfirmation:
                headerText.text = LocalizationManager.Localize("_ConfirmSettingsHeaderText");
                mainText.text = LocalizationManager.Localize("_ConfirmSettingsBodyText");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmTextKey");
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.settingsManager.OnClickConfirmSettingsChanged(); });

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                secondaryConfirmationButton.onClick.AddListener(() => { persistantController.settingsManager.OnClickCancelSettingsChanged(); });
                break;
            case GlobalConfirmationPanelEnum.InvalidSaveFileName:
                headerText.text = LocalizationManager.Localize("_SLInvalidFileNameHeaderText");
                mainText.text = LocalizationManager.Localize("_SLInvalidFileNameBodyText");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLContinueTextKey");
                break;

            case GlobalConfirmationPanelEnum.ReturnToMainMenuConfirmation:
                headerText.text = LocalizationManager.Localize("_ConfirmExitHeaderText");
                mainText.text = LocalizationManager.Localize("_ConfirmExitBodyText");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmTextKey");
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.ReturnToMainMenu(); });

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                break;

            // Works like the settings confirmation above, but routes to the rebinding handlers.
            case GlobalConfirmationPanelEnum.KeyBindingsConfirmation:
                headerText.text = LocalizationManager.Localize("_ConfirmSettingsHeaderText");
                mainText.text = LocalizationManager.Localize("_ConfirmSettingsBodyText");

                primaryConfirmationButton.gameObject.SetActive(true);
                primaryConfirmationButtonText.text = LocalizationManager.Localize("_SLConfirmTextKey");
                primaryConfirmationButton.onClick.AddListener(() => { persistantController.settingsManager.OnClickConfirmRebindingsChanged(); });

                secondaryConfirmationButton.gameObject.SetActive(true);
                secondaryConfirmationButtonText.text = LocalizationManager.Localize("_SLCancelTextKey");
                secondaryConfirmationButton.onClick.AddListener(() => { persistantController.settingsManager.OnClickCancelRebindingsChanged(); });
                break;
        }

        // Moves UI selection to the primary button whenever it is shown, so keyboard or controller
        // navigation starts there.
        if (primaryConfirmationButton.gameObject.activeSelf)
        {
            primaryConfirmationButton.Select();
        }
    }

    /// <summary>
    /// Return runs the same listeners as a click, so the panel closes and the case's action runs.
    /// Once the panel is inactive, Update no longer runs, so a held key cannot fire it again.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) && primaryConfirmationButton.gameObject.activeSelf)
        {
            primaryConfirmationButton.onClick.Invoke();
        }
    }

    /// <summary>
    /// Each button gets a close action; Activate relies on these being added after ResetButtons and
    /// before the case's own action.
    /// </summary>
    public void InitButtons()
    {
        primaryConfirmationButton.onClick.AddListener(() => { ClosePanel(); });
        secondaryConfirmationButton.onClick.AddListener(() => { ClosePanel(); });
        tertiaryConfirmationButton.onClick.AddListener(() => { ClosePanel(); });
    }

    /// <summary>
    /// Puts the panel back to a blank state between activations. RemoveAllListeners clears only
    /// listeners added in code, so actions wired in the inspector stay in place.
    /// </summary>
    public void ResetButtons()
    {
        primaryInputField.gameObject.SetActive(false);
        // The localised prompt stays in the field only for cases that don't write their own text;
        // NewSaveFile and OverwriteSaveFile replace it.
        primaryInputField.text = LocalizationManager.Localize("_SLEnterSaveFileNameText");

        primaryConfirmationButton.gameObject.SetActive(false);
        secondaryConfirmationButton.gameObject.SetActive(false);
        tertiaryConfirmationButton.gameObject.SetActive(false);

        primaryConfirmationButton.onClick.RemoveAllListeners();
        secondaryConfirmationButton.onClick.RemoveAllListeners();
        tertiaryConfirmationButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Only hides the panel; the listeners stay attached until the next Activate resets them.
    /// </summary>
    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
