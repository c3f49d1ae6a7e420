/*
 * Parses a console line and dispatches it to commands. ExecuteCommand strips the prefix and splits
 * the rest into a command word and arguments. SetCommandLowerCase then tries each command whose
 * ActionWord matches without regard to case, stopping at the first whose Operation returns true,
 * so several commands can share one word.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scripts.Developer.DeveloperConsole
{
    public class DeveloperConsole
    {
        private readonly string prefix;
        private readonly IEnumerable<IConsoleCommand> commands;

        public DeveloperConsole(string prefix, IEnumerable<IConsoleCommand> commands)
        {
            this.prefix = prefix;
            this.commands = commands;
        }

        public void ExecuteCommand(string inputValue)
        {
            // Lines without the prefix are ignored and nothing runs.
            if (!inputValue.StartsWith(prefix))
            {
                return;
            }

            inputValue = inputValue.Remove(0, prefix.Length);

            // Splitting on single spaces keeps empty entries, so "spawn  5" gives args { "", "5"
            // }.
            string[] inputSplit = inputValue.Split(' ');
            string commandInput = inputSplit[0];
            string[] args = inputSplit.Skip(1).ToArray();

            SetCommandLowerCase(commandInput, args);

        }

        public void SetCommandLowerCase(string commandInput, string[] args)
        { 
            foreach (IConsoleCommand command in commands)
            {
                if (commandInput.Equals(command.ActionWord, System.StringComparison.OrdinalIgnoreCase))
                {
                    // Arguments are lower-cased only when fewer than two are given. With two or
                    // more they pass through as typed, so { "Resource", "3" } stays unchanged.
                    string[] lowerArg = args.Length >= 2 ? args : args.Select(s => s.ToLowerInvariant()).ToArray();
                    if ( command.Operation(lowerArg) )
                        return;
                }
            }
        }
    }
}
