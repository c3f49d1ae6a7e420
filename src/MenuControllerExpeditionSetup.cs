/*
 * Drives the expedition setup menu: it shows a chosen expedition's details, pairs it with an
 * exploration submarine, lets the player fill that submarine's crew roles, and launches the
 * expedition. OpenPanel selects the expedition and a submarine, subscribes the start button's
 * hover and select events, and starts a two-second UI refresh; ClosePanel undoes each of these, so
 * the two calls must be paired. UpdateExpeditionSetupUIValues rebuilds every text, image and crew
 * slot and then re-checks startability, and each crew change runs it again. The food and fuel
 * amounts are kept only as the text of their labels, which BeginExpedition and
 * CheckExpeditionStartable parse back into integers.
 */
using Assets.SimpleLocalization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

public class MenuControllerExpeditionSetup : MonoBehaviour
{
    [Header("Expedition Info Window")]
    [SerializeField] private Canvas biomeInfoCanvas;
    [SerializeField] private Canvas expeditionSetupCanvas;
    [SerializeField] private AquaticLifeResourceInventory biomeAquaticLifeInventory;
    [SerializeField] private BiomeResourceInventory biomeResourceInventory;

    [Header("Expedition Description Window UI Elements")]
    [SerializeField] private Text expenditionNameText;
    [SerializeField] private Text expeditionDescriptionText;
    [SerializeField] private Text expeditionDifficultyText;
    [SerializeField] private Text expeditionClassText;
    [SerializeField] private Image expeditionImage;

    [Header("Expedition Required Resources UI Elements")]
    [SerializeField] private Text requiredFuelNameText;
    /// <summary>
    /// These two labels hold the food and fuel amounts as plain integer text; BeginExpedition and
    /// CheckExpeditionStartable read them with int.Parse, so they must have been filled by
    /// UpdateExpeditionSetupUIValues first.
    /// </summary>
    [SerializeField] private Text assignedFoodAmmountText;
    [SerializeField] private Text assignedFuelAmmountText;

    [Header("Expedition Chance UI Elements")]
    [SerializeField] private Text chanceOfSuccessText;
    [SerializeField] private Text timeToCompleteText;
    [SerializeField] private Image successRateSliderImage;
    [SerializeField] private Image completionTimeSliderImage;

    [Header("Expedition Send Sub Button")]
    [SerializeField] private Text startExpeditionButtonButtonText;
    [SerializeField] private Image startExpeditionButtonButtonBackgroundImage;
    [SerializeField] private Button startExpeditionButton;
    [SerializeField] private SharedButtonBehaviour startExpeditionButtonBehaviour;

    [Header("Expedition Crew Assignment")]
    [SerializeField] private Canvas expeditionCrewAssignmentCanvas;
    [SerializeField] private ExternalCrewListingInventory externalCrewListingInventory;
    /// <summary>
    /// One UI slot per submarine role, matched by index; it needs at least as many entries as the
    /// submarine has roles.
    /// </summary>
    [SerializeField] private List<InternalCrewAssignment> internalCrewSlots = new List<InternalCrewAssignment>(0);

    [Header("Expedition Type Images")]
    [SerializeField] private Sprite habitatImage;
    [SerializeField] private Sprite volcanicBiomeImage;
    [SerializeField] private Sprite seaGrassDunesBiomeImage;
    [SerializeField] private Sprite kelpForestBiomeImage;
    [SerializeField] private Sprite darkGlowsBiomeImage;
    [SerializeField] private Sprite coralReefBiomeImage;
    [SerializeField] private Sprite bassaltColumnsBiomeImage;

    [Header("Colors")]
    [SerializeField] private Color lockedRed;
    [SerializeField] private Color unlockedGray;

    [HideInInspector] public ExpeditionObject selectedExpeditionObject;
    /// <summary>
    /// Null when no exploration submarine is free; most crew and start paths stop or show a notice
    /// in that case.
    /// </summary>
    [HideInInspector] public ControllableUnit selectedSubmarine;

    [Header("Expedition Chance Of Success Weights")]
    [SerializeField, Range(0, 1)] private float crewSuccessWeight = 0.2f;
    [SerializeField, Range(0, 1)] private float foodSuccessWeight = 0.1f;
    [SerializeField, Range(0, 1)] private float fuelSuccessWeight = 0.1f;
    [SerializeField, Range(0, 1)] private float distanceSuccessWeight = 0.6f;

    [Header("Max Resources")]
    [SerializeField]
    private int maxDistance = 2048;
    [SerializeField]
    private int maxCrew = 2;
    [SerializeField]
    private int maxFood = 10;
    [SerializeField]
    private int maxFuel = 10;

    /// <summary>
    /// The role that AssignCrewToSubmarine fills next; set only by OpenAllCrewPanel.
    /// </summary>
    private BuildingRole submarineRoleToFill;

    public void OpenPanel(ExpeditionObject expeditionObject)
    {
        // If the previously selected submarine is not out on an expedition, its crew links are
        // cleared so that switching expeditions does not leave crew tied to a submarine that will
        // not be sent.
        selectedExpeditionObject = expeditionObject;

        if (selectedSubmarine != null && !selectedSubmarine.explorationSubmarineModule.expeditionActive)
        {
            selectedSubmarine.explorationSubmarineModule.ClearCrewReferances();
            selectedSubmarine = null;
        }

        // An expedition that already has a submarine keeps it; otherwise the first free
        // exploration submarine is taken and linked to this expedition, and its roles are set up
        // so the crew slots have something to show.
        if (selectedExpeditionObject.SubAssigned)
        {
            selectedSubmarine = selectedExpeditionObject.AssignedSub;
        }
        else
        {
            selectedSubmarine = SceneReferenceController.SR.controllableUnitManager.GetAvailableSubmarine(SubmarineType.Exploration);

            if (selectedSubmarine != null)
            {
                selectedSubmarine.explorationSubmarineModule.expeditionObjectReferance = expeditionObject;
                selectedSubmarine.explorationSubmarineModule.SetUpSubmarineRoles();
            }
        }

        // Refreshes the completion bar and time text now and then every two seconds until
        // ClosePanel cancels it.
        InvokeRepeating(nameof(UpdatingUI), 0f, 2f);

        // AddListener does not merge duplicates, so opening twice without closing would register
        // these handlers twice and run BeginExpedition twice for one select.
        startExpeditionButtonBehaviour.OnPointerEnterEvent.AddListener(SendSubButtonHovered);
        startExpeditionButtonBehaviour.OnSelectEvent.AddListener(BeginExpedition);

        // The biome inventory panel is only meaningful when the destination is a biome.
        biomeInfoCanvas.enabled = selectedExpeditionObject.destinationBiomeScriptableObject != null;
        expeditionSetupCanvas.enabled = true;
        UpdateExpeditionSetupUIValues();
    }

    public void ClosePanel()
    {
        CancelInvoke(nameof(UpdatingUI));

        startExpeditionButtonBehaviour.OnPointerEnterEvent.RemoveListener(SendSubButtonHovered);
        startExpeditionButtonBehaviour.OnSelectEvent.RemoveListener(BeginExpedition);

        // A submarine that has already left keeps its crew and expedition link; only an unsent one
        // is released.
        if (selectedSubmarine != null && !selectedSubmarine.explorationSubmarineModule.expeditionActive)
        {
            selectedSubmarine.explorationSubmarineModule.ClearCrewReferances();
            selectedSubmarine.explorationSubmarineModule.expeditionObjectReferance = null;
        }

        SceneReferenceController.SR.menuController.menuControllerExploration.DeselectAllExpeditionItems();
        biomeInfoCanvas.enabled = false;
        expeditionSetupCanvas.enabled = false;
        expeditionCrewAssignmentCanvas.enabled = false;
        selectedExpeditionObject = null;
        selectedSubmarine = null;
    }

    private void SendSubButtonHovered()
    {
        // Runs on hover and also at the end of every UI rebuild, so the button shows the first
        // failing reason as soon as anything changes.
        CheckExpeditionStartable(out bool startable, out string info);

        startExpeditionButton.interactable = startable;
        startExpeditionButtonButtonText.text = LocalizationManager.Localize(info);

        if (startable)
            startExpeditionButtonButtonBackgroundImage.color = unlockedGray;
        else
            startExpeditionButtonButtonBackgroundImage.color = lockedRed;
    }

    /// <summary>
    /// Raised after the submarine has been sent, once the resources and crew have been taken.
    /// </summary>
    public event EventHandler onExpeditionStarted;

    public void UpdateExpeditionSetupUIValues()
    {
        if (selectedExpeditionObject.destinationBiomeScriptableObject != null)
        {
            UpdateBiomeInformationPanelUIValues();
        }

        expenditionNameText.text = LocalizationManager.Localize(selectedExpeditionObject.ExpeditionNameKey);

        expeditionDescriptionText.text = LocalizationManager.Localize(selectedExpeditionObject.ExpeditionDescriptionKey);

        chanceOfSuccessText.text = selectedExpeditionObject.ChanceOfSuccess.ToString() + "%";
        successRateSliderImage.fillAmount = selectedExpeditionObject.ChanceOfSuccess / 100f;

        // Food is five units per filled crew role; for example two filled roles give "10". With no
        // submarine the amount is "0".
        assignedFoodAmmountText.text = selectedSubmarine == null ? 0.ToString() : (selectedSubmarine.explorationSubmarineModule.submarineRoles.Where(x => x.crewMemberInRole != null).ToList().Count * 5).ToString();

        // The fuel amount scales with distance against maxDistance and is clamped to 1..10; a
        // distance of 0 gives 1 and a distance of 4096 against the default 2048 gives 10.
        assignedFuelAmmountText.text = Mathf.Clamp((int)(selectedExpeditionObject.DistanceToCover / maxDistance * 10f), 1, 10).ToString();

        requiredFuelNameText.text = LocalizationManager.Localize(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(ResourceType.Coal, false)].localizationKey);

        // A difficulty outside 1..5 matches no case and leaves the previous expedition's text in
        // place.
        switch (selectedExpeditionObject.ExpeditionDifficulty)
        {
            case 1:
                expeditionDifficultyText.text = string.Format("{0}: {1}", LocalizationManager.Localize("_ExpeditionDifficultyText"), "* - - - -");
                break;
            case 2:
                expeditionDifficultyText.text = string.Format("{0}: {1}", LocalizationManager.Localize("_ExpeditionDifficultyText"), "* * - - -");
                break;
            case 3:
                expeditionDifficultyText.text = string.Format("{0}: {1}", LocalizationManager.Localize("_ExpeditionDifficultyText"), "* * * - -");
                break;
            case 4:
                expeditionDifficultyText.text = string.Format("{0}: {1}", LocalizationManager.Localize("_ExpeditionDifficultyText"), "* * * * -");
                break;
            case 5:
                expeditionDifficultyText.text = string.Format("{0}: {1}", LocalizationManager.Localize("_ExpeditionDifficultyText"), "* * * * *");
                break;
        }

        // Only biome expeditions have a class; the text is cleared for every other destination
        // type so an earlier class does not linger.
        if (selectedExpeditionObject.expeditionDestinationObjectType == ExpeditionDestinationObjectType.Biome)
        {
            switch (selectedExpeditionObject.expeditionClass)
            {
                case ExpeditionClass.Ancient:
                    expeditionClassText.text = string.Format("{0}: {1}", LocalizationManager.Localize("_ExpeditionClassText"), LocalizationManager.Localize("_ExpeditionClassAncient"));
                    break;
                case ExpeditionClass.Bio:
                    expeditionClassText.text = string.Format("{0}: {1}", LocalizationManager.Localize("_ExpeditionClassText"), LocalizationManager.Localize("_ExpeditionClassBio"));
                    break;
                case ExpeditionClass.Tech:
                    expeditionClassText.text = string.Format("{0}: {1}", LocalizationManager.Localize("_ExpeditionClassText"), LocalizationManager.Localize("_ExpeditionClassTech"));
                    break;
            }
        }
        else
        {
            expeditionClassText.text = "";
        }

        switch (selectedExpeditionObject.expeditionDestinationObjectType)
        {
            case ExpeditionDestinationObjectType.Biome:
                // A biome type not listed here, or a null resource or point-of-interest sprite
                // below, keeps whatever sprite was shown before.
                switch (selectedExpeditionObject.destinationBiomeScriptableObject.biomeType)
                {
                    case BiomeTypes.BasaltColumns:
                        expeditionImage.sprite = bassaltColumnsBiomeImage;
                        break;

                    case BiomeTypes.CoralReef:
                        expeditionImage.sprite = coralReefBiomeImage; 
                        break;

                    case BiomeTypes.DarkGlows:
                        expeditionImage.sprite = darkGlowsBiomeImage; 
                        break;

                    case BiomeTypes.KelpForest:
                        expeditionImage.sprite = kelpForestBiomeImage; 
                        break;

                    case BiomeTypes.SeaGrassDunes:
                        expeditionImage.sprite = seaGrassDunesBiomeImage; 
                        break;

                    case BiomeTypes.Volcanic:
                        expeditionImage.sprite = volcanicBiomeImage; 
                        break;
                }
                break;

            case ExpeditionDestinationObjectType.Habitat:
                expeditionImage.sprite = habitatImage;
                break;

            case ExpeditionDestinationObjectType.LargeResouceDeposit:
                // The prefab list is indexed through the manager's lookup for the destination's
                // resource type, and the prefab's clicked sprite is shown.
                Sprite resourcePrefabSprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetResourceListIndex(selectedExpeditionObject.destinationResource.resourceType)].resourceClickedSprite;

                if (resourcePrefabSprite != null)
                {
                    expeditionImage.sprite = resourcePrefabSprite;
                }
                break;

            case ExpeditionDestinationObjectType.PointOfInterest:
                Sprite pointOfInterestSprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.pointOfInterestPrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetPOIListIndex(selectedExpeditionObject.destinationPointOfInterest.pointOfInterestType)].pointOfInterestSprite;

                if (pointOfInterestSprite != null)
                {
                    expeditionImage.sprite = pointOfInterestSprite;
                }
                break;
        }

        // Without a submarine there are no roles to show, so every slot is hidden and marked
        // unassigned.
        if (selectedSubmarine != null)
        {
            UpdateBuildingCrewInternalScrollView();
        }
        else
        {
            for (int i = 0; i < internalCrewSlots.Count; i++)
            {
                internalCrewSlots[i].DeactivateCrewSlots();
                internalCrewSlots[i].isAssigned = false;
            }
        }

        // Refreshes the bar at once instead of waiting for the next repeating call.
        UpdatingUI();

        SendSubButtonHovered();
    }

    private void UpdateBiomeInformationPanelUIValues()
    {
        // Both inventories are cleared before they are refilled, so entries from the previous
        // biome do not remain.
        biomeAquaticLifeInventory.inventoryBase.ClearInventory();
        biomeResourceInventory.inventoryBase.ClearInventory();

        biomeAquaticLifeInventory.CreateInventory<MenuControllerBiome.SpeciesInfo>(selectedExpeditionObject.destinationBiomeScriptableObject.UnlockedSpeciesInfos);

        biomeResourceInventory.selectedBiomeReferance = selectedExpeditionObject.destinationBiomeScriptableObject;

        // The resource inventory is given the biome reference before it is built from the biome's
        // total resource amounts.
        biomeResourceInventory.CreateInventory<ResourceCapacity>(selectedExpeditionObject.destinationBiomeScriptableObject.totalResourceAmount);
    }

    /// <summary>
    /// Runs when the start button is selected and checks again, because a select can arrive without
    /// a fresh hover. On failure it shows the reason and plays the invalid sound; on success it
    /// takes food and fuel, suspends the assigned crew and hands the submarine to the exploration
    /// manager.
    /// </summary>
    private void BeginExpedition()
    {
        CheckExpeditionStartable(out bool startable, out string info);
        if (!startable)
        {
            startExpeditionButtonButtonText.text = LocalizationManager.Localize(info);
            SceneReferenceController.SR.gameAudioController.invalidBuildingPlacementAudio.Play();
            return;
        }

        SceneReferenceController.SR.gameAudioController.beginExpeditionAudio.Play();

        expeditionCrewAssignmentCanvas.enabled = false;
        // The amounts are read back from the labels set by UpdateExpeditionSetupUIValues, so the
        // amount taken is the amount shown.
        int foodToTake = int.Parse(assignedFoodAmmountText.text);
        int fuelToTake = int.Parse(assignedFuelAmmountText.text);

        // The deduction falls back to a second slot when the first holds less than the amount
        // needed. In that case the first slot is emptied and the remainder comes from the second
        // slot.
        if (SceneReferenceController.SR.resourceController.allResources[1] < foodToTake)
        {
            SceneReferenceController.SR.resourceController.allResources[18] -= foodToTake - SceneReferenceController.SR.resourceController.allResources[1];
            SceneReferenceController.SR.resourceController.allResources[1] = 0;
        }
        else
        {
            SceneReferenceController.SR.resourceController.allResources[1] -= foodToTake;
        }
        // Fuel comes from a single slot; CheckExpeditionStartable has already checked that this
        // slot holds at least this amount.
        SceneReferenceController.SR.resourceController.allResources[3] -= fuelToTake;

        // Each crew member in a filled role is suspended before departure; empty roles are
        // skipped.
        for (int j = 0; j < selectedSubmarine.explorationSubmarineModule.submarineRoles.Count; j++)
        {
            if (selectedSubmarine.explorationSubmarineModule.submarineRoles[j].crewMemberInRole != null)
            {
                SceneReferenceController.SR.crewManager.SuspendCrew(selectedSubmarine.explorationSubmarineModule.submarineRoles[j].crewMemberInRole);
            }
        }

        SceneReferenceController.SR.explorationManager.SendSubOnExpedition(selectedSubmarine, selectedExpeditionObject);

        onExpeditionStarted?.Invoke(this, EventArgs.Empty);
    }

    private void UpdatingUI()
    {
        // The fill comes from the exploration manager's journey percentage for the selected
        // submarine.
        completionTimeSliderImage.fillAmount = SceneReferenceController.SR.explorationManager.CalculateExplorationSubJourneyPercentage(selectedSubmarine);
        timeToCompleteText.text = LocalizationManager.Localize("_POITimeToCompleteText", selectedExpeditionObject.TimeToCompleteDays.ToString() + " Days");
    }

    /// <summary>
    /// Tests the conditions in a fixed order and stops at the first failure, so only one reason is
    /// reported. The info value is a localization key, apart from the developer quick-explore
    /// marker and the empty string for a missing expedition.
    /// </summary>
    private void CheckExpeditionStartable(out bool startable, out string info)
    {
        // Developer quick explore skips every later check, including the submarine and resource
        // checks.
        if (SceneReferenceController.SR.explorationManager.isDevQuickExplore)
        {
            startable = true;
            info = "DevQuickExplore";
            return;
        }

        if (selectedExpeditionObject == null)
        {
            startable = false;
            info = "";
            return;
        }

        if (selectedSubmarine == null)
        {
            startable = false;
            info = "_NoExplorationSubsText";
            return;
        }

        if (selectedSubmarine.explorationSubmarineModule.expeditionActive)
        {
            startable = false;
            info = "_ExpeditionActive";
            return;
        }

        if (selectedExpeditionObject.destinationBiomeScriptableObject != null)
        {
            // A biome whose unlock amount has reached 3 counts as fully explored and cannot be
            // sent to again.
            if (selectedExpeditionObject.destinationBiomeScriptableObject.biomeUnlockAmount >= 3)
            {
                startable = false;
                info = "_BiomeFullyExploredText";
                return;
            }
        }

        // Food is measured with TotalFoodCount, which matches the two-slot deduction in
        // BeginExpedition, while fuel is measured only in the slot it is taken from.
        if (SceneReferenceController.SR.resourceController.TotalFoodCount() < int.Parse(assignedFoodAmmountText.text) || SceneReferenceController.SR.resourceController.allResources[3] < int.Parse(assignedFuelAmmountText.text))
        {
            startable = false;
            info = "_NotEnoughResources";
            return;
        }

        // At least one role must be filled; the submarine's roles do not all need crew.
        if (selectedSubmarine.explorationSubmarineModule.submarineRoles.Where(x => x.crewMemberInRole != null).ToList().Count < 1)
        {
            startable = false;
            info = "_NoCrewAssignedText";
            return;
        }

        startable = true;
        info = "_ExplorationSearchAllText";
        return;
    }

    /// <summary>
    /// Fills the role chosen by the last OpenAllCrewPanel call, so that call must come first. It
    /// then looks for the first empty role: with roles [filled, empty] the index is 1 and the list
    /// reopens for that role; with no empty role the crew list closes.
    /// </summary>
    public void AssignCrewToSubmarine(Crew crew)
    {
        submarineRoleToFill.submarineModule = selectedSubmarine;
        submarineRoleToFill.AssignCrewToRole(crew, false);

        // Rebuilding here updates the slots and the food amount, which depends on the number of
        // filled roles, before the next role is chosen.
        UpdateExpeditionSetupUIValues();

        int index = -1;

        for(int i = 0; i < selectedSubmarine.explorationSubmarineModule.submarineRoles.Count; i++)
        {
            if (selectedSubmarine.explorationSubmarineModule.submarineRoles[i].crewMemberInRole == null)
            {
                index = i;
                break;
            }
        }

        if(index == -1)
        {
            expeditionCrewAssignmentCanvas.enabled = false;
            return;
        }

        OpenAllCrewPanel(selectedSubmarine.explorationSubmarineModule.submarineRoles[index]);
    }

    /// <summary>
    /// Takes a role index into the submarine's role list; nothing changes while an expedition is
    /// active.
    /// </summary>
    public void RemoveCrewFromSubmarine(int delegateCrewIndex)
    {
        if(selectedSubmarine.explorationSubmarineModule.expeditionActive == true)
        {
            return;
        }

        selectedSubmarine.explorationSubmarineModule.submarineRoles[delegateCrewIndex].RemoveCrewFromRole(false, true);

        UpdateExpeditionSetupUIValues();

        // If the crew list is open, it is aimed at the role just freed and rebuilt, so the removed
        // crew member shows up again.
        if (expeditionCrewAssignmentCanvas.enabled)
        {
            OpenAllCrewPanel(selectedSubmarine.explorationSubmarineModule.submarineRoles[delegateCrewIndex]);
        }
    }

    public void OpenAllCrewPanel(BuildingRole selectedSubRole)
    {
        if (selectedSubmarine.explorationSubmarineModule.expeditionActive == true)
        {
            return;
        }

        // Remembers the role so that the next AssignCrewToSubmarine call knows where to place the
        // chosen crew member.
        submarineRoleToFill = selectedSubRole;
        expeditionCrewAssignmentCanvas.enabled = true;

        BuildAvailableCrewInventory();
    }

    /// <summary>
    /// Lists crew who are not already on this submarine, are not incapacitated, hold no submarine
    /// role and match the role's required specialist type.
    /// </summary>
    private void BuildAvailableCrewInventory()
    {
        List<Crew> availableCrew = new List<Crew>();
        List<Crew> inSubCrew = new List<Crew>();
        externalCrewListingInventory.inventoryBase.ClearInventory();

        for (int j = 0; j < selectedSubmarine.explorationSubmarineModule.submarineRoles.Count; j++)
        {
            if (selectedSubmarine.explorationSubmarineModule.submarineRoles[j].crewMemberInRole != null)
            {
                inSubCrew.Add(selectedSubmarine.explorationSubmarineModule.submarineRoles[j].crewMemberInRole);
            }
        }

        for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
        {
            if (!inSubCrew.Contains(SceneReferenceController.SR.crewManager.allCrew[i]) &&
                !SceneReferenceController.SR.crewManager.allCrew[i].IsCrewMemberIncapacitated &&
                SceneReferenceController.SR.crewManager.allCrew[i].crewSubmarineRole == null &&
                SceneReferenceController.SR.crewManager.allCrew[i].crewSpecialistType == submarineRoleToFill.specialistTypeRequired)
                {
                    availableCrew.Add(SceneReferenceController.SR.crewManager.allCrew[i]);
                }
        }

        // Ordering by a boolean in descending order puts true first. Every listed crew member
        // already has no submarine role, so this moves those without a workplace role to the top,
        // and the stable sort keeps crew manager order within each group.
        availableCrew = availableCrew.OrderByDescending(x => x.crewWorkplaceRole == null && x.crewSubmarineRole == null).ToList();

        externalCrewListingInventory.CreateInventory<Crew>(availableCrew);
    }

    /// <summary>
    /// Slot i shows role i; slots beyond the role count are hidden and marked unassigned so a
    /// submarine with fewer roles shows no leftover entries.
    /// </summary>
    private void UpdateBuildingCrewInternalScrollView()
    {
        List<BuildingRole> buildingRoles = selectedSubmarine.explorationSubmarineModule.submarineRoles;

        for (int i = 0; i < buildingRoles.Count; i++)
        {
            internalCrewSlots[i].ChangeCrewSlots(ref buildingRoles, i);
        }

        for (int j = buildingRoles.Count; j < internalCrewSlots.Count; j++)
        {
            internalCrewSlots[j].DeactivateCrewSlots();
            internalCrewSlots[j].isAssigned = false;
        }
    }
}
