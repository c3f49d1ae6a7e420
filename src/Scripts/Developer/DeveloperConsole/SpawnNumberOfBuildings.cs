/*
 * Console command that takes exactly one integer and passes it to
 * objectPlacement.PlaceNumberOfBuildings. A missing, extra or non-numeric argument returns false,
 * so the console tries other matching commands.
 */
using UnityEngine;


namespace Scripts.Developer.DeveloperConsole
{
    [CreateAssetMenu(fileName="Spawn All Prefabs", menuName="DeveloperConsole/Spawn All Prefabs")]
    public class SpawnNumberOfBuildings : ConsoleCommand
    {
        public override bool Operation(string[] args)
        {
            if (args.Length != 1)
                return false;
            
            if(!int.TryParse(args[0], out int numberOfBuildings))
            {
                return false;
            }
            
            SceneReferenceController.SR.objectPlacement.PlaceNumberOfBuildings(numberOfBuildings);
            return true;
        }
    }
}
