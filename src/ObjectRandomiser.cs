/*
 * On Start, clones a random prefab from the list at this position and parents it here. It applies
 * a uniform scale between 0.1 and 0.65, then destroys baseObj.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectRandomiser : MonoBehaviour
{
    public GameObject baseObj;
    public List<GameObject> randomisedObjects;

    private void Start()
    {
        int rand = Random.Range(0, randomisedObjects.Count);
        GameObject newObj = Instantiate(randomisedObjects[rand], this.transform.position, Quaternion.identity);
        newObj.transform.parent = this.transform;
        float randomScale = Random.Range(.1f, .65f);
        newObj.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
        Destroy(baseObj);
    }

}
