/*
 * Routes player input from the generated InputManager action maps to the game's controllers and
 * stores axis values in public fields that camera and placement code read. Initialise picks the
 * InputManager, registers this object as the callback target for each map, enables it, and then
 * selects the Intro or PlayerControls map. SetCurrentActionMap enables and disables combinations
 * of maps and sets inGameRayCastActive, which Update checks each frame before rebuilding
 * currentPrimaryRay. Axis callbacks copy values into fields. Button callbacks act only in the
 * performed phase and call into controllers reached through SceneReferenceController.SR or
 * serialized references. Initialise must run before any map switch, because inputManager is null
 * until then.
 */
using TriLibCore;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;

/// <summary>
/// Implements one callback interface per action map, so a single instance receives every action
/// once SetActionMapCallBacks has run.
/// </summary>
public class InputController : MonoBehaviour, InputManager.IPlayerControlsActions, InputManager.IInGameMenuControlsActions,
    InputManager.IConsoleSelectionWheelControlsActions, InputManager.IUIEventsActions, IInitialise,
    InputManager.IPhotomodeActions, InputManager.IIntroActions, InputManager.ICinematicCameraActions
{
    [Header("Input References")]
    public InputManager inputManager;
    /// <summary>
    /// Neither field is assigned or read anywhere in this class.
    /// </summary>
    private InputActionMap previousActionMaps;
    private InputActionMap currentActionMap;

    [SerializeField][Header("General References")]
    private PlayerInput playerInput;
    [SerializeField]
    private SceneReferenceController sceneReferenceController;
    [SerializeField]
    private ClickController clickController;
    [SerializeField]
    private PathController pathBuilder;
    [SerializeField]
    public ObjectPlacement objectPlacement;
    [SerializeField]
    private WheelSelectionController wheelSelectionController;
    [SerializeField]
    private MenuControllerConsole menuControllerConsole;
    [SerializeField]
    private GameController gameController;
    [SerializeField]
    private PathController pathController;
    [SerializeField]
    private GameIntro gameIntro;
    [SerializeField]
    private CineMachineManager cutsceneManager;
    [SerializeField]
    private LensController lensController;

    [Header("Camera GameObjects")]
    [SerializeField]
    private Camera mainCamera;
    
    [Header("Movement Vector2")]
    public Vector2 movementVector2;
    [Header("Orbit Vector2")]
    public Vector2 orbitVector2;
    [Header("Orbit Vector2 (Console)")]
    public Vector2 lookVector2;
    [Header("Yaw Vector2")]
    public Vector2 pitchVector2;
    [Header("Zoom Vector2")]
    public Vector2 cameraZoomVector2;

    [Header("Middle Mouse")]
    public float middleMouseInputValue;

    [Header("Tunnel Modifiers")]
    public bool holding45DegreeTunnelModifier = false;
    
    [Header("Mouse Delta")]
    public Vector2 middleMouseDeltaValue;
    /// <summary>
    /// Overwritten every frame in Update from the legacy Input axis, whatever value the new Input
    /// System callbacks produce.
    /// </summary>
    public float middleMouseDeltaXaxis;

    [Header("Primary Ray")]
    public bool inGameRayCastActive;
    [HideInInspector]
    public Ray currentPrimaryRay;
    
    [Header("Selection Axis")]
    public float selectionWheelCurrentAngle;
    /// <summary>
    /// The same angle mapped to 0 to 360 by FindDegree.
    /// </summary>
    public float tempFindDegree;
    public Vector2 currentSelectionAxis;

    [Header("Player Controls Options")]
    [SerializeField]
    private bool invertLookX;
    [SerializeField]
    private bool invertLookY;
    [SerializeField]
    private bool invertOrbitX;
    [SerializeField]
    private bool invertOrbitY;

    /// <summary>
    /// Each multiplier is 1 or -1, derived from the matching serialized bool by
    /// UpdatePlayerInvertControls; changing a bool at runtime has no effect until that method runs
    /// again.
    /// </summary>
    [HideInInspector]
    public int invertLookXMultiplyer;
    [HideInInspector]
    public int invertLookYMultiplyer;
    [HideInInspector]
    public int invertOrbitXMultiplyer;
    [HideInInspector]
    public int invertOrbitYMultiplyer;

    /// <summary>
    /// Disables every map of the current instance together, so input stops entirely while this
    /// component is disabled.
    /// </summary>
    public void OnDisable()
    {
        // Disables the input system.
        inputManager.Disable();
    }
    
    /// <summary>
    /// Zeroes every stored axis and mouse value. SetCurrentActionMap calls this when it switches to
    /// UIEvents, so camera movement stops instead of holding the last axis reading.
    /// </summary>
    public void ResetMovementInputValues()
    {
        //Reset Input Values involved with movement and camera controls
        
        movementVector2 = Vector2.zero;
        orbitVector2 = Vector2.zero;
        lookVector2 = Vector2.zero;
        pitchVector2 = Vector2.zero;
        cameraZoomVector2 = Vector2.zero;
        
        //Mouse Input Values
        middleMouseInputValue = 0;
        middleMouseDeltaValue = Vector2.zero;
        middleMouseDeltaXaxis = 0;
    }
    
    /// <summary>
    /// Sets up input for the scene; isLoaded chooses the starting map, and a loaded save skips the
    /// intro map.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        // When the persistent controller exists, the InputManager held by RebindController is
        // reused and the player's UI input module is taken from the persistent event system;
        // otherwise a fresh InputManager with default bindings is created.
        if (SceneReferenceController.SR.persistantController != null)
        {
            inputManager = RebindController.inputManager;
            playerInput.uiInputModule =
                SceneReferenceController.SR.persistantController.persistentEventSystem.inputModule;
        }
        else
        {
            inputManager = new InputManager();            
        }

        // Callbacks are registered before Enable, so no action fires before its handler is
        // attached.
        SetActionMapCallBacks();
        
        inputManager.Enable();
        inGameRayCastActive = true;
        // Recomputes the invert multipliers from the serialized bools at start-up.
        UpdatePlayerInvertControls();
        holding45DegreeTunnelModifier = false;
        
        if (isLoaded)
        {
            SetCurrentActionMap(inputManager.PlayerControls);
        }
        else
        {
            SetCurrentActionMap(inputManager.Intro);
        }
    }

    /// <summary>
    /// Rebuilds the primary ray once per frame while in-game ray casting is on.
    /// </summary>
    void Update()
    {
        if (inGameRayCastActive)
        {
            // On console there is no pointer, so the ray always passes through the viewport centre
            // (0.5, 0.5); this matches the centre point returned by PlayerCursorPosition.
            if (VersionController.VC.isConsoleVersion)
            {
                // Get a ray from the current screen point.
                currentPrimaryRay = mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            } else
            {
                // Get a ray from the current mouse position.
                currentPrimaryRay = mainCamera.ScreenPointToRay(Input.mousePosition);
            }
        }
        
        // Set the mouse delta x axis value each frame.
        middleMouseDeltaXaxis = Input.GetAxis("Horizontal");
    }

    /// <summary>
    /// Initialises lazily if a building is selected before Initialise has run, using the game
    /// controller's loadedFromSaveFile flag to pick the starting map.
    /// </summary>
    public void BuildingSelected()
    {
        if (inputManager == null)
        {
            Initialise(sceneReferenceController.gameController.loadedFromSaveFile);
        }
    }

    public void BuildingDeselected()
    {
        SetCurrentActionMap(inputManager.PlayerControls);
    }

    public void MiddleMouseButtonPerformed()
    {
        
    }
    
    public Vector2 GetMovementVector2()
    {
        return movementVector2;
    }
    
    public void SetMousePressedTrue()
    {
        // The press is recorded for ObjectPlacement only while an object is being placed; in any
        // other placement state only the click controller sees it.
        if(objectPlacement.ObjectToPlaceState == ObjectToPlaceState.ObjectToPlace)
        {
            objectPlacement.mouseButtonPressed = true;
        }
    }

    public void DecreaseTimeScale()
    {
        sceneReferenceController.timeController.DecreaseTimeScale();
    }

    public void IncreaseTimeScale()
    {
        sceneReferenceController.timeController.IncreaseTimeScale();
    }
    
    /// <summary>
    /// Maps a signed angle into 0 to 360 by adding one turn to negative values. For example, -90
    /// becomes 270, and 45 stays 45.
    /// </summary>
    public float FindDegree(float currentAngle)
    {
        if (currentAngle < 0)
        {
            currentAngle += 360f;
        }
        return currentAngle;
    }

    /// <summary>
    /// Converts the stick vector into the wheel pointer angle. Atan2 is given (x, y), so 0 degrees
    /// points up and angles grow clockwise: (1, 0) gives 90 and (-1, 0) gives -90.
    /// </summary>
    public void SelectionWheelAxis()
    {
        // A centred stick keeps the wheel controller's previousSelectedAngle, so the pointer stays
        // where it was when the stick is released.
        if (currentSelectionAxis.x == 0 && currentSelectionAxis.y == 0)
        {
            selectionWheelCurrentAngle = SceneReferenceController.SR.wheelSelectionController.previousSelectedAngle;
        }
        else
        {
            selectionWheelCurrentAngle = Mathf.Atan2(currentSelectionAxis.x, currentSelectionAxis.y) * Mathf.Rad2Deg;
        }

        // The Z rotation is negated because a positive Euler Z turns counter-clockwise, while the
        // computed angle grows clockwise.
        SceneReferenceController.SR.menuController.menuControllerWheelSelection.selectionWheelPointerGameObject
            .transform.rotation = Quaternion.Euler(new Vector3(0f, 0f,
            -selectionWheelCurrentAngle));

        tempFindDegree = FindDegree(selectionWheelCurrentAngle);
    }

    public void UpdatePlayerInvertControls()
    {
        invertLookXMultiplyer = invertLookX ? -1 : 1;
        invertLookYMultiplyer = invertLookY ? -1 : 1;
        invertOrbitXMultiplyer = invertOrbitX ? -1 : 1;
        invertOrbitYMultiplyer = invertOrbitY ? -1 : 1;
    }

    /// <summary>
    /// Pausing is ignored until the intro has finished.
    /// </summary>
    public void PauseGame()
    {
        if (!SceneReferenceController.SR.gameIntro.introOver)
        {
            return;
        }
        // Clears earlier user-report screenshots and requests two new ones, at 2048 and 512 pixels
        // square, with empty completion callbacks; the pause itself runs later in the coroutine.
        Unity.Cloud.UserReporting.Plugin.UnityUserReporting.CurrentClient.ClearScreenshots();
        
        Unity.Cloud.UserReporting.Plugin.UnityUserReporting.CurrentClient.TakeScreenshot(2048, 2048, s => { });
        Unity.Cloud.UserReporting.Plugin.UnityUserReporting.CurrentClient.TakeScreenshot(512, 512, s => { });
        
        StartCoroutine(PostScreenShotPause());
    }

    /// <summary>
    /// Waits 0.05 seconds of real time, which Time.timeScale does not affect. It then pauses
    /// through the game controller, focuses the return-to-game button and cancels any building or
    /// drawing placement in progress.
    /// </summary>
    public IEnumerator PostScreenShotPause()
    {
        yield return new WaitForSecondsRealtime(0.05f);
        
        SceneReferenceController.SR.gameController.PauseGame();
        SceneReferenceController.SR.persistantController.persistentEventSystem.SetSelectedUIElement(
            sceneReferenceController.menuControllerGameStart.returnToGameButton);
        objectPlacement.CancelBuildingPlacement();
        objectPlacement.CancelDrawingPlacement();
    }
    
    /// <summary>
    /// Undoes the pause and any open menu state; the panel branches are tested in order, and at
    /// most one of them runs.
    /// </summary>
    public void ResumeGame()
    {
        if (SceneReferenceController.SR.menuController.menuControllerClickableObject.currentPanelUpdate != null)
        {
            SetCurrentActionMap(inputManager.PlayerControls);
        }
        
        // Resuming goes through gameController.PauseGame, called only while
        // menuControllerGameStart reports the game as paused.
        if (sceneReferenceController.menuControllerGameStart.gamePaused)
        {
            SceneReferenceController.SR.gameController.PauseGame();
        }

        // On console, a full-screen panel that was not opened by a menu shortcut leads back to the
        // selection wheel and its action map.
        if (SceneReferenceController.SR.menuController.menuControllerClickableObject.fullScreenPanelOpen &&
            VersionController.VC.isConsoleVersion &&
            !SceneReferenceController.SR.menuController.menuControllerClickableObject.menuShortcut)
        {
            SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.CloseFullScreenPanels();
            SceneReferenceController.SR.menuController.menuControllerWheelSelection.ToggleSelectionPanel();
            SetCurrentActionMap(inputManager.ConsoleSelectionWheelControls);
        }
        else if (SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.fullScreenPanelOpen)
        {
            SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.CloseFullScreenPanels();
        }
        else if (SceneReferenceController.SR.menuController.menuControllerClickableObject.menuShortcut)
        {
            SceneReferenceController.SR.menuController.menuControllerClickableObject.menuShortcut = false;
            SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.CloseFullScreenPanels();
            SetCurrentActionMap(inputManager.PlayerControls);
        }
        // The tooltip is hidden in every case, including when no branch above ran.
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip();
    }
    
    /// <summary>
    /// Returns the screen point used as the cursor. On console it is the screen centre with integer
    /// division, for example (960, 540, 0) at 1920x1080; elsewhere it is the mouse position.
    /// </summary>
    public Vector3 PlayerCursorPosition()
    {
        if (VersionController.VC.isConsoleVersion)
        {
            // Fake position when playing on console.
            return new Vector3(Screen.width / 2, Screen.height / 2);
        }

        return new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
    }

    /// <summary>
    /// Compares the requested map by identity with each map in inputManager and applies that mode's
    /// enable set. UIEvents stays enabled in every branch except CinematicCamera, which disables
    /// all the other maps listed here.
    /// </summary>
    public void SetCurrentActionMap(InputActionMap newActionMap)
    {
        // UI mode also clears the stored movement values and stops the ray update, so the camera
        // does not keep moving behind a menu.
        if (newActionMap == inputManager.UIEvents.Get())
        {
            inputManager.UIEvents.Enable();
            inputManager.PlayerControls.Disable();
            inputManager.Photomode.Disable();
            inputManager.Intro.Disable();
            inputManager.CinematicCamera.Disable();
            ResetMovementInputValues();
            inGameRayCastActive = false;
        }
        else if (newActionMap == inputManager.Intro.Get())
        {
            inputManager.UIEvents.Enable();
            inputManager.Intro.Enable();
            inputManager.PlayerControls.Disable();
            inputManager.CinematicCamera.Disable();
            inGameRayCastActive = false;
        }
        else if (newActionMap == inputManager.PlayerControls.Get())
        {
            inputManager.UIEvents.Enable();
            inputManager.PlayerControls.Enable();
            inputManager.Intro.Disable();
            inputManager.Photomode.Disable();
            inputManager.CinematicCamera.Disable();
            inGameRayCastActive = true;
        }
        else if (newActionMap == inputManager.Photomode.Get())
        {
            inputManager.UIEvents.Enable();
            inputManager.Photomode.Enable();
            inputManager.PlayerControls.Disable();
            inputManager.Intro.Disable();
            inputManager.CinematicCamera.Disable();
            inGameRayCastActive = true;
        }
        else if (newActionMap == inputManager.CinematicCamera.Get())
        {
            inputManager.UIEvents.Disable();
            inputManager.Photomode.Disable();
            inputManager.PlayerControls.Disable();
            inputManager.Intro.Disable();
            inputManager.CinematicCamera.Enable();
            inGameRayCastActive = false;
        }
    }

    /// <summary>
    /// Registers this instance as the callback target for seven maps; any earlier callback target
    /// on those maps is replaced.
    /// </summary>
    private void SetActionMapCallBacks()
    {
        inputManager.PlayerControls.SetCallbacks(this);
        inputManager.UIEvents.SetCallbacks(this);
        inputManager.Intro.SetCallbacks(this);
        inputManager.CinematicCamera.SetCallbacks(this);
        inputManager.Photomode.SetCallbacks(this);
        inputManager.ConsoleSelectionWheelControls.SetCallbacks(this);
        inputManager.InGameMenuControls.SetCallbacks(this);
    }

    public void OnDisconnectedController()
    {
        
    }

    public void OnReconnectedController()
    {
        
    }
    
    #region New Input V2 Methods

    /// <summary>
    /// The axis callbacks below update their field only while the game is not paused; during a
    /// pause the stored value stays as it was before the pause.
    /// </summary>
    public void OnMove(InputAction.CallbackContext context)
    {
        if (!sceneReferenceController.menuControllerGameStart.gamePaused)
        {
            movementVector2 = context.ReadValue<Vector2>();
        }
    }

    public void OnOrbit(InputAction.CallbackContext context)
    {
        if (!sceneReferenceController.menuControllerGameStart.gamePaused)
        {
            orbitVector2 = context.ReadValue<Vector2>();
        }
    }
    
    public void OnLookConsole(InputAction.CallbackContext context)
    {
        if (!sceneReferenceController.menuControllerGameStart.gamePaused)
        {
            lookVector2 = context.ReadValue<Vector2>();
        }
    }
    
    public void OnZoom(InputAction.CallbackContext context)
    {
        if (!sceneReferenceController.menuControllerGameStart.gamePaused)
        {
            cameraZoomVector2 = context.ReadValue<Vector2>();
        }
    }
    
    public void OnPitch(InputAction.CallbackContext context)
    {
        if (!sceneReferenceController.menuControllerGameStart.gamePaused)
        {
            pitchVector2 = context.ReadValue<Vector2>();
        }
    }
    
    /// <summary>
    /// Acts on performed only: it forwards a left-click to the ClickController, then flags the
    /// press for placement.
    /// </summary>
    public void OnPrimarySelection(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            clickController.Action_LeftClickDown();
            SetMousePressedTrue();
        }
    }

    /// <summary>
    /// Placement cancelling is blocked while the pause menu's paused flag is set.
    /// </summary>
    public void OnCancelBuildingPlacement(InputAction.CallbackContext context)
    {
        if (!SceneReferenceController.SR.menuControllerGameStart.gamePaused && context.performed)
        {
            objectPlacement.CancelBuildingPlacement();
        }
    }
    
    public void OnPause(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            PauseGame();
        }
    }
    
    public void OnDecreaseTimeScale(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            DecreaseTimeScale();
        }
    }
    
    public void OnIncreaseTimeScale(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            IncreaseTimeScale();
        }
    }
    
    public void OnMiddleMouse(InputAction.CallbackContext context)
    {
        if (!sceneReferenceController.menuControllerGameStart.gamePaused)
        {
            middleMouseInputValue = context.ReadValue<float>();
        }
    }

    /// <summary>
    /// Unlike the other axis callbacks, this one has no pause check.
    /// </summary>
    public void OnMouseDelta(InputAction.CallbackContext context)
    {
        middleMouseDeltaValue = context.ReadValue<Vector2>();
    }
    
    /// <summary>
    /// Shift has two meanings. With no active path builder, it sets the camera speed multiplier to
    /// its maximum while held and back to 1 when released.
    /// </summary>
    public void OnShiftModifier(InputAction.CallbackContext context)
    {
        if (SceneReferenceController.SR.pathController.activePathBuilder == null)
        {
            if (context.performed)
            {
                SceneReferenceController.SR.cameraController.cameraMovmentTemp.currentShiftMult =
                    SceneReferenceController.SR.cameraController.cameraMovmentTemp.maxShiftMult;
            }

            if (context.canceled)
            {
                SceneReferenceController.SR.cameraController.cameraMovmentTemp.currentShiftMult = 1;
            }
        }
        else
        {
            SceneReferenceController.SR.cameraController.cameraMovmentTemp.currentShiftMult = 1;

            if (context.started)
            {
                holding45DegreeTunnelModifier = true;
                pathController.RecalculatePath();
            }
            
            if (context.performed)
            {
                holding45DegreeTunnelModifier = true;
            }
            
            if (context.canceled)
            {
                holding45DegreeTunnelModifier = false;
                pathController.RecalculatePath();
            }
        }
    }
    
    public void OnToggleSelectionWheel(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            SceneReferenceController.SR.menuController.menuControllerClickableObject.menuShortcut = false;
            SceneReferenceController.SR.wheelSelectionController.isFullScreenSelectionScreen = false;
            SceneReferenceController.SR.menuController.menuControllerWheelSelection.ToggleSelectionPanel();
            SceneReferenceController.SR.wheelSelectionController.SetCurrentWheelCategory();
            SetCurrentActionMap(inputManager.ConsoleSelectionWheelControls);
        }
    }

    /// <summary>
    /// Toggles between stopped and normal speed, based on the time controller's paused flag: 0 when
    /// running, 1 when paused. It is ignored during the intro.
    /// </summary>
    public void OnSetTimeScale0(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            if (!SceneReferenceController.SR.gameIntro.introOver)
            {
                return;
            }
            
            if (!SceneReferenceController.SR.timeController.paused)
            {
                SceneReferenceController.SR.timeController.SetTime(0);
                sceneReferenceController.menuController.menuControllerPause.ShowHightlight(0);
            }
            else if (SceneReferenceController.SR.timeController.paused)
            {
                SceneReferenceController.SR.timeController.SetTime(1);
                sceneReferenceController.menuController.menuControllerPause.ShowHightlight(1);
            }
        }
    }

    /// <summary>
    /// Skipping is honoured only while a GameIntro is assigned and still running.
    /// </summary>
    public void OnSkipIntro(InputAction.CallbackContext context)
    {
        if (gameIntro != null && !gameIntro.introOver)
        {
            if (context.performed)
            {
                gameIntro.SkipIntro();
            }
        }
    }

    /// <summary>
    /// Rotation input is ignored unless an object is currently being placed; the anti-clockwise
    /// handler below follows the same rule.
    /// </summary>
    public void OnRotateClockwise(InputAction.CallbackContext context)
    {
        if (objectPlacement.ObjectToPlaceState == ObjectToPlaceState.ObjectToPlace)
        {
            if (context.performed)
            {
                objectPlacement.RotateBuildingClockwise();
            }
        }
    }

    public void OnRotateAntiClockwise(InputAction.CallbackContext context)
    {
        if (objectPlacement.ObjectToPlaceState == ObjectToPlaceState.ObjectToPlace)
        {
            if (context.performed)
            {
                objectPlacement.RotateBuildingAntiClockwise();
            }
        }
    }
    
    /// <summary>
    /// Opens the wheel in full-screen mode (isFullScreenSelectionScreen true, full-screen
    /// category). OnToggleSelectionWheel opens it in normal mode with the current wheel category.
    /// </summary>
    public void OnContinueAdvisor(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            SceneReferenceController.SR.wheelSelectionController.isFullScreenSelectionScreen = true;
            SceneReferenceController.SR.menuController.menuControllerWheelSelection.ToggleSelectionPanel();
            SceneReferenceController.SR.wheelSelectionController.SetFullScreenCategory();
            SetCurrentActionMap(inputManager.ConsoleSelectionWheelControls);
        }
    }

    /// <summary>
    /// Each lens toggle passes the inverse of the lens controller's current state, so one press
    /// switches the lens on or off.
    /// </summary>
    public void OnToggleOxygenLens(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            SceneReferenceController.SR.menuController.menuControllerLenses.ToggleO2Lens(!SceneReferenceController.SR.lensController.o2LensActive);
        }
    }

    public void OnTogglePowerLens(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            SceneReferenceController.SR.menuController.menuControllerLenses.TogglePowerLens(!SceneReferenceController.SR.lensController.powerLensActive);
        }
    }

    public void OnNavigate(InputAction.CallbackContext context)
    {
        
    }

    public void OnSubmit(InputAction.CallbackContext context)
    {
        
    }
    
    /// <summary>
    /// Resume is ignored unless the user-reporting client's state is Closed.
    /// </summary>
    public void OnResumeGame(InputAction.CallbackContext context)
    {
        if (context.performed && SceneReferenceController.SR.persistantController.userReportingScript.State == Unity.Cloud.UserReporting.UserReportingState.Closed)
        {
            ResumeGame();
        }
    }


    #endregion

    #region Console SelectionWheel Controls

    /// <summary>
    /// Stores the raw stick vector; SelectionWheelAxis turns it into an angle.
    /// </summary>
    public void OnSelctionWheelAxis(InputAction.CallbackContext context)
    {
        currentSelectionAxis = context.ReadValue<Vector2>();
    }

    /// <summary>
    /// After an item is chosen, control returns to gameplay unless the wheel was opened as a
    /// full-screen selection screen, in which case the wheel map stays in use.
    /// </summary>
    public void OnSelectSelectionWheel(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            wheelSelectionController.SelectWheelItem();
            
            if (!SceneReferenceController.SR.wheelSelectionController.isFullScreenSelectionScreen)
            {
                SetCurrentActionMap(inputManager.PlayerControls);
            }
        }
    }
    
    /// <summary>
    /// Closes the panel through ToggleSelectionPanel and always returns to gameplay controls.
    /// </summary>
    public void OnToggleSelectionPanel(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            SceneReferenceController.SR.menuController.menuControllerWheelSelection.ToggleSelectionPanel();
            SetCurrentActionMap(inputManager.PlayerControls);
        }
    }
    
    public void OnPreviousSelectionWheelCategory(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            wheelSelectionController.PreviousCategory();
        }
    }
    
    public void OnNextSelectionWheelCategory(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            wheelSelectionController.NextCategory();
        }
    }
    #endregion

    #region UI Event Action Map Controls

    public void OnRightClick(InputAction.CallbackContext context)
    {
        
    }
    public void OnMiddleClick(InputAction.CallbackContext context)
    {
        
    }

    public void OnScrollWheel(InputAction.CallbackContext context)
    {
        
    }
    
    public void OnClick(InputAction.CallbackContext context)
    {
        
    }
    
    public void OnPoint(InputAction.CallbackContext context)
    {
        
    }
    
    public void OnCancel(InputAction.CallbackContext context)
    {
        
    }

    #endregion

    #region Input Management

    /// <summary>
    /// Disable and Enable act on every map of the InputManager together; SetCurrentActionMap is not
    /// involved.
    /// </summary>
    public void DisableInputManager()
    {
        inputManager.Disable();
    }

    public void EnableInputManager()
    {
        inputManager.Enable();
    }
    
    /// <summary>
    /// Photo mode can be toggled only when DeveloperMode reports dev mode.
    /// </summary>
    public void OnTogglePhotoMode(InputAction.CallbackContext context)
    {
        if (context.performed && DeveloperMode.DM.isDevMode)
        {
            SceneReferenceController.SR.photoModeController.TogglePhotoMode();
        }
    }
    #endregion
    
    public void ActivateFullScreenControls()
    {
        SetCurrentActionMap(inputManager.InGameMenuControls);
    }
    
    public void DeactivateFullScreenControls()
    {
    }

    #region Console Rework Input Actions

    /// <summary>
    /// The number passed to ShowHightlight is a button index, not the speed: this handler sets
    /// speed 1 and highlights entry 1.
    /// </summary>
    public void OnSetTimeScale1(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            SceneReferenceController.SR.timeController.SetTime(1);
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(1);
        }
    }

    public void OnSetTimeScale2(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            SceneReferenceController.SR.timeController.SetTime(2);
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(2);
        }
    }
    
    /// <summary>
    /// Here the index and the speed differ: the time scale is set to 4, but highlight entry 3 is
    /// shown.
    /// </summary>
    public void OnSetTimeScale3(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            SceneReferenceController.SR.timeController.SetTime(4);
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(3);
        }
    }

    /// <summary>
    /// Flips the gameplay canvas, then passes its new active state to SetHighlight, so both stay in
    /// step.
    /// </summary>
    public void OnToggleHideUI(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            SceneReferenceController.SR.menuController.mainGameplayCanvas.SetActive(!SceneReferenceController.SR.menuController.mainGameplayCanvas.activeSelf);
            SceneReferenceController.SR.visualEffectsController.SetHighlight(SceneReferenceController.SR.menuController.mainGameplayCanvas.activeSelf);
        }
    }
    
    public void OnAutoSave(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            SceneReferenceController.SR.persistantController.saveGameController.QuickSaveAction();
        }
    }
    
    public void OnShortcut_Home(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            SceneReferenceController.SR.cameraController.CycleThroughOutposts();
        }
    }

    /// <summary>
    /// Skipping is honoured only while a cutscene manager is assigned and reports an active
    /// cutscene.
    /// </summary>
    public void OnSkipCutscene(InputAction.CallbackContext context)
    {
        if (cutsceneManager != null && cutsceneManager.cutsceneActive)
        {
            if (context.performed)
            {
                cutsceneManager.SkipCutscene();
            }
        }
    }
    
    /// <summary>
    /// Starts tunnel placement only when no path is being built and nothing is being placed. The
    /// prefab is found by looking up the ConnectingTunnel list index, then the building object at
    /// that index.
    /// </summary>
    public void OnShortcut_Tunnels(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            if (SceneReferenceController.SR.pathController.activePathBuilder != null)
            {
                return;
            }
            
            if (SceneReferenceController.SR.objectPlacement.ObjectToPlaceState == ObjectToPlaceState.NoPlacement)
            {
                SceneReferenceController.SR.objectPlacement.SpawnGameObject(
                    SceneReferenceController.SR.prefabManager.GetBuildingGameObject(
                        SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(
                            BuildingTypesEnum.ConnectingTunnel)));
            }
        }
    }
    
    /// <summary>
    /// Same rules as the tunnel shortcut, but it spawns the PowerLine building instead.
    /// </summary>
    public void OnShortcut_PowerLines(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            if (SceneReferenceController.SR.pathController.activePathBuilder != null)
            {
                return;
            }
            
            if (SceneReferenceController.SR.objectPlacement.ObjectToPlaceState == ObjectToPlaceState.NoPlacement)
            {
                SceneReferenceController.SR.objectPlacement.SpawnGameObject(
                    SceneReferenceController.SR.prefabManager.GetBuildingGameObject(
                        SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(
                            BuildingTypesEnum.PowerLine)));
            }
        }
    }

    #endregion
}
