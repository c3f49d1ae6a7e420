/*
 * Drives the critical-status panel. Each call to UpdateCriticalDisplay reads counts from the
 * scene's critical crew controller, reached through SceneReferenceController.SR. For every warning
 * item, it hides the item when the count is zero, or shows it with singular or plural localized
 * text. OnClickCriticalTagCrew lets a warning be clicked again and again to step through the
 * matching buildings, crew or units. On each click it rebuilds the matching list from current game
 * state, moves the camera to one entry and simulates a left click on it. The only state kept
 * between calls is indexInCriticalTagsList, one stepping cursor per CriticalTagType value, which
 * the click handler wraps and then advances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Assets.SimpleLocalization;

public class MenuControllerCriticalCrew : MonoBehaviour
{
    /// <summary>
    /// One cursor per tag, indexed by the CriticalTagType ordinal. The 19 slots match the 19 enum
    /// members, so any index passed to OnClickCriticalTagCrew must lie in 0..18. Each slot holds
    /// the position in that tag's list that the next click will show.
    /// </summary>
    int[] indexInCriticalTagsList = new int[19];

    /// <summary>
    /// Each panel entry is a CriticalCrewUIItem whose gameObject is toggled to show or hide the
    /// warning and whose amountText receives the message. UpdateCriticalDisplay writes to every one
    /// of these items except unpoweredBuilding.
    /// </summary>
    public CriticalCrewUIItem hungryCrewUIItem;
    public CriticalCrewUIItem starvingCrewUIItem;
    public CriticalCrewUIItem lowOxygenUIItem;
    public CriticalCrewUIItem homelessCrewUIItem;
    public CriticalCrewUIItem unemployedCrewUIItem;
    public CriticalCrewUIItem injuredCrewUIItem;
    public CriticalCrewUIItem malnourishedCrewUIItem;
    public CriticalCrewUIItem respiratoryProblemsCrewUIItem;
    public CriticalCrewUIItem inDarknessCrewUIItem;
    public CriticalCrewUIItem insomniaCrewUIItem;
    public CriticalCrewUIItem damagedBuildingsUIItem;
    public CriticalCrewUIItem destroyedBuildingsUIItem;
    public CriticalCrewUIItem unpoweredBuilding;
    public CriticalCrewUIItem oldCrewUIItem;
    public CriticalCrewUIItem dangerousAirQualityBuildingUIItem;
    public CriticalCrewUIItem unsafeAirQualityBuildingUIItem;
    public CriticalCrewUIItem idleMiningSubUIItem;
    public CriticalCrewUIItem recreationCrewUIItem;
    public CriticalCrewUIItem generatorsNotOnGridUIItem;

    /// <summary>
    /// The ordinals are what OnClickCriticalTagCrew receives. It compares them as raw integers, for
    /// example 10 for DamagedBuildings, 2 for LowOxygenCrew and 18 for GeneratorsNotOnGrid, so
    /// reordering or inserting members changes which branch a click reaches.
    /// </summary>
    public enum CriticalTagType
    {
        HungryCrew,
        StarvingCrew,
        LowOxygenCrew,
        HomelessCrew,
        UnemployedCrew,
        InjuredCrew,
        MalnourishedCrew,
        RespiratoryProblemsCrew,
        InDarknessCrew,
        InsomniaCrew,
        DamagedBuildings,
        DestroyedBuildings,
        UnpoweredBuildings,
        OldCrew,
        DangerousAirQualityBuildings,
        UnsafeAirQualityBuildings,
        IdleMiningSub,
        RecreationCrew,
        GeneratorsNotOnGrid
    }

    /// <summary>
    /// Recomputes every item's visibility and text from the controller's current counts on each
    /// call, with nothing cached here. Apart from the recreation item, each block follows the same
    /// rule: a count of zero or less hides the item, and a positive count shows it.
    /// </summary>
    public void UpdateCriticalDisplay()
    {
        // A count of exactly 1 picks the Single key and anything higher picks the Multiple key.
        // For example, 1 hungry crew uses _CriticalSingleCrewHungryText and 4 uses
        // _CriticalMultipleCrewHungryText, with the count passed to Localize as an argument.
        if (SceneReferenceController.SR.criticalCrewController.NumberOfHungryCrew > 0)
        {
            hungryCrewUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.NumberOfHungryCrew == 1)
            {
                hungryCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleCrewHungryText", SceneReferenceController.SR.criticalCrewController.NumberOfHungryCrew);
            }
            else
            {
                hungryCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleCrewHungryText", SceneReferenceController.SR.criticalCrewController.NumberOfHungryCrew);
            }
        }
        else
        {
            hungryCrewUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.NumberOfStarvingCrew > 0)
        {
            starvingCrewUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.NumberOfStarvingCrew == 1)
            {
                starvingCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleCrewStarvingText", SceneReferenceController.SR.criticalCrewController.NumberOfStarvingCrew);
            }
            else
            {
                starvingCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleCrewStarvingText", SceneReferenceController.SR.criticalCrewController.NumberOfStarvingCrew);
            }
        }
        else
        {
            starvingCrewUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.NumberOfLowOxygenCrew > 0)
        {
            lowOxygenUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.NumberOfLowOxygenCrew == 1)
            {
                lowOxygenUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleCrewSuffocatingText", SceneReferenceController.SR.criticalCrewController.NumberOfLowOxygenCrew);
            }
            else
            {
                lowOxygenUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleCrewSuffocatingText", SceneReferenceController.SR.criticalCrewController.NumberOfLowOxygenCrew);
            }
        }
        else
        {
            lowOxygenUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.NumberOfHomelessCrew > 0)
        {
            homelessCrewUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.NumberOfHomelessCrew == 1)
            {
                homelessCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleCrewUnhousedText", SceneReferenceController.SR.criticalCrewController.NumberOfHomelessCrew);
            }
            else
            {
                homelessCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleCrewUnhousedText", SceneReferenceController.SR.criticalCrewController.NumberOfHomelessCrew);
            }
        }
        else
        {
            homelessCrewUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.numberOfUnemployedCrew > 0)
        {
            unemployedCrewUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.numberOfUnemployedCrew == 1)
            {
                unemployedCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleCrewUnemployedText", SceneReferenceController.SR.criticalCrewController.numberOfUnemployedCrew);
            }
            else
            {
                unemployedCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleCrewUnemployedText", SceneReferenceController.SR.criticalCrewController.numberOfUnemployedCrew);
            }
        }
        else
        {
            unemployedCrewUIItem.gameObject.SetActive(false);
        }

        // The recreation item is only touched while the threat is revealed. Otherwise it keeps
        // whatever active state it had from an earlier call, or from the scene.
        if (SceneReferenceController.SR.threatManager.threatRevealed)
        {
            // Unlike the other items, this one is driven by a percentage from the crew manager
            // rather than by a count from the critical crew controller.
            int recreationAccessRate = SceneReferenceController.SR.crewManager.GetPercentageRecreationCrew();

            // Banded thresholds on the int percentage, compared against float literals. Below 25
            // shows the text with "25", 25 to 49 shows it with "50", and 50 or above hides the
            // item. For example, 30 fails the first test, passes the second and shows "50".
            if (recreationAccessRate < 25f)
            {
                recreationCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalCrewRecreationAccessIconText", "25");
                recreationCrewUIItem.gameObject.SetActive(true);
            }
            else if (recreationAccessRate < 50f)
            {
                recreationCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalCrewRecreationAccessIconText", "50");
                recreationCrewUIItem.gameObject.SetActive(true);
            }
            else
            {
                recreationCrewUIItem.gameObject.SetActive(false);
            }
        }

        // Injured crew use one text for any count. The number is prepended as a string followed by
        // a space, rather than being passed into Localize.
        if (SceneReferenceController.SR.criticalCrewController.numberOfInjuredCrew > 0)
        {
            injuredCrewUIItem.gameObject.SetActive(true);
            injuredCrewUIItem.amountText.text = SceneReferenceController.SR.criticalCrewController.numberOfInjuredCrew.ToString() + " " + LocalizationManager.Localize("_CriticalCrewInjuredCrew");
        }
        else
        {
            injuredCrewUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.numberOfMalnourishedCrew > 0)
        {
            malnourishedCrewUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.numberOfMalnourishedCrew == 1)
            {
                malnourishedCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleMalnourishedCrew", SceneReferenceController.SR.criticalCrewController.NumberOfMalnourishedCrew);
            }
            else
            {
                malnourishedCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleMalnourishedCrew", SceneReferenceController.SR.criticalCrewController.NumberOfMalnourishedCrew);
            }
        }
        else
        {
            malnourishedCrewUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.numberOfRespiratoryProblemsCrew > 0)
        {
            respiratoryProblemsCrewUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.numberOfRespiratoryProblemsCrew == 1)
            {
                respiratoryProblemsCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleRespiratoryProblemCrew", SceneReferenceController.SR.criticalCrewController.NumberOfRespiratoryProblemsCrew);
            }
            else
            {
                respiratoryProblemsCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleRespiratoryProblemCrew", SceneReferenceController.SR.criticalCrewController.NumberOfRespiratoryProblemsCrew);
            }
        }
        else
        {
            respiratoryProblemsCrewUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.NumberOfInDarknessCrew > 0)
        {
            inDarknessCrewUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.NumberOfInDarknessCrew == 1)
            {
                inDarknessCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleCrewInDarknessText", SceneReferenceController.SR.criticalCrewController.NumberOfInDarknessCrew);
            }
            else
            {
                inDarknessCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleCrewInDarknessText", SceneReferenceController.SR.criticalCrewController.NumberOfInDarknessCrew);
            }
        }
        else
        {
            inDarknessCrewUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.numberOfInsomniaCrew > 0)
        {
            insomniaCrewUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.numberOfInsomniaCrew == 1)
            {
                insomniaCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleInsomniaCrew", SceneReferenceController.SR.criticalCrewController.NumberOfInsomniaCrew);
            }
            else
            {
                insomniaCrewUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleInsomniaCrew", SceneReferenceController.SR.criticalCrewController.NumberOfInsomniaCrew);
            }
        }
        else
        {
            insomniaCrewUIItem.gameObject.SetActive(false);
        }

        // Like the injured item, the number is prepended to the localized text, but here a count
        // of 1 and a higher count choose different keys. Both branches activate the item.
        if (SceneReferenceController.SR.criticalCrewController.numberOfOldCrew > 0)
        {
            if (SceneReferenceController.SR.criticalCrewController.numberOfOldCrew == 1)
            {
                oldCrewUIItem.gameObject.SetActive(true);
                oldCrewUIItem.amountText.text = SceneReferenceController.SR.criticalCrewController.numberOfOldCrew.ToString() + " " + LocalizationManager.Localize("_CriticalCrewEndOfLifespan");
            }
            else
            {
                oldCrewUIItem.gameObject.SetActive(true);
                oldCrewUIItem.amountText.text = SceneReferenceController.SR.criticalCrewController.numberOfOldCrew.ToString() + " " + LocalizationManager.Localize("_CriticalMultipleCrewEndOfLifespan");
            }
        }
        else
        {
            oldCrewUIItem.gameObject.SetActive(false);
        }

        // Counts idle mining submarines rather than crew. The singular and plural choice follows
        // the same 1-versus-more rule.
        if (SceneReferenceController.SR.criticalCrewController.numberOfIdleMiningSubs > 0)
        {
            idleMiningSubUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.numberOfIdleMiningSubs == 1)
            {
                idleMiningSubUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleMiningSubIdleText", SceneReferenceController.SR.criticalCrewController.numberOfIdleMiningSubs);
            }
            else
            {
                idleMiningSubUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleMiningSubsIdleText", SceneReferenceController.SR.criticalCrewController.numberOfIdleMiningSubs);
            }
        }
        else
        {
            idleMiningSubUIItem.gameObject.SetActive(false);
        }

        // Building air-quality items use the same pattern, fed by the controller's per-threshold
        // building counts. Dangerous and unsafe are tracked as separate items.
        if (SceneReferenceController.SR.criticalCrewController.numberOfDangerousAirQualityBuildings > 0)
        {
            dangerousAirQualityBuildingUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.numberOfDangerousAirQualityBuildings == 1)
            {
                dangerousAirQualityBuildingUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleBuildingDangerousAirQualityText", SceneReferenceController.SR.criticalCrewController.numberOfDangerousAirQualityBuildings);
            }
            else
            {
                dangerousAirQualityBuildingUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleBuildingDangerousAirQualityText", SceneReferenceController.SR.criticalCrewController.numberOfDangerousAirQualityBuildings);
            }
        }
        else
        {
            dangerousAirQualityBuildingUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.numberOfUnsafeAirQualityBuildings > 0)
        {
            unsafeAirQualityBuildingUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.numberOfUnsafeAirQualityBuildings == 1)
            {
                unsafeAirQualityBuildingUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleBuildingUnsafeAirQualityText", SceneReferenceController.SR.criticalCrewController.numberOfUnsafeAirQualityBuildings);
            }
            else
            {
                unsafeAirQualityBuildingUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleBuildingUnsafeAirQualityText", SceneReferenceController.SR.criticalCrewController.numberOfUnsafeAirQualityBuildings);
            }
        }
        else
        {
            unsafeAirQualityBuildingUIItem.gameObject.SetActive(false);
        }

        // Destroyed and damaged buildings are shown as two independent items. Each is based only
        // on its own count, so a building can contribute to both if the controller counts it in
        // both.
        if (SceneReferenceController.SR.criticalCrewController.NumberOfDestroyedBuildings > 0)
        {
            destroyedBuildingsUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.NumberOfDestroyedBuildings == 1)
            {
                destroyedBuildingsUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleBuildingDestroyedText", SceneReferenceController.SR.criticalCrewController.NumberOfDestroyedBuildings);
            }
            else
            {
                destroyedBuildingsUIItem.amountText.text = LocalizationManager.Localize("_CriticalMulitpleBuildingDestroyedText", SceneReferenceController.SR.criticalCrewController.NumberOfDestroyedBuildings);
            }
        }
        else
        {
            destroyedBuildingsUIItem.gameObject.SetActive(false);
        }

        if (SceneReferenceController.SR.criticalCrewController.numberOfDamagedBuildings > 0)
        {
            damagedBuildingsUIItem.gameObject.SetActive(true);
            if (SceneReferenceController.SR.criticalCrewController.numberOfDamagedBuildings == 1)
            {
                damagedBuildingsUIItem.amountText.text = LocalizationManager.Localize("_CriticalSingleBuildingDamagedText", SceneReferenceController.SR.criticalCrewController.numberOfDamagedBuildings);
            }
            else
            {
                damagedBuildingsUIItem.amountText.text = LocalizationManager.Localize("_CriticalMultipleBuildingsDamagedText", SceneReferenceController.SR.criticalCrewController.numberOfDamagedBuildings);
            }
        }
        else
        {
            damagedBuildingsUIItem.gameObject.SetActive(false);
        }

        // Shown whenever at least one generator lacks powerlines. The text is the count followed
        // by a fixed suffix and is not passed through Localize.
        if(SceneReferenceController.SR.criticalCrewController.NumberOfGeneratorsNotOnGrid > 0)
        {
            generatorsNotOnGridUIItem.gameObject.SetActive(true);
            generatorsNotOnGridUIItem.amountText.text = SceneReferenceController.SR.criticalCrewController.NumberOfGeneratorsNotOnGrid.ToString() + " Generator without powerlines";

        }
        else
        {
            generatorsNotOnGridUIItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles a click on a warning by stepping through the objects behind it. For the handled tags
    /// (2, 3, 4, 10, 11, 14, 15, 16, 18), it rebuilds the matching list, wraps the tag's cursor to
    /// 0 once it reaches the list length, focuses the camera on the entry at the cursor and
    /// simulates a left click. The cursor then advances for every tag, handled or not.
    /// </summary>
    public void OnClickCriticalTagCrew(int criticalTagEnumIndex)
    {
        // Tag 10 is DamagedBuildings. The list is rebuilt on every click, so the cursor always
        // indexes the current set of buildings, which may have grown or shrunk since the last
        // click.
        if (criticalTagEnumIndex == 10)
        {
            // Any integrity below 100 counts as damaged, so this list also includes buildings at
            // or below 0 that the destroyed branch selects.
            List<BuildingModule> damagedBuildingsList =  SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.BuildingIntegrity < 100).ToList();
            // Wrap check before use. With 3 damaged buildings, successive clicks show entries 0, 1
            // and 2. On the fourth click the stored value 3 is at least the count of 3, so it
            // resets to 0 and the cycle restarts. A list that shrank between clicks is also caught
            // here.
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= damagedBuildingsList.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
            // The camera move and selection only happen when the entry is non-null. The cursor is
            // still advanced at the end of the method either way.
            if (damagedBuildingsList[indexInCriticalTagsList[criticalTagEnumIndex]] != null)
            {
                // The steps run in this order: move the camera to the building, record it as the
                // click controller's raycast hit, then call LeftClickClickableObject on it. This
                // mirrors the state a real click on that building would leave behind.
                SceneReferenceController.SR.cameraController.SendCameraToPosition(damagedBuildingsList[indexInCriticalTagsList[criticalTagEnumIndex]].transform);
                SceneReferenceController.SR.clickController.raycastHitBuildingModule = damagedBuildingsList[indexInCriticalTagsList[criticalTagEnumIndex]];
                SceneReferenceController.SR.clickController.LeftClickClickableObject(damagedBuildingsList[indexInCriticalTagsList[criticalTagEnumIndex]]);
            }

        }
        else if (criticalTagEnumIndex == 11)
        {
            // Tag 11 is DestroyedBuildings, meaning integrity at or below 0. It uses the same
            // wrap, focus and click sequence as the damaged branch.
            List<BuildingModule> destroyedBuildingsList = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.BuildingIntegrity <= 0).ToList();
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= destroyedBuildingsList.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
            if (destroyedBuildingsList[indexInCriticalTagsList[criticalTagEnumIndex]] != null)
            {
                SceneReferenceController.SR.cameraController.SendCameraToPosition(destroyedBuildingsList[indexInCriticalTagsList[criticalTagEnumIndex]].transform);
                SceneReferenceController.SR.clickController.raycastHitBuildingModule = destroyedBuildingsList[indexInCriticalTagsList[criticalTagEnumIndex]];
                SceneReferenceController.SR.clickController.LeftClickClickableObject(destroyedBuildingsList[indexInCriticalTagsList[criticalTagEnumIndex]]);
            }

        }
        else if (criticalTagEnumIndex == 4)
        {
            // Tag 4 is UnemployedCrew: crew with neither a workplace nor a submarine role,
            // excluding incapacitated members.
            List<Crew> unemployedCrewList = SceneReferenceController.SR.crewManager.allCrew.Where(x => x.crewWorkplaceRole == null && x.crewSubmarineRole == null && x.IsCrewMemberIncapacitated == false).ToList();
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= unemployedCrewList.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
            // Crew members are reached through the building module they are in. If the chosen crew
            // member is not in any building, nothing is focused, but the cursor still moves on to
            // the next crew member for the next click.
            if (unemployedCrewList[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule != null)
            {
                // The camera follows the crew member's own object, but the raycast hit and the
                // simulated click both target the building module the crew member is currently in.
                SceneReferenceController.SR.cameraController.SendCameraToPosition(unemployedCrewList[indexInCriticalTagsList[criticalTagEnumIndex]].crewObject.transform);
                SceneReferenceController.SR.clickController.raycastHitBuildingModule = unemployedCrewList[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule;
                SceneReferenceController.SR.clickController.LeftClickClickableObject(unemployedCrewList[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule);
            }

        }
        else if (criticalTagEnumIndex == 3)
        {
            // Tag 3 is HomelessCrew, selecting every crew member without a residential role, with
            // no incapacitation filter. Focus and click go through the crew member's current
            // building, as in the unemployed branch.
            List<Crew> unhousedCrew = SceneReferenceController.SR.crewManager.allCrew.Where(x => x.crewResidentialRole == null).ToList();
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= unhousedCrew.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
            if (unhousedCrew[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule != null)
            {
                SceneReferenceController.SR.cameraController.SendCameraToPosition(unhousedCrew[indexInCriticalTagsList[criticalTagEnumIndex]].crewObject.transform);
                SceneReferenceController.SR.clickController.raycastHitBuildingModule = unhousedCrew[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule;
                SceneReferenceController.SR.clickController.LeftClickClickableObject(unhousedCrew[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule);
            }
        }
        else if (criticalTagEnumIndex == 2)
        {
            // Tag 2 is LowOxygenCrew. The list is built with an explicit loop because the test
            // reads each crew member's oxygen entry from its vitalValues dictionary.
            List<Crew> lowOxygenCrew = new List<Crew>();
            for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
            {
                VitalInstance oxygenVital;
                SceneReferenceController.SR.crewManager.allCrew[i].vitalValues.TryGetValue(Vital.VitalType.Oxygen, out oxygenVital);
                // An oxygen value of 75 or below counts as low. For example, 75 is included and
                // 75.1 is not.
                if(oxygenVital.currentValue <= 75f)
                {
                    lowOxygenCrew.Add(SceneReferenceController.SR.crewManager.allCrew[i]);
                }
            }

            // From here the low-oxygen list is handled the same way as the other crew lists: wrap,
            // check for a current building, focus the crew object and click its building.
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= lowOxygenCrew.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
            if (lowOxygenCrew[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule != null)
            {
                SceneReferenceController.SR.cameraController.SendCameraToPosition(lowOxygenCrew[indexInCriticalTagsList[criticalTagEnumIndex]].crewObject.transform);
                SceneReferenceController.SR.clickController.raycastHitBuildingModule = lowOxygenCrew[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule;
                SceneReferenceController.SR.clickController.LeftClickClickableObject(lowOxygenCrew[indexInCriticalTagsList[criticalTagEnumIndex]].currentBuildingModule);
            }

        }
        else if (criticalTagEnumIndex == 16)
        {
            // Tag 16 is IdleMiningSub. It keeps units that have a mining submarine module and
            // either have no target mining relay or cannot mine their target resource. The second
            // Where only runs on units that passed the non-null module check.
            List<ControllableUnit> idleMiningSubs = SceneReferenceController.SR.controllableUnitManager.controllableUnits.Where(x => x.miningSubmarineModule != null).Where(x => x.miningSubmarineModule.targetMiningRelayModule == null || !x.miningSubmarineModule.ableToMineTargetResource).ToList();
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= idleMiningSubs.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
                SceneReferenceController.SR.cameraController.SendCameraToPosition(idleMiningSubs[indexInCriticalTagsList[criticalTagEnumIndex]].transform);
                // Unlike the building branches, the stored raycast hit is cleared instead of being
                // set. The simulated click is then made on the unit itself rather than on a
                // building module.
                SceneReferenceController.SR.clickController.raycastHitBuildingModule = null;
                SceneReferenceController.SR.clickController.LeftClickClickableObject(idleMiningSubs[indexInCriticalTagsList[criticalTagEnumIndex]]);
        }
        else if (criticalTagEnumIndex == 15)
        {
            // Tag 15 is UnsafeAirQualityBuildings. It keeps buildings whose current air quality
            // the oxygen manager classifies as the Unsafe threshold, and uses no null check before
            // focusing.
            List<BuildingModule> unsafeAirQualityBuildings = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => SceneReferenceController.SR.oxygenManager.CalculateAirQualityThreshold(x.CurrentAirQuality) == OxygenManager.AirQualityThresholds.Unsafe).ToList();
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= unsafeAirQualityBuildings.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
            SceneReferenceController.SR.cameraController.SendCameraToPosition(unsafeAirQualityBuildings[indexInCriticalTagsList[criticalTagEnumIndex]].transform);
            SceneReferenceController.SR.clickController.raycastHitBuildingModule = unsafeAirQualityBuildings[indexInCriticalTagsList[criticalTagEnumIndex]];
            SceneReferenceController.SR.clickController.LeftClickClickableObject(unsafeAirQualityBuildings[indexInCriticalTagsList[criticalTagEnumIndex]]);

        }
        else if (criticalTagEnumIndex == 14)
        {
            // Tag 14 is DangerousAirQualityBuildings. It is the same classification as tag 15 but
            // keeps buildings at the Dangerous threshold.
            List<BuildingModule> dangerousAirQualityBuildings = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => SceneReferenceController.SR.oxygenManager.CalculateAirQualityThreshold(x.CurrentAirQuality) == OxygenManager.AirQualityThresholds.Dangerous).ToList();
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= dangerousAirQualityBuildings.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
                SceneReferenceController.SR.cameraController.SendCameraToPosition(dangerousAirQualityBuildings[indexInCriticalTagsList[criticalTagEnumIndex]].transform);
                SceneReferenceController.SR.clickController.raycastHitBuildingModule = dangerousAirQualityBuildings[indexInCriticalTagsList[criticalTagEnumIndex]];
                SceneReferenceController.SR.clickController.LeftClickClickableObject(dangerousAirQualityBuildings[indexInCriticalTagsList[criticalTagEnumIndex]]);
        }
        else if (criticalTagEnumIndex == 18)
        {
            // Tag 18 is GeneratorsNotOnGrid. It keeps fully constructed buildings that have a
            // power generator module and an empty powerline list, so generators still under
            // construction are never selected.
            List<BuildingModule> generatorsNoPowerLines = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete && x.powerGeneratorModule != null && x.allPowerlines.Count == 0).ToList();
            if (indexInCriticalTagsList[criticalTagEnumIndex] >= generatorsNoPowerLines.Count)
            {
                indexInCriticalTagsList[criticalTagEnumIndex] = 0;
            }
            SceneReferenceController.SR.cameraController.SendCameraToPosition(generatorsNoPowerLines[indexInCriticalTagsList[criticalTagEnumIndex]].transform);
            SceneReferenceController.SR.clickController.raycastHitBuildingModule = generatorsNoPowerLines[indexInCriticalTagsList[criticalTagEnumIndex]];
            SceneReferenceController.SR.clickController.LeftClickClickableObject(generatorsNoPowerLines[indexInCriticalTagsList[criticalTagEnumIndex]]);
        }
        // Runs after every branch, including tags with no branch above, such as 0 or 1. The stored
        // value is therefore the index the next click will use, and the wrap check at the start of
        // each branch brings it back to 0 once it passes the end of the list.
        indexInCriticalTagsList[criticalTagEnumIndex]++;
    }
}
