using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>Threat damage and repair, fauna traps and the stabiliser, and emergent events, each from
/// the start through the start's Host as a player's input drives them.</summary>
[Collection("Engine")]
public class ThreatEventStartTests : IDisposable
{
    readonly Host host = new Host(new HostOptions());
    string exceptions = string.Empty;

    public ThreatEventStartTests()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), "threat-event-start-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Application.logMessageReceived += OnLog;
        host.Start();
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up");
    }

    void OnLog(string message, string stack, LogType type)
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

    /// <summary>Each line as the start takes it, 30 frames apart.</summary>
    void Lines(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Handle(line);
            host.RunUntil(() => false, host.Options.FramesPerLine);
        }
    }

    void NewGame()
    {
        host.Handle("click NewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Lines("key Space");
    }

    [Fact]
    public void ATentacleHitLowersTheHubsIntegrityAndItsRepairRestoresIt()
    {
        NewGame();
        SceneReferenceController sr = SceneReferenceController.SR;
        BuildingModule hub = sr.buildingManager.centralHubModule;
        UnityEngine.UI.Text integrity = (UnityEngine.UI.Text)GameAssets.GetField(sr.menuController.menuControllerClickableObject, "buildingIntegrityText");
        // The hub's panel is open while the wave comes; the tentacle's hit, 10 a time, shows in it.
        Lines("mouse 1000 640", "key Mouse0", "key BackQuote", "threatattack", "key BackQuote");
        Assert.Equal("100%", integrity.text);
        Assert.True(host.RunUntil(() => integrity.text == "90%", 1800), "the tentacle's hit lowers the hub's integrity");
        Assert.True(host.RunUntil(() => sr.threatManager.buildingsToReceiveDOT.Count == 0, 3000), "the wave ends");

        // The panel's repair button: a construction drone repairs the hub.
        Lines("press MenuControllerClickableObject.OnClickRepairBuilding");
        Assert.Equal(BuildingModule.BuildingIntegrityState.MarkedForRepair, hub.currentBuildingIntegrityState);
        Assert.True(host.RunUntil(() => integrity.text == "100%", 3000), "the repair restores the hub");
        Assert.Equal(BuildingModule.BuildingIntegrityState.Normal, hub.currentBuildingIntegrityState);
        Assert.Equal(string.Empty, exceptions);
    }
}
