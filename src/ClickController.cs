/*
 * Turns pointer input into hover highlighting, selection and orders for controllable units in the
 * game scene. Each frame while the player camera is active, UpdateRaycasts copies the input
 * controller's primary ray, records whether the pointer is over UI, and moves the hover highlight
 * between clickable objects. The click handlers reuse that shared ray, the pointer-over-UI flag
 * and raycastHitAll. Left clicks complete a path being drawn, select a building, resource, unit or
 * animal, or clear the selection; right clicks cancel path drawing and give the selected unit a
 * move, mine, capture or repair order. Selection is kept in the clicked* fields, and the selection
 * menu is refreshed through its currentPanelUpdate delegate, which the select and deselect code
 * sets or clears.
 */
using System.Collections;
using System.Collections.Generic;
using _GameAssets_.Scripts;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour that holds the scene's current selection and hover state; Initialise comes from
/// the IInitialise interface.
/// </summary>
public class ClickController : MonoBehaviour, IInitialise
{
    [Header("General References")]
    [SerializeField] private PathController pathController;
    [SerializeField] private ControllableUnitManager controllableUnitManager;
    [SerializeField] private CrewManager crewManager;
    [SerializeField] private PowerManager powerManager;
    [SerializeField] private LensController lensController;
    [SerializeField] private ObjectPlacement objectPlacement;
    [SerializeField] private InputController inputController;

    [Header("Player")]
    public GameObject playerCamera;

    [Header("Clicked")]
    public ClickableObject clickedObject;
    /// <summary>
    /// The object last given Select() by LeftClickClickableObject, kept so it can be given
    /// Deselect() before the next object is selected.
    /// </summary>
    public ClickableObject previouslyClickedObject;
    /// <summary>
    /// The building of the current selection; a click on a tunnel connection is stored as the
    /// building that owns that connection.
    /// </summary>
    public BuildingModule clickedBuildingModule;
    public BuildingModule clickedBuildingModuleWithinStack;
    public BuildingModule clickedStackBuildingModule;
    /// <summary>
    /// BuildingModule found on or above the last clicked collider, set just before path placement
    /// or selection; null when the hit has no building above it, such as terrain.
    /// </summary>
    public BuildingModule raycastHitBuildingModule;

    [Header("Drones and Wildlife")]
    public ControllableUnit clickedControllableUnit;
    public AnimalDefinition clickedAnimal;
    Drone clickedDrone;
    public Resource clickedResource;
    public PointOfInterest clickedPointOfInterest;
    /// <summary>
    /// Gains the clicked unit only while isMultiSelecting is true; any single unit click clears the
    /// list.
    /// </summary>
    public List<ControllableUnit> clickedCrewMembers = new List<ControllableUnit>();

    /// <summary>
    /// Kept exclusive with clickedOxygenGenerator: selecting one kind of generator nulls the other,
    /// and ClearClickedGenerators nulls both on every clickable selection.
    /// </summary>
    public BuildingModule clickedPowerGenerator;
    [HideInInspector] public BuildingModule clickedOxygenGenerator;
    [HideInInspector] public BuildingModule clickedVehicleManufacturingModule;
    [HideInInspector] public BuildingModule clickedSonarModule;
    [HideInInspector] public BuildingModule clickedSonarTowerModule;

    [HideInInspector] public Crew clickedCrew;

    public BuildingModule clickedLight;

    [Header("Cursor")]
    public Texture2D cursorNormal;
    public Texture2D cursorInvalid;
    public Texture2D cursorAssignToBuilding;
    public Texture2D cursorCannotAssignToBuilding;
    public Texture2D currentCursor;

    [Header("Layers")]
    public LayerMask terrainBuildingClickableLayerMask;
    public LayerMask terrainLayerMask;
    public LayerMask buildingVolumeAndClickableObjectLayerMask;
    public LayerMask terrainBuildingLayerMask;

    public LayerMask crewLayerMask;

    [Header("Multi Selection")]
    public Vector3 selectionBoxStartPosition = Vector3.zero;
    public Vector3 selectionBoxEndPosition = Vector3.zero;
    public Rect selectionBoxRect = new Rect(0, 0, 0, 0);

    [Header("Event Systems")]
    public EventSystem m_EventSystem;

    public Image selectionBoxImage;
    public RectTransform selectionBoxImageRectTransform;

    public bool isClickDragging;
    public bool isMultiSelecting;
    public bool isMultiSelectAvilable;

    /// <summary>
    /// Shared hit result, overwritten by each raycast here and in the click handlers, so each
    /// handler reads whatever cast ran last.
    /// </summary>
    public RaycastHit raycastHitAll, raycastHitTerrain;
    /// <summary>
    /// Copied from the input controller in UpdateRaycasts; it is not refreshed while an object is
    /// being placed or while the camera is inactive.
    /// </summary>
    public Ray ray;

    public bool isCyclingFLoors;
    public int floorIndex;

    public GameObject clickMarker;
    public Animator clickMarkerAnimator;


    [Header("Highlight")]
    private ClickableObject hoveredObject;

    private ClickableObject previouslyHoveredObject;
    public BuildingModule hoveredBuildingModule;

    [Header("NavMesh Surface ")]
    public NavMeshSurface navMeshSurface;

    /// <summary>
    /// Refreshed only in UpdateRaycasts, so click handlers see the value from the most recent
    /// frame.
    /// </summary>
    private bool pointerOnUI;
    /// <summary>
    /// Instance ID of the GameObject last under the cursor; -1 means none and forces a fresh
    /// component lookup on the next hit.
    /// </summary>
    public int previousBuildingInstanceID = -1;


    /// <summary>
    /// Sets initial uneditable variables
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        // Multi-select starts off but allowed; the NavMesh surface is rebuilt each time this runs,
        // whether or not the game was loaded.
        isMultiSelecting = false;
        isMultiSelectAvilable = true;
        navMeshSurface.BuildNavMesh();

    }

    /// <summary>
    /// While the camera is active update the raycasts under the cursor
    /// </summary>
    private void Update()
    {
        // Hover and ray updates pause while the player camera object is inactive, but the selected
        // unit's path line is still refreshed every frame.
        if (playerCamera.activeSelf)
        {
            UpdateRaycasts();
        }

        if (clickedControllableUnit != null)
        {
            clickedControllableUnit.UpdatePathLineRenderer();
        }
    }


    /// <summary>
    /// Right mouse button click
    /// </summary>
    public void Action_RightClickDown()
    {
        // Any right click first drops path placement and the path being drawn, even when no unit
        // is selected and nothing else happens.
        CancelPlacingPath();
        pathController.CancelDrawingPath(true);

        if (clickedControllableUnit != null)
        {
            // Buildings and clickables are tried first; terrain is tried only when that cast
            // misses, so a clickable hit that matches no branch below gives no order at all.
            if (Physics.Raycast(ray, out raycastHitAll, 1000f, buildingVolumeAndClickableObjectLayerMask))
            {
                BuildingModule currentBuildingModule = raycastHitAll.collider.GetComponentInParent<BuildingModule>();

                // Any unit is sent to a tagged resource's position; only a mining drone also gets
                // a new mining target.
                if (raycastHitAll.collider.CompareTag("Resource"))
                {
                    clickedControllableUnit.controllableUnitManager.ClickToMoveSubmarine(clickedControllableUnit,
                        raycastHitAll.collider.gameObject.transform.position);

                    if (clickedControllableUnit.submarineType == SubmarineType.MiningDrone)
                    {
                        Resource raycastResource = raycastHitAll.collider.gameObject.GetComponentInParent<Resource>();

                        // Choosing a different resource type than the current target marks the
                        // choice as player-set and stops the drone's search for a specific
                        // resource.
                        if (clickedControllableUnit.miningSubmarineModule.targetResourceToMine.resourceType !=
                            raycastResource.resourceType)
                        {
                            clickedControllableUnit.miningSubmarineModule.hasPlayerSetResource = true;
                            clickedControllableUnit.miningSubmarineModule.searchingForSpecificResource = false;
                        }

                        // Replaces the target even when the type is unchanged, so the drone mines
                        // the clicked deposit.
                        clickedControllableUnit.miningSubmarineModule.targetResourceToMine =
                            raycastHitAll.collider.gameObject.GetComponentInParent<Resource>();
                        // Calls SetResourceLens with -1 after retargeting, then returns so no
                        // click marker is played.
                        lensController.SetResourceLens(-1);

                        return;
                    }
                }
                else if (raycastHitAll.collider.tag == "Fish")
                {
                    // Capture is only ordered for a hunting unit (submarine type NULL) with no fish
                    // locked in yet.
                    if (clickedControllableUnit.submarineType == SubmarineType.NULL &&
                        !clickedControllableUnit.huntingSubmarineModule.targetFishLockedIn)
                    {
                        // Sets the target animal's pooled object to the clicked fish, flags a
                        // capture of that specific animal and starts the shared capture logic on
                        // the hunting module.
                        clickedControllableUnit.huntingSubmarineModule.targetAnimal.animalObject =raycastHitAll.collider.gameObject.GetComponentInParent<ObjectToPool>();
                        clickedControllableUnit.huntingSubmarineModule.capturingSpecificAnimal = true;
                        clickedControllableUnit.huntingSubmarineModule.SetCaptureAnimalSharedFunctionality(
                            clickedControllableUnit.huntingSubmarineModule.targetAnimal);

                        return;
                    }
                }
                else if (currentBuildingModule != null && currentBuildingModule.currentBuildingIntegrityState ==
                         BuildingModule.BuildingIntegrityState.Damaged &&
                         clickedControllableUnit.submarineType == SubmarineType.ConstructionDrone)
                {
                    clickedControllableUnit.controllableUnitManager.ClickToMoveSubmarine(clickedControllableUnit,
                        currentBuildingModule.gameObject.transform.position);
                    clickedControllableUnit.targetBuildingModule = currentBuildingModule;

                    return;
                }
            }
            else if (Physics.Raycast(ray, out raycastHitAll, 1000f, terrainLayerMask))
            {
                if (clickedControllableUnit.CurrentState ==
                    SceneReferenceController.SR.controllableUnitManager.controllableUnitIdleState ||
                    clickedControllableUnit.CurrentState == SceneReferenceController.SR.controllableUnitManager
                        .controllableUnitMovingToDestinationState)
                {
                    // Units with an exploration module take no terrain move orders.
                    if (clickedControllableUnit.explorationSubmarineModule != null)
                    {
                        return;
                    }

                    //if have fish release it
                    if (clickedControllableUnit.huntingSubmarineModule != null)
                    {
                        // A captured fish is let go before moving, so a move order doubles as a
                        // release order.
                        if (clickedControllableUnit.huntingSubmarineModule.fishCaptured)
                        {
                            clickedControllableUnit.huntingSubmarineModule.ReleaseAnimal();
                        }
                    }

                    // The temporary object carries the destination using the hit's x and z with
                    // the unit's own y, so the unit keeps its depth; for a hit at (12, -40, 7) and
                    // a unit at y -25 the target is (12, -25, 7). The object is destroyed right
                    // after the call.
                    GameObject clickMovePositionGameObject = new GameObject();
                    clickMovePositionGameObject.transform.position = new Vector3(raycastHitAll.point.x,
                        clickedControllableUnit.transform.position.y, raycastHitAll.point.z);

                    clickedControllableUnit.controllableUnitManager.ClickToMoveSubmarine(clickedControllableUnit,
                        clickMovePositionGameObject.transform.position);
                    Destroy(clickMovePositionGameObject);

                    // Unlike the move target, this point keeps the hit's y, so an area-of-effect
                    // object is placed on the terrain surface.
                    Vector3 newClickPoint = new Vector3(raycastHitAll.point.x, raycastHitAll.point.y,
                        raycastHitAll.point.z);

                    if (clickedControllableUnit.hasAreaOfEffect)
                    {
                        clickedControllableUnit.objectAreaOfEffect.transform.position = newClickPoint;
                    }

                    // Starts the click marker animation; DelayedRemoveClickEffect turns the flag
                    // back off 0.4 seconds later.
                    clickMarkerAnimator.SetBoolParam("Clicked", true);
                    StartCoroutine(DelayedRemoveClickEffect());
                }
            }
        }
    }


    /// <summary>
    /// Path-related cleanup runs only while a path is being drawn with no unit selected: the
    /// selected building's child prefab is shown again, the available-crew list is hidden and a
    /// mouse-following tooltip is closed. Power lines are switched off unless the power lens is
    /// active, whether or not a path was being drawn.
    /// </summary>
    public void CancelPlacingPath()
    {
        if (pathController.isDrawingPath && !clickedControllableUnit)
        {
            if ((bool)clickedBuildingModule && clickedBuildingModule.childBuildingPrefab != null)
            {
                clickedBuildingModule.childBuildingPrefab.gameObject.SetActive(true);
            }

            SceneReferenceController.SR.menuController.menuControllerClickableObject.allAvailableCrewGameObject
                .SetActive(false);
            if (SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipPanelFollowMouse)
            {
                SceneReferenceController.SR.menuController.menuControllerToolTip.HideTooltip();
            }
        }

        if (!SceneReferenceController.SR.lensController.powerLensActive)
        {
            powerManager.PowerLinesOff();
        }
    }

    /// <summary>
    /// Left mouse button double click
    /// </summary>
    private void Action_LeftDoubleClick()
    {
        // Double clicks are handled only with the camera active and no object being placed.
        if (playerCamera.activeSelf && objectPlacement.ObjectToPlaceState == ObjectToPlaceState.NoPlacement)
        {
            //Left double clicking on building
            if (!pointerOnUI &&
                Physics.Raycast(ray, out raycastHitAll, 1000f, buildingVolumeAndClickableObjectLayerMask))
            {
                // Passes the hit point as the position the camera would focus on.
                LeftDoubleClickClickableObject(raycastHitAll.point);
            }
            else if (!pointerOnUI)
            {
                // A double click on empty space behaves like a single click there: the current
                // selection, or failing that the previous one, is deselected.
                if (clickedObject != null)
                {
                    DeselectClickedObject();
                }
                else if (previouslyClickedObject != null)
                {
                    DeselectPreviosulyClickedObject();
                }
            }

            // Refreshes whatever panel the menu currently shows, if one is set.
            if (SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate != null)
            {
                SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate();
            }
        }
    }

    /// <summary>
    /// Left double click function for clickable objects
    /// </summary>
    void LeftDoubleClickClickableObject(Vector3 cameraFocusPosition)
    {
    }

    /// <summary>
    /// Left mouse button click
    /// </summary>
    public void Action_LeftClickDown()
    {
        // Left clicks are ignored while the camera is off or while an object is being placed.
        if (!playerCamera.activeSelf)
        {
            return;
        }

        if (objectPlacement.ObjectToPlaceState != ObjectToPlaceState.NoPlacement)
        {
            return;
        }

        // Set only by path placement or a clickable hit; terrain clicks leave it false so the
        // deselect step below also runs.
        bool foundClickInteraction = false;

        //Check if clicking on terrain with path controller activated
        if (pathController.isDrawingPath &&
            Physics.Raycast(ray, out raycastHitAll, 1000f, terrainBuildingLayerMask))
        {
            // Clicking on UI while drawing a path cancels the path instead of placing it.
            if (pointerOnUI == true)
            {
                CancelPlacingPath();
                pathController.CancelDrawingPath(true);
            }
            else
            {
                // Stored before LeftClickPlacePath, which reads it.
                raycastHitBuildingModule = raycastHitAll.collider.gameObject.GetComponentInParent<BuildingModule>();
                LeftClickPlacePath();
                foundClickInteraction = true;
            }
        }
        else if (!pointerOnUI && !pathController.isDrawingPath &&
                 Physics.Raycast(ray, out raycastHitAll, 1000f, terrainBuildingClickableLayerMask))
        {
            // This local GameObject hides the clickedObject field inside this block.
            GameObject clickedObject = raycastHitAll.collider.gameObject;

            raycastHitBuildingModule = raycastHitAll.collider.gameObject.GetComponentInParent<BuildingModule>();

            // If I click on a building or click to move object
            if ((buildingVolumeAndClickableObjectLayerMask & (1 << clickedObject.layer)) != 0)
            {
                LeftClickClickableObject();

                foundClickInteraction = true;
            }
            else if ((terrainLayerMask & (1 << clickedObject.layer)) != 0)
            {
                // LeftClickTerrain clears clickedObject, so the step below then deselects
                // previouslyClickedObject if one is left.
                LeftClickTerrain();
            }
        }

        // Nothing was hit, terrain was hit, or only UI was under the pointer with no path: clear
        // the current selection, or the previous one if there is no current selection.
        if (!pointerOnUI && !foundClickInteraction && !pathController.isDrawingPath)
        {
            if (clickedObject != null)
            {
                DeselectClickedObject();
            }
            else if (previouslyClickedObject != null)
            {
                DeselectPreviosulyClickedObject();
            }
        }

        // The current panel is refreshed after every click that got past the camera and placement
        // checks.
        if (SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate != null)
        {
            SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate();
        }
    }

    /// <summary>
    /// Left mouse click clickable terrain
    /// </summary>
    void LeftClickTerrain()
    {
        DeselectClickedObject();
    }

    /// <summary>
    /// Left mouse click building for path placement and building path continuation
    /// </summary>
    void LeftClickPlacePath()
    {
        // Hands the hit building to the active path builder; it is null when the ray struck
        // terrain.
        pathController.activePathBuilder.CompletePath(raycastHitBuildingModule);
    }

    /// <summary>
    /// Left mouse button click on clickable object
    /// </summary>
    public void LeftClickClickableObject(ClickableObject clickableObject = null)
    {
        SceneReferenceController.SR.menuController.menuControllerClickableObject
            .powerGeneratorHasRetrievedAllocatedPowers = false;

        // Runs before clickedBuildingModule is overwritten, because it compares the old selection
        // with the new hit.
        FunctionalityBeforeClickNewBuilding();

        clickedBuildingModuleWithinStack = null;

        // The old building's dock routes are hidden before the selection moves on.
        if (clickedBuildingModule != null && clickedBuildingModule.dockModule != null)
        {
            clickedBuildingModule.dockModule.DeactivateRoutesLineRenderer();
        }

        clickedBuildingModule = raycastHitBuildingModule;

        ClickableObject newClickedObject = clickableObject;
        clickedObject = clickableObject;

        if (clickableObject == null)
        {
            newClickedObject = raycastHitAll.collider.gameObject.GetComponentInParent<ClickableObject>();
            clickedObject = newClickedObject;
        }

        //Clicked on tunnel connection set parent building module
        if (clickedBuildingModule && clickedBuildingModule.tunnelConnectionModule)
        {
            // Starts from the transform's parent because GetComponentInParent also checks the
            // object itself, which would return the tunnel connection again.
            clickedBuildingModule =
                clickedBuildingModule.transform.parent.GetComponentInParent<BuildingModule>();
        }

        // Highlight and previouslyClickedObject change only when no path is being drawn and no
        // path builder is active; the panel setup below runs either way.
        if (!pathController.isDrawingPath && pathController.activePathBuilder == null)
        {
            if (previouslyClickedObject != null)
            {
                DeselectPreviosulyClickedObject();
            }

            if (clickedObject)
            {
                clickedObject.Select();
                // On console builds, selecting a building also moves focus to the next crew entry.
                if (VersionController.VC.isConsoleVersion && raycastHitBuildingModule != null)
                {
                    SceneReferenceController.SR.menuController.menuControllerClickableObject.SetNextSelectedCrew();
                }
            }

            previouslyClickedObject = clickedObject;
        }

        //if have clickedControllableUnit
        if (clickedControllableUnit != null)
        {
            // Any selected unit is dropped here; the unit branch below selects a unit again if one
            // was clicked.
            clickedControllableUnit.DeactivatePathLinerenderer();
            clickedControllableUnit = null;
        }

        ClearClickedGenerators();


        // Selection audio plays only when a ClickableObject was found on the hit.
        if (clickedObject)
        {
            SceneReferenceController.SR.gameAudioController.PlayRandomAudioSourceFromArray(SceneReferenceController
                .SR.gameAudioController.buildingSelectionAudioSources);
        }

        //Building Selected so build menu options and update building data
        if (clickedBuildingModule)
        {
            if (clickedBuildingModule.dockModule != null)
            {
                clickedBuildingModule.dockModule.ActivateRoutesLineRenderer();
            }

            // Opens the first main panel, builds the UI for this building type, installs
            // UpdateClickedBuildingUI as the refresh delegate and calls it once.
            SceneReferenceController.SR.menuController.menuControllerClickableObject.SelectPanel(
                SceneReferenceController.SR.menuController.menuControllerClickableObject.mainSelectionPanels[0]);
            SceneReferenceController.SR.menuController.menuControllerClickableObject.SetActivePanel(0);
            SceneReferenceController.SR.menuController.menuControllerClickableObject.SetUpClickedBuildingUI(
                clickedBuildingModule.buildingType);
            SceneReferenceController.SR.menuController.menuControllerClickableObject.SetActivePanelButton(0);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate =
                SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateClickedBuildingUI;
            SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate();

            // Because a count is never below zero, both crew scroll views are refreshed for every
            // selected building.
            if (clickedBuildingModule.buildingRoles.Count >= 0)
            {
                SceneReferenceController.SR.menuController.menuControllerClickableObject
                    .UpdateAllExternalCrewScrollView(clickedBuildingModule);
                SceneReferenceController.SR.menuController.menuControllerClickableObject
                    .UpdateBuildingCrewInternalScrollView();
            }

            // Only the first matching module kind in this chain is recorded. The power generator
            // is read from the collider's parent chain rather than from clickedBuildingModule.
            if ((bool)clickedBuildingModule.powerGeneratorModule)
            {
                clickedPowerGenerator =
                    raycastHitAll.collider.gameObject.GetComponentInParent<BuildingModule>();
                clickedOxygenGenerator = null;
                SceneReferenceController.SR.menuController.menuControllerClickableObject
                    .powerGeneratorHasRetrievedAllocatedPowers = false;
            }
            else if ((bool)clickedBuildingModule.sonarModule)
            {
                // The sonar, sonar tower, light and vehicle fields are not reset by
                // ClearClickedGenerators, so each keeps the last module of its kind that was
                // selected.
                clickedSonarModule = clickedBuildingModule;
            }
            else if ((bool)clickedBuildingModule.sonarTowerModule)
            {
                clickedSonarTowerModule = clickedBuildingModule;
            }
            else if ((bool)clickedBuildingModule.lightModule)
            {
                clickedLight = clickedBuildingModule;
            }
            else if ((bool)clickedBuildingModule.oxygenGeneratorModule)
            {
                clickedOxygenGenerator = clickedBuildingModule;
                clickedPowerGenerator = null;
            }
            else if ((bool)clickedBuildingModule.vehicleManufacturingModule)
            {
                clickedVehicleManufacturingModule = clickedBuildingModule;
                SceneReferenceController.SR.menuController.menuControllerClickableObject
                        .currentVehicleManufacturingBuilding =
                    clickedBuildingModule;
            }
        }
        else
        {
            //Resource Selected
            if (raycastHitAll.collider.gameObject.GetComponentInParent<Resource>() != null)
            {
                // An unlit resource is still stored, but the method returns before the resource
                // panel opens.
                clickedResource = raycastHitAll.collider.gameObject.GetComponentInParent<Resource>();

                if (!clickedResource.Lit)
                {
                    return;
                }

                // Resources, units and animals all use the third main panel; each installs its own
                // refresh delegate.
                SceneReferenceController.SR.menuController.menuControllerClickableObject.SelectMainPanel(
                    SceneReferenceController.SR.menuController.menuControllerClickableObject.mainSelectionPanels[2]);

                SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate =
                    SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateResourceUI;
            }

            //Controllable Unit Selected
            else if (raycastHitAll.collider.gameObject.GetComponentInParent<ControllableUnit>() != null)
            {
                if (clickedControllableUnit != null)
                {
                    clickedControllableUnit.DeactivatePathLinerenderer();
                }

                clickedControllableUnit =
                    raycastHitAll.collider.gameObject.GetComponentInParent<ControllableUnit>();

                // Units with an exploration module get no path line shown.
                if (clickedControllableUnit.explorationSubmarineModule == null)
                {
                    clickedControllableUnit.ActivatePathLinerenderer();
                }

                // Subscribes the unit UI refresh to the unit's status changes;
                // DeselectClickedObject later passes the unit to ClearAllSubscriptions.
                clickedControllableUnit.OnSubStatusChange +=
                    SceneReferenceController.SR.menuController.menuControllerClickableObject
                        .UpdateControllableUnitUI;

                SceneReferenceController.SR.menuController.menuControllerClickableObject.SelectMainPanel(
                    SceneReferenceController.SR.menuController.menuControllerClickableObject.mainSelectionPanels[2]);
                SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate =
                    SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateControllableUnitUI;
                SceneReferenceController.SR.menuController.menuControllerClickableObject.ResetResourceHeldList();

                if (VersionController.VC.isConsoleVersion)
                {
                    // On console builds, focus moves to the hunting drone start button.
                    SceneReferenceController.SR.persistantController.persistentEventSystem
                        .SetSelectedUIElement(SceneReferenceController.SR.menuController.menuControllerConsole
                            .huntingDroneStartingButton);
                }


                // With multi-select on, each clicked unit is added to the list without a duplicate
                // check; otherwise the list is cleared.
                if (isMultiSelecting)
                {
                    clickedCrewMembers.Add(clickedControllableUnit);
                }
                else
                {
                    clickedCrewMembers.Clear();
                }
            }

            //Animal Selected
            else if (raycastHitAll.collider.gameObject.GetComponentInParent<AnimalClickableObject>() != null)
            {
                clickedAnimal =
                    raycastHitAll.collider.gameObject.GetComponentInParent<AnimalClickableObject>().animal.animalDefinition;

                SceneReferenceController.SR.menuController.menuControllerClickableObject.SelectMainPanel(
                    SceneReferenceController.SR.menuController.menuControllerClickableObject.mainSelectionPanels[2]);

                SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate =
                    SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateAnimalUI;
            }

            //Nothing Selected Deselect current selected crewMembers
            else
            {
                // No building, resource, unit or animal was recognised, so the unit selection is
                // dropped; clickedObject may still have been selected above.
                DeselectCrewMembers();
            }
        }
    }

    /// <summary>
    /// Functionality to clicking a new building after clicking on another building / system
    /// </summary>
    public void FunctionalityBeforeClickNewBuilding()
    {
        //if clicking on a different building so close the available crew panel
        if (clickedBuildingModule != null && clickedBuildingModule != raycastHitBuildingModule)
        {
            SceneReferenceController.SR.menuController.menuControllerClickableObject.allAvailableCrewGameObject
                .SetActive(false);
        }
    }

    /// <summary>
    /// Deselects clicked object pre checks
    /// </summary>
    public void DeselectClickedObject()
    {
        if (clickedControllableUnit != null)
        {
            clickedControllableUnit.DeactivatePathLinerenderer();
        }

        if (SceneReferenceController.SR.menuController.menuControllerBuilding.buildingSelectionMenuOpen)
        {
            SceneReferenceController.SR.menuController.menuControllerBuilding.OpenCloseBuildingSelectionMenu();
        }


        if (!lensController.powerLensActive)
        {
            powerManager.PowerLinesOff();
        }

        // Must run before clickedControllableUnit is cleared below; the resource lens is toggled
        // off only when a mining drone was selected.
        if (lensController.resourceLensActive && clickedControllableUnit != null &&
            clickedControllableUnit.submarineType == SubmarineType.MiningDrone)
        {
            SceneReferenceController.SR.menuController.menuControllerLenses.ToggleResourceLens();
        }

        if (clickedObject != null)
        {
            clickedObject.Deselect();

            // Deselecting a clickable shows the HUD again, closes all selection panels and removes
            // the refresh delegate.
            SceneReferenceController.SR.menuController.HUDCanvas.SetActive(true);
            SceneReferenceController.SR.menuController.menuControllerClickableObject.CloseAllPanels();
            SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate = null;

            SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule = null;
        }

        if (clickedBuildingModule != null)
        {
            if (clickedBuildingModule.dockModule != null)
            {
                clickedBuildingModule.dockModule.DeactivateRoutesLineRenderer();
            }

            SceneReferenceController.SR.menuController.menuControllerClickableObject
                .ClearAllSubscriptions(clickedBuildingModule);
            clickedBuildingModule = null;
        }

        if (clickedControllableUnit != null)
        {
            SceneReferenceController.SR.menuController.menuControllerClickableObject
                .ClearAllSubscriptions(clickedControllableUnit);
            clickedControllableUnit = null;
        }

        // previouslyClickedObject is left unchanged here; DeselectPreviosulyClickedObject clears
        // it.
        clickedObject = null;
    }

    /// <summary>
    /// Deselects previously clicked object 
    /// </summary>
    public void DeselectPreviosulyClickedObject()
    {
        if (previouslyClickedObject != null)
        {
            previouslyClickedObject.Deselect();
        }

        if (previouslyClickedObject != null)
        {
            previouslyClickedObject = null;
        }
    }

    /// <summary>
    /// Update raycasts for objects and terrain under mouse cursor
    /// </summary>
    void UpdateRaycasts()
    {
        // Recorded every frame so the click handlers can ignore clicks made over UI.
        pointerOnUI = EventSystem.current.IsPointerOverGameObject();

        // During object placement, any hover highlight is removed, the cached ID is reset and the
        // ray is not updated.
        if (objectPlacement.ObjectToPlaceState != ObjectToPlaceState.NoPlacement)
        {
            if (previouslyHoveredObject != null && previouslyHoveredObject.highlightOnHover)
            {
                previouslyHoveredObject.HoverExit();
                previouslyHoveredObject = null;
            }

            previousBuildingInstanceID = -1;
            return;
        }

        ray = inputController.currentPrimaryRay;

        // The terrain hit is stored in raycastHitTerrain; the returned bool is not used.
        Physics.Raycast(ray, out raycastHitTerrain, 1000f, terrainLayerMask);

        bool terrainAndBuildingRaycastHit = false;

        //if drawing power player path don't hover on spawned resources
        if (pathController.isDrawingPath)
        {
            // While a path is drawn the cast uses only terrain and buildings, so other clickables
            // are not hovered.
            terrainAndBuildingRaycastHit =
                Physics.Raycast(ray, out raycastHitAll, 1000f, terrainBuildingLayerMask);
        }

        if (pathController.isDrawingPath && terrainAndBuildingRaycastHit)
        {
            GameObject hitGameObject = raycastHitAll.collider.gameObject;
            int currentInstanceID = hitGameObject.GetInstanceID();

            // Components are looked up only when a different GameObject is under the cursor.
            if (currentInstanceID != previousBuildingInstanceID)
            {
                // Tries the hit object first, then its parents.
                hoveredObject = hitGameObject.GetComponent<ClickableObject>();

                if (hoveredObject == null)
                {
                    hoveredObject = hitGameObject.GetComponentInParent<ClickableObject>();
                }

                hoveredBuildingModule = hitGameObject.GetComponentInParent<BuildingModule>();
            }

            // While drawing a path the previous highlight is only removed, never replaced by a new
            // one. The ID is recorded only while something is highlighted, so with nothing
            // highlighted the lookups run again every frame.
            if (previouslyHoveredObject != null)
            {
                if (previousBuildingInstanceID != currentInstanceID)
                {
                    previouslyHoveredObject.HoverExit();
                    previouslyHoveredObject = null;
                }

                previousBuildingInstanceID = currentInstanceID;
                return;
            }
        }
        else if (Physics.Raycast(ray, out raycastHitAll, 700f,
                     crewLayerMask))
        {
            // Drawing a power path suppresses all hover changes on crew and clickables.
            if (pathController.pathType == PathType.Power && pathController.isDrawingPath)
            {
                return;
            }

            GameObject hitGameObject = raycastHitAll.collider.gameObject;

            if ((crewLayerMask & (1 << hitGameObject.layer)) != 0)
            {
                int currentInstanceID = hitGameObject.GetInstanceID();

                // Same ID cache as in the path-drawing branch above.
                if (currentInstanceID != previousBuildingInstanceID)
                {
                    hoveredObject = hitGameObject.GetComponentInParent<ClickableObject>();
                }

                if (previouslyHoveredObject != null)
                {
                    if (previousBuildingInstanceID != currentInstanceID)
                    {
                        previouslyHoveredObject.HoverExit();
                        previouslyHoveredObject = null;
                    }

                    previousBuildingInstanceID = currentInstanceID;
                }

                // Highlighting is suppressed while the pointer is over UI, as in the building
                // branch below.
                if (hoveredObject != null && hoveredObject.highlightOnHover && !pointerOnUI)
                {
                    // HoverEnter is called again on every frame that the object stays under the
                    // cursor; the early return skips the later branches.
                    hoveredObject.HoverEnter();
                    previouslyHoveredObject = hoveredObject;
                    return;
                }
            }
        }
        else if (Physics.Raycast(ray, out raycastHitAll, 1000f, terrainBuildingClickableLayerMask))
        {
            if (pathController.pathType == PathType.Power && pathController.isDrawingPath)
            {
                return;
            }

            GameObject hitGameObject = raycastHitAll.collider.gameObject;

            if ((buildingVolumeAndClickableObjectLayerMask & (1 << hitGameObject.layer)) != 0)
            {
                int currentInstanceID = hitGameObject.GetInstanceID();

                // Example: moving from building A (ID 100) to B (ID 200) looks up B's components,
                // gives A HoverExit, stores 200 and then gives B HoverEnter.
                if (currentInstanceID != previousBuildingInstanceID)
                {
                    hoveredObject = hitGameObject.GetComponent<ClickableObject>();

                    if (hoveredObject == null)
                    {
                        hoveredObject = hitGameObject.GetComponentInParent<ClickableObject>();
                    }

                    hoveredBuildingModule = hitGameObject.GetComponentInParent<BuildingModule>();
                }

                // While drawing a non-power path, hovered components are refreshed but highlights
                // are left as they are.
                if (pathController.isDrawingPath)
                {
                    return;
                }

                if (previouslyHoveredObject != null)
                {
                    if (previousBuildingInstanceID != currentInstanceID)
                    {
                        previouslyHoveredObject.HoverExit();
                        previouslyHoveredObject = null;
                    }

                    previousBuildingInstanceID = currentInstanceID;
                }

                if (hoveredObject != null && hoveredObject.highlightOnHover && !pointerOnUI)
                {
                    hoveredObject.HoverEnter();
                    previouslyHoveredObject = hoveredObject;
                    return;
                }
            }
            else if ((terrainLayerMask & (1 << hitGameObject.layer)) != 0)
            {
                // Pointing at terrain clears the hovered building and the cached ID and removes
                // any highlight.
                hoveredBuildingModule = null;
                previousBuildingInstanceID = -1;
                if (previouslyHoveredObject != null)
                {
                    previouslyHoveredObject.HoverExit();
                    previouslyHoveredObject = null;
                    return;
                }
            }
        }
        else
        {
            // Nothing hit: the hovered building and highlight are cleared, but the cached ID is
            // kept.
            hoveredBuildingModule = null;
            if (previouslyHoveredObject != null)
            {
                previouslyHoveredObject.HoverExit();
                previouslyHoveredObject = null;
            }
        }
    }

    /// <summary>
    /// Clears only the power and oxygen generator selections; the other module fields are left as
    /// they are.
    /// </summary>
    public void ClearClickedGenerators()
    {
        clickedOxygenGenerator = null;
        clickedPowerGenerator = null;
    }

    /// <summary>
    /// Deselects clicked controllableUnit
    /// </summary>
    public void DeselectCrewMembers()
    {
        clickedControllableUnit = null;
        clickedCrewMembers.Clear();
    }

    /// <summary>
    /// Delay before removing the click marker effect
    /// </summary>
    IEnumerator DelayedRemoveClickEffect()
    {
        // Gives the click marker animation 0.4 seconds before its flag is turned off.
        yield return new WaitForSeconds(0.4f);
        clickMarkerAnimator.SetBoolParam("Clicked", false);
    }

    /// <summary>
    /// Input feedback functions
    /// </summary>
    public void SetCursorNormal()
    {
        // The hotspot is a pixel offset inside the cursor texture: (30, 10) for the normal cursor.
        Cursor.SetCursor(cursorNormal, new Vector2(30, 10), CursorMode.Auto);
    }

    public void SetCursorInvalid()
    {
        // The invalid cursor uses its top-left pixel, (0, 0), as the hotspot.
        Cursor.SetCursor(cursorInvalid, new Vector2(0, 0), CursorMode.Auto);
    }
}
