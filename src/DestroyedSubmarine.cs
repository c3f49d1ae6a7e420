/*
 * Wreck left behind by a destroyed submarine. Initialize places it at the sub and copies the sub's
 * type, plus the name for exploration subs only, then starts LifeTime. LifeTime keeps the wreck in
 * the manager's destroyedSubs list for lifeTimeSeconds, then removes it and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyedSubmarine : MonoBehaviour
{
    [SerializeField]
    int lifeTimeSeconds = 20;

    [HideInInspector]
    public SubmarineType submarineType;
    [HideInInspector]
    public string subName;

    [SerializeField]
    GameObject destructionEffect;

    public void Initialize(ControllableUnit submarine)
    {
        transform.position = submarine.gameObject.transform.position;
        submarineType = submarine.submarineType;
        if (submarineType == SubmarineType.Exploration){
            subName = submarine.explorationSubmarineModule.subName;
        }
        StartCoroutine(LifeTime());
    }
    IEnumerator LifeTime()
    {
        SceneReferenceController.SR.controllableUnitManager.destroyedSubs.Add(this);
        yield return new WaitForSeconds(lifeTimeSeconds);
        SceneReferenceController.SR.controllableUnitManager.destroyedSubs.Remove(this);
        Destroy(gameObject);
    }
}
