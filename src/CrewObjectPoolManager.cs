/*
 * Decides which crew members get a visible pooled body and passes requests to the object pool
 * controller along with the crew pooling callbacks. A crew's body is found among active pooled
 * objects by matching its UID, so a crew already on screen reuses its body, while any other crew
 * draws a new one from the prefab for its body type. Crews whose state is moving to a building
 * keep their bodies through bulk returns and are not warped by SetUpBuilding.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CrewObjectPoolManager : MonoBehaviour
{
    [Header("General References")]
    public CameraController cameraController;
    public BuildingManager buildingManager;
    public ObjectPoolController objectPoolController;
    public CrewManager crewManager;
    public CrewStateManager crewStateManager;
    public CrewNavigationManager crewNavigationManager;
    public CrewManagerUtilities crewManagerUtilities;

    [Header("Options")]
    public bool isDistanceBased;
    public float poolingDistance;
    public int frameBuffer = 30;
    public int numberOfActiveObjects;

    public int maxNumberOfActiveObjects;

    int frameCounter;

    [Header("Object Pooling")]    
    [SerializeField]
    public List<ObjectToPool> allOjectsToPool = new List<ObjectToPool>();
    [SerializeField]
    public List<ObjectToPool> allCrewOjectPrefabs = new List<ObjectToPool>();


    public void Update()
    {
    }

    public void SetUpBuilding(BuildingModule currentBuildingModule)
    {
        for (int i = 0; i < currentBuildingModule.allWorkplaceCrew.Count; i++)
        {
            ObjectToPool tempOTP = GetCrewObject(currentBuildingModule.allWorkplaceCrew[i]);

            // Crews walking to a building keep their live position; others snap to their last
            // viewed position.
            if (tempOTP.crew.iCurrentState != crewStateManager.crewMovingToBuilding)
            {
                tempOTP.crewClickableObject.navMeshAgent.Warp(currentBuildingModule.allWorkplaceCrew[i].crewLastViewedPosition);
            }
        }
    }

    public void ReturnCrewObjects()
    {
        for (int i = 0; i < allOjectsToPool.Count; i++)
        {
            if (allOjectsToPool[i].gameObject.activeSelf && allOjectsToPool[i].crew.iCurrentState != crewStateManager.crewMovingToBuilding)
            {
                ReturnCrewObject(allOjectsToPool[i], allOjectsToPool[i].crew);
            }
        }
    }

    public ObjectToPool GetCrewObject(Crew currentCrew)
    {
        ObjectToPool tempOTP = RetrieveActiveObject(currentCrew);

        if (tempOTP != null)
        {
            // A body already in use is reused as is, and its current position becomes the crew's
            // last viewed position.
            currentCrew.crewLastViewedPosition = tempOTP.crewClickableObject.transform.position;         
        }
        else
        {
            tempOTP = objectPoolController.GetObject(allCrewOjectPrefabs[currentCrew.crewBodyTypeIndex], objectPoolController.crewObjectPoolFunctionality, currentCrew);
        }

        return tempOTP;
    }

    public void ReturnCrewObject(ObjectToPool currentCrewObject, Crew currentCrew)
    {
        // Sets the crew on the object before returning, so the return callback can clear the
        // crew's link to it.
        currentCrewObject.crew = currentCrew;
        objectPoolController.ReturnObject(currentCrewObject, objectPoolController.crewObjectPoolFunctionality);
    }


    public ObjectToPool RetrieveActiveObject(Crew currentCrew)
    {
        return allOjectsToPool.Where(x => x.gameObject.activeSelf).ToList().FirstOrDefault(x => x.crewClickableObject.crewRefUID == currentCrew.crewRefUID);
    }
}
