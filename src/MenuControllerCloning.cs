/*
 * Runs the cloning lab screen. It lists captured genomes, filtered by specialist type and sorted
 * by the dropdown, and moves genomes between the captured list and the selected sequence held by
 * CloningManager. It also shows the resulting chance of success, uses, mutation, lifespan and
 * batch progress. Adding, removing, resetting and cancelling each end by refreshing the dependent
 * texts and inventories and then calling EvaluateCloningPanelState, which sets the panel covers
 * from the manager's creatingBatch flag and current selection. cloningManager must be set, by
 * Initialise or the inspector, before any other method runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.SimpleLocalization;
using TMPro;



    public class MenuControllerCloning : MonoBehaviour, IInitialise
    {

        [Header ("General References")]
        public MenuController menuController;
        public CloningManager cloningManager;
         
        [Header ("UI Panel References")]
        public GameObject cloningLabPanel;

        [Header ("Cloning Panel References")]
        [SerializeField]
        private GameObject cloningPanel;

        [Header ("Inventory References")]
        public InventoryBase fishInventoryBase;
        public FishInventory selectedFishForBatchInventory;
        public SkillListInventory skillListInventory;
        public PieChartInventory specialistPieChartInventory;
        public CloneBatchInventory cloneBatchInventory;


        [HideInInspector]
        [Header ("Cloning Panel")]
        public BuildingModule selectedCloningLab;
        public Text selectedFishGroupText,genomeCount;
        /// <summary>
        /// The group last passed to PopulateFishInventory, where -1 means every specialist type;
        /// ApplyDropdownFilter and OnHoverExit reuse it.
        /// </summary>
        [HideInInspector]
        private int category = -1;


        public List<GameObject> selectedFishCategoryButtonObjects;
        /// <summary>
        /// The group whose category button is highlighted, set by SetFishInventoryGroup; -1 shows
        /// all genomes.
        /// </summary>
        public int currentSpecialistType = -1;
        public int currentCrewGroup = 5;
        
        [SerializeField]
        private GameObject cloningBatchCompleteUI;

        public bool geneticSequenceCreated;

        public bool creatingClones;

        [SerializeField]
        private Slider chanceOfSuccessSlider;

        [Header ("Clone Batch In Progress")]
        [SerializeField]
        private Text cloneBatchingInProgressText;
        [SerializeField]
        private Text cloneBatchingPercentageText;
        [SerializeField]
        private Text cancelReturnToCloningText;
        [SerializeField]
        private List <Color> batchingTextColours;

        public bool batching;
        [SerializeField]
        private Image cloningStatusImage;
        [SerializeField]
        private Text cloningUsesText;

        [SerializeField]
        private List <Sprite> iconImages;
        [SerializeField]
        private List<GameObject> cloningButtons;
        public Sprite clonesIcon;

        public Image fillImage;
        [SerializeField]
        private Text chanceOfSuccessText;

        [SerializeField]
        private Text slotsUsedText;

        [SerializeField]
        private Text remainingUsesText;

        [SerializeField]
        private Text mutationsText;

        /// <summary>
        /// Holds the specialist chances in the same order as the effects last given to
        /// ShowPieChart; it is replaced on every call.
        /// </summary>
        [HideInInspector]
        public float[] valuesForChart = new float[0];

        public Sprite[] specialistImages;

        public Color[] fullGenomeColours;
        public Color[] mutedGenomeColours;

        [SerializeField]
        private Image mutationPieImage;
        public Color[] positiveColours;
        public Color[] neutralColours;
        public Color[] negativeColours;

        [Header ("Clone Panel Covers")]
        public GameObject leftPanelCover;       
        public GameObject middlePanelCover;
        public GameObject rightPanelCover;
        public GameObject beginCloneCover;
        [Header("Event Handlers for Genome Types")]
        private int generalistTypeCount;
        [Header("Event Handlers for Genome Types")]
        private int scientistTypeCount;
        [Header("Event Handlers for Genome Types")]

        private int engineerTypeCount;
        [Header("Event Handlers for Genome Types")]
        private int explorerTypeCount;

        /// <summary>
        /// Raised by GetNumberOfGenomesPerCategory, each with the count of its type across both the
        /// captured and the selected lists.
        /// </summary>
        public EventHandler<int> GeneralistTypeEventHandler;
        public EventHandler<int> ScientistTypeEventHandler;
        public EventHandler<int> EngineerTypeEventHandler;
        public EventHandler<int> ExplorerTypeEventHandler;

        public GameObject cannotStartCloningObject;
        public Text cannotStartCloningText;

        [SerializeField]
        [Header("Dropdown and Filter")]
        private Dropdown genomeDropdown;
        public List <string> genomeLocalisationStrings;

        [SerializeField]
        private object [] localizationObjectArray = new object [1];

        [SerializeField]
        private Text lifespanText;
        
        #region Cloning Building Panel UI
        [Header("Cloning Building Panel UI")]
        [SerializeField]
        private GameObject batchStatusGameObject;
        [SerializeField]
        private Slider batchStatusSlider;
        [SerializeField]
        private TextMeshProUGUI uses;
        [SerializeField]
        private TextMeshProUGUI percentage;
        #endregion

        public void Initialise(bool isLoaded) {
            // Takes the manager from the scene reference controller, replacing any inspector
            // assignment.
            cloningManager = SceneReferenceController.SR.cloningManager;
        }

        /// <summary>
        /// Always opens the panel rather than flipping it, then rebuilds the genome list for the
        /// current type and refreshes the sequence figures.
        /// </summary>
        public void ToggleClonePanel () {
            cloningPanel.SetActive(true);
            cloneBatchingInProgressText.text = LocalizationManager.Localize("_StartCloningButtonText");
            PopulateFishInventory(currentSpecialistType);
            // On console builds the specimen start button gets focus, so controller navigation has
            // a starting point.
            if (VersionController.VC.isConsoleVersion == true) {
            SceneReferenceController.SR.persistantController.persistentEventSystem.SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole.geneticsSelectSpecimenStartingButton);
            }

            AddRemoveGenomeSharedFunctions();
            // Emergent events are kept from popping up over the open cloning panel.
            SceneReferenceController.SR.eventManager.emergentEventIsAllowedToPopUp = false;

            EvaluateCloningPanelState();
        }
        
        public void UpdateOpenGroup(int group)
        {
            // Rebuilds only when the changed group is the one on show, or when all groups are on
            // show (-1). It reloads the current group rather than the changed one, so the open
            // view stays the same.
            if (group == currentSpecialistType || currentSpecialistType == -1)
            {
                PopulateFishInventory(currentSpecialistType);
            }
        }

        public void ApplyDropdownFilter() {
            PopulateFishInventory(category);
        }
        
        public void PopulateFishInventory (int group = -1)
        {   
            // Stored first, so that a later dropdown change or hover exit returns to this group.
            category = group;
            // Option labels are localised again on each call. genomeLocalisationStrings needs at
            // least as many entries as the dropdown has options.
            for (int i = 0; i < genomeDropdown.options.Count; i++)
            {
                genomeDropdown.options[i].text = LocalizationManager.Localize(genomeLocalisationStrings[i]);
            }

            // The list is rebuilt only while the lab panel is open, but the start-cloning check
            // below runs either way.
            if (cloningLabPanel.activeSelf == true)
            {
                List<AnimalInstance> filteredList = new List<AnimalInstance>();
                var numberSpecialistTypes = Enum.GetValues(typeof(CrewSpecialistType)).Length;

                if (group > -1)
                {
                    // Filters by comparing the genome's specialist enum as an int with the group
                    // index, so group numbers must match the enum values of CrewSpecialistType.
                    filteredList = cloningManager.capturedAnimalList.Where(x => (int)x.animalDefinition.genomeData.genomeSpecialistType == group).ToList();
                    selectedFishGroupText.text = LocalizationManager.Localize("_XGenomesText", LocalizationManager.Localize("_" + (CrewSpecialistType)group));
                }
                else
                {
                    filteredList = cloningManager.capturedAnimalList.ToList();
                    selectedFishGroupText.text = LocalizationManager.Localize("_XGenomesText", LocalizationManager.Localize("_All"));
                }
                
                // The count is taken before sorting, which only reorders the list and never drops
                // items.
                genomeCount.text = filteredList.Count.ToString();
                fishInventoryBase.ClearInventory();
                fishInventoryBase.ResetAllHighlights();
                // Clears existing items and highlights before creating the new ones, so no stale
                // item remains selected.
                fishInventoryBase.CreateInventory (FilterFishList(filteredList));

                SetFishInventoryGroup(group);
            }

            CheckCanStartCloningButton();
        }

        /// <summary>
        /// Sorts by the dropdown index: 0 and 1 sort potency up and down, 2 and 3 sort uses, and 4
        /// and 5 sort mutation. Any other index returns the input list itself, unsorted. OrderBy is
        /// stable, so genomes with equal keys keep their captured order.
        /// </summary>
        public List<AnimalInstance> FilterFishList(List<AnimalInstance> list)
        {
            List<AnimalInstance> animalInstances = new List<AnimalInstance>(0);

            switch (genomeDropdown.value)
            {
                case 0:
                    animalInstances = list.OrderBy(x => x.animalDefinition.genomeData.GenomePotency).ToList();                                 
                    break;

                case 1:
                    animalInstances = list.OrderByDescending(x => x.animalDefinition.genomeData.GenomePotency).ToList();
                    break;

                case 2:
                    animalInstances = list.OrderBy(x => x.animalDefinition.genomeData.numberOfuses).ToList();
                    break;

                case 3:
                    animalInstances = list.OrderByDescending(x => x.animalDefinition.genomeData.numberOfuses).ToList();
                    break;
                    
                case 4:
                    animalInstances = list.OrderBy(x => x.animalDefinition.genomeData.Mutation).ToList();
                    break;

                case 5:
                    animalInstances = list.OrderByDescending(x => x.animalDefinition.genomeData.Mutation).ToList();
                    break;
                default:

                    animalInstances = list;                    
                break;
            }

            return animalInstances;
        }
        
        /// <summary>
        /// Shows only the button for the chosen group. Index group + 1 maps -1 to button 0, the
        /// "all" button, and group 0 to button 1. The list must hold at least group + 2 entries.
        /// </summary>
        public void SetFishInventoryGroup(int group) {
            currentSpecialistType = group;

            for (int i = 0; i < selectedFishCategoryButtonObjects.Count; i++)
            {
                selectedFishCategoryButtonObjects[i].SetActive(false);
            }
            selectedFishCategoryButtonObjects[group + 1].SetActive(true);
        }

        
        /// <summary>
        /// Resets the Cloning Building Screen UI
        /// </summary>
        public void ResetCloningScreen() {
            // Both the building panel and the cloning panel progress displays go back to zero
            // before the manager resets its state.
            batchStatusGameObject.SetActive(false);
            batchStatusSlider.value = 0;
            percentage.text = "0%";
            uses.text = "0/0";

            // Button 0 is the start state; SetCloningStartedUI switches to button 1 once cloning
            // begins.
            SetActiveCloningButton(0);
            cloneBatchingInProgressText.text = LocalizationManager.Localize("_StartCloningButtonText");
            fillImage.fillAmount = 0;
            cloningStatusImage.fillAmount = 0;

            cloningUsesText.text = "0/0";
            cloneBatchingPercentageText.text = "0%";

            // The manager is reset before the refreshes below, since every one of them reads the
            // manager's lists and figures.
            cloningManager.ResetCloning();

            UpdateSpecialistChanceList();
            PopulateBatchInventory();
            UpdateRemainingUses();
            PopulateFishInventory(currentSpecialistType);
            UpdateSlotsUsed();
            ShowLifespan();
            mutationsText.text = cloningManager.CalculateMutation().ToString();
            // Mutation is read as a percentage: a value of 35 gives a pie fill of 0.35.
            mutationPieImage.fillAmount = cloningManager.CalculateMutation()/100f;
            EvaluateCloningPanelState();          
        }

        public void CloseAllPanels()
        {
            menuController.menuControllerToolTip.HideTooltip();
            cloningLabPanel.SetActive(false);
        }

        /// <summary>
        /// Does nothing while a batch is being created, except re-evaluate the covers.
        /// </summary>
        public void AddGenomeToList(AnimalInstance animal)
        {
            if (cloningManager.creatingBatch == false)
            {
                // The limit is the unlocked slot count, not maxSlots. With 3 slots unlocked and 3
                // genomes selected, a fourth is refused with an alert.
                if (cloningManager.selectedAnimalList.Count >= cloningManager.CurrentUnlockedSlots)
                {
                    SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_GenomesExceedLimit"), OutcomePanels.Invalid);
                    EvaluateCloningPanelState();
                    return;
                }

                //adds special and also animal as a back up
                cloningManager.selectedGenomesList.Add(animal.animalDefinition.genomeData);
                cloningManager.selectedAnimalList.Add(animal);

                //remove from cloningManager capturedAnimalList
                cloningManager.capturedAnimalList.Remove(animal);

                // Uses are recalculated before the shared refresh, which displays remainingUses
                // and the sequence figures.
                cloningManager.CalculateNumberOfUses();
                AddRemoveGenomeSharedFunctions();
                SceneReferenceController.SR.gameAudioController.addGenomeToSequenceAudio.Play();
                EvaluateCloningPanelState();
            }
            else
            {
                EvaluateCloningPanelState();
            }
        }

        //Get a count of each type of Genome and raise the matching events.
        public void GetNumberOfGenomesPerCategory()
        {
            //get number of Generalist genomes
            generalistTypeCount = cloningManager.capturedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Generalist).Count() + cloningManager.selectedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Generalist).Count();

            scientistTypeCount = cloningManager.capturedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Scientist).Count() + cloningManager.selectedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Scientist).Count();

            //get number of Engineer genomes
            engineerTypeCount = cloningManager.capturedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Engineer).Count() + cloningManager.selectedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Engineer).Count();

            //get number of Explorer genomes
            explorerTypeCount = cloningManager.capturedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Explorer).Count() + cloningManager.selectedAnimalList.Where(x => x.animalDefinition.genomeData.genomeSpecialistType == CrewSpecialistType.Explorer).Count();

            //trigger events
            GeneralistTypeEventHandler?.Invoke(this, generalistTypeCount);
            ScientistTypeEventHandler?.Invoke(this, scientistTypeCount);
            EngineerTypeEventHandler?.Invoke(this, engineerTypeCount);
            ExplorerTypeEventHandler?.Invoke(this, explorerTypeCount);
        }

        /// <summary>
        /// Determines whether or not someone can start cloning when they have Genome/s in a Batch - Highlights button etc.
        /// </summary>
        public void CheckCanStartCloningButton()
        {
           
            // Checks run in priority order: an empty sequence first, then no remaining uses, then
            // zero chance of success. Only the first failing reason is shown; when all pass, the
            // blocking object is hidden.
            int count = SceneReferenceController.SR.cloningManager.selectedAnimalList.Count();

            if (count > 0)
            {
                //number of uses
                if (SceneReferenceController.SR.cloningManager.remainingUses <= 0)
                {
                    cannotStartCloningObject.SetActive(true);
                    cannotStartCloningText.text = "NO USES IN SEQUENCE";
                }
                else if (SceneReferenceController.SR.cloningManager.totalChanceOfSuccess <= 0)
                {
                    cannotStartCloningObject.SetActive(true);
                    cannotStartCloningText.text = "SEQUENCE REQUIRES POTENCY";
                }
                else
                {
                    cannotStartCloningObject.SetActive(false);
                }
                               
            }
            else
            {
                cannotStartCloningObject.SetActive(true);
                cannotStartCloningText.text = "NO GENOMES IN SEQUENCE";

            }
        }
        
        /// <summary>
        /// Mirrors AddGenomeToList. The animal goes back to the end of the captured list, so it
        /// appears at the end when no sort is chosen, and the animal and its genome data leave the
        /// selected lists.
        /// </summary>
        public void RemoveAnimal (AnimalInstance animalToReturn) {
            if (cloningManager.creatingBatch == false)
            {
                cloningManager.capturedAnimalList.Add(animalToReturn);
                cloningManager.selectedGenomesList.Remove(animalToReturn.animalDefinition.genomeData);
                cloningManager.selectedAnimalList.Remove(animalToReturn);                

                cloningManager.CalculateNumberOfUses();
                AddRemoveGenomeSharedFunctions();
                EvaluateCloningPanelState();
            }
            else 
            {
                EvaluateCloningPanelState();
            }
        }

        /// <summary>
        /// The common refresh after the selection changes. It updates mutation, uses, specialist
        /// chances, the batch slots, slot count, lifespan, the open genome group and the start
        /// check. The specialist chance list is refreshed before CheckCanStartCloningButton, which
        /// reads totalChanceOfSuccess.
        /// </summary>
        public void AddRemoveGenomeSharedFunctions()
        {
            mutationsText.text = cloningManager.CalculateMutation().ToString();
            mutationPieImage.fillAmount = cloningManager.CalculateMutation() /100f;

            UpdateRemainingUses();
            UpdateSpecialistChanceList();
            PopulateBatchInventory();
            UpdateSlotsUsed();
            ShowLifespan();
            UpdateOpenGroup(currentSpecialistType);
            CheckCanStartCloningButton();
        }

        public void UpdateSpecialistChanceList() {
            skillListInventory.inventoryBase.ClearInventory();

            List<SpecialistEffect> specialistEffectSelection = new List<SpecialistEffect>();

            // The effects come from the selected genomes only, and the same list feeds both the
            // skill list and the pie chart.
            specialistEffectSelection = cloningManager.GenomeSpecialistEffect(cloningManager.selectedGenomesList);

            skillListInventory.CreateInventory <SpecialistEffect>(specialistEffectSelection);

            chanceOfSuccessText.text = cloningManager.totalChanceOfSuccess.ToString() + "%";
            // The slider takes the raw percentage, so it assumes a range of 0 to 100.
            chanceOfSuccessSlider.value = cloningManager.totalChanceOfSuccess;

            ShowPieChart(specialistEffectSelection);

        }

        /// <summary>
        /// Leaves exactly one cloning button active. num must be a valid index into cloningButtons.
        /// </summary>
        public void SetActiveCloningButton(int num) {
            for (int i = 0; i < cloningButtons.Count; i++) {
                cloningButtons[i].SetActive(false);
            }
            cloningButtons[num].SetActive(true);
        }

        public void OnClickStartCloning() {

            cloningManager.StartCloning();
            EvaluateCloningPanelState();
        }

        /// <summary>
        /// Restarts only when a batch is in progress; otherwise it does nothing.
        /// </summary>
        public void CheckRestartCloning()
        {
            if (cloningManager.creatingBatch == true)
            {
                cloningManager.RestartCloning();
            }
        }

        public void SetCloningStartedUI () {
            // The first batching colour marks the cancel state of the return/cancel text.
            cancelReturnToCloningText.color = batchingTextColours[0];
            cancelReturnToCloningText.text = LocalizationManager.Localize("_CancelCloningText");
            UpdateCloneBatch();
            SetActiveCloningButton(1);
        }

        /// <summary>
        /// Updates the UI to show the Clone Batching progress
        /// </summary>
        /// <param name="currentCloneTime">The time so far for cloning as an int</param>
        /// <param name="tempTimeToClone">The total time the batch takes to clone</param>
        public void ShowBatchingStatus (int currentCloneTime, float tempTimeToClone) {

            localizationObjectArray[0] = currentCloneTime;
            // The remaining time is the total, truncated to an int, minus the elapsed time. A
            // total of 120.5 with 30 elapsed shows 90.
            cloneBatchingInProgressText.text = LocalizationManager.Localize("_CloneBatchingInProgressText", (int)tempTimeToClone - currentCloneTime);

            batchStatusGameObject.SetActive(true);
            localizationObjectArray[0] = null;
            // Dividing by the float total gives a fraction, which is then truncated to a whole
            // percent. 30 of 120 gives 25, so the fills become 0.25.
            int percentageFull = (int) ((currentCloneTime / tempTimeToClone) * 100);

            fillImage.fillAmount = percentageFull / 100f;
            batchStatusSlider.value = percentageFull;

            cloningStatusImage.fillAmount = percentageFull / 100f;

            cloneBatchingPercentageText.text = percentageFull.ToString() + "%";

            // Shown as remaining over total uses, for example "2/5".
            cloningUsesText.text = cloningManager.remainingUses.ToString() + "/" + cloningManager.numberOfUses.ToString();

            UpdateCloningBuildingUI(currentCloneTime, tempTimeToClone);
        }
        
        /// <summary>
        /// Used for Cloning Building panel UI updates
        /// </summary>
        /// <param name="cloneTime">The time so far for cloning</param>
        /// <param name="tempTime">The total time the batch takes to clone</param>
        private void UpdateCloningBuildingUI(int cloneTime, float tempTime)
        {
            // Uses the same truncated percentage as ShowBatchingStatus. The text comes from the
            // slider value, so it shows what the slider holds after any clamping to its range.
            int percentageFill = (int)((cloneTime / tempTime) * 100);
            batchStatusSlider.value = percentageFill;

            percentage.text = batchStatusSlider.value.ToString() + "%";
            uses.text = string.Format("{0}/{1}", cloningManager.remainingUses, cloningManager.numberOfUses);
        }

        public void CompleteBatching () {
            
            // The screen is reset before the completion notice appears, so the notice shows over
            // the emptied screen.
            ResetCloningScreen();
            // The completion notice stays up for 4.7 seconds and then hides itself.
            StartCoroutine(EnableDisableCloningBatchCompleteUI(4.7f));
        }

        public void CancelCloning () {
            // The manager cancels first, so the reset and the clone batch rebuild show the state
            // after cancelling.
            cloningManager.CancelBatch();  

            ResetCloningScreen();
            UpdateCloneBatch();
            EvaluateCloningPanelState();
        }

        public void PopulateBatchInventory()
        {
            List <object> animalList = new List<object>();
            for (var i = 0; i < cloningManager.selectedAnimalList.Count; i++) {
                animalList.Add(cloningManager.selectedAnimalList [i]);
            }
            // Pads with nulls up to maxSlots so the empty slots are drawn. Two selected animals
            // with maxSlots of 5 give two animal entries and three null ones. Nothing is padded
            // when the selection already reaches maxSlots.
            for (var i = cloningManager.selectedAnimalList.Count; i < cloningManager.maxSlots; i++) {
                animalList.Add(null);
            }
            selectedFishForBatchInventory.inventoryBase.ClearInventory();
            selectedFishForBatchInventory.inventoryBase.ResetAllHighlights();
            selectedFishForBatchInventory.CreateInventory <object>(animalList);
        }

        public void ShowPieChart(List<SpecialistEffect> specialistEffects)
        {
            valuesForChart = new float[specialistEffects.Count];

            for (var i = 0; i < specialistEffects.Count; i++)
            {
                valuesForChart[i] = specialistEffects[i].specialistChance;
            }

            specialistPieChartInventory.inventoryBase.ClearInventory();
            specialistPieChartInventory.CreateInventory <SpecialistEffect>(specialistEffects);
        }

        private void UpdateSlotsUsed() {
            // Shows selected animals against unlocked slots, for example "2 / 3".
            slotsUsedText.text = cloningManager.selectedAnimalList.Count.ToString() + " / " + cloningManager.CurrentUnlockedSlots.ToString();
        }

        public void UpdateRemainingUses() {
            remainingUsesText.text = cloningManager.remainingUses.ToString();
        }

        public void UpdateCloneBatch () {
            cloneBatchInventory.inventoryBase.ClearInventory();
            // Rebuilt from the manager's clonesToCreate list, so it reflects whatever the manager
            // holds at the time of the call.
            cloneBatchInventory.CreateInventory <CloneInfo>(cloningManager.clonesToCreate);
        }

        void ShowLifespan()
        {            
            float lifespan = SceneReferenceController.SR.geneticModificationController.CalculateCrewLifeSpan();
            // Any value of -1 or below is treated as no lifespan limit and shows the ageless text.
            if (lifespan > -1)
            {
                lifespanText.text = LocalizationManager.Localize("_LifespanDays", lifespan);
            }
            else
            {
                lifespanText.text = LocalizationManager.Localize("_AgelessCrew");
            }
        }

        IEnumerator EnableDisableCloningBatchCompleteUI(float timeShown)
        {
            cloningBatchCompleteUI.SetActive(true);
            
            // Uses scaled game time, so the notice stays up longer while the game is slowed or
            // paused.
            yield return new WaitForSeconds(timeShown);

            cloningBatchCompleteUI.SetActive(false);
        }

        /// <summary>
        /// Previews the count and label for a hovered category without changing category, so
        /// OnHoverExit can restore the chosen one. It counts only captured genomes, not the ones in
        /// the sequence.
        /// </summary>
        public void OnHoverEnter(int group)
        {
            int count = 0;
            if (group > -1)
            {
                count = cloningManager.capturedAnimalList.Where(x => (int)x.animalDefinition.genomeData.genomeSpecialistType == group).ToList().Count();
                selectedFishGroupText.text = LocalizationManager.Localize("_XGenomesText", LocalizationManager.Localize("_" + (CrewSpecialistType)group));
            }
            else
            {
                count = cloningManager.capturedAnimalList.Count();
                selectedFishGroupText.text = LocalizationManager.Localize("_XGenomesText", LocalizationManager.Localize("_All"));
            }
            
            genomeCount.text = count.ToString();
        }

        public void OnHoverExit()
        {
            int count = 0;
            // Restores the label and count for the category last set by PopulateFishInventory.
            if (category > -1)
            {
                count = cloningManager.capturedAnimalList.Where(x => (int)x.animalDefinition.genomeData.genomeSpecialistType == category).ToList().Count();
                selectedFishGroupText.text = LocalizationManager.Localize("_XGenomesText", LocalizationManager.Localize("_" + (CrewSpecialistType)category));
            }
            else
            {
                count = cloningManager.capturedAnimalList.Count();
                selectedFishGroupText.text = LocalizationManager.Localize("_XGenomesText", LocalizationManager.Localize("_All"));
            }

            genomeCount.text = count.ToString();
        }

        public void EvaluateCloningPanelState()
        {
            // Outside batching, a non-empty sequence opens the left and middle panels and the
            // begin button and keeps the right panel covered. An empty sequence covers the middle,
            // the right and the begin button.
            if (cloningManager.creatingBatch == false)
            {
                if (cloningManager.selectedGenomesList.Count > 0)
                {
                    leftPanelCover.SetActive(false);
                    middlePanelCover.SetActive(false);
                    rightPanelCover.SetActive(true);
                    beginCloneCover.SetActive(false);
                }
                else if (cloningManager.selectedGenomesList.Count <= 0)
                {
                    leftPanelCover.SetActive(false);
                    middlePanelCover.SetActive(true);
                    rightPanelCover.SetActive(true);
                    beginCloneCover.SetActive(true);
                }

                // A sequence with genomes still gets the begin button covered when it has no uses
                // left or no chance of success, matching the reasons shown by
                // CheckCanStartCloningButton.
                if (cloningManager.selectedAnimalList.Count() > 0)
                {
                    if (cloningManager.remainingUses <= 0)
                    {                        
                        beginCloneCover.gameObject.SetActive(true);
                        
                    }
                    else if (SceneReferenceController.SR.cloningManager.totalChanceOfSuccess <= 0)
                    {                                                
                        beginCloneCover.gameObject.SetActive(true);
                    }                     
                }
            }
            
            else
            {
                // While a batch is in progress, selection is locked by covering the left and
                // middle panels, and the right panel and begin area are uncovered.
                leftPanelCover.SetActive(true);
                middlePanelCover.SetActive(true);
                rightPanelCover.SetActive(false);
                beginCloneCover.SetActive(false);
            }
           
        }
    }
