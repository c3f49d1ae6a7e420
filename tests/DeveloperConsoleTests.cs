using System.Collections.Generic;
using System.Reflection;
using Scripts.Developer.DeveloperConsole;
using UnityEngine;
using Xunit;

public class DeveloperConsoleTests
{
    private class RecordingCommand : ConsoleCommand
    {
        public readonly List<string[]> calls = new List<string[]>();

        public override bool Operation(string[] args)
        {
            calls.Add(args);
            return true;
        }
    }

    private static RecordingCommand Command(string actionWord)
    {
        RecordingCommand command = ScriptableObject.CreateInstance<RecordingCommand>();
        typeof(ConsoleCommand).GetField("actionWord", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, actionWord);
        return command;
    }

    [Fact]
    public void TypedLineReachesItsCommandWithTheArguments()
    {
        RecordingCommand spawn = Command("SpawnNumberOfBuildings");
        RecordingCommand other = Command("other");
        var console = new DeveloperConsole("/", new IConsoleCommand[] { other, spawn });

        console.ExecuteCommand("/spawnnumberofbuildings 3");
        console.ExecuteCommand("spawnnumberofbuildings 4");

        Assert.Empty(other.calls);
        Assert.Single(spawn.calls);
        Assert.Equal(new[] { "3" }, spawn.calls[0]);
    }
}
