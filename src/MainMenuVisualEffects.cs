/*
 * Spawns a random submarine prefab near this object every 8 to 30 seconds and destroys each one
 * 140 seconds after it appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuVisualEffects : MonoBehaviour
{
    public List<GameObject> submarines; // Prefabs
    private List<GameObject> previouslySpawnedSubmarines; // For deleting subs when theyre off screen

    /// <summary>
    /// Shared by every destroy coroutine; equal delays started in spawn order mean removing index 0
    /// takes the oldest submarine.
    /// </summary>
    WaitForSeconds destroySubmarineDelay = new WaitForSeconds(140);

    void Start()
    {
        previouslySpawnedSubmarines = new List<GameObject> ();
        StartCoroutine(SpawnSubmarine());
    }

    IEnumerator SpawnSubmarine()
    {
        while (true)
        {
            var submarine = Instantiate(submarines[UnityEngine.Random.Range(0, submarines.Count)], transform.position, transform.rotation);
            previouslySpawnedSubmarines.Add(submarine);
            // Moves the new submarine in its local space by an x from -25 to 3 and a y from 0 to
            // 12.
            submarine.transform.Translate(UnityEngine.Random.Range(-25f, 3f), UnityEngine.Random.Range(0, 12f), 0);
            StartCoroutine(DestroySubmarine());

            yield return new WaitForSeconds(UnityEngine.Random.Range(8f, 30f));
        }
    }

    IEnumerator DestroySubmarine()
    {
        yield return destroySubmarineDelay;
        Destroy(previouslySpawnedSubmarines[0]);
        previouslySpawnedSubmarines.RemoveAt(0);
    }
}
