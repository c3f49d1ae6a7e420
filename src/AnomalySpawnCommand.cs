/*
 * Spawns the prefab at the terrain point last hit by the click controller's raycast. It then
 * applies optional yaw and pitch in degrees from the first two arguments, and always reports
 * success.
 */
using UnityEngine;
using Scripts.Developer.DeveloperConsole;

public class AnomalySpawnCommand : ConsoleCommand
{
    public GameObject prefab;

    public override bool Operation(string[] args)
    {
        Vector3 spawnPos = SceneReferenceController.SR.clickController.raycastHitTerrain.point;

        GameObject spawnedObject = Instantiate(prefab, spawnPos, Quaternion.identity);

        if(int.TryParse(args[0], out int yRot))
        {
            spawnedObject.transform.Rotate(Vector3.up, yRot);
        }
        // The pitch turns about the object's own right axis after the yaw, and a non-numeric
        // argument leaves that axis unrotated.
        if (int.TryParse(args[1], out int xRot))
        {
            spawnedObject.transform.Rotate(Vector3.right, xRot);
        }


        return true;
    }
}
