/*
 * Console command that sets every resource in range of the selected building's mining relay to one
 * integer amount.
 */
using Scripts.Developer.DeveloperConsole;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetResourcesToNumber : ConsoleCommand
{
    public override bool Operation(string[] args)
    {
        // It fails, returning false, unless there is exactly one argument, it parses as an
        // integer, and the selected building has a mining relay module.
        if (args.Length != 1) 
            return false;

        if (!int.TryParse(args[0], out int targetAmount))
            return false;

        if (SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule.miningRelayModule == null)
            return false;

        List<Resource> inRangeResources = SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule.miningRelayModule.GetInRangeResourceTypes();
        for (int i = 0; i < inRangeResources.Count; i++)
        {
            // Goes through the ResourceAmount property, so the same amount is applied to each
            // in-range resource.
            inRangeResources[i].ResourceAmount = targetAmount;
        }
        return true;
    }        
    
}
