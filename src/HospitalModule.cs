/*
 * Treats crew in patientsInHospital: a coroutine started by CheckTreatableCrew lowers six health
 * affectors on each patient once per treatment interval and discharges those at full health with
 * every affector at zero. The reduction per treatment scales affectorDecreaseRate by the
 * building's efficiency score, and the interval is one day divided by numberOfTreatmentsPerDay,
 * computed once in Start. The checkingCrewForTreatment flag keeps a single coroutine running and
 * is cleared when it ends. Whenever the building is not fully functional, every patient is taken
 * out of the patient role.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class HospitalModule : MonoBehaviour, ISaveable, IBuildingFunctions
{
    public BuildingModule buildingModule;
    [Header("Hospital Variables.")]
    public float affectorDecreaseRate; //How much the injury status is reduced per treatment
    /// <summary>
    /// Walked from the end in TreatCrew and RemoveAllPatients, so dropping the current entry during
    /// a pass does not skip the others.
    /// </summary>
    public List<Crew> patientsInHospital = new List<Crew>();
    public int numberOfTreatmentsPerDay; //The number of treatments the hospital can give to crew each day
    /// <summary>
    /// Snapshot returned by SaveData; affectorDecrease holds the efficiency-scaled value at save
    /// time, not the base rate.
    /// </summary>
    [Serializable]
    public struct SaveableData
    {
        public float affectorDecrease;
        public int treatmentCapacity;
        public int numberOfTreatmentsPerDay;
        public bool checkingCrewForTreatment;
    }

    /// <summary>
    /// Interval between treatments; a 600-second day with 4 treatments per day gives 150 seconds.
    /// </summary>
    WaitForSeconds treatmentDelay;

    /// <summary>
    /// True while the TreatCrew coroutine runs, so CheckTreatableCrew never starts a second one.
    /// </summary>
    public bool checkingCrewForTreatment = false;

    #region Properties
    
    /// <summary>
    /// Per-treatment reduction: rate 5 at efficiency score 80 gives 4, and a score of zero or below
    /// gives 0.
    /// </summary>
    public float AffectorDecrease
    {
        get
        {
            float efficiency = buildingModule.buildingEfficiencyScore / 100f;
            if (efficiency <= 0)
            {
                return 0;
            }
            else
            {
                return this.affectorDecreaseRate * efficiency;
            }
        }
    }
    #endregion
    private void Start()
    {
        treatmentDelay = new WaitForSeconds((float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds / numberOfTreatmentsPerDay);
    }

    public void CheckTreatableCrew()
    {
        if(checkingCrewForTreatment == false)
        {
            checkingCrewForTreatment = true;
            StartCoroutine(TreatCrew());
        }
    }

    /// <summary>
    /// Can remove all patients as a side effect. With max health 100, current 70 and a reduction of
    /// 4, ceil(7.5) + 1 gives 9 treatments; at 4 per day that is 2.25 days, which "%d" shows as the
    /// whole day count "2". Less than one day shows "&lt;1".
    /// </summary>
    public string TimeRemainingUntilDischarge(Crew crew)
    {
        if (!buildingModule.FullyFunctional)
        {
            RemoveAllPatients();
        }

        if(AffectorDecrease <= 0)
        {
            return "N/A";
        }
                
        float value = crew.ReturnVitalInstance(CrewManager.HEALTH).currentValue;
        float numberOfTreatments = Mathf.Ceil((crew.ReturnVitalInstance(CrewManager.HEALTH).maxValue - value) / AffectorDecrease) + 1f;
        TimeSpan t = TimeSpan.FromSeconds(numberOfTreatments / numberOfTreatmentsPerDay * 24d * 60d * 60d);
        string answer = t.ToString(@"%d");
        
        if (answer.Equals("0")) { answer = "<1"; }
        return answer;
    }

    /// <summary>
    /// Waits one unscaled second before the first pass, then waits treatmentDelay, which follows
    /// scaled game time, between passes.
    /// </summary>
    private IEnumerator TreatCrew() {
        yield return new WaitForSecondsRealtime(1.0f);
        while (patientsInHospital.Count > 0 && checkingCrewForTreatment)
        {
            if (!buildingModule.FullyFunctional)
            {
                RemoveAllPatients();
            }

            for (int i = patientsInHospital.Count - 1; i >= 0; i--)
            {
                patientsInHospital[i].InjuryHealthAffector = patientsInHospital[i].InjuryHealthAffector - AffectorDecrease;
                patientsInHospital[i].LowQualityAirHealthAffector = patientsInHospital[i].LowQualityAirHealthAffector - AffectorDecrease;
                patientsInHospital[i].LowQualityFoodHealthAffector = patientsInHospital[i].LowQualityFoodHealthAffector - AffectorDecrease;
                patientsInHospital[i].NoFoodHealthAffector = patientsInHospital[i].NoFoodHealthAffector - AffectorDecrease;
                patientsInHospital[i].NoOxygenHealthAffector = patientsInHospital[i].NoOxygenHealthAffector - AffectorDecrease;
                patientsInHospital[i].InsomniaHealthAffector = patientsInHospital[i].InsomniaHealthAffector - AffectorDecrease;
                // Discharge needs health of at least 100 and every affector exactly zero.
                if (patientsInHospital[i].vitalValues[CrewManager.HEALTH].currentValue >= 100f &&
                    patientsInHospital[i].InjuryHealthAffector == 0 &&
                    patientsInHospital[i].LowQualityAirHealthAffector == 0 &&
                    patientsInHospital[i].LowQualityFoodHealthAffector == 0 &&
                    patientsInHospital[i].NoFoodHealthAffector == 0 &&
                    patientsInHospital[i].NoOxygenHealthAffector == 0 &&
                    patientsInHospital[i].InsomniaHealthAffector == 0)
                {
                    DischargeCrew(patientsInHospital[i], true);
                }
            }
            yield return treatmentDelay;
        }
        // Cleared when the patient list empties or the flag is turned off, so CheckTreatableCrew
        // can start treatment again.
        checkingCrewForTreatment = false;
    }

    /// <summary>
    /// Healed crew leave the patient role; an unhealed discharge only marks the crew member
    /// incapacitated.
    /// </summary>
    private void DischargeCrew(Crew crew, bool successfullyHealed) {
        crew.IsCrewMemberIncapacitated = !successfullyHealed;
        crew.isPatient = false;
        if (successfullyHealed)
        {
            crew.crewPatientRole.RemoveCrewFromRole(false, true);
        }
        
    }

    private void RemoveAllPatients()
    {
        for (int i = patientsInHospital.Count()-1; i >= 0; i--)
        {
            patientsInHospital[i].crewPatientRole.RemoveCrewFromRole(false, true);
        }
    }
    #region IBuildingFunctions

    public void OnPrePlacement()
    {
        // Stub fulfilling the building's OnPrePlacement requirements for when it's built
    }

    public void OnCancelPrePlacement()
    {
        // Stub fulfilling the building's OnCancelPrePlacement requirements for when it's built
    }

    public void OnPlacementComplete()
    {
        // Stub fulfilling the building's OnPlacementComplete requirements for when it's built
    }

    public void OnConstructionComplete()
    {
        //stuff to do when complete
    }

    public void OnFunctional()
    {
        //stuff to do when functional
    }

    public void OnNonFunctional()
    {
        //stuff to do when non-functional
    }

    public void OnSelect()
    {
        
    }

    public void OnDeselect()
    {
    }

    public void OnDestroyBuilding()
    {
        // Unregisters the hospital before its patients are released.
        SceneReferenceController.SR.hospitalManager.hospitalBuildings.Remove(this.buildingModule); //Remove hospital module from hospital manager in scene reference controller
        RemoveAllPatients();
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {

    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {

    }

    /// <summary>
    /// Custom checks to see if the building is valid when OnValidityCheck is called
    /// </summary>
    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }
    #endregion

    #region Save/Load

    public object SaveData()
    {
        var s = new SaveableData();

        s.affectorDecrease = AffectorDecrease;
        s.numberOfTreatmentsPerDay = this.numberOfTreatmentsPerDay;
        s.checkingCrewForTreatment = this.checkingCrewForTreatment;
        return s;
    }

    /// <summary>
    /// Only numberOfTreatmentsPerDay is restored; treatmentDelay is computed in Start, so the
    /// loaded count sets the interval only if Start has not yet run.
    /// </summary>
    public void LoadData(object o)
    {
        SaveableData s = (SaveableData)o;

        this.numberOfTreatmentsPerDay = s.numberOfTreatmentsPerDay;        
    }
    #endregion
}
