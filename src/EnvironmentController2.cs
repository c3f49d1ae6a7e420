/*
 * Runs endless coroutines that spawn ambient effect objects and remove them later. Start creates
 * the two tracking lists and starts the building-bubble loop and the camera-distortion loop. Each
 * spawn is appended to its list and schedules a one-shot coroutine that, after a fixed delay,
 * destroys the list's first entry. Because every entry waits the same delay, the oldest object
 * goes first. The terrain-bubble loop follows the same pattern but places bubbles with a downward
 * raycast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class EnvironmentController2 : MonoBehaviour
{
    public BuildingManager buildingManager;
    public Transform cameraEffectsSpawnTransform;

    [Header("Camera Effects")]
    public GameObject cameraDistortionEffectObj;
    private WaitForSeconds spawnCameraDistortionEffectDelay = new WaitForSeconds(3.6f);      // This could some day be handled by the weather system

    private List<GameObject> previouslySpawnedCameraDistortionEffects;

    [Header("Terrain Effects")]
    //There may be a better way to do this, but let's start there eh?
    public List<GameObject> terrainBubblesObj;
    public Transform terrainBubblesRaycastTransform;
    public Transform environmentalEffectsParentTransform;
    public LayerMask terrainLayerMask;

    private List<GameObject> previouslySpawnedBubbles;
    private WaitForSeconds spawnBubbleDelay = new WaitForSeconds(1f);            // When non-zero makes sure this doesn't spawn bubbles too fast
    private WaitForSeconds destroyBubblesDelay = new WaitForSeconds(2.4f*10f);   // Delays then deletes bubbles that have been spawned

    void Start()
    {
        // The lists must exist before the coroutines start, because every spawn appends to them
        // and every destroy reads index 0.
        previouslySpawnedBubbles = new List<GameObject>();
        previouslySpawnedCameraDistortionEffects = new List<GameObject>();

        StartCoroutine(SpawnBubblesOnBuilding());
        StartCoroutine(SpawnWaterDistortionAtCamera());
    }

    private IEnumerator SpawnBubblesOnTerrain()
    {
        while (true)
        {
            RaycastHit hit;
            Vector3 spawnPosition = new Vector3(0, 0, 0);
            // Casts straight down for up to 1000 units, hitting only colliders on
            // terrainLayerMask.
            if (Physics.Raycast(terrainBubblesRaycastTransform.position, -Vector3.up, out hit, 1000f, terrainLayerMask))
            {
                spawnPosition = hit.point;
                // The integer Random.Range excludes its maximum, so each offset is -50 to 49 units
                // on x and z, while y stays at the hit point.
                Vector3 newPosition = new Vector3(spawnPosition.x + Random.Range(-50, 50), spawnPosition.y, spawnPosition.z + Random.Range(-50, 50));
                // Random.Range(0, Count) always yields a valid index into the prefab list.
                GameObject ourSpawnedBubbles = Instantiate(terrainBubblesObj[Random.Range(0, terrainBubblesObj.Count)], newPosition, Quaternion.identity, environmentalEffectsParentTransform);
                previouslySpawnedBubbles.Add(ourSpawnedBubbles);
                StartCoroutine(DestroyBubbles());
            }
            else
            {
                Debug.Log("Failed to Spawn Bubbles, did not hit terrain");
            }

            // The same WaitForSeconds instance is reused on every iteration.
            yield return spawnBubbleDelay;
        }
    }

    private IEnumerator SpawnBubblesOnBuilding()
    {
        while (true)
        {
            // With no building modules the loop only waits and spawns nothing that tick.
            if (buildingManager.buildingModules.Count > 0)
            {
                Vector3 spawnPosition = buildingManager.buildingModules[Random.Range(0, buildingManager.buildingModules.Count)].transform.position;  // Spawn them around a building
                GameObject ourSpawnedBubbles = Instantiate(terrainBubblesObj[Random.Range(0, terrainBubblesObj.Count)], spawnPosition, Quaternion.identity, environmentalEffectsParentTransform);
                previouslySpawnedBubbles.Add(ourSpawnedBubbles);
                StartCoroutine(DestroyBubbles());
            }

            yield return spawnBubbleDelay;
        }
    }

    private IEnumerator SpawnWaterDistortionAtCamera()
    {
        while (true)
        {
            GameObject temp = Instantiate(cameraDistortionEffectObj, cameraEffectsSpawnTransform.position, Quaternion.identity, environmentalEffectsParentTransform);
            previouslySpawnedCameraDistortionEffects.Add(temp);
            yield return spawnCameraDistortionEffectDelay;
            // The destroy coroutine starts only after the 3.6 second wait, so each distortion
            // effect lives about 3.6 + 24 = 27.6 seconds.
            StartCoroutine(DestroyCameraDistortionEffects());
        }
    }

    /// <summary>
    /// Waits 24 seconds (2.4 × 10), then destroys index 0. With one spawn per second, roughly 24
    /// bubbles are alive at once.
    /// </summary>
    private IEnumerator DestroyBubbles()
    {
        yield return destroyBubblesDelay;

        Destroy(previouslySpawnedBubbles[0]);
        previouslySpawnedBubbles.RemoveAt(0);
    }

    private IEnumerator DestroyCameraDistortionEffects()
    {
        // Reuses the bubble lifetime delay rather than a separate value.
        yield return destroyBubblesDelay;

        Destroy(previouslySpawnedCameraDistortionEffects[0]);
        previouslySpawnedCameraDistortionEffects.RemoveAt(0);
    }

}
