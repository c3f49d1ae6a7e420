using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The jobs of issue 17 played from the start (example/'s host), as a player would.</summary>
[Collection("Engine")]
public class EconomyStartTests
{
    static Host NewGame()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), "economy-start-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Host host = new Host(new HostOptions());
        host.Start();
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up");
        host.Handle("click NewGame");
        Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<GameController>() != null
            && UnityEngine.Object.FindObjectOfType<GameController>().isGameLoopReady, 300), "the game loop runs");
        return host;
    }

    [Fact]
    public void ClosingAFullScreenPanelLeavesTheFullScreenMenusOn()
    {
        try
        {
            Host host = NewGame();
            MenuControllerFullscreenMenus menus = SceneReferenceController.SR.menuController.menuControllerFullscreenMenus;
            // The full-screen panel's close button.
            menus.CloseFullScreenPanels();
            host.RunUntil(() => false, 40);

            Assert.False(menus.fullScreenPanelOpen);
            Assert.True(menus.gameObject.activeSelf);
        }
        finally
        {
            EngineHost.Reset();
        }
    }
}
