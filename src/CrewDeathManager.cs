/*
 * Limits how often crew can die by keeping a stock of allowed deaths that refills over time. A
 * coroutine ticks once a second, and while the stock is below maxAllowedDeaths it counts
 * remainingTimeTick down, granting one more allowed death each time it runs out. KillCrew spends
 * from that stock, moves the crew to the dead state, records a death-type text key and pushes the
 * death to the alert, HUD, critical-crew and dead-crew lists. The five counters round-trip through
 * SavableEntityData for saving and loading.
 */
using System.Collections;
using UnityEngine;
using Assets.SimpleLocalization;

public class CrewDeathManager : MonoBehaviour, ISaveable
{

    public CrewManager crewManager;

    public bool crewDeathAvailable;

    public int maxTime;
    public int remainingTimeTick;
    public int currentAllowedDeaths;
    public int maxAllowedDeaths;

    [System.Serializable]
    public struct SavableEntityData
    {
        public bool crewDeathAvailable;

        public int maxTime;
        public int remainingTimeTick;
        public int currentAllowedDeaths;
        public int maxAllowedDeaths;
    }

    public void Start()
    {
        StartCoroutine(CheckCrewAllowedDeaths());
    }

    /// <summary>
    /// Each pass waits one second and then starts a fresh copy of itself with StartCoroutine
    /// instead of looping, so the tick keeps running as long as this component does.
    /// </summary>
    private IEnumerator CheckCrewAllowedDeaths()
    {
        yield return new WaitForSeconds(1f);
        // While the stock is full, the countdown pauses at its current value. E.g. with maxTime
        // 60, remainingTimeTick 1, currentAllowedDeaths 0 and maxAllowedDeaths 2, the next tick
        // hits 0, resets to 60 and raises the stock to 1.
        if (currentAllowedDeaths < maxAllowedDeaths)
        {
            remainingTimeTick--;
            if (remainingTimeTick <= 0)
            {
                remainingTimeTick = maxTime;
                currentAllowedDeaths++;
            }
        }
        StartCoroutine(CheckCrewAllowedDeaths());
    }

    public void KillCrew(Crew c, CrewDeathType crewDeathType, bool isInstantDeath = false)
    {
        // God mode returns before any allowance is spent, even for instant deaths.
        if (DeveloperMode.DM.godMode)
        {
            return;
        }

        // An ordinary death is refused while the stock is empty, but an instant death skips this
        // check.
        if (currentAllowedDeaths <= 0 && !isInstantDeath)
        {
            return;
        }
        // An instant death with an empty stock would take it to -1, so it is clamped back to 0 and
        // never goes negative.
        currentAllowedDeaths--;
        if (currentAllowedDeaths <= 0)
        {
            currentAllowedDeaths = 0;
        }

        crewManager.crewStateManager.SetSpecificCrewState(c, crewManager.crewStateManager.crewDeadState);

        // sets timer for when they should de-spawn
        c.stateWaitTime = 4f;

        c.crewDeathTypeLocalizationKey = "";

        // The chosen key is stored on the crew member so the death text matches its cause.
        switch (crewDeathType)
        {
            case CrewDeathType.Unknown:
                c.crewDeathTypeLocalizationKey = "_AlertHasDiedText";
                break;
            case CrewDeathType.Drowned:
                c.crewDeathTypeLocalizationKey = "_AlertHasDiedDrownedText";
                break;
            case CrewDeathType.Illness:
                c.crewDeathTypeLocalizationKey = "_AlertHasDiedIllnessText";
                break;
            case CrewDeathType.Injury:
                c.crewDeathTypeLocalizationKey = "_AlertHasDiedInjuryText";
                break;
            case CrewDeathType.Insanity:
                c.crewDeathTypeLocalizationKey = "_AlertHasDiedInsanityText";
                break;
            case CrewDeathType.Murdered:
                c.crewDeathTypeLocalizationKey = "_AlsertHasDiedMurderedText";
                break;
            case CrewDeathType.Starvation:
                c.crewDeathTypeLocalizationKey = "_AlertHasDiedFoodText";
                break;
            case CrewDeathType.Suffocation:
                c.crewDeathTypeLocalizationKey = "_AlertHasDiedOxygenText";
                break;
            case CrewDeathType.Age:
                c.crewDeathTypeLocalizationKey = "_AlertHasDiedAgeText";
                break;
            case CrewDeathType.Decision:
                c.crewDeathTypeLocalizationKey = "_AlsertHasDiedDecisionText";
                break;
            case CrewDeathType.Insomnia:
                c.crewDeathTypeLocalizationKey = "_AlsertHasDiedInsomniaText";
                break;
            case CrewDeathType.Malnourishment:
                c.crewDeathTypeLocalizationKey = "_AlsertHasDiedMalnourishmentText";
                break;
            case CrewDeathType.Pollution:
                c.crewDeathTypeLocalizationKey = "_AlsertHasDiedPollutionText";
                break;
        }

        // Shows the crew death alert
        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(c, OutcomePanels.CrewDeath);

        // The crew member goes into both dead lists before RemoveAllDeadCrew runs at the end.
        crewManager.allDeadCrew.Add(c);

        crewManager.deadCrewToBeRemoved.Add(c);

        SceneReferenceController.SR.menuController.menuControllerHUD.populationStatUIItem.ActivateFloatingNumber(-1);

        SceneReferenceController.SR.menuController.menuControllerHUD.UpdatePopulationTexts();

        // Adds recent death to critical management
        SceneReferenceController.SR.criticalCrewController.AddRecentCrewDeath(crewDeathType);

        crewManager.RemoveAllDeadCrew();
    }

    public void KillAllCrew()
    {
        // Every call passes isInstantDeath, so an empty stock never blocks these deaths; only god
        // mode does.
        for (int i = crewManager.allCrew.Count - 1; i >= 0; i--)
        {
            KillCrew(crewManager.allCrew[i], CrewDeathType.Unknown, true);
        }
    }


    #region SAVE / LOAD
    public object SaveData()
    {
        return new SavableEntityData()
        {
            crewDeathAvailable = crewDeathAvailable,
            maxTime = maxTime,
            remainingTimeTick = remainingTimeTick,
            currentAllowedDeaths = currentAllowedDeaths,
            maxAllowedDeaths = maxAllowedDeaths,
        };
    }
    public void LoadData(object loadData)
    {
        // The object must be a SavableEntityData, or the unboxing cast throws. The countdown and
        // stock are restored as saved, so refilling carries on from the saved values.
        var data = (SavableEntityData)loadData;

        crewDeathAvailable = data.crewDeathAvailable;
        maxTime = data.maxTime;
        remainingTimeTick = data.remainingTimeTick;
        currentAllowedDeaths = data.currentAllowedDeaths;
        maxAllowedDeaths = data.maxAllowedDeaths;
    }
    #endregion
}
