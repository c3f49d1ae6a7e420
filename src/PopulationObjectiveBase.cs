/*
 * Completes an objective once a building of objectiveBuidingType exists, has been constructed and
 * is fully functional. ConstructionObjectiveCheck watches the building manager's module collection
 * for an added module of that type and then removes itself from CollectionChanged.
 * ConstructedObjectiveCheck waits for whichever stage remains through OnBuildingComplete and
 * OnBuildingFullyFunctional handlers, each of which removes itself once done. ActivateOutcome runs
 * when the building is functional.
 */
using UnityEngine;
using System.Collections.Specialized;
using System.Collections;

public class PopulationObjectiveBase : ObjectiveEventBase
{
    #region Serialized Fields

    [Header("Construction Objective")]
    public BuildingTypesEnum objectiveBuidingType;

    #endregion

    #region Private Fields

    BuildingModule targetBuildingModule;

    #endregion

    #region Public Methods

    public void ConstructionObjectiveCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        // NewItems is null for changes that add nothing, such as removals, so those return at
        // once.
        IList list = args.NewItems;

        if (list == null) return;

        // Searches only while no target has been chosen.
        if (targetBuildingModule == null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list == null) return;

                BuildingModule buildingAdded = (BuildingModule)list[i];

                if (buildingAdded.buildingType == objectiveBuidingType)
                {
                    targetBuildingModule = buildingAdded;
                    ConstructedObjectiveCheck(targetBuildingModule);
                    SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged -= ConstructionObjectiveCheck;

                }
            }
        }
    }
    public void ConstructedObjectiveCheck(BuildingModule buildingModule)
    {
        if (buildingModule == null) return;

        // Storing the module here lets callers use this method directly, without the collection
        // handler.
        targetBuildingModule = buildingModule;

        // Three cases: still under construction, so wait for completion; built but not functional,
        // so wait for functionality; already functional, so finish at once.
        if (targetBuildingModule.BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete)
        {
            targetBuildingModule.OnBuildingComplete += BuildingConstructed;
        }
        else
        {
            if (!targetBuildingModule.FullyFunctional)
            {
                targetBuildingModule.OnBuildingFullyFunctional += BuildingFunctional;
            }
            else
            {
                ActivateOutcome();
            }
        }
    }

    public void BuildingConstructed(object o, bool value)
    {
        // After construction, waits for full functionality instead and drops the completion
        // handler.
        targetBuildingModule.OnBuildingFullyFunctional += BuildingFunctional;
        targetBuildingModule.OnBuildingComplete -= BuildingConstructed;
    }

    public void BuildingFunctional(object o, bool value)
    {
        // A false report leaves the handler subscribed, so a later true report still completes the
        // objective.
        if (!value) return;

        targetBuildingModule.OnBuildingFullyFunctional -= BuildingFunctional;

        ActivateOutcome();
    }

    #endregion
}
