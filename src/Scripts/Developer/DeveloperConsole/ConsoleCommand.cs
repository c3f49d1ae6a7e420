/*
 * Base asset for developer console commands. actionWord, set in the Inspector, names the command,
 * and Operation returns true when it handled the arguments.
 */
using UnityEngine;


namespace Scripts.Developer.DeveloperConsole
{
    public abstract class ConsoleCommand : ScriptableObject, IConsoleCommand
    {
        public string commandInfo;
        [SerializeField] private string actionWord = string.Empty;

        public string ActionWord => actionWord;

        protected ConsoleCommand()
        { }

        public abstract bool Operation(string[] args);
    }
}
