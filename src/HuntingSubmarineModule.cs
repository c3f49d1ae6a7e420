/*
 * Tracks a hunting submarine's capture target and flags. SetCaptureAnimalSharedFunctionality
 * fetches the animal's pooled object from the wildlife manager, locks the target in, marks the
 * animal as assigned and sends the unit toward the animal's transform. ReleaseAnimal reverses
 * this.
 */
using System.Collections.Generic;
using UnityEngine;

public class HuntingSubmarineModule : MonoBehaviour
{
    public ControllableUnit controllableUnit;

    [HideInInspector]
    public AnimalInstance targetAnimal;
    [HideInInspector]
    public bool targetFishLockedIn;
    [HideInInspector]
    public bool fishCaptured;
    public bool catchingSpecificGenomeType;
    public Transform capturedFishPositionTransform;

    [HideInInspector]
    public bool capturingSpecificAnimal;

    public void SetCaptureAnimalSharedFunctionality(AnimalInstance animalToCapture)
    {
        targetAnimal = animalToCapture;
        targetAnimal.animalObject = controllableUnit.wildlifeManager.wildlifeObjectPoolManager.GetAnimalObject(targetAnimal);

        targetFishLockedIn = true;
        targetAnimal.AssignUnitForCapture();

        controllableUnit.SetDestinationTransform(targetAnimal.animalObject.transform);
    }
    public void ReleaseAnimal()
    {
        // Release does nothing without a target or its object. Otherwise the animal is reparented
        // under the wildlife parent, set to wander with movement re-enabled and unassigned, and
        // the flags are cleared; targetAnimal keeps its reference.
        if (targetAnimal == null)
        {
            return;
        }
        if (targetAnimal.animalObject == null)
        {
            return;
        }

        targetAnimal.animalObject.transform.parent = controllableUnit.wildlifeManager.instantiatedAnimalsParent;
        targetAnimal.currentStateInterface = controllableUnit.wildlifeManager.animalWanderState;
        targetAnimal.animalObject.animalClickableObject.aIPath.canMove = true;
        targetAnimal.DeassignUnitForCapture();
        targetFishLockedIn = false;
        fishCaptured = false;
    }

    [Header("Hunting")]
    [HideInInspector]
    public bool hunting = true;
    public float captureRadius = 200;
    [HideInInspector]
    public List<AnimalInstance> animalsTransportedToCloningLab = new List<AnimalInstance>();
    public int percentageChanceOfCapture = 50;
}
