/*
 * Console command that starts a threat wave and always reports success.
 */
using Scripts.Developer.DeveloperConsole;

public class ThreatAttackCommand : ConsoleCommand
{
    public override bool Operation(string[] args)
    {

        // An integer first argument activates that wave. No argument, or a non-numeric one, starts
        // a wave immediately instead.
        if (args.Length > 0 && int.TryParse(args[0], out int targetWave))
        {
            SceneReferenceController.SR.threatManager.SetStateActive(targetWave);
            return true;
        }
        else
        {
            SceneReferenceController.SR.threatManager.StartWaveImmediate();
            return true;
        }

    }

}
