using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>A test played from the start through its Host: a save folder of its own, the main menu up,
/// the exceptions the game logs collected, the engine reset after.</summary>
public abstract class StartTest : IDisposable
{
    protected readonly Host host = new Host(new HostOptions());
    protected string exceptions = string.Empty;

    /// <param name="prepare">Runs before the game starts: fills the save folder (a mod, say) or fixes
    /// Random's seed.</param>
    protected StartTest(Action<string> prepare = null)
    {
        string dataPath = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        prepare?.Invoke(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Application.logMessageReceived += OnLog;
        host.Start();
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up");
    }

    /// <summary>Collects the exceptions the game logs (a test may collect more).</summary>
    protected virtual void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Exception)
        {
            exceptions += message + "\n";
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        EngineHost.Reset();
    }

    /// <summary>The main menu's New Game, the intro skipped.</summary>
    protected void NewGame()
    {
        host.Handle("click NewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Lines("key Space");
    }

    /// <summary>The pointer over that spot of the floor, where the camera shows it.</summary>
    protected static string At(Vector3 floor)
    {
        SceneReferenceController sr = SceneReferenceController.SR;
        floor.y = sr.terrainUtilities.SampleTerrainHeight(floor);
        Vector3 screen = sr.cameraController.GetComponent<Camera>().WorldToScreenPoint(floor);
        return FormattableString.Invariant($"mouse {screen.x:0} {screen.y:0}");
    }

    /// <summary>The buildings of that type the building manager lists.</summary>
    protected static BuildingModule[] Placed(BuildingTypesEnum type)
    {
        return SceneReferenceController.SR.buildingManager.buildingModules.Where(b => b.buildingType == type).ToArray();
    }

    /// <summary>The texts of the alerts shown.</summary>
    protected static string Alerts()
    {
        string alerts = string.Empty;
        foreach (NotificationUIItem alert in SceneReferenceController.SR.menuController.menuControllerAlerts.notificationContentParent.GetComponentsInChildren<NotificationUIItem>())
        {
            foreach (InventoryItem panel in (InventoryItem[])GameAssets.GetField(alert, "outcomePanelInventories"))
            {
                alerts += panel.textItemsTMP[1].text + "\n";
            }
        }
        return alerts;
    }

    /// <summary>Each line as the start takes it, 30 frames apart.</summary>
    protected void Lines(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Handle(line);
            for (int i = 0; i < 30; i++)
            {
                host.StepFrame();
            }
        }
    }
}
