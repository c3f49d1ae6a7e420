/*
 * Root save object. The static current field holds the active game. It gathers the sub-records for
 * tutorial, crew, resources, camera, skill tree and mods, along with terrain splatmap and heights,
 * a serialized path graph, string-keyed prefab and game data, scenario settings and play-time
 * values. The constructor and ClearAll reset the same subset to defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Game
{
    public static Game current;

    public TutorialInfo tutorialInfo;

    public List<CrewInfo> crewInfo;
    public ResourceInfo resourceInfo;

    public CameraInfo cameraInfo;

    public SkillTreeHandlerInfo skillTreeHandlerInfo;

    public ModActivationInfo modActivationInfo;

    public float[,,] savedSplatmap;
    public float[,] savedHeights;

    public byte[] savedAstarGraph;

    /// <summary>
    /// Both dictionaries start empty and are not cleared by ClearAll.
    /// </summary>
    public Dictionary<string, string> savedPrefabData = new Dictionary<string, string>();
    public Dictionary<string, object> savedGameData = new Dictionary<string, object>();

    private int? saveVersion = null;
    /// <summary>
    /// A missing version reads as -1 and is stored at that point. On a fresh Game, reading gives
    /// -1, and after setting null the next read gives -1 again.
    /// </summary>
    public int? SaveVersion
    {
        get => saveVersion ?? (saveVersion = -1);
        set => saveVersion = value;
    }

    public CustomScenarioSettings scenarioSettings;

    public TimeSpan timeSpan;
    public float scaledPlayTime;
    public float unscaledPlayTime;
    public GameTimeState gameTimeState;

    public Game()
    {
        this.tutorialInfo = new TutorialInfo(TutorialSectionEnum.None, null, "Change ME!!!", false, false, false);
        this.crewInfo = new List<CrewInfo>();
        this.resourceInfo = new ResourceInfo(null);

        // Default camera sits at (200, 200, 200) with zero rotation, and its orbit points lie at
        // the origin.
        this.cameraInfo = new CameraInfo(new Vector3(200, 200, 200), Vector3.zero, Vector3.zero, Vector3.zero);

        this.skillTreeHandlerInfo = new SkillTreeHandlerInfo(new List<int>());
    }

    /// <summary>
    /// Resets the same fields as the constructor. Terrain data, the path graph, both dictionaries,
    /// mod and scenario settings, the version and play-time values keep their current contents.
    /// </summary>
    public void ClearAll()
    {
        this.tutorialInfo = new TutorialInfo(TutorialSectionEnum.None, null, "Change ME!!!", false, false, false);
        this.crewInfo = new List<CrewInfo>();
        this.resourceInfo = new ResourceInfo(null);

        this.cameraInfo = new CameraInfo(new Vector3(200, 200, 200), Vector3.zero, Vector3.zero, Vector3.zero);

        this.skillTreeHandlerInfo = new SkillTreeHandlerInfo(new List<int>());
    }

    public void SetGameTimeState(GameTimeState newGameTimeState)
    {
        this.gameTimeState = newGameTimeState;
    }

}
