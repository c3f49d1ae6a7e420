using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps pools of inactive copies of prefabs, one pool per tag. An inactive object in a pool is
/// free; getting one activates it, returning it deactivates it. Pools set in the inspector are
/// filled on first use or in Start; InventoryBase sets its pool in code and calls SetupPools.
/// </summary>
public class SimpleObjectPooler : MonoBehaviour
{
    [System.Serializable]
    public class Pool
    {
        public string tag;
        public GameObject objectToPool;
        public int amountToPool;
        /// <summary>
        /// When every object is in use, a new one is made instead of returning null.
        /// </summary>
        public bool shouldExpand;
    }

    public List<Pool> itemsToPool = new List<Pool>();

    private Dictionary<string, List<GameObject>> pooledObjects;
    private Transform poolParent;

    private void Start()
    {
        if (pooledObjects == null)
        {
            SetupPools(transform);
        }
    }

    /// <summary>
    /// Makes amountToPool inactive copies of each pool's prefab under the parent.
    /// </summary>
    public void SetupPools(Transform parent)
    {
        poolParent = parent;
        pooledObjects = new Dictionary<string, List<GameObject>>();

        for (int i = 0; i < itemsToPool.Count; i++)
        {
            List<GameObject> objects = new List<GameObject>();
            pooledObjects[itemsToPool[i].tag] = objects;

            for (int j = 0; j < itemsToPool[i].amountToPool; j++)
            {
                objects.Add(CreatePooledObject(itemsToPool[i], parent));
            }
        }
    }

    private GameObject CreatePooledObject(Pool pool, Transform parent)
    {
        GameObject pooledObject = Instantiate(pool.objectToPool, parent);
        pooledObject.SetActive(false);
        return pooledObject;
    }

    public GameObject GetPooledObject(string tag, Vector3 position, Quaternion rotation)
    {
        if (pooledObjects == null)
        {
            SetupPools(transform);
        }

        return GetPooledObject(tag, position, rotation, poolParent);
    }

    /// <summary>
    /// Returns the first free object of the pool, placed and activated, or null when the tag is
    /// unknown or every object is in use and the pool may not expand.
    /// </summary>
    public GameObject GetPooledObject(string tag, Vector3 position, Quaternion rotation, Transform parent)
    {
        if (pooledObjects == null)
        {
            SetupPools(transform);
        }

        if (!pooledObjects.TryGetValue(tag, out List<GameObject> objects))
        {
            Debug.LogWarning("No object pool with tag " + tag);
            return null;
        }

        GameObject pooledObject = null;
        for (int i = 0; i < objects.Count; i++)
        {
            if (objects[i] != null && !objects[i].activeSelf)
            {
                pooledObject = objects[i];
                break;
            }
        }

        if (pooledObject == null)
        {
            Pool pool = itemsToPool.Find(x => x.tag == tag);
            if (pool == null || !pool.shouldExpand)
            {
                return null;
            }

            pooledObject = CreatePooledObject(pool, parent);
            objects.Add(pooledObject);
        }

        if (parent != null && pooledObject.transform.parent != parent)
        {
            pooledObject.transform.SetParent(parent);
        }

        pooledObject.transform.position = position;
        pooledObject.transform.rotation = rotation;
        pooledObject.SetActive(true);
        return pooledObject;
    }

    public void ReturnObjectToPool(string tag, GameObject objectToReturn)
    {
        if (pooledObjects == null || !pooledObjects.ContainsKey(tag))
        {
            Debug.LogWarning("No object pool with tag " + tag);
            return;
        }

        if (pooledObjects[tag].Contains(objectToReturn))
        {
            objectToReturn.SetActive(false);
        }
    }

    public void SetActiveObjectsInPool(string tag, bool active)
    {
        if (pooledObjects == null || !pooledObjects.TryGetValue(tag, out List<GameObject> objects))
        {
            return;
        }

        for (int i = 0; i < objects.Count; i++)
        {
            if (objects[i] != null)
            {
                objects[i].SetActive(active);
            }
        }
    }

    /// <summary>
    /// Returns every object of every pool.
    /// </summary>
    public void ResetAllPooledObjects()
    {
        if (pooledObjects == null)
        {
            return;
        }

        foreach (List<GameObject> objects in pooledObjects.Values)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i] != null)
                {
                    objects[i].SetActive(false);
                }
            }
        }
    }
}
