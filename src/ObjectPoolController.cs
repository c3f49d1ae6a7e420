using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the returned copies of each pooled prefab and hands them out again before making new
/// ones. The functionality passed in binds an object to its owner when it is made or handed out,
/// and unbinds it when it comes back.
/// </summary>
public class ObjectPoolController : MonoBehaviour
{
    [Header("Pool Functionality")]
    public CrewObjectPoolFunctionality crewObjectPoolFunctionality;

    // Free copies per prefab, and the prefab each copy was made from.
    private Dictionary<ObjectToPool, Stack<ObjectToPool>> freeObjects = new Dictionary<ObjectToPool, Stack<ObjectToPool>>();
    private Dictionary<ObjectToPool, ObjectToPool> objectPrefabs = new Dictionary<ObjectToPool, ObjectToPool>();

    /// <summary>
    /// A returned copy of the prefab is reused when there is one; otherwise a new copy is made
    /// under this object.
    /// </summary>
    public ObjectToPool GetObject(ObjectToPool prefab, IObjectPoolFunctionality objectPoolFunctionality, object owner)
    {
        if (freeObjects.TryGetValue(prefab, out Stack<ObjectToPool> free) && free.Count > 0)
        {
            ObjectToPool pooledObject = free.Pop();
            objectPoolFunctionality.UniqueGetObjectFunctionality(pooledObject, owner);
            return pooledObject;
        }

        ObjectToPool newObject = Instantiate(prefab, transform);
        objectPrefabs[newObject] = prefab;
        objectPoolFunctionality.UniqueCreateObjectFunctionality(newObject, owner);
        return newObject;
    }

    public void ReturnObject(ObjectToPool objectToReturn, IObjectPoolFunctionality objectPoolFunctionality)
    {
        objectPoolFunctionality.UniqueReturnObjectFunctionality(objectToReturn);

        ObjectToPool prefab = objectPrefabs[objectToReturn];
        if (!freeObjects.TryGetValue(prefab, out Stack<ObjectToPool> free))
        {
            free = new Stack<ObjectToPool>();
            freeObjects[prefab] = free;
        }

        free.Push(objectToReturn);
    }
}
