/*
 * Supplies the crew-specific steps the object pool runs when a body is created, handed out or
 * returned. Create registers the new object with the crew pool manager and then shares Get's path,
 * InitialiseCrew. InitialiseCrew links the Crew and the pooled object both ways, starts the crew's
 * current state, enables navigation and places the body. Return undoes the links and parks the
 * body at the origin with navigation off and a UID of "-1".
 */
using UnityEngine;
using Pathfinding;

public class CrewObjectPoolFunctionality : MonoBehaviour, IObjectPoolFunctionality
{
    public CrewManager crewManager;


    public void UniqueCreateObjectFunctionality(ObjectToPool currentObjectToPool, System.Object currentObject)
    {
        // Only this path adds to allOjectsToPool, so reuse through Get does not add the object
        // again.
        crewManager.crewObjectPoolManager.allOjectsToPool.Add(currentObjectToPool);

        InitialiseCrew(currentObjectToPool, currentObject);
    }

    public void UniqueGetObjectFunctionality(ObjectToPool currentObjectToPool, System.Object currentObject)
    {
        InitialiseCrew(currentObjectToPool, currentObject);
    }

    public void UniqueReturnObjectFunctionality(ObjectToPool currentObjectToPool)
    {
        // The crew's back-link is cleared before the crew reference is dropped, while the crew can
        // still be reached from here.
        currentObjectToPool.crew.crewObject = null;
        currentObjectToPool.crew = null;
        currentObjectToPool.crewClickableObject.transform.position = Vector3.zero;
        currentObjectToPool.crewClickableObject.navMeshAgent.enabled = false;
        currentObjectToPool.crewClickableObject.crewRefUID = "-1";
        currentObjectToPool.crewClickableObject.gameObject.SetActive(false);
    }


    public void InitialiseCrew(ObjectToPool currentObjectToPool, System.Object currentObject)
    {
        currentObjectToPool.crew = (Crew)currentObject;
        currentObjectToPool.crew.crewObject = currentObjectToPool;
        currentObjectToPool.crewClickableObject.crew = currentObjectToPool.crew;

        currentObjectToPool.crew.iCurrentState.OnActiveObject(crewManager, currentObjectToPool.crew, currentObjectToPool);
        crewManager.crewObjectPoolManager.crewNavigationManager.EnableNavMeshAgent(currentObjectToPool.crewClickableObject.navMeshAgent);

        if (currentObjectToPool.crew.hasLastViewPosition)
        {
            currentObjectToPool.crewClickableObject.navMeshAgent.Warp(new Vector3(currentObjectToPool.crew.crewLastViewedPosition.x,
                currentObjectToPool.crew.crewLastViewedPosition.y, currentObjectToPool.crew.crewLastViewedPosition.z));
            
            currentObjectToPool.crewClickableObject.transform.rotation = currentObjectToPool.crew.crewLastViewedRotation;
        }
        else
        {
            // A first appearance picks a random point on the hub's navigation mesh, rotates it by
            // the hub asset rotation, offsets it by the hub position and stores it, so later reuse
            // returns to the same spot.
            Vector3 tempVector = SYLALIAUtilities.RandomPointOnMesh(SceneReferenceController.SR.buildingManager.centralHubModule.childBuildingPrefab.navMeshFilter.mesh);          

            tempVector = SYLALIAUtilities.RotateVector3(tempVector,
                SceneReferenceController.SR.buildingManager.centralHubModule.buildingAssets.transform.rotation, new Vector3(0, 0, 0));

            tempVector += SceneReferenceController.SR.buildingManager.centralHubModule.transform.position;

            currentObjectToPool.crewClickableObject.navMeshAgent.Warp(tempVector);

            currentObjectToPool.crew.crewLastViewedPosition.x = tempVector.x;
            currentObjectToPool.crew.crewLastViewedPosition.y = tempVector.y;
            currentObjectToPool.crew.crewLastViewedPosition.z = tempVector.z;

            currentObjectToPool.crew.hasLastViewPosition = true;
        }

        currentObjectToPool.gameObject.SetActive(true);
        // The UID is copied last; the pool manager finds a crew's active body by this value.
        currentObjectToPool.crewClickableObject.crewRefUID = currentObjectToPool.crew.crewRefUID;
    }
}
