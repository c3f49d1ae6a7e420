/*
 * Advances an in-game clock and a day counter, and triggers once-a-day events. Update converts
 * scaled real seconds into game hours, with one full 24 hours lasting lengthOfDayInSeconds. It
 * uses the hour to set the daily flags, to generate science, and to clear those flags at hour 23.
 * Separately, a coroutine started by Initialise advances the day-of-week index and the numbered
 * day after each wait, raising OnDayChange and checking crew lifespan. SaveData and LoadData copy
 * the clock, day and flag state through SavableEntityData, and Initialise keeps those values when
 * isLoaded is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     The DayCycle Controller
///     The main purpose of this script is to manage the different Days and Nights in the Game
///     The day cycle has a tick that runs on an interval based on a variable (lengthOfDayInSeconds)
///     This is used for converting in game time (x day and x time) to tick time (scaled seconds passing and
///     deltatime conversion)
/// </summary>
public class DayCycleController : MonoBehaviour, ISaveable, IInitialise
{
    [Header("General References")] public CrewManager crewManager;
    public MenuController menuContorller;
    public ResourceController resourceController;

    [Header("Day Properties")]
    private int currentNumberedDay;

    public int currentDayOfTheWeekIndex;
    public DayOfTheWeek dayOfTheWeek;

    public double lengthOfDayInSeconds;

    public double currentTimeDouble;

    public double currentTime24Clock;
    public TimeSpan timespan;
    public string currentTimeString;
    public int workStartTime;
    public int workEndTime;
    public bool isWorkingHours;
    public bool isDayNightCycle;

    [SerializeField]
    [Header("Resource Consumption")]
    private bool hasConsumedDailyResources;
    [SerializeField]
    private int resourceConsumptionTime = 0;
    
    [SerializeField]
    private bool hasGeneratedDailyScience;
    [SerializeField]
    private int scienceGenerationTime = 0;
    
    private WaitForSeconds updateTimeDelay;

    public List<string> daysOfTheWeekLocalisationKeys = new List<string>();

    /// <summary>
    /// The setter raises OnDayChange only when the value actually changes; Initialise and LoadData
    /// write the backing field directly, so they raise no event.
    /// </summary>
    public int CurrentNumberedDay
    {
        get => currentNumberedDay;
        set
        {
            if (currentNumberedDay == value)
                return;

            currentNumberedDay = value;
            OnDayChange?.Invoke(this, currentNumberedDay);
        }
    }

    public event EventHandler<int> OnDayChange;

    public void Initialise(bool isLoaded)
    {
        updateTimeDelay = new WaitForSeconds((float) lengthOfDayInSeconds);

        //Add Days Of The Week to this list
        daysOfTheWeekLocalisationKeys.Add("_DayOfWeekMonday");
        daysOfTheWeekLocalisationKeys.Add("_DayOfWeekTuesday");
        daysOfTheWeekLocalisationKeys.Add("_DayOfWeekWednesday");
        daysOfTheWeekLocalisationKeys.Add("_DayOfWeekThursday");
        daysOfTheWeekLocalisationKeys.Add("_DayOfWeekFriday");
        daysOfTheWeekLocalisationKeys.Add("_DayOfWeekSaturday");
        daysOfTheWeekLocalisationKeys.Add("_DayOfWeekSunday");

        // On a fresh game the index starts at 6, so the coroutine's first increment wraps it to 0
        // and moves the day from 0 to 1. With isLoaded, values already set, for instance by
        // LoadData, are kept, so loading must happen before this call.
        currentNumberedDay = isLoaded ? currentNumberedDay : 0;
        currentDayOfTheWeekIndex = isLoaded ? currentDayOfTheWeekIndex : 6;
        dayOfTheWeek = (DayOfTheWeek) currentDayOfTheWeekIndex;

        StartCoroutine(UpdateDayOfTheWeek(isLoaded));
    }

    private void Update()
    {
        // Game hours per second are 24 / lengthOfDayInSeconds, scaled by Time.deltaTime; with a
        // 120 second day, one second adds 0.2 hours. The total is never wrapped, but
        // TimeSpan.Hours reports only the 0-23 hour of the day, so 25.5 hours reads as 01:30.
        currentTime24Clock += (24 / lengthOfDayInSeconds) * Time.deltaTime;
        timespan = TimeSpan.FromHours(currentTime24Clock);
        currentTimeString = timespan.ToString(@"hh\:mm");

        //When Current day has passed 23:00
        if (timespan.Hours >= 23)
        {
            // This runs every frame during hour 23; it clears both daily flags, but only if the
            // resource flag was set that day.
            ActivateNewDay();
        }

        // The daily tasks fire from their configured hour through hour 22. They are called every
        // frame, but their flags make each one act once until hour 23 clears them.
        if (timespan.Hours >= resourceConsumptionTime && timespan.Hours < 23)
        {
            ConsumeDailyResources();
        }
        if (timespan.Hours >= scienceGenerationTime && timespan.Hours < 23)
        {
            GenerateDailyScience();
        }
    }

    //Updates the Day Of The Week to be the next day when the tick is complete
    public IEnumerator UpdateDayOfTheWeek(bool isLoaded)
    {
        // WaitForSeconds uses scaled time, so pausing through Time.timeScale also stops the day
        // from advancing.
        while (true)
        {
            if (!isLoaded)
            {
                // A normal pass advances both counters; the property write raises OnDayChange, and
                // index 7 wraps back to 0.
                currentDayOfTheWeekIndex++;
                CurrentNumberedDay++;
                if (currentDayOfTheWeekIndex > 6) currentDayOfTheWeekIndex = 0;

                updateTimeDelay = new WaitForSeconds((float) lengthOfDayInSeconds);
            }
            else
            {
                //Changes for example 60 seconds to just 12 depending on the time
                var time24ClockTimeSpan = TimeSpan.FromHours(currentTime24Clock) -
                                          TimeSpan.FromDays(TimeSpan.FromHours(currentTime24Clock).Days);
                var endOfCurrentDay = TimeSpan.FromHours(24);
                var requiredTimeForNewDay = endOfCurrentDay - time24ClockTimeSpan;

                // After a load, the first wait covers only the rest of the current game day. With
                // a 120 second day and the clock at 30 hours, the day is 6 hours in, 18 hours
                // remain, and the wait is 120 / 24 * 18 = 90 seconds. isLoaded is then cleared, so
                // later passes advance normally.
                var newDayTimer = (lengthOfDayInSeconds / 24) * requiredTimeForNewDay.TotalHours;

                updateTimeDelay = new WaitForSeconds((float) newDayTimer);

                isLoaded = false;
            }

            dayOfTheWeek = (DayOfTheWeek) currentDayOfTheWeekIndex;
            SceneReferenceController.SR.crewManager.CheckCrewLifespan();

            yield return updateTimeDelay;
        }
    }

    /// <summary>
    ///     Activates a new day by resetting the log value of the
    ///     boolean, bool hasConsumeDailyResources
    /// </summary>
    public void ActivateNewDay()
    {
        if (hasConsumedDailyResources)
        {
            hasConsumedDailyResources = false;
            hasGeneratedDailyScience = false;
        }
    }

    public void ConsumeDailyResources()
    {
        if (hasConsumedDailyResources) return;
        hasConsumedDailyResources = true;
    }
    
    public void GenerateDailyScience()
    {
        if (hasGeneratedDailyScience) return;
        hasGeneratedDailyScience = true;
        // The flag lets the tech tree receive science at most once between two hour-23 resets.
        SceneReferenceController.SR.techTreeController.GenerateDailyScience();
    }

    /// <summary>
    /// Only the clock, day and flag state are saved; lengthOfDayInSeconds and the work hours are
    /// not part of the save.
    /// </summary>
    public object SaveData()
    {
        var saveData = new SavableEntityData
        {
            currentNumberedDay = currentNumberedDay,
            currentDayOfTheWeekIndex = currentDayOfTheWeekIndex,
            dayOfTheWeek = dayOfTheWeek,
            currentTimeDouble = currentTimeDouble,
            currentTime24Clock = currentTime24Clock,
            isWorkingHours = isWorkingHours,
            isDayNightCycle = isDayNightCycle,

            hasConsumedDailyResources = hasConsumedDailyResources,
            hasGeneratedDailyScience = hasGeneratedDailyScience
        };

        return saveData;
    }

    public void LoadData(object loadData)
    {
        // The cast throws InvalidCastException unless loadData is a boxed SavableEntityData, as
        // returned by SaveData.
        var data = (SavableEntityData) loadData;
        currentNumberedDay = data.currentNumberedDay;
        currentDayOfTheWeekIndex = data.currentDayOfTheWeekIndex;
        dayOfTheWeek = data.dayOfTheWeek;
        currentTimeDouble = data.currentTimeDouble;
        currentTime24Clock = data.currentTime24Clock;
        isWorkingHours = data.isWorkingHours;
        isDayNightCycle = data.isDayNightCycle;

        hasConsumedDailyResources = data.hasConsumedDailyResources;
        hasGeneratedDailyScience = data.hasGeneratedDailyScience;

    }

    [Serializable]
    public struct SavableEntityData
    {
        public int currentNumberedDay;
        public int currentDayOfTheWeekIndex;
        public DayOfTheWeek dayOfTheWeek;
        public double currentTimeDouble;
        public bool isWorkingHours;
        public bool isDayNightCycle;
        public double currentTime24Clock;
        public bool hasConsumedDailyResources;
        public bool hasGeneratedDailyScience;
    }
}
