/*
 * Persists settings to a binary file in the app's persistent data folder and restores them at
 * startup. Start feeds the settings component either the file's contents or, when the file is
 * missing or unreadable, freshly created defaults that are written first. The save button rewrites
 * the file from the component's current data and shows a notice for three seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SettingsSaveController : MonoBehaviour
{
    public SettingsManager settingsManager;

    public ISaveable settingsISaveable;

    string saveSettingsPath;
    // Start is called before the first frame update
    
    public void Start()
    {
        // Must run before SaveSettings or GetLoadData, since both use this path.
        saveSettingsPath = Application.persistentDataPath + "/settings.gd";
        settingsISaveable = settingsManager.GetComponent<ISaveable>();

        if (!File.Exists(saveSettingsPath))
        {
            object data = SaveSettings(true);
            settingsISaveable.LoadData(data);
        }
        else
        {
            object data = GetLoadData();
            if (data == null)
            {
                Debug.LogError("Couldn't load saved settings config, creating default config");
                data = SaveSettings(true);
                settingsISaveable.LoadData(data);
            }
            else
            {
                settingsISaveable.LoadData(data);
            }
        }
        settingsManager.SavedNotifacationText.SetActive(false);
    }

    public void OnClickSaveSettings()
    {
        settingsManager.SavedNotifacationText.SetActive(false);
        SaveSettings(false);
        StartCoroutine(ShowSavedText());
    }
    IEnumerator ShowSavedText()
    {
        settingsManager.SavedNotifacationText.SetActive(true);
        // The realtime wait still elapses when Time.timeScale is zero, as in a paused menu.
        yield return new WaitForSecondsRealtime(3);
        settingsManager.SavedNotifacationText.SetActive(false);
    }

    /// <summary>
    /// True writes the manager's default data, false the component's current state; the written
    /// object is returned so Start can load it.
    /// </summary>
    public object SaveSettings(bool firstSave)
    {
        object data;
        if (firstSave)
        {
            data = settingsManager.CreateSaveData();
        }
        else
        {
            data = settingsISaveable.SaveData();
        }
        
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // File.Create truncates an existing file, replacing the previous save.
        FileStream fileStream = File.Create(saveSettingsPath);
        binaryFormatter.Serialize(fileStream, data);
        fileStream.Close();
        return data;
    }

    public object GetLoadData()
    {
        // The binder decides which types deserialization may resolve.
        BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new SaveFileBinder() };
        FileStream fileStream = File.Open(saveSettingsPath, FileMode.Open);
        
        try
        {
            object data = binaryFormatter.Deserialize(fileStream);
            fileStream.Close();
            return data;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            fileStream.Close();
            // A null result makes Start fall back to defaults.
            return null;
        }
        
    }

}
