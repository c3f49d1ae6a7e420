/*
 * Console command that calls menuController.ToggleUIPostProcessing on each call, ignoring its
 * arguments.
 */
namespace Scripts.Developer.DeveloperConsole
{
    public class ToggleUIPPCommand : ConsoleCommand
    {
        public override bool Operation(string[] args)
        {
            if (args.Length < 0)
                return false;

            SceneReferenceController.SR.menuController.ToggleUIPostProcessing();
            return true;
        }
    }
}
