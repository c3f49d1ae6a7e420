/*
 * Shows resource, power, oxygen, crew and genome counts on HUD stat items and queues
 * floating-number popups for them. Initialise fills every stat text once and starts the Process
 * coroutine, which takes one pending request off the queue every 0.25 seconds of real time.
 * GameStart then schedules UpdatePopulationTexts to refresh the values every 2 seconds.
 * RequestFloatingNumber writes into a fixed ring buffer that it shares with ProcessRequests
 * through head and tail, merging amounts for an id that is already waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class MenuControllerHUD : MonoBehaviour, IInitialise
{
    /// <summary>
    /// One pending popup: id selects the HUDStatUIItem with the same id, and amount is the running
    /// total to show.
    /// </summary>
    public struct floatingNumber
    {
        public int id;
        public int amount;
    }
    /// <summary>
    /// Ring buffer in which head is the next entry to show and tail is the next free slot. head ==
    /// tail means empty, and one slot always stays unused, so at most 15 requests can wait.
    /// </summary>
    private floatingNumber[] pendingRequests = new floatingNumber[MAXPendingRequests];
    public MenuController menuController;
    public HUDStatUIItem powerStatUIItem;
    public HUDStatUIItem oxygenStatUIItem;
    public HUDStatUIItem foodStatUIItem;
    public HUDStatUIItem populationStatUIItem;
    public HUDStatUIItem coalStatUIItem;
    public HUDStatUIItem concreteStatUIItem;
    public HUDStatUIItem ironStatUIItem;
    public HUDStatUIItem steelStatUIItem;
    public HUDStatUIItem quartzGlassStatUIItem;
    public HUDStatUIItem sciencePointsUIItem;
    public HUDStatUIItem copperStatUIItem;
    public HUDStatUIItem leadStatUIItem;
    public HUDStatUIItem aluminiumStatUIItem;
    public HUDStatUIItem oilStatUIItem;
    public HUDStatUIItem uraniumStatUIItem;

    public HUDStatUIItem generalistsStatUIItem;
    public HUDStatUIItem scientistStatUIItem;
    public HUDStatUIItem engineerStatUIItem;
    public HUDStatUIItem explorerStatItem;
    public HUDStatUIItem genomeStatItem;
    


    [Header("Exploration HUD Stat Instances")]
    [SerializeField]
    HUDStatUIItem foodStatExplorationUIItem;
    [SerializeField]
    HUDStatUIItem coalStatExplorationUIItem;
    [SerializeField]
    HUDStatUIItem oilStatExplorationUIItem;
    [SerializeField]
    HUDStatUIItem uraniumStatExplorationUIItem;
    /// <summary>
    /// Searched by id whenever a request is shown or merged, so each requested id needs a matching
    /// item here.
    /// </summary>
    public List<HUDStatUIItem> allStatUIItem = new List<HUDStatUIItem>();
    [Header("Event Queue Properties")]
    private const int MAXPendingRequests = 16;
    /// <summary>
    /// Delay between dequeues, also used as the first delay after Initialise.
    /// </summary>
    float bufferTimer = 0.25f;
    private int head;
    private int tail;

    /// <summary>
    /// Waits in unscaled time, so Time.timeScale does not slow it. It handles one request and then
    /// starts a fresh copy of itself, so the loop repeats indefinitely.
    /// </summary>
    IEnumerator Process(float waitTime)
    {
        yield return new WaitForSecondsRealtime(waitTime);
        ProcessRequests();

        StartCoroutine(Process(bufferTimer));
    }


    public void ProcessRequests()
    {

        // An empty queue means there is nothing to show.
        if (head == tail) return;
        // Shows only the oldest entry per call, then advances head with wraparound; for example,
        // head 15 becomes 0.
        allStatUIItem.FirstOrDefault(x => x.id == pendingRequests[head].id).ActivateFloatingNumber(pendingRequests[head].amount);
        head = (head + 1) % MAXPendingRequests;

    }

    /// <summary>
    /// The full check comes first, so once 15 entries are waiting a new request is dropped even
    /// when its id is already queued.
    /// </summary>
    public void RequestFloatingNumber(int id, int amount)
    {
        //queue full means we stop
        if ((tail + 1) % MAXPendingRequests == head) return;

        // Walks from head to tail, and an id already waiting absorbs the amount and has its popup
        // updated at once. For example, requests (id 3, 5) and then (id 3, 2) before processing
        // leave one entry with amount 7.
        for (int i = head; i != tail; i = (i + 1) % MAXPendingRequests)
        {
            if (pendingRequests[i].id == id)
            {
                pendingRequests[i].amount += amount;
                allStatUIItem.FirstOrDefault(x => x.id == pendingRequests[i].id).UpdateFloatingNumber(pendingRequests[i].amount);
                return;
            }
        }
        // A new id is written at tail, and tail then advances with wraparound.
        pendingRequests[tail].id = id;
        pendingRequests[tail].amount = amount;
        tail = (tail + 1) % MAXPendingRequests;

    }



    public void Initialise(bool isLoaded)
    {

        // Fills the texts straight from the managers. The allResources indices match those the
        // periodic refresh uses for the same stats, except that food here reads index 1 while the
        // refresh uses TotalFoodCount.
        populationStatUIItem.statText.text = SceneReferenceController.SR.crewManager.allCrew.Count.ToString();
        powerStatUIItem.statText.text = ((int)SceneReferenceController.SR.powerPriorityManager.netPower).ToString();
        oxygenStatUIItem.statText.text = SceneReferenceController.SR.oxygenManager.GetOxygenDeficit().ToString();
        foodStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[1].ToString();
        coalStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[3].ToString();


        concreteStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[2].ToString();
        ironStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[12].ToString();
        quartzGlassStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[8].ToString();
        steelStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[15].ToString();
        sciencePointsUIItem.statText.text = SceneReferenceController.SR.techTreeController.TotalResearchData.ToString();
        copperStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[10].ToString();
        aluminiumStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[11].ToString();
        leadStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[13].ToString();
        oilStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[17].ToString();
        uraniumStatUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[9].ToString();
        // Counts only capturedAnimalList here; the periodic refresh also adds selectedAnimalList.
        genomeStatItem.statText.text = SceneReferenceController.SR.cloningManager.capturedAnimalList.Count.ToString();

        foodStatExplorationUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[1].ToString();
        coalStatExplorationUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[3].ToString();
        oilStatExplorationUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[17].ToString();
        uraniumStatExplorationUIItem.statText.text = SceneReferenceController.SR.resourceController.allResources[9].ToString();

        // Starts the popup queue loop; queued floating numbers are shown only once this has run.
        StartCoroutine(Process(bufferTimer));

    }

    public void GameStart()
    {
        // InvokeRepeating finds the method by its name string, so renaming UpdatePopulationTexts
        // breaks the schedule. The first run is immediate, then it repeats every 2 seconds.
        InvokeRepeating("UpdatePopulationTexts", 0, 2);
    }

    public void UpdatePopulationTexts()
    {
        SceneReferenceController.SR.crewManager.CalculateAverageCrewOxygen();

        int noWorkCount = 0;

        for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
        {
            if (SceneReferenceController.SR.crewManager.allCrew[i].crewWorkplaceRole == null)
            {
                noWorkCount++;
            }
        }

        // Resource stats use the SetText overload that takes a ResourceType. Population, power and
        // oxygen pass only a count, with the float values truncated by the int casts.
        populationStatUIItem.SetText(SceneReferenceController.SR.crewManager.allCrew.Count);
        powerStatUIItem.SetText((int)SceneReferenceController.SR.powerPriorityManager.netPower);
        oxygenStatUIItem.SetText((int)SceneReferenceController.SR.oxygenManager.GetOxygenDeficit());

        foodStatUIItem.SetText(SceneReferenceController.SR.resourceController.TotalFoodCount(), ResourceType.LowQualityFood);
        coalStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[3], ResourceType.Coal);
        oilStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[17], ResourceType.Oil);
        uraniumStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[9], ResourceType.Uranium);

        concreteStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[2], ResourceType.Concrete);
        ironStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[12], ResourceType.Iron);
        quartzGlassStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[8], ResourceType.QuartzGlass);
        steelStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[15], ResourceType.Steel);
        copperStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[10], ResourceType.Copper);
        aluminiumStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[11], ResourceType.Aluminium);
        leadStatUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[13], ResourceType.Lead);
        sciencePointsUIItem.statText.text = SceneReferenceController.SR.techTreeController.TotalResearchData.ToString();
        genomeStatItem.statText.text = (SceneReferenceController.SR.cloningManager.capturedAnimalList.Count + SceneReferenceController.SR.cloningManager.selectedAnimalList.Count).ToString();

        foodStatExplorationUIItem.SetText(SceneReferenceController.SR.resourceController.TotalFoodCount(), ResourceType.LowQualityFood);
        coalStatExplorationUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[3], ResourceType.Coal);
        oilStatExplorationUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[17], ResourceType.Oil);
        uraniumStatExplorationUIItem.SetText((int)SceneReferenceController.SR.resourceController.allResources[9], ResourceType.Uranium);


        // Each specialist count adds the matches in capturedAnimalList and selectedAnimalList by
        // genome specialist type; for example, 2 captured and 1 selected Scientist genomes show 3.
        generalistsStatUIItem.statText.text = (SceneReferenceController.SR.cloningManager.capturedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Generalist).Count() + SceneReferenceController.SR.cloningManager.selectedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Generalist).Count()).ToString();
        scientistStatUIItem.statText.text = (SceneReferenceController.SR.cloningManager.capturedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Scientist).Count() + SceneReferenceController.SR.cloningManager.selectedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Scientist).Count()).ToString();
        engineerStatUIItem.statText.text = (SceneReferenceController.SR.cloningManager.capturedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Engineer).Count() + SceneReferenceController.SR.cloningManager.selectedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Engineer).Count()).ToString();
        explorerStatItem.statText.text = (SceneReferenceController.SR.cloningManager.capturedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Explorer).Count() + SceneReferenceController.SR.cloningManager.selectedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Explorer).Count()).ToString();





    }


}
