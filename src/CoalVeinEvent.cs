/*
 * Ties the event to the first fully functional coal extractor. On activation it hands that
 * building to the serialized damage outcome, so the outcome later knows what to damage. The
 * condition check must run before ActivateEvent, because it is what sets associatedBuilding.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;

//This is the class that encapsulates specific event logic like decision effects and outcome calculations
public class CoalVeinEvent : EmergentEvent
{
    [Header("Event Specific Properties")]
    [SerializeField]
    private DamageBuildingOutcome damageExtractorOutcome;

    public override bool EventSpecificConditionsMet()
    {
        List<BuildingModule> subCommandModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.CoalExtractor && x.FullyFunctional).ToList();

        if (subCommandModules.Count > 0)
        {
            associatedBuilding = subCommandModules[0];
            return true;
        }

        return false;
    }

    public override void ActivateEvent()
    {

        damageExtractorOutcome.targetBuilding = associatedBuilding;
    }
}
