/*
 * Builds one vehicle at a time in a hangar building. ClickSpawnDrone rejects the request when the
 * unit cap is met, when ValidateDrone fails or when resources are short. Otherwise it sets the
 * production time from efficiency, starts ProduceDrone, deducts resources and switches the
 * building panel to its in-production view. ProduceDrone advances currentProductionPercentage each
 * physics step while the building is fully functional. Once past baseProductionTime, it opens the
 * hangar door, spawns the vehicle and raises the produced count. Save and load keep the progress,
 * and loading resumes production if it was under way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VehicleManufacturingModule : MonoBehaviour, ISaveable
{
    public EventHandler<int> OnProducedVehiclesChange;
    public BuildingModule buildingModule;

    public List<GameObject> droneTypes;
    public GameObject droneSpawnPoint;
    public GameObject droneIdleRestingPoint;

    [HideInInspector] public ResourceController resourceController;
    public BuildingManager buildingManager;
    public ControllableUnitManager controllableUnitManager;
    public ControllableUnit droneToBeProduced;
    public Transform droneParent;
    /// <summary>
    /// Backing field; assigning through NumOfProducedVehicles raises OnProducedVehiclesChange with
    /// buildingModule as sender, while LoadData writes the field directly and raises nothing.
    /// </summary>
    public int numOfProducedVehicles;
    public int NumOfProducedVehicles
    {
        get
        {
            return numOfProducedVehicles;
        }
        set
        {
            numOfProducedVehicles = value;
            OnProducedVehiclesChange?.Invoke(buildingModule, value);
        }
    }
    public int maxVehicles = 5;

    public int vehicleTypeToSpawn;

    [SerializeField] float baseProductionTime;

    public bool isProducing;

    [HideInInspector]
    public float currentProductionPercentage;

    public void ClickSpawnDrone(int vehicleID)
    {
        // Checked first, so a full fleet is refused before crew, power or resources are looked at.
        if (SceneReferenceController.SR.controllableUnitManager.controllableUnits.Count >= SceneReferenceController.SR.controllableUnitManager.CurrentMaxSubmarineAmount)
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_SubCapacityMetAlertText", OutcomePanels.Invalid);
            return;
        }

        vehicleTypeToSpawn = vehicleID;

        // ValidateDrone shows its own alerts; a failed resource check below returns with no alert
        // from this method.
        if (ValidateDrone())
        {
            if (controllableUnitManager.CheckResourcesForSubmarine(vehicleTypeToSpawn))
            {
                droneToBeProduced = droneTypes[vehicleID].GetComponent<ControllableUnit>();
                // Production time is fixed from the efficiency score at the moment production
                // starts.
                CalculateVehicleManufacturingSpeedFromScore();
                StartCoroutine(ProduceDrone());
                // Resources are deducted right after the coroutine starts, so the cost is paid at
                // the start of production.
                controllableUnitManager.DeductPlayerResourcesForSubmarine(vehicleTypeToSpawn, true);

                SceneReferenceController.SR.menuController.menuControllerBuilding.HideBuildingCost();
                SceneReferenceController.SR.menuController.menuControllerClickableObject.vehicleLayoutGroupPanel.SetActive(false);
                SceneReferenceController.SR.menuController.menuControllerClickableObject.vehicleInProductionPanel.SetActive(true);
                SceneReferenceController.SR.menuController.menuControllerClickableObject.vehicleConstructionProgressText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_WaitingToConstructDroneText");
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

    }

    IEnumerator ProduceDrone()
    {
        isProducing = true;
        while (isProducing)
        {

            if (!buildingModule.FullyFunctional)
            {
                // While the building isn't fully functional, the loop waits a frame without
                // progress, pausing production rather than cancelling it.
                yield return null;
            }
            else
            {
                yield return new WaitForFixedUpdate();

                // At 500, the vehicle completes after about 5,000 steps, roughly 100 s at Unity's
                // default 0.02 s fixed timestep.
                currentProductionPercentage += .1f;

                SceneReferenceController.SR.menuController.menuControllerClickableObject.DroneproductionUI(this, this.baseProductionTime, currentProductionPercentage);

                if (currentProductionPercentage > baseProductionTime)
                {
                    buildingModule.childBuildingPrefab.animationController.Play("VehicleHangar_Door");
                    currentProductionPercentage = 0;
                    isProducing = false;
                    SceneReferenceController.SR.menuController.menuControllerClickableObject.CompleteDroneProduction(this, currentProductionPercentage);
                    // The vehicle appears at the spawn point, with the central hub module passed
                    // to SpawnDrone.
                    controllableUnitManager.SpawnDrone((SubmarineType)vehicleTypeToSpawn, droneSpawnPoint.transform.position, SceneReferenceController.SR.buildingManager.centralHubModule, -1, false);
                    NumOfProducedVehicles += 1;
                }
            }
        }
    }
    #region Misc Methods
    private bool ValidateDrone()
    {

        bool isValid = false;

        if (DeveloperMode.DM.buildingsRequireCrewPowerOxygen == true)
        {
            // Only checked when the developer-mode flag requires crew, power and oxygen; otherwise
            // any request is valid.
            if (buildingModule.allWorkplaceCrew.Count > 0)
            {
                // Power must equal the requirement exactly; crew is checked before power, and each
                // failure shows its own alert.
                if (buildingModule.RequiredPower == buildingModule.CurrentPower)
                {
                    isValid = true;
                }
                else
                {
                    SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_AlertNotEnoughPowerToProduceVehicleText", OutcomePanels.Invalid);
                    isValid = false;
                }
            }
            else
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_AlertNotEnoughCrewToProduceVehicleText", OutcomePanels.Invalid);
                isValid = false;

            }
        }
        else
        {
            isValid = true;
        }
        return isValid;
    }

    public void CalculateVehicleManufacturingSpeedFromScore()
    {
        float buildingScore = buildingModule.buildingEfficiencyScore;

        // Higher scores give shorter times: 80 to 100 gives 500, 60 to under 80 gives 700, 40 to
        // under 60 gives 800, 20 to under 40 gives 900, and 0 to under 20 or any score outside 0
        // to 100 gives 1000. E.g. 65 gives 700.
        if (buildingScore >= 80 && buildingScore <= 100)
        {
            baseProductionTime = 500;
            return;
        }
        else if (buildingScore >= 60 && buildingScore < 80)
        {
            baseProductionTime = 700;
            return;

        }
        else if (buildingScore >= 40 && buildingScore < 60)
        {
            baseProductionTime = 800;
            return;
        }
        else if (buildingScore >= 20 && buildingScore < 40)
        {
            baseProductionTime = 900;
            return;

        }
        else if (buildingScore >= 0 && buildingScore < 20)
        {
            baseProductionTime = 1000;
            return;
        }
        else
        {
            baseProductionTime = 1000;
            return;
        }
    }
    #endregion

    #region Save&Load

    [Serializable]
    public struct SavableEntityData
    {
        public int numOfProducedVehicles;
        public int maxVehicles;
        public int vehicleTypeToSpawn;
        public float baseProductionTime;
        public bool isProducing;
        public float currentProductionPercentage;
    }

    /// <inheritdoc />
    public object SaveData()
    {
        return new SavableEntityData()
        {
            numOfProducedVehicles = numOfProducedVehicles,
            maxVehicles = maxVehicles,
            vehicleTypeToSpawn = vehicleTypeToSpawn,
            baseProductionTime = baseProductionTime,
            isProducing = isProducing,
            currentProductionPercentage = currentProductionPercentage
        };
    }

    /// <inheritdoc />
    public void LoadData(object loadData)
    {

        SavableEntityData data = (SavableEntityData)loadData;
        numOfProducedVehicles = data.numOfProducedVehicles;
        maxVehicles = data.maxVehicles;
        vehicleTypeToSpawn = data.vehicleTypeToSpawn;
        baseProductionTime = data.baseProductionTime;
        isProducing = data.isProducing;
        currentProductionPercentage = data.currentProductionPercentage;
        // Manager references are taken from the scene before production resumes, since
        // ProduceDrone uses controllableUnitManager.
        controllableUnitManager = SceneReferenceController.SR.controllableUnitManager;
        buildingManager = SceneReferenceController.SR.buildingManager;
        // Production resumes from the saved progress with the saved baseProductionTime, without
        // recomputing it from efficiency.
        if (isProducing == true)
        {
            StartCoroutine(ProduceDrone());
        }
    }
    #endregion
}
