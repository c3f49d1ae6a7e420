using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Observation tower part of a building. Once built it sees the habitats within its range; the
/// selected-building panel hooks observationAction to rebuild its list when that changes.
/// </summary>
public class ObservationModule : MonoBehaviour, IBuildingFunctions
{
    [Header("Observation")]
    public float observationRange;

    public List<Habitat> observedHabitats = new List<Habitat>();

    public UnityAction observationAction;

    /// <summary>
    /// Adds every habitat within range that is not yet observed and marks it as seen by a tower.
    /// </summary>
    void ObserveHabitatsInRange()
    {
        bool changed = false;

        for (int i = 0; i < SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats.Count; i++)
        {
            Habitat habitat = SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i];
            if (habitat == null || observedHabitats.Contains(habitat))
            {
                continue;
            }

            if (Vector3.Distance(transform.position, habitat.transform.position) <= observationRange)
            {
                habitat.seenByObservationTower = true;
                observedHabitats.Add(habitat);
                changed = true;
            }
        }

        if (changed)
        {
            observationAction?.Invoke();
        }
    }

    #region Building Functions

    public void OnPrePlacement() { }
    public void OnCancelPrePlacement() { }
    public void OnPlacementComplete() { }

    public void OnConstructionComplete()
    {
        ObserveHabitatsInRange();
    }

    public void OnFunctional() { }
    public void OnNonFunctional() { }
    public void OnSelect() { }
    public void OnDeselect() { }
    public void OnDestroyBuilding() { }
    public void OnConnectionCompleteMale(BuildingModule buildingModule) { }
    public void OnConnectionCompleteFemale(BuildingModule buildingModule) { }

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    #endregion
}
