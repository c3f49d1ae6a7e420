/*
 * One entry in the save-file list. It holds its FileInfo and a summary read from the file, and it
 * turns clicks into confirmation-panel requests carrying the file's full path, or into selection
 * through the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Assets.SimpleLocalization;


public class SavedGameButtonBehaviour : MonoBehaviour
{
    public Button button;
    public SharedButtonBehaviour sharedButtonBehaviour;
    public FileInfo saveFileInfo;
    public Text savedGameNameText;
    public Text saveVersionText;
    public SaveFileDisplayInformation saveFileDisplayInformation = new SaveFileDisplayInformation();
    [HideInInspector]
    public SaveGameController saveGameController;

    public GameObject saveGameButton;
    /// <summary>
    /// A null Game marks an unreadable file: the name becomes "Error Save File", the playtime 0 and
    /// the version -1, so the preview still shows something.
    /// </summary>
    public void SetSaveFileDisplayInfo(Game game)
    {
        //null check to avoid loading corupt save files
        if (game != null)
        {
            saveFileDisplayInformation.name = saveFileInfo.Name;
            saveFileDisplayInformation.playtime = game.unscaledPlayTime;
            saveFileDisplayInformation.saveVersion = game.SaveVersion;
        }
        else
        {
            saveFileDisplayInformation.name = "Error Save File";
            saveFileDisplayInformation.playtime = 0;
            saveFileDisplayInformation.saveVersion = -1;
        }
    }
    public void LoadGame()
    {
        saveGameController.persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.LoadFileConfirmation, saveFileInfo.FullName, null);


    }
    public void DeleteSaveFile()
    {
        saveGameController.persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.DeleteFileConfirmation, saveFileInfo.FullName, null);
    }

    public void OnClickOverwriteSave()
    {
        // Unlike the load and delete requests, this one also passes the FileInfo itself to the
        // panel.
        saveGameController.persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.OverwriteSaveFile, saveFileInfo.FullName, saveFileInfo);
    }


    //button behaviours
    public void OnClickSaveGameButton()
    {
        // Highlights are cleared before the file is staged and this button's highlight is locked,
        // so only one entry stays marked.
        saveGameController.ResetAllButtonHighlights();
        saveGameController.StageLoadGame(this);
        sharedButtonBehaviour.ActivateAndLockHighlight();
    }
}

[System.Serializable]
public class SaveFileDisplayInformation
{
    public string name;
    public float playtime;
    /// <summary>
    /// Nullable, so it can hold the -1 error marker and print through ToString.
    /// </summary>
    public int? saveVersion;
}
