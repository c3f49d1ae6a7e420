/*
 * Drives a construction unit through its build phase as one state of the unit's state machine.
 * Entering, and reloading a save, both run the same start path: a freshly placed target moves into
 * the under-construction stage and the module's BeginConstruction is called. OnExitState calls
 * EndConstruction on every exit. Each update watches for the job to end: it goes back to idle
 * either when the target is lost, returning the load to stock, or when construction is complete,
 * dropping the load.
 */
using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State in which a construction unit builds its target building with the resources it carries.
/// The building manager advances the build while the unit is listed on the building.
/// </summary>
public class ControllableUnitConstructionState : IControllable
{
    /// <summary>
    /// Backing field for StateDescription. It starts as the English label, and the public setter
    /// can replace it.
    /// </summary>
    private string stateDescription = "Constructing";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    /// <summary>
    /// Localization key for the status line. SetControllableUnitText passes the target building's
    /// localized name into it as an argument when there is a target.
    /// </summary>
    public string DefaultStateKey => "_ControllableUnitConstructionStateText";

    public void OnEnterState(ControllableUnit controllableUnit)
    {
        BuildingModule target = controllableUnit.constructionSubmarineModule.constructionTarget;
        // Both the module's constructionTarget and the unit's targetBuildingModule must be set. If
        // either is missing, nothing starts here, and the next OnUpdateState refunds the load and
        // returns the unit to idle.
        if (target == null || controllableUnit.targetBuildingModule == null)
        {
            return;
        }

        // Only the Placed stage is advanced. A building already under construction, for example
        // when a save reloads mid-build, keeps its current stage.
        if (target.BuildingStage == BuildingModule.BuildingConstructionStage.Placed)
        {
            target.BuildingStage = BuildingModule.BuildingConstructionStage.UnderConstruction;
        }

        controllableUnit.constructionSubmarineModule.BeginConstruction();
    }

    public void OnExitState(ControllableUnit controllableUnit)
    {
        controllableUnit.constructionSubmarineModule.EndConstruction();
    }

    public void OnLoad(ControllableUnit controllableUnit)
    {
        // A unit restored into this state reruns the entry steps, so the build resumes without a
        // separate load path.
        OnEnterState(controllableUnit);
    }

    /// <summary>
    /// A finished building uses up the load. A job taken away (the building gone or the unit
    /// unassigned) returns the load to the global stockpile.
    /// </summary>
    public IControllable OnUpdateState(ControllableUnit controllableUnit)
    {
        ControllableUnitManager manager = controllableUnit.controllableUnitManager;
        BuildingModule target = controllableUnit.constructionSubmarineModule.constructionTarget;

        // The same two references are checked as on entry. Either one can become null while the
        // unit works, so the job is treated as cancelled.
        if (target == null || controllableUnit.targetBuildingModule == null)
        {
            for (int i = 0; i < controllableUnit.allHoldingResources.Count; i++)
            {
                // Each held stack goes back by amount, with its resource type as the enum's
                // integer value. For example, a load of two stacks makes two calls.
                SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(controllableUnit.allHoldingResources[i].amount, (int)controllableUnit.allHoldingResources[i].resourceType);
            }
            // Clearing after the refund keeps a later pass from returning the same load again.
            controllableUnit.allHoldingResources.Clear();
            controllableUnit.constructionSubmarineModule.constructionTarget = null;
            controllableUnit.targetStockPile = null;
            return manager.controllableUnitIdleState;
        }

        // Unlike the cancel branch, no stockpile call is made here before the list is cleared.
        if (target.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
        {
            controllableUnit.allHoldingResources.Clear();
            controllableUnit.constructionSubmarineModule.constructionTarget = null;
            controllableUnit.targetStockPile = null;
            return manager.controllableUnitIdleState;
        }

        // The build is still running, so the unit stays in this state and is checked again on the
        // next update.
        return this;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        if (controllableUnit.targetBuildingModule != null)
        {
            // The key is built from the building type. For example, a CloningLab target looks up
            // "_CloningLabNameText".
            string targetBuildingString = LocalizationManager.Localize($"_{controllableUnit.targetBuildingModule.buildingType}NameText");
            return LocalizationManager.Localize(DefaultStateKey, targetBuildingString);
        }
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
