/*
 * Console command that calls techTreeController.UnlockAllTechTreeItems when given at most one
 * argument. With two or more it returns false, so the console tries other matching commands.
 */
using UnityEngine;


namespace Scripts.Developer.DeveloperConsole
{
    [CreateAssetMenu(fileName="Unlock all Tech Tree items", menuName="DeveloperConsole/Unlock all Tech Tree items")]
    public class UnlockAllBuildingsCommand : ConsoleCommand
    {
        public override bool Operation(string[] args)
        {
            if (args.Length > 1)
                return false;

            SceneReferenceController.SR.techTreeController.UnlockAllTechTreeItems();
            return true;
        }
    }
}
