/*
 * Drives the visible work of a construction submarine on its unit's target building module.
 * BeginConstruction moves the particle effect onto the target, starts it, turns on the work light
 * and sets the Constructing animator flag, and EndConstruction reverses all of these. During work,
 * StartRotation can start the RotateSub coroutine, which circles the sub around the target for a
 * random time with the light off. The isRotating flag is shared by both, so only one orbit runs at
 * a time and EndConstruction can cut it short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConstructionSubmarineModule : MonoBehaviour, ISaveable
{
    public ControllableUnit controllableUnit;

    public ParticleSystem miningparticleEffect;

    public GameObject miningLight;

    [Header("Rotation Effect")]
    bool isRotating = false;
    Transform pointToOrbit;
    Vector3 desiredPosition;
    float rotationDuration;
    private Vector3 axisOfRotation = Vector3.up;
    private float radius = 1500f;
    public float rotationSpeed = 10f;

    [HideInInspector]
    public BuildingModule constructionTarget;
    [HideInInspector]
    public BuildingModule repairTarget;

    public void BeginConstruction()
    {
        miningparticleEffect.transform.position = controllableUnit.targetBuildingModule.transform.position;
        miningparticleEffect.Play();

        miningLight.SetActive(true);

        controllableUnit.SetAnimatorBool("Constructing", true);
    }
    public void StartRotation()
    {
        if (isRotating) {
            return;
        }
        // Integer Random.Range excludes its upper bound, so this draws from 0 to 40 and an orbit
        // starts on about 1 call in 41. The coin flip below likewise yields only 0 or 1.
        if (Random.Range(0, 41) == 10)
        {
            if (Random.Range(0, 2) == 0)
            {
                axisOfRotation = Vector3.up;
            }
            else
            {
                axisOfRotation = Vector3.down;
            }
            miningLight.SetActive(false);
            rotationDuration = Random.Range(0.5f, 4);
            // Orbit radius is 80% of the first exterior mesh's bounds width times the target's x
            // scale. For example, a width of 10 at scale 2 gives 16.
            radius = controllableUnit.targetBuildingModule.childBuildingPrefab.exteriorMeshes[0].bounds.size.x *
                controllableUnit.targetBuildingModule.transform.localScale.x * 0.8f;
            isRotating = true;
            StartCoroutine(RotateSub());
        }
    }
    private IEnumerator RotateSub() {
        while (isRotating) {
            // The pivot is read again every frame, so the orbit follows the current target. After
            // rotating, the sub is pulled along its present direction toward the radius, by at
            // most rotationSpeed times deltaTime units per frame.
            pointToOrbit = controllableUnit.targetBuildingModule.transform;
            transform.RotateAround(pointToOrbit.position, axisOfRotation, rotationSpeed * Time.deltaTime);
            desiredPosition = (transform.position - pointToOrbit.position).normalized * radius + pointToOrbit.position;
            transform.position = Vector3.MoveTowards(transform.position, desiredPosition, rotationSpeed * Time.deltaTime);
            rotationDuration -= Time.deltaTime;
            if (rotationDuration <= 0) {
                isRotating = false;
                miningLight.SetActive(true);
            }
            yield return null;
        }
    }
    public void EndConstruction()
    {
        miningparticleEffect.Stop();
        miningLight.SetActive(false);
        // Clearing the flag ends a running orbit at the coroutine's next loop check.
        isRotating = false;
        controllableUnit.SetAnimatorBool("Constructing", false);
    }

    [System.Serializable]
    public struct SavableEntityData
    {
        public string msg;
    }
    public object SaveData()
    {
        SavableEntityData data = new SavableEntityData()
        {
            msg = "Please work"
        };

        // The saved struct carries only a fixed message and none of this module's fields. LoadData
        // ignores its argument and has the unit's manager restore the unit's state.
        return data;
    }

    public void LoadData(object loadData)
    {
        controllableUnit.controllableUnitManager.LoadState(controllableUnit);
    }
}
