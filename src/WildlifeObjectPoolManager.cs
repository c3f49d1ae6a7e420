using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives animals their bodies from the object pool and takes them back. The body prefab follows the
/// species' depth band: animalObjectPrefabs is indexed by ObjectPoolableType. Also the pool
/// callbacks that bind a body to its AnimalInstance.
/// </summary>
public class WildlifeObjectPoolManager : MonoBehaviour, IObjectPoolFunctionality
{
    [Header("General References")]
    public WildlifeManager wildlifeManager;
    public ObjectPoolController objectPoolController;

    [Header("Object Pooling")]
    public List<ObjectToPool> animalObjectPrefabs = new List<ObjectToPool>();

    /// <summary>
    /// An animal that already has an active body keeps it.
    /// </summary>
    public ObjectToPool GetAnimalObject(AnimalInstance currentAnimal)
    {
        if (currentAnimal.animalObject != null && currentAnimal.animalObject.gameObject.activeSelf)
        {
            return currentAnimal.animalObject;
        }

        return objectPoolController.GetObject(animalObjectPrefabs[(int)currentAnimal.animalDefinition.objectPoolableType], this, currentAnimal);
    }

    public void ReturnAnimalObject(ObjectToPool currentAnimalObject, AnimalInstance currentAnimal)
    {
        // The animal is set again before the return because the return callback reads it.
        currentAnimalObject.animal = currentAnimal;
        objectPoolController.ReturnObject(currentAnimalObject, this);
    }

    public void UniqueCreateObjectFunctionality(ObjectToPool currentObjectToPool, object currentObject)
    {
        InitialiseAnimal(currentObjectToPool, currentObject);
    }

    public void UniqueGetObjectFunctionality(ObjectToPool currentObjectToPool, object currentObject)
    {
        InitialiseAnimal(currentObjectToPool, currentObject);
    }

    /// <summary>
    /// Keeps where the animal was, so a later body appears at the same place, and unlinks the body
    /// and the animal in both directions.
    /// </summary>
    public void UniqueReturnObjectFunctionality(ObjectToPool currentObjectToPool)
    {
        AnimalInstance animal = currentObjectToPool.animal;

        animal.lastViewedPosition = currentObjectToPool.transform.position;
        animal.hasLastViewedPosition = true;
        animal.animalObject = null;
        animal.clickableObject = null;

        currentObjectToPool.animal = null;
        currentObjectToPool.animalClickableObject.animal = null;
        currentObjectToPool.animalClickableObject.animalInstanceID = -1;
        currentObjectToPool.gameObject.SetActive(false);
    }

    /// <summary>
    /// currentObject must be an AnimalInstance. The body is placed at the animal's last viewed
    /// position, or its spawn position the first time, and activated before the state hook runs.
    /// </summary>
    private void InitialiseAnimal(ObjectToPool currentObjectToPool, object currentObject)
    {
        AnimalInstance animal = (AnimalInstance)currentObject;
        AnimalClickableObject animalClickableObject = currentObjectToPool.animalClickableObject;

        currentObjectToPool.animal = animal;
        animal.animalObject = currentObjectToPool;
        animal.clickableObject = animalClickableObject;

        animalClickableObject.animal = animal;
        animalClickableObject.wildlifeManager = wildlifeManager;
        animalClickableObject.animalInstanceID = animal.animalInstanceID;
        animalClickableObject.currentStateString = animal.currentStateString;

        currentObjectToPool.transform.SetParent(wildlifeManager.instantiatedAnimalsParent);
        animalClickableObject.aIPath.Teleport(animal.hasLastViewedPosition ? animal.lastViewedPosition : animal.currentPosition);
        animalClickableObject.aIPath.maxSpeed = animal.maxAnimalSpeed;
        animalClickableObject.aIPath.canMove = true;

        currentObjectToPool.gameObject.SetActive(true);

        animal.currentStateInterface.OnActiveObject(wildlifeManager, animal, currentObjectToPool);
    }
}
