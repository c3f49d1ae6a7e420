/*
 * Opens the shared confirmation panel in its new-save-file mode, with an empty path and no file
 * info, when the save button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;


public class SaveGameButtonBehaviour : MonoBehaviour
{
    public SaveGameController saveGameController;
    [SerializeField]
    InputField inputField;
    string gameName;
    //button behaviours
    public void SaveGame()
    {
        saveGameController.persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.NewSaveFile, "", null);
    }
}
