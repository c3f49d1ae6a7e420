/*
 * Runs the program headless from a fresh data folder and clicks NewGame on the main menu. It then
 * waits until the GameController reports its game loop ready and at least one in-game day has
 * passed. It fails if any exception was logged along the way.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

/// <summary>Starts the program as example/ does and plays until the game loop runs.</summary>
[Collection("Engine")]
public class StartTests
{
    [Fact]
    public void NewGameFromTheMainMenuReachesTheRunningGameLoop()
    {
        // A unique temporary folder gives each run an empty persistent data location.
        string dataPath = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        int exceptions = 0;
        string firstException = null;
        // Counts every logged exception and keeps the first one with its stack for the failure
        // messages.
        Application.LogCallback onLog = (message, stack, type) =>
        {
            if (type == LogType.Exception)
            {
                exceptions++;
                firstException = firstException ?? message + "\n" + stack;
            }
        };
        Application.logMessageReceived += onLog;
        try
        {
            Host host = new Host(new HostOptions());
            host.Start();
            Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up");

            host.Handle("click NewGame");
            GameController game = null;
            // The assignment inside the condition keeps the found controller, so its readiness
            // flag is read on each frame.
            Assert.True(host.RunUntil(() => (game = UnityEngine.Object.FindObjectOfType<GameController>()) != null && game.isGameLoopReady, 300),
                "GameController.isGameLoopReady");

            DayCycleController days = SceneReferenceController.SR.dayCycleController;
            int firstDay = days.CurrentNumberedDay;
            // This allows two days' worth of steps plus 60 frames; for example, a 120-second day
            // at a step of 0.1 gives 2460 frames.
            int frames = (int)(days.lengthOfDayInSeconds / host.Options.Step) * 2 + 60;
            Assert.True(host.RunUntil(() => days.CurrentNumberedDay > firstDay, frames),
                "a day passed (day " + days.CurrentNumberedDay + ", clock " + days.currentTimeString + ", time scale " + Time.timeScale
                + ", first exception: " + firstException + ")");
            Assert.True(exceptions == 0, firstException);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            // Unsubscribing and resetting the engine stops this run's state from leaking into
            // later tests in the shared collection.
            EngineHost.Reset();
        }
    }
}
