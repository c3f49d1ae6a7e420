using System.Collections.Generic;
using Scripts.Developer.DeveloperConsole;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Lines typed into the developer console: a game command, and Lua mode.</summary>
[Collection("Engine")]
public class DeveloperConsoleTests
{
    /// <summary>The console as the persistent controller holds it, opened with the back-quote key.</summary>
    private static DeveloperConsoleBehaviour OpenConsole(params ConsoleCommand[] commands)
    {
        TestWorld.Add<DeveloperMode>("DeveloperMode").isDevMode = true;

        GameObject entry = EngineHost.CreatePrefab("PreviousCommand");
        entry.AddComponent<PreviousConsoleCommandBehviour>().previousCommandText = entry.AddComponent<Text>();
        GameObject canvas = new GameObject("DeveloperConsoleCanvas");
        canvas.SetActive(false);

        DeveloperConsoleBehaviour console = TestWorld.Add<DeveloperConsoleBehaviour>("DeveloperConsole");
        TestWorld.Set(console, "initialiser", "/");
        TestWorld.Set(console, "commands", commands);
        TestWorld.Set(console, "developerConsoleCanvas", canvas);
        TestWorld.Set(console, "inputField", TestWorld.Add<InputField>("InputField"));
        TestWorld.Set(console, "scrollViewContentParent", new GameObject("Content"));
        TestWorld.Set(console, "previousCommandPrefab", entry);
        TestWorld.Set(console, "previousCommandBehaviours", new List<PreviousConsoleCommandBehviour>());

        TestWorld.Press(KeyCode.BackQuote);
        Assert.True(console.devConsoleOpen);
        return console;
    }

    private static void Type(DeveloperConsoleBehaviour console, string line)
    {
        Object.FindObjectOfType<InputField>().text = line;
        TestWorld.Press(KeyCode.Return);
    }

    private static string LastShown()
    {
        var shown = (List<PreviousConsoleCommandBehviour>)typeof(DeveloperConsoleBehaviour)
            .GetField("previousCommandBehaviours", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(DeveloperConsoleBehaviour.DC);
        return shown[0].previousCommandText.text;
    }

    [Fact]
    public void TypedCommandRunsTheGameCommandOfThatActionWord()
    {
        TestWorld.Reset();
        EventManager events = TestWorld.Add<EventManager>("EventManager");
        events.enabled = false;
        TestWorld.Add<SceneReferenceController>("SceneReferenceController").eventManager = events;
        ToggleEmergentEvents toggle = ScriptableObject.CreateInstance<ToggleEmergentEvents>();
        TestWorld.Set(toggle, "actionWord", "ToggleEmergentEvents");
        DeveloperConsoleBehaviour console = OpenConsole(toggle);

        Type(console, "/toggleemergentevents");

        Assert.False(events.emergentEventsActive);
    }

    [Fact]
    public void LuaModeRunsTypedLinesAndShowsTheirOutput()
    {
        TestWorld.Reset();
        TestWorld.Add<LuaController>("LuaController");
        DeveloperConsoleBehaviour console = OpenConsole();

        Type(console, "lua");
        Type(console, "depth = 6 * 7 print('depth ' .. depth)");

        Assert.Equal("depth 42", LastShown());
        Assert.Equal("depth 42", LuaController.lua.GetLastLogEntry());
    }
}
