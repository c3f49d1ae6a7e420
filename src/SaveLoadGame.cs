using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Reads and writes save files. A save is one Game written with BinaryFormatter to a file named
/// after the save, in the directory the caller gives (the Saves folder under
/// Application.persistentDataPath).
/// </summary>
public static class SaveLoadGame
{
    /// <summary>
    /// When a game scene is running, the state of its savable objects is first captured into the
    /// game. The game is then serialised at once, so later changes do not reach this save, and the
    /// bytes are written to disk without holding up the frame. The file is created before this
    /// returns, so a file listing made straight afterwards already shows it. Without overwrite, an
    /// existing file of the same name is left alone and the save fails.
    /// </summary>
    public static async Task CreateNewSaveAsync(string saveName, Game game, string directory, bool overwrite)
    {
        string path = Path.Combine(directory, saveName);

        // The callers do not await this, so a failure is reported here: logged and shown on the
        // save-file error panel.
        try
        {
            if (SceneReferenceController.SR != null && SceneReferenceController.SR.persistantController != null)
            {
                SceneReferenceController.SR.persistantController.saveGameController.SavableSaveGame();
            }

            byte[] data;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, game);
                data = memoryStream.ToArray();
            }

            FileMode fileMode = overwrite ? FileMode.Create : FileMode.CreateNew;

            using (FileStream fileStream = new FileStream(path, fileMode, FileAccess.Write, FileShare.None, 4096, true))
            {
                await fileStream.WriteAsync(data, 0, data.Length);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Couldn't write save file " + path + ": " + e);
            if (SceneReferenceController.SR != null && SceneReferenceController.SR.persistantController != null)
            {
                SceneReferenceController.SR.persistantController.globalConfirmationPanel.Activate(GlobalConfirmationPanelEnum.SaveFileError, "", null);
            }
        }
    }

    /// <summary>
    /// Game.current becomes the save read from path, or null when it cannot be read.
    /// </summary>
    public static void LoadPreviousGame(string path)
    {
        Game.current = (Game)LoadPreviousSaveFile(path);
    }

    /// <summary>
    /// Returns the Game stored at path, or null when the file is missing or is not a readable
    /// save.
    /// </summary>
    public static object LoadPreviousSaveFile(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            using (FileStream fileStream = File.OpenRead(path))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new SaveFileBinder() };
                return binaryFormatter.Deserialize(fileStream) as Game;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Couldn't read save file " + path + ": " + e.Message);
            return null;
        }
    }

    public static void DeleteSave(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
