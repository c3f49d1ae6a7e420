/*
 * Console command that flips eventManager.emergentEventsActive on each call, ignoring any
 * arguments, and reports success.
 */
using UnityEngine;


namespace Scripts.Developer.DeveloperConsole
{
    public class ToggleEmergentEvents : ConsoleCommand
    {
        public override bool Operation(string[] args)
        {
            if (args.Length < 0)
                return false;

            SceneReferenceController.SR.eventManager.emergentEventsActive = !SceneReferenceController.SR.eventManager.emergentEventsActive;
            return true;
        }
    }
}
