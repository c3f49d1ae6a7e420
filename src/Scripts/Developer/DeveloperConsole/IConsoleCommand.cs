namespace Scripts.Developer.DeveloperConsole
{
    /// <summary>
    /// A developer console command: the word that calls it and what it does with the words after it.
    /// </summary>
    public interface IConsoleCommand
    {
        string ActionWord { get; }

        bool Operation(string[] args);
    }
}
