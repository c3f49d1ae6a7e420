/*
 * Built once per instance. The constructor creates the asset, adds each map in turn and stores
 * every map and action in a readonly field. The Enable and Disable methods here and on each
 * wrapper only switch maps on and off, and SetCallbacks on a wrapper routes every phase of that
 * map's actions to one implementer of its callback interface. The only mutable state is the
 * current callback target per map. Several physical controls are bound in more than one map, such
 * as space, escape, F10 and the gamepad south button. Callers decide which maps are enabled
 * together, since an enabled binding fires in every enabled map that has it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The input actions of the game, in the form the Input System generates from an input actions
/// asset: seven action maps, a wrapper struct per map with its actions, and a callback interface per
/// map. The asset is built in code with the default bindings (binding groups Keyboard, Mouse and
/// Gamepad); rebinds are applied on top as overrides.
/// </summary>
public class InputManager
{
    /// <summary>
    /// Assigned once in the constructor. It exposes the same actions the wrappers use, so a lookup
    /// through the asset reaches the same objects. A bare name such as "Move" exists in two maps,
    /// while "Photomode/Move" selects one of them.
    /// </summary>
    public InputActionAsset asset { get; }

    public InputManager()
    {
        // ScriptableObject.CreateInstance makes an in-memory asset that is not backed by a file.
        // Each InputManager therefore owns separate actions, enable states and callbacks.
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        // The name only labels the runtime asset; nothing here looks it up.
        asset.name = "InputManager";

        // PlayerControls
        m_PlayerControls = asset.AddActionMap("PlayerControls");
        // Move is a Value action, so it reports a continuous Vector2 and follows whichever bound
        // control is most actuated rather than summing them. Holding W and the up arrow together
        // gives (0, 1), not (0, 2).
        m_PlayerControls_Move = m_PlayerControls.AddAction("Move", InputActionType.Value, expectedControlLayout: "Vector2");
        // A 2DVector composite turns four keys into one vector and normalizes diagonals by
        // default. For example, W alone gives (0, 1), W with D gives about (0.71, 0.71), and W
        // with S cancels to 0 on y.
        m_PlayerControls_Move.AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/w", "Keyboard")
            .With("Down", "<Keyboard>/s", "Keyboard")
            .With("Left", "<Keyboard>/a", "Keyboard")
            .With("Right", "<Keyboard>/d", "Keyboard");
        // A second composite on the arrow keys gives the same vectors as WASD; either set drives
        // Move, with no setting to switch between them.
        m_PlayerControls_Move.AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/upArrow", "Keyboard")
            .With("Down", "<Keyboard>/downArrow", "Keyboard")
            .With("Left", "<Keyboard>/leftArrow", "Keyboard")
            .With("Right", "<Keyboard>/rightArrow", "Keyboard");
        // The left stick gives analog values such as (0.3, 0), unlike the composites, which only
        // produce 0, 1 or diagonal steps.
        m_PlayerControls_Move.AddBinding("<Gamepad>/leftStick", groups: "Gamepad");
        // Orbit is declared as a Vector2, but its only binding is a composite with Left and Right
        // parts.
        m_PlayerControls_Orbit = m_PlayerControls.AddAction("Orbit", InputActionType.Value, expectedControlLayout: "Vector2");
        // The composite has no Up or Down parts, so y is always 0. Q gives (-1, 0), E gives (1,
        // 0), and both held cancel to (0, 0).
        m_PlayerControls_Orbit.AddCompositeBinding("2DVector")
            .With("Left", "<Keyboard>/q", "Keyboard")
            .With("Right", "<Keyboard>/e", "Keyboard");
        // Gamepad-only: no keyboard or mouse binding feeds LookConsole in this map.
        m_PlayerControls_LookConsole = m_PlayerControls.AddAction("LookConsole", InputActionType.Value, expectedControlLayout: "Vector2");
        m_PlayerControls_LookConsole.AddBinding("<Gamepad>/rightStick", groups: "Gamepad");
        // Zoom reads the mouse scroll as a Vector2, where a normal wheel moves y. It has no
        // keyboard or gamepad binding.
        m_PlayerControls_Zoom = m_PlayerControls.AddAction("Zoom", InputActionType.Value, expectedControlLayout: "Vector2");
        m_PlayerControls_Zoom.AddBinding("<Mouse>/scroll", groups: "Mouse");
        // Pitch uses only Up and Down parts, so x is always 0. Page Up gives (0, 1) and Page Down
        // gives (0, -1).
        m_PlayerControls_Pitch = m_PlayerControls.AddAction("Pitch", InputActionType.Value, expectedControlLayout: "Vector2");
        m_PlayerControls_Pitch.AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/pageUp", "Keyboard")
            .With("Down", "<Keyboard>/pageDown", "Keyboard");
        // A Button action with two bindings. The left mouse button and the gamepad south button
        // trigger the same callback, so a handler cannot tell them apart without inspecting
        // context.control.
        m_PlayerControls_PrimarySelection = m_PlayerControls.AddAction("PrimarySelection", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_PrimarySelection.AddBinding("<Mouse>/leftButton", groups: "Mouse");
        m_PlayerControls_PrimarySelection.AddBinding("<Gamepad>/buttonSouth", groups: "Gamepad");
        // The right mouse button or gamepad east both cancel placement. Gamepad east is also
        // ResumeGame in UIEvents and InGameMenuControls.
        m_PlayerControls_CancelBuildingPlacement = m_PlayerControls.AddAction("CancelBuildingPlacement", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_CancelBuildingPlacement.AddBinding("<Mouse>/rightButton", groups: "Mouse");
        m_PlayerControls_CancelBuildingPlacement.AddBinding("<Gamepad>/buttonEast", groups: "Gamepad");
        // Escape is also UIEvents Cancel. If both maps are enabled together, one press raises both
        // actions.
        m_PlayerControls_Pause = m_PlayerControls.AddAction("Pause", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_Pause.AddBinding("<Keyboard>/escape", groups: "Keyboard");
        m_PlayerControls_Pause.AddBinding("<Gamepad>/start", groups: "Gamepad");
        // Both the main-row minus and the keypad minus are bound, so either key works.
        m_PlayerControls_DecreaseTimeScale = m_PlayerControls.AddAction("DecreaseTimeScale", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_DecreaseTimeScale.AddBinding("<Keyboard>/minus", groups: "Keyboard");
        m_PlayerControls_DecreaseTimeScale.AddBinding("<Keyboard>/numpadMinus", groups: "Keyboard");
        // Bound to the equals key, which carries the plus sign on common layouts, and to the
        // keypad plus.
        m_PlayerControls_IncreaseTimeScale = m_PlayerControls.AddAction("IncreaseTimeScale", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_IncreaseTimeScale.AddBinding("<Keyboard>/equals", groups: "Keyboard");
        m_PlayerControls_IncreaseTimeScale.AddBinding("<Keyboard>/numpadPlus", groups: "Keyboard");
        // MiddleMouse is a Value action with a Button layout, so handlers receive the button's
        // pressed value as it changes instead of going through a press interaction.
        m_PlayerControls_MiddleMouse = m_PlayerControls.AddAction("MiddleMouse", InputActionType.Value, expectedControlLayout: "Button");
        m_PlayerControls_MiddleMouse.AddBinding("<Mouse>/middleButton", groups: "Mouse");
        // PassThrough skips disambiguation and the started phase. Every mouse movement arrives as
        // performed with that frame's delta, including the change back to zero.
        m_PlayerControls_MouseDelta = m_PlayerControls.AddAction("MouseDelta", InputActionType.PassThrough, expectedControlLayout: "Vector2");
        m_PlayerControls_MouseDelta.AddBinding("<Mouse>/delta", groups: "Mouse");
        // Both shift keys feed one action, so a handler sees one pressed state for either key.
        m_PlayerControls_ShiftModifier = m_PlayerControls.AddAction("ShiftModifier", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_ShiftModifier.AddBinding("<Keyboard>/leftShift", groups: "Keyboard");
        m_PlayerControls_ShiftModifier.AddBinding("<Keyboard>/rightShift", groups: "Keyboard");
        // Gamepad north opens the wheel here. ConsoleSelectionWheelControls binds the same button
        // to ToggleSelectionPanel.
        m_PlayerControls_ToggleSelectionWheel = m_PlayerControls.AddAction("ToggleSelectionWheel", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_ToggleSelectionWheel.AddBinding("<Gamepad>/buttonNorth", groups: "Gamepad");
        // Space also skips the intro and the cutscene in their maps. Only the maps the caller has
        // enabled decide which action fires.
        m_PlayerControls_SetTimeScale0 = m_PlayerControls.AddAction("SetTimeScale0", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_SetTimeScale0.AddBinding("<Keyboard>/space", groups: "Keyboard");
        // The gamepad right shoulder and the F key both rotate clockwise. The right shoulder is
        // also Next category on the selection wheel.
        m_PlayerControls_RotateClockwise = m_PlayerControls.AddAction("RotateClockwise", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_RotateClockwise.AddBinding("<Gamepad>/rightShoulder", groups: "Gamepad");
        m_PlayerControls_RotateClockwise.AddBinding("<Keyboard>/f", groups: "Keyboard");
        // Mirrors RotateClockwise: the left shoulder or R. The left shoulder is also Previous
        // category on the wheel.
        m_PlayerControls_RotateAntiClockwise = m_PlayerControls.AddAction("RotateAntiClockwise", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_RotateAntiClockwise.AddBinding("<Gamepad>/leftShoulder", groups: "Gamepad");
        m_PlayerControls_RotateAntiClockwise.AddBinding("<Keyboard>/r", groups: "Keyboard");
        // Gamepad select only; no keyboard key advances the advisor through this action.
        m_PlayerControls_ContinueAdvisor = m_PlayerControls.AddAction("ContinueAdvisor", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_ContinueAdvisor.AddBinding("<Gamepad>/select", groups: "Gamepad");
        // Both lens toggles are on the d-pad, left for oxygen and right for power. UIEvents
        // Navigate also reads the whole d-pad, so these overlap when both maps are enabled.
        m_PlayerControls_ToggleOxygenLens = m_PlayerControls.AddAction("ToggleOxygenLens", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_ToggleOxygenLens.AddBinding("<Gamepad>/dpad/left", groups: "Gamepad");
        m_PlayerControls_TogglePowerLens = m_PlayerControls.AddAction("TogglePowerLens", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_TogglePowerLens.AddBinding("<Gamepad>/dpad/right", groups: "Gamepad");
        // F10 is bound here and again in the Photomode map, so the same key can toggle photo mode
        // from either map depending on which one is enabled.
        m_PlayerControls_TogglePhotoMode = m_PlayerControls.AddAction("TogglePhotoMode", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_TogglePhotoMode.AddBinding("<Keyboard>/f10", groups: "Keyboard");
        // The three fixed speeds use the main-row digits 1, 2 and 3 only; keypad digits are not
        // bound.
        m_PlayerControls_SetTimeScale1 = m_PlayerControls.AddAction("SetTimeScale1", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_SetTimeScale1.AddBinding("<Keyboard>/1", groups: "Keyboard");
        m_PlayerControls_SetTimeScale2 = m_PlayerControls.AddAction("SetTimeScale2", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_SetTimeScale2.AddBinding("<Keyboard>/2", groups: "Keyboard");
        m_PlayerControls_SetTimeScale3 = m_PlayerControls.AddAction("SetTimeScale3", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_SetTimeScale3.AddBinding("<Keyboard>/3", groups: "Keyboard");
        // F1 only; no gamepad binding hides the UI.
        m_PlayerControls_ToggleHideUI = m_PlayerControls.AddAction("ToggleHideUI", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_ToggleHideUI.AddBinding("<Keyboard>/f1", groups: "Keyboard");
        // F5 only. Despite the name, this action is just a key press, and whatever the callback
        // does decides the save.
        m_PlayerControls_AutoSave = m_PlayerControls.AddAction("AutoSave", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_AutoSave.AddBinding("<Keyboard>/f5", groups: "Keyboard");
        // Three single-key shortcuts follow: Home, T and P, all keyboard only.
        m_PlayerControls_Shortcut_Home = m_PlayerControls.AddAction("Shortcut_Home", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_Shortcut_Home.AddBinding("<Keyboard>/home", groups: "Keyboard");
        m_PlayerControls_Shortcut_Tunnels = m_PlayerControls.AddAction("Shortcut_Tunnels", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_Shortcut_Tunnels.AddBinding("<Keyboard>/t", groups: "Keyboard");
        m_PlayerControls_Shortcut_PowerLines = m_PlayerControls.AddAction("Shortcut_PowerLines", InputActionType.Button, expectedControlLayout: "Button");
        m_PlayerControls_Shortcut_PowerLines.AddBinding("<Keyboard>/p", groups: "Keyboard");

        // UIEvents
        m_UIEvents = asset.AddActionMap("UIEvents");
        // PassThrough on the d-pad, so every direction change, including release back to (0, 0),
        // arrives as performed.
        m_UIEvents_Navigate = m_UIEvents.AddAction("Navigate", InputActionType.PassThrough, expectedControlLayout: "Vector2");
        m_UIEvents_Navigate.AddBinding("<Gamepad>/dpad", groups: "Gamepad");
        // Enter or gamepad south submit. Gamepad south is also PrimarySelection, so the two maps
        // overlap on that button.
        m_UIEvents_Submit = m_UIEvents.AddAction("Submit", InputActionType.Button, expectedControlLayout: "Button");
        m_UIEvents_Submit.AddBinding("<Keyboard>/enter", groups: "Keyboard");
        m_UIEvents_Submit.AddBinding("<Gamepad>/buttonSouth", groups: "Gamepad");
        // Escape only; gamepad players cancel through ResumeGame on the east button instead.
        m_UIEvents_Cancel = m_UIEvents.AddAction("Cancel", InputActionType.Button, expectedControlLayout: "Button");
        m_UIEvents_Cancel.AddBinding("<Keyboard>/escape", groups: "Keyboard");
        // Mouse position in screen pixels, reported on every change because the action is
        // PassThrough.
        m_UIEvents_Point = m_UIEvents.AddAction("Point", InputActionType.PassThrough, expectedControlLayout: "Vector2");
        m_UIEvents_Point.AddBinding("<Mouse>/position", groups: "Mouse");
        // Unlike PrimarySelection, this left-click is PassThrough, so both press and release
        // arrive as performed and the handler reads the value to tell them apart.
        m_UIEvents_Click = m_UIEvents.AddAction("Click", InputActionType.PassThrough, expectedControlLayout: "Button");
        m_UIEvents_Click.AddBinding("<Mouse>/leftButton", groups: "Mouse");
        // The same scroll control as PlayerControls Zoom. With both maps enabled, scrolling over a
        // list also reaches the camera zoom.
        m_UIEvents_ScrollWheel = m_UIEvents.AddAction("ScrollWheel", InputActionType.PassThrough, expectedControlLayout: "Vector2");
        m_UIEvents_ScrollWheel.AddBinding("<Mouse>/scroll", groups: "Mouse");
        // Middle and right clicks follow the same PassThrough pattern as Click, giving raw press
        // and release values.
        m_UIEvents_MiddleClick = m_UIEvents.AddAction("MiddleClick", InputActionType.PassThrough, expectedControlLayout: "Button");
        m_UIEvents_MiddleClick.AddBinding("<Mouse>/middleButton", groups: "Mouse");
        m_UIEvents_RightClick = m_UIEvents.AddAction("RightClick", InputActionType.PassThrough, expectedControlLayout: "Button");
        m_UIEvents_RightClick.AddBinding("<Mouse>/rightButton", groups: "Mouse");
        // Backspace or gamepad east. InGameMenuControls repeats the east binding without the
        // keyboard key.
        m_UIEvents_ResumeGame = m_UIEvents.AddAction("ResumeGame", InputActionType.Button, expectedControlLayout: "Button");
        m_UIEvents_ResumeGame.AddBinding("<Keyboard>/backspace", groups: "Keyboard");
        m_UIEvents_ResumeGame.AddBinding("<Gamepad>/buttonEast", groups: "Gamepad");

        // Intro
        m_Intro = asset.AddActionMap("Intro");
        // Space or gamepad south; these same buttons are bound in several other maps, so only
        // enabling this map alone keeps a skip press from also firing elsewhere.
        m_Intro_SkipIntro = m_Intro.AddAction("SkipIntro", InputActionType.Button, expectedControlLayout: "Button");
        m_Intro_SkipIntro.AddBinding("<Keyboard>/space", groups: "Keyboard");
        m_Intro_SkipIntro.AddBinding("<Gamepad>/buttonSouth", groups: "Gamepad");

        // CinematicCamera
        m_CinematicCamera = asset.AddActionMap("CinematicCamera");
        // Same two buttons as SkipIntro, kept in its own map so cutscenes can be skippable while
        // intro input stays off.
        m_CinematicCamera_SkipCutscene = m_CinematicCamera.AddAction("SkipCutscene", InputActionType.Button, expectedControlLayout: "Button");
        m_CinematicCamera_SkipCutscene.AddBinding("<Keyboard>/space", groups: "Keyboard");
        m_CinematicCamera_SkipCutscene.AddBinding("<Gamepad>/buttonSouth", groups: "Gamepad");

        // Photomode
        m_Photomode = asset.AddActionMap("Photomode");
        // Declared in this map as well so F10 can leave photo mode while PlayerControls is
        // disabled.
        m_Photomode_TogglePhotoMode = m_Photomode.AddAction("TogglePhotoMode", InputActionType.Button, expectedControlLayout: "Button");
        m_Photomode_TogglePhotoMode.AddBinding("<Keyboard>/f10", groups: "Keyboard");
        // Same bindings as PlayerControls Move: WASD with normalized diagonals plus the left
        // stick. The arrow keys are not bound here.
        m_Photomode_Move = m_Photomode.AddAction("Move", InputActionType.Value, expectedControlLayout: "Vector2");
        m_Photomode_Move.AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/w", "Keyboard")
            .With("Down", "<Keyboard>/s", "Keyboard")
            .With("Left", "<Keyboard>/a", "Keyboard")
            .With("Right", "<Keyboard>/d", "Keyboard");
        m_Photomode_Move.AddBinding("<Gamepad>/leftStick", groups: "Gamepad");
        // Q and E only, giving x of -1 or 1 with y always 0, as in PlayerControls.
        m_Photomode_Orbit = m_Photomode.AddAction("Orbit", InputActionType.Value, expectedControlLayout: "Vector2");
        m_Photomode_Orbit.AddCompositeBinding("2DVector")
            .With("Left", "<Keyboard>/q", "Keyboard")
            .With("Right", "<Keyboard>/e", "Keyboard");
        // Mouse scroll only, as in PlayerControls.
        m_Photomode_Zoom = m_Photomode.AddAction("Zoom", InputActionType.Value, expectedControlLayout: "Vector2");
        m_Photomode_Zoom.AddBinding("<Mouse>/scroll", groups: "Mouse");

        // ConsoleSelectionWheelControls
        m_ConsoleSelectionWheelControls = asset.AddActionMap("ConsoleSelectionWheelControls");
        // The action, its wrapper property and its callback all use the name SelctionWheelAxis as
        // written. Lookups by name must match that spelling.
        m_ConsoleSelectionWheelControls_SelctionWheelAxis = m_ConsoleSelectionWheelControls.AddAction("SelctionWheelAxis", InputActionType.Value, expectedControlLayout: "Vector2");
        m_ConsoleSelectionWheelControls_SelctionWheelAxis.AddBinding("<Gamepad>/leftStick", groups: "Gamepad");
        // Gamepad south picks the highlighted wheel entry, on the same button as PrimarySelection
        // and Submit elsewhere.
        m_ConsoleSelectionWheelControls_SelectSelectionWheel = m_ConsoleSelectionWheelControls.AddAction("SelectSelectionWheel", InputActionType.Button, expectedControlLayout: "Button");
        m_ConsoleSelectionWheelControls_SelectSelectionWheel.AddBinding("<Gamepad>/buttonSouth", groups: "Gamepad");
        // Gamepad north here, the same button as ToggleSelectionWheel in PlayerControls.
        m_ConsoleSelectionWheelControls_ToggleSelectionPanel = m_ConsoleSelectionWheelControls.AddAction("ToggleSelectionPanel", InputActionType.Button, expectedControlLayout: "Button");
        m_ConsoleSelectionWheelControls_ToggleSelectionPanel.AddBinding("<Gamepad>/buttonNorth", groups: "Gamepad");
        // The shoulder buttons step through categories: left for previous, right for next. They
        // are also the rotate buttons in PlayerControls.
        m_ConsoleSelectionWheelControls_PreviousSelectionWheelCategory = m_ConsoleSelectionWheelControls.AddAction("PreviousSelectionWheelCategory", InputActionType.Button, expectedControlLayout: "Button");
        m_ConsoleSelectionWheelControls_PreviousSelectionWheelCategory.AddBinding("<Gamepad>/leftShoulder", groups: "Gamepad");
        m_ConsoleSelectionWheelControls_NextSelectionWheelCategory = m_ConsoleSelectionWheelControls.AddAction("NextSelectionWheelCategory", InputActionType.Button, expectedControlLayout: "Button");
        m_ConsoleSelectionWheelControls_NextSelectionWheelCategory.AddBinding("<Gamepad>/rightShoulder", groups: "Gamepad");

        // InGameMenuControls
        m_InGameMenuControls = asset.AddActionMap("InGameMenuControls");
        // A gamepad-only copy of UIEvents Navigate, PassThrough on the d-pad.
        m_InGameMenuControls_Navigate = m_InGameMenuControls.AddAction("Navigate", InputActionType.PassThrough, expectedControlLayout: "Vector2");
        m_InGameMenuControls_Navigate.AddBinding("<Gamepad>/dpad", groups: "Gamepad");
        // Gamepad south only; Enter submits through UIEvents instead.
        m_InGameMenuControls_Submit = m_InGameMenuControls.AddAction("Submit", InputActionType.Button, expectedControlLayout: "Button");
        m_InGameMenuControls_Submit.AddBinding("<Gamepad>/buttonSouth", groups: "Gamepad");
        // Gamepad east only, without the backspace binding that UIEvents adds.
        m_InGameMenuControls_ResumeGame = m_InGameMenuControls.AddAction("ResumeGame", InputActionType.Button, expectedControlLayout: "Button");
        m_InGameMenuControls_ResumeGame.AddBinding("<Gamepad>/buttonEast", groups: "Gamepad");
    }

    public void Enable()
    {
        // Enables every action in all seven maps at once. Enabling maps selectively goes through
        // the wrapper structs instead.
        asset.Enable();
    }

    public void Disable()
    {
        // Disables every map. Callbacks set through SetCallbacks stay subscribed and fire again
        // once the maps are re-enabled.
        asset.Disable();
    }

    // PlayerControls
    private readonly InputActionMap m_PlayerControls;
    /// <summary>
    /// The one piece of per-map state that changes after construction. It holds the current
    /// callback target, so the next SetCallbacks knows which handlers to remove.
    /// </summary>
    private IPlayerControlsActions m_PlayerControlsActionsCallbackInterface;
    /// <summary>
    /// Readonly, assigned once in the constructor. The wrapper properties return these same
    /// InputAction objects on every access.
    /// </summary>
    private readonly InputAction m_PlayerControls_Move;
    private readonly InputAction m_PlayerControls_Orbit;
    private readonly InputAction m_PlayerControls_LookConsole;
    private readonly InputAction m_PlayerControls_Zoom;
    private readonly InputAction m_PlayerControls_Pitch;
    private readonly InputAction m_PlayerControls_PrimarySelection;
    private readonly InputAction m_PlayerControls_CancelBuildingPlacement;
    private readonly InputAction m_PlayerControls_Pause;
    private readonly InputAction m_PlayerControls_DecreaseTimeScale;
    private readonly InputAction m_PlayerControls_IncreaseTimeScale;
    private readonly InputAction m_PlayerControls_MiddleMouse;
    private readonly InputAction m_PlayerControls_MouseDelta;
    private readonly InputAction m_PlayerControls_ShiftModifier;
    private readonly InputAction m_PlayerControls_ToggleSelectionWheel;
    private readonly InputAction m_PlayerControls_SetTimeScale0;
    private readonly InputAction m_PlayerControls_RotateClockwise;
    private readonly InputAction m_PlayerControls_RotateAntiClockwise;
    private readonly InputAction m_PlayerControls_ContinueAdvisor;
    private readonly InputAction m_PlayerControls_ToggleOxygenLens;
    private readonly InputAction m_PlayerControls_TogglePowerLens;
    private readonly InputAction m_PlayerControls_TogglePhotoMode;
    private readonly InputAction m_PlayerControls_SetTimeScale1;
    private readonly InputAction m_PlayerControls_SetTimeScale2;
    private readonly InputAction m_PlayerControls_SetTimeScale3;
    private readonly InputAction m_PlayerControls_ToggleHideUI;
    private readonly InputAction m_PlayerControls_AutoSave;
    private readonly InputAction m_PlayerControls_Shortcut_Home;
    private readonly InputAction m_PlayerControls_Shortcut_Tunnels;
    private readonly InputAction m_PlayerControls_Shortcut_PowerLines;

    /// <summary>
    /// The struct holds only a reference back to the InputManager, so a new copy per property
    /// access costs little. All copies read and write the same fields, and a SetCallbacks call
    /// through any copy affects every copy.
    /// </summary>
    public struct PlayerControlsActions
    {
        /// <summary>
        /// The only field. Using a default-constructed struct, where this is null, throws on the
        /// first member access.
        /// </summary>
        private InputManager m_Wrapper;

        public PlayerControlsActions(InputManager wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction Move => m_Wrapper.m_PlayerControls_Move;
        public InputAction Orbit => m_Wrapper.m_PlayerControls_Orbit;
        public InputAction LookConsole => m_Wrapper.m_PlayerControls_LookConsole;
        public InputAction Zoom => m_Wrapper.m_PlayerControls_Zoom;
        public InputAction Pitch => m_Wrapper.m_PlayerControls_Pitch;
        public InputAction PrimarySelection => m_Wrapper.m_PlayerControls_PrimarySelection;
        public InputAction CancelBuildingPlacement => m_Wrapper.m_PlayerControls_CancelBuildingPlacement;
        public InputAction Pause => m_Wrapper.m_PlayerControls_Pause;
        public InputAction DecreaseTimeScale => m_Wrapper.m_PlayerControls_DecreaseTimeScale;
        public InputAction IncreaseTimeScale => m_Wrapper.m_PlayerControls_IncreaseTimeScale;
        public InputAction MiddleMouse => m_Wrapper.m_PlayerControls_MiddleMouse;
        public InputAction MouseDelta => m_Wrapper.m_PlayerControls_MouseDelta;
        public InputAction ShiftModifier => m_Wrapper.m_PlayerControls_ShiftModifier;
        public InputAction ToggleSelectionWheel => m_Wrapper.m_PlayerControls_ToggleSelectionWheel;
        public InputAction SetTimeScale0 => m_Wrapper.m_PlayerControls_SetTimeScale0;
        public InputAction RotateClockwise => m_Wrapper.m_PlayerControls_RotateClockwise;
        public InputAction RotateAntiClockwise => m_Wrapper.m_PlayerControls_RotateAntiClockwise;
        public InputAction ContinueAdvisor => m_Wrapper.m_PlayerControls_ContinueAdvisor;
        public InputAction ToggleOxygenLens => m_Wrapper.m_PlayerControls_ToggleOxygenLens;
        public InputAction TogglePowerLens => m_Wrapper.m_PlayerControls_TogglePowerLens;
        public InputAction TogglePhotoMode => m_Wrapper.m_PlayerControls_TogglePhotoMode;
        public InputAction SetTimeScale1 => m_Wrapper.m_PlayerControls_SetTimeScale1;
        public InputAction SetTimeScale2 => m_Wrapper.m_PlayerControls_SetTimeScale2;
        public InputAction SetTimeScale3 => m_Wrapper.m_PlayerControls_SetTimeScale3;
        public InputAction ToggleHideUI => m_Wrapper.m_PlayerControls_ToggleHideUI;
        public InputAction AutoSave => m_Wrapper.m_PlayerControls_AutoSave;
        public InputAction Shortcut_Home => m_Wrapper.m_PlayerControls_Shortcut_Home;
        public InputAction Shortcut_Tunnels => m_Wrapper.m_PlayerControls_Shortcut_Tunnels;
        public InputAction Shortcut_PowerLines => m_Wrapper.m_PlayerControls_Shortcut_PowerLines;

        /// <summary>
        /// Returns the shared map, so enabling or disabling through it affects every holder of this
        /// map.
        /// </summary>
        public InputActionMap Get()
        {
            return m_Wrapper.m_PlayerControls;
        }

        /// <summary>
        /// Enables only this map's actions, leaving the other maps as they are.
        /// </summary>
        public void Enable()
        {
            Get().Enable();
        }

        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// Allows passing the wrapper where an InputActionMap is expected, e.g. to code that takes
        /// a map to enable.
        /// </summary>
        public static implicit operator InputActionMap(PlayerControlsActions set)
        {
            return set.Get();
        }

        /// <summary>
        /// Unsubscribes the previous callback target from started, performed and canceled of every
        /// action in the map, then subscribes the new one; null only unsubscribes.
        /// </summary>
        public void SetCallbacks(IPlayerControlsActions instance)
        {
            // Removal uses the stored previous target, not the new one. Each -= builds a delegate
            // with the same target and method, which C# treats as equal, so it removes the
            // matching subscription. Handlers added with += outside SetCallbacks are left
            // untouched.
            if (m_Wrapper.m_PlayerControlsActionsCallbackInterface != null)
            {
                Move.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMove;
                Move.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMove;
                Move.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMove;
                Orbit.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnOrbit;
                Orbit.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnOrbit;
                Orbit.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnOrbit;
                LookConsole.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnLookConsole;
                LookConsole.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnLookConsole;
                LookConsole.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnLookConsole;
                Zoom.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnZoom;
                Zoom.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnZoom;
                Zoom.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnZoom;
                Pitch.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPitch;
                Pitch.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPitch;
                Pitch.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPitch;
                PrimarySelection.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPrimarySelection;
                PrimarySelection.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPrimarySelection;
                PrimarySelection.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPrimarySelection;
                CancelBuildingPlacement.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnCancelBuildingPlacement;
                CancelBuildingPlacement.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnCancelBuildingPlacement;
                CancelBuildingPlacement.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnCancelBuildingPlacement;
                Pause.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPause;
                Pause.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPause;
                Pause.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnPause;
                DecreaseTimeScale.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnDecreaseTimeScale;
                DecreaseTimeScale.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnDecreaseTimeScale;
                DecreaseTimeScale.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnDecreaseTimeScale;
                IncreaseTimeScale.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnIncreaseTimeScale;
                IncreaseTimeScale.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnIncreaseTimeScale;
                IncreaseTimeScale.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnIncreaseTimeScale;
                MiddleMouse.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMiddleMouse;
                MiddleMouse.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMiddleMouse;
                MiddleMouse.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMiddleMouse;
                MouseDelta.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMouseDelta;
                MouseDelta.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMouseDelta;
                MouseDelta.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnMouseDelta;
                ShiftModifier.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShiftModifier;
                ShiftModifier.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShiftModifier;
                ShiftModifier.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShiftModifier;
                ToggleSelectionWheel.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleSelectionWheel;
                ToggleSelectionWheel.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleSelectionWheel;
                ToggleSelectionWheel.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleSelectionWheel;
                SetTimeScale0.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale0;
                SetTimeScale0.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale0;
                SetTimeScale0.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale0;
                RotateClockwise.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnRotateClockwise;
                RotateClockwise.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnRotateClockwise;
                RotateClockwise.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnRotateClockwise;
                RotateAntiClockwise.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnRotateAntiClockwise;
                RotateAntiClockwise.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnRotateAntiClockwise;
                RotateAntiClockwise.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnRotateAntiClockwise;
                ContinueAdvisor.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnContinueAdvisor;
                ContinueAdvisor.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnContinueAdvisor;
                ContinueAdvisor.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnContinueAdvisor;
                ToggleOxygenLens.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleOxygenLens;
                ToggleOxygenLens.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleOxygenLens;
                ToggleOxygenLens.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleOxygenLens;
                TogglePowerLens.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnTogglePowerLens;
                TogglePowerLens.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnTogglePowerLens;
                TogglePowerLens.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnTogglePowerLens;
                TogglePhotoMode.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnTogglePhotoMode;
                TogglePhotoMode.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnTogglePhotoMode;
                TogglePhotoMode.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnTogglePhotoMode;
                SetTimeScale1.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale1;
                SetTimeScale1.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale1;
                SetTimeScale1.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale1;
                SetTimeScale2.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale2;
                SetTimeScale2.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale2;
                SetTimeScale2.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale2;
                SetTimeScale3.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale3;
                SetTimeScale3.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale3;
                SetTimeScale3.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnSetTimeScale3;
                ToggleHideUI.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleHideUI;
                ToggleHideUI.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleHideUI;
                ToggleHideUI.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnToggleHideUI;
                AutoSave.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnAutoSave;
                AutoSave.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnAutoSave;
                AutoSave.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnAutoSave;
                Shortcut_Home.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_Home;
                Shortcut_Home.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_Home;
                Shortcut_Home.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_Home;
                Shortcut_Tunnels.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_Tunnels;
                Shortcut_Tunnels.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_Tunnels;
                Shortcut_Tunnels.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_Tunnels;
                Shortcut_PowerLines.started -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_PowerLines;
                Shortcut_PowerLines.performed -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_PowerLines;
                Shortcut_PowerLines.canceled -= m_Wrapper.m_PlayerControlsActionsCallbackInterface.OnShortcut_PowerLines;
            }

            // The new target is stored before subscribing. Passing the same instance twice removes
            // and re-adds its handlers, so they never run twice per event.
            m_Wrapper.m_PlayerControlsActionsCallbackInterface = instance;
            if (instance != null)
            {
                // One method receives all three phases. For a Button action, a press typically
                // arrives as started and performed and the release as canceled, so a handler that
                // should act once checks context.performed.
                Move.started += instance.OnMove;
                Move.performed += instance.OnMove;
                Move.canceled += instance.OnMove;
                Orbit.started += instance.OnOrbit;
                Orbit.performed += instance.OnOrbit;
                Orbit.canceled += instance.OnOrbit;
                LookConsole.started += instance.OnLookConsole;
                LookConsole.performed += instance.OnLookConsole;
                LookConsole.canceled += instance.OnLookConsole;
                Zoom.started += instance.OnZoom;
                Zoom.performed += instance.OnZoom;
                Zoom.canceled += instance.OnZoom;
                Pitch.started += instance.OnPitch;
                Pitch.performed += instance.OnPitch;
                Pitch.canceled += instance.OnPitch;
                PrimarySelection.started += instance.OnPrimarySelection;
                PrimarySelection.performed += instance.OnPrimarySelection;
                PrimarySelection.canceled += instance.OnPrimarySelection;
                CancelBuildingPlacement.started += instance.OnCancelBuildingPlacement;
                CancelBuildingPlacement.performed += instance.OnCancelBuildingPlacement;
                CancelBuildingPlacement.canceled += instance.OnCancelBuildingPlacement;
                Pause.started += instance.OnPause;
                Pause.performed += instance.OnPause;
                Pause.canceled += instance.OnPause;
                DecreaseTimeScale.started += instance.OnDecreaseTimeScale;
                DecreaseTimeScale.performed += instance.OnDecreaseTimeScale;
                DecreaseTimeScale.canceled += instance.OnDecreaseTimeScale;
                IncreaseTimeScale.started += instance.OnIncreaseTimeScale;
                IncreaseTimeScale.performed += instance.OnIncreaseTimeScale;
                IncreaseTimeScale.canceled += instance.OnIncreaseTimeScale;
                MiddleMouse.started += instance.OnMiddleMouse;
                MiddleMouse.performed += instance.OnMiddleMouse;
                MiddleMouse.canceled += instance.OnMiddleMouse;
                MouseDelta.started += instance.OnMouseDelta;
                MouseDelta.performed += instance.OnMouseDelta;
                MouseDelta.canceled += instance.OnMouseDelta;
                ShiftModifier.started += instance.OnShiftModifier;
                ShiftModifier.performed += instance.OnShiftModifier;
                ShiftModifier.canceled += instance.OnShiftModifier;
                ToggleSelectionWheel.started += instance.OnToggleSelectionWheel;
                ToggleSelectionWheel.performed += instance.OnToggleSelectionWheel;
                ToggleSelectionWheel.canceled += instance.OnToggleSelectionWheel;
                SetTimeScale0.started += instance.OnSetTimeScale0;
                SetTimeScale0.performed += instance.OnSetTimeScale0;
                SetTimeScale0.canceled += instance.OnSetTimeScale0;
                RotateClockwise.started += instance.OnRotateClockwise;
                RotateClockwise.performed += instance.OnRotateClockwise;
                RotateClockwise.canceled += instance.OnRotateClockwise;
                RotateAntiClockwise.started += instance.OnRotateAntiClockwise;
                RotateAntiClockwise.performed += instance.OnRotateAntiClockwise;
                RotateAntiClockwise.canceled += instance.OnRotateAntiClockwise;
                ContinueAdvisor.started += instance.OnContinueAdvisor;
                ContinueAdvisor.performed += instance.OnContinueAdvisor;
                ContinueAdvisor.canceled += instance.OnContinueAdvisor;
                ToggleOxygenLens.started += instance.OnToggleOxygenLens;
                ToggleOxygenLens.performed += instance.OnToggleOxygenLens;
                ToggleOxygenLens.canceled += instance.OnToggleOxygenLens;
                TogglePowerLens.started += instance.OnTogglePowerLens;
                TogglePowerLens.performed += instance.OnTogglePowerLens;
                TogglePowerLens.canceled += instance.OnTogglePowerLens;
                TogglePhotoMode.started += instance.OnTogglePhotoMode;
                TogglePhotoMode.performed += instance.OnTogglePhotoMode;
                TogglePhotoMode.canceled += instance.OnTogglePhotoMode;
                SetTimeScale1.started += instance.OnSetTimeScale1;
                SetTimeScale1.performed += instance.OnSetTimeScale1;
                SetTimeScale1.canceled += instance.OnSetTimeScale1;
                SetTimeScale2.started += instance.OnSetTimeScale2;
                SetTimeScale2.performed += instance.OnSetTimeScale2;
                SetTimeScale2.canceled += instance.OnSetTimeScale2;
                SetTimeScale3.started += instance.OnSetTimeScale3;
                SetTimeScale3.performed += instance.OnSetTimeScale3;
                SetTimeScale3.canceled += instance.OnSetTimeScale3;
                ToggleHideUI.started += instance.OnToggleHideUI;
                ToggleHideUI.performed += instance.OnToggleHideUI;
                ToggleHideUI.canceled += instance.OnToggleHideUI;
                AutoSave.started += instance.OnAutoSave;
                AutoSave.performed += instance.OnAutoSave;
                AutoSave.canceled += instance.OnAutoSave;
                Shortcut_Home.started += instance.OnShortcut_Home;
                Shortcut_Home.performed += instance.OnShortcut_Home;
                Shortcut_Home.canceled += instance.OnShortcut_Home;
                Shortcut_Tunnels.started += instance.OnShortcut_Tunnels;
                Shortcut_Tunnels.performed += instance.OnShortcut_Tunnels;
                Shortcut_Tunnels.canceled += instance.OnShortcut_Tunnels;
                Shortcut_PowerLines.started += instance.OnShortcut_PowerLines;
                Shortcut_PowerLines.performed += instance.OnShortcut_PowerLines;
                Shortcut_PowerLines.canceled += instance.OnShortcut_PowerLines;
            }
        }
    }

    /// <summary>
    /// A new wrapper on every access. Because all wrappers share the InputManager's fields, storing
    /// it or reading it fresh behaves the same.
    /// </summary>
    public PlayerControlsActions PlayerControls => new PlayerControlsActions(this);

    // UIEvents
    private readonly InputActionMap m_UIEvents;
    /// <summary>
    /// Current UIEvents callback target, replaced only by UIEventsActions.SetCallbacks.
    /// </summary>
    private IUIEventsActions m_UIEventsActionsCallbackInterface;
    private readonly InputAction m_UIEvents_Navigate;
    private readonly InputAction m_UIEvents_Submit;
    private readonly InputAction m_UIEvents_Cancel;
    private readonly InputAction m_UIEvents_Point;
    private readonly InputAction m_UIEvents_Click;
    private readonly InputAction m_UIEvents_ScrollWheel;
    private readonly InputAction m_UIEvents_MiddleClick;
    private readonly InputAction m_UIEvents_RightClick;
    private readonly InputAction m_UIEvents_ResumeGame;

    /// <summary>
    /// Same pattern as PlayerControlsActions, over the nine UI actions.
    /// </summary>
    public struct UIEventsActions
    {
        private InputManager m_Wrapper;

        public UIEventsActions(InputManager wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction Navigate => m_Wrapper.m_UIEvents_Navigate;
        public InputAction Submit => m_Wrapper.m_UIEvents_Submit;
        public InputAction Cancel => m_Wrapper.m_UIEvents_Cancel;
        public InputAction Point => m_Wrapper.m_UIEvents_Point;
        public InputAction Click => m_Wrapper.m_UIEvents_Click;
        public InputAction ScrollWheel => m_Wrapper.m_UIEvents_ScrollWheel;
        public InputAction MiddleClick => m_Wrapper.m_UIEvents_MiddleClick;
        public InputAction RightClick => m_Wrapper.m_UIEvents_RightClick;
        public InputAction ResumeGame => m_Wrapper.m_UIEvents_ResumeGame;

        public InputActionMap Get()
        {
            return m_Wrapper.m_UIEvents;
        }

        public void Enable()
        {
            Get().Enable();
        }

        public void Disable()
        {
            Get().Disable();
        }

        public static implicit operator InputActionMap(UIEventsActions set)
        {
            return set.Get();
        }

        /// <summary>
        /// Unsubscribes the previous callback target from started, performed and canceled of every
        /// action in the map, then subscribes the new one; null only unsubscribes.
        /// </summary>
        public void SetCallbacks(IUIEventsActions instance)
        {
            // Removes every handler of the old UI target. Passthrough actions such as Point have
            // no started phase, but removing from it is harmless.
            if (m_Wrapper.m_UIEventsActionsCallbackInterface != null)
            {
                Navigate.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnNavigate;
                Navigate.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnNavigate;
                Navigate.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnNavigate;
                Submit.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnSubmit;
                Submit.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnSubmit;
                Submit.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnSubmit;
                Cancel.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnCancel;
                Cancel.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnCancel;
                Cancel.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnCancel;
                Point.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnPoint;
                Point.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnPoint;
                Point.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnPoint;
                Click.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnClick;
                Click.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnClick;
                Click.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnClick;
                ScrollWheel.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnScrollWheel;
                ScrollWheel.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnScrollWheel;
                ScrollWheel.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnScrollWheel;
                MiddleClick.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnMiddleClick;
                MiddleClick.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnMiddleClick;
                MiddleClick.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnMiddleClick;
                RightClick.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnRightClick;
                RightClick.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnRightClick;
                RightClick.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnRightClick;
                ResumeGame.started -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnResumeGame;
                ResumeGame.performed -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnResumeGame;
                ResumeGame.canceled -= m_Wrapper.m_UIEventsActionsCallbackInterface.OnResumeGame;
            }

            // Stored first, then subscribed. Passing null leaves the UI actions with no target.
            m_Wrapper.m_UIEventsActionsCallbackInterface = instance;
            if (instance != null)
            {
                Navigate.started += instance.OnNavigate;
                Navigate.performed += instance.OnNavigate;
                Navigate.canceled += instance.OnNavigate;
                Submit.started += instance.OnSubmit;
                Submit.performed += instance.OnSubmit;
                Submit.canceled += instance.OnSubmit;
                Cancel.started += instance.OnCancel;
                Cancel.performed += instance.OnCancel;
                Cancel.canceled += instance.OnCancel;
                Point.started += instance.OnPoint;
                Point.performed += instance.OnPoint;
                Point.canceled += instance.OnPoint;
                Click.started += instance.OnClick;
                Click.performed += instance.OnClick;
                Click.canceled += instance.OnClick;
                ScrollWheel.started += instance.OnScrollWheel;
                ScrollWheel.performed += instance.OnScrollWheel;
                ScrollWheel.canceled += instance.OnScrollWheel;
                MiddleClick.started += instance.OnMiddleClick;
                MiddleClick.performed += instance.OnMiddleClick;
                MiddleClick.canceled += instance.OnMiddleClick;
                RightClick.started += instance.OnRightClick;
                RightClick.performed += instance.OnRightClick;
                RightClick.canceled += instance.OnRightClick;
                ResumeGame.started += instance.OnResumeGame;
                ResumeGame.performed += instance.OnResumeGame;
                ResumeGame.canceled += instance.OnResumeGame;
            }
        }
    }

    /// <summary>
    /// Fresh wrapper each access, sharing the InputManager's state.
    /// </summary>
    public UIEventsActions UIEvents => new UIEventsActions(this);

    // Intro
    private readonly InputActionMap m_Intro;
    /// <summary>
    /// Current Intro callback target.
    /// </summary>
    private IIntroActions m_IntroActionsCallbackInterface;
    private readonly InputAction m_Intro_SkipIntro;

    /// <summary>
    /// Wrapper for the one-action Intro map, enabled separately from PlayerControls so space and
    /// gamepad south only skip the intro.
    /// </summary>
    public struct IntroActions
    {
        private InputManager m_Wrapper;

        public IntroActions(InputManager wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction SkipIntro => m_Wrapper.m_Intro_SkipIntro;

        public InputActionMap Get()
        {
            return m_Wrapper.m_Intro;
        }

        public void Enable()
        {
            Get().Enable();
        }

        public void Disable()
        {
            Get().Disable();
        }

        public static implicit operator InputActionMap(IntroActions set)
        {
            return set.Get();
        }

        /// <summary>
        /// Unsubscribes the previous callback target from started, performed and canceled of every
        /// action in the map, then subscribes the new one; null only unsubscribes.
        /// </summary>
        public void SetCallbacks(IIntroActions instance)
        {
            // Removes the old target's OnSkipIntro from all three phases.
            if (m_Wrapper.m_IntroActionsCallbackInterface != null)
            {
                SkipIntro.started -= m_Wrapper.m_IntroActionsCallbackInterface.OnSkipIntro;
                SkipIntro.performed -= m_Wrapper.m_IntroActionsCallbackInterface.OnSkipIntro;
                SkipIntro.canceled -= m_Wrapper.m_IntroActionsCallbackInterface.OnSkipIntro;
            }

            m_Wrapper.m_IntroActionsCallbackInterface = instance;
            if (instance != null)
            {
                SkipIntro.started += instance.OnSkipIntro;
                SkipIntro.performed += instance.OnSkipIntro;
                SkipIntro.canceled += instance.OnSkipIntro;
            }
        }
    }

    /// <summary>
    /// Fresh wrapper each access.
    /// </summary>
    public IntroActions Intro => new IntroActions(this);

    // CinematicCamera
    private readonly InputActionMap m_CinematicCamera;
    /// <summary>
    /// Current CinematicCamera callback target.
    /// </summary>
    private ICinematicCameraActions m_CinematicCameraActionsCallbackInterface;
    private readonly InputAction m_CinematicCamera_SkipCutscene;

    /// <summary>
    /// Same pattern, but this wrapper has no implicit conversion to InputActionMap, so code that
    /// needs the map calls Get().
    /// </summary>
    public struct CinematicCameraActions
    {
        private InputManager m_Wrapper;

        public CinematicCameraActions(InputManager wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction SkipCutscene => m_Wrapper.m_CinematicCamera_SkipCutscene;

        public InputActionMap Get()
        {
            return m_Wrapper.m_CinematicCamera;
        }

        public void Enable()
        {
            Get().Enable();
        }

        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// Unsubscribes the previous callback target from started, performed and canceled of every
        /// action in the map, then subscribes the new one; null only unsubscribes.
        /// </summary>
        public void SetCallbacks(ICinematicCameraActions instance)
        {
            // Removes the old target's OnSkipCutscene from all three phases.
            if (m_Wrapper.m_CinematicCameraActionsCallbackInterface != null)
            {
                SkipCutscene.started -= m_Wrapper.m_CinematicCameraActionsCallbackInterface.OnSkipCutscene;
                SkipCutscene.performed -= m_Wrapper.m_CinematicCameraActionsCallbackInterface.OnSkipCutscene;
                SkipCutscene.canceled -= m_Wrapper.m_CinematicCameraActionsCallbackInterface.OnSkipCutscene;
            }

            m_Wrapper.m_CinematicCameraActionsCallbackInterface = instance;
            if (instance != null)
            {
                SkipCutscene.started += instance.OnSkipCutscene;
                SkipCutscene.performed += instance.OnSkipCutscene;
                SkipCutscene.canceled += instance.OnSkipCutscene;
            }
        }
    }

    /// <summary>
    /// Fresh wrapper each access.
    /// </summary>
    public CinematicCameraActions CinematicCamera => new CinematicCameraActions(this);

    // Photomode
    private readonly InputActionMap m_Photomode;
    /// <summary>
    /// Current Photomode callback target.
    /// </summary>
    private IPhotomodeActions m_PhotomodeActionsCallbackInterface;
    private readonly InputAction m_Photomode_TogglePhotoMode;
    private readonly InputAction m_Photomode_Move;
    private readonly InputAction m_Photomode_Orbit;
    private readonly InputAction m_Photomode_Zoom;

    /// <summary>
    /// Wrapper over the four Photomode actions, with Enable and Disable for switching photo-mode
    /// input on its own.
    /// </summary>
    public struct PhotomodeActions
    {
        private InputManager m_Wrapper;

        public PhotomodeActions(InputManager wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction TogglePhotoMode => m_Wrapper.m_Photomode_TogglePhotoMode;
        public InputAction Move => m_Wrapper.m_Photomode_Move;
        public InputAction Orbit => m_Wrapper.m_Photomode_Orbit;
        public InputAction Zoom => m_Wrapper.m_Photomode_Zoom;

        public InputActionMap Get()
        {
            return m_Wrapper.m_Photomode;
        }

        public void Enable()
        {
            Get().Enable();
        }

        public void Disable()
        {
            Get().Disable();
        }

        public static implicit operator InputActionMap(PhotomodeActions set)
        {
            return set.Get();
        }

        /// <summary>
        /// Unsubscribes the previous callback target from started, performed and canceled of every
        /// action in the map, then subscribes the new one; null only unsubscribes.
        /// </summary>
        public void SetCallbacks(IPhotomodeActions instance)
        {
            // Removes the old target's four photo-mode handlers. PlayerControls subscriptions to
            // its own Move and Orbit are separate actions and stay as they are.
            if (m_Wrapper.m_PhotomodeActionsCallbackInterface != null)
            {
                TogglePhotoMode.started -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnTogglePhotoMode;
                TogglePhotoMode.performed -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnTogglePhotoMode;
                TogglePhotoMode.canceled -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnTogglePhotoMode;
                Move.started -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnMove;
                Move.performed -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnMove;
                Move.canceled -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnMove;
                Orbit.started -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnOrbit;
                Orbit.performed -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnOrbit;
                Orbit.canceled -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnOrbit;
                Zoom.started -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnZoom;
                Zoom.performed -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnZoom;
                Zoom.canceled -= m_Wrapper.m_PhotomodeActionsCallbackInterface.OnZoom;
            }

            m_Wrapper.m_PhotomodeActionsCallbackInterface = instance;
            if (instance != null)
            {
                TogglePhotoMode.started += instance.OnTogglePhotoMode;
                TogglePhotoMode.performed += instance.OnTogglePhotoMode;
                TogglePhotoMode.canceled += instance.OnTogglePhotoMode;
                Move.started += instance.OnMove;
                Move.performed += instance.OnMove;
                Move.canceled += instance.OnMove;
                Orbit.started += instance.OnOrbit;
                Orbit.performed += instance.OnOrbit;
                Orbit.canceled += instance.OnOrbit;
                Zoom.started += instance.OnZoom;
                Zoom.performed += instance.OnZoom;
                Zoom.canceled += instance.OnZoom;
            }
        }
    }

    /// <summary>
    /// Fresh wrapper each access.
    /// </summary>
    public PhotomodeActions Photomode => new PhotomodeActions(this);

    // ConsoleSelectionWheelControls
    private readonly InputActionMap m_ConsoleSelectionWheelControls;
    /// <summary>
    /// Current ConsoleSelectionWheelControls callback target.
    /// </summary>
    private IConsoleSelectionWheelControlsActions m_ConsoleSelectionWheelControlsActionsCallbackInterface;
    private readonly InputAction m_ConsoleSelectionWheelControls_SelctionWheelAxis;
    private readonly InputAction m_ConsoleSelectionWheelControls_SelectSelectionWheel;
    private readonly InputAction m_ConsoleSelectionWheelControls_ToggleSelectionPanel;
    private readonly InputAction m_ConsoleSelectionWheelControls_PreviousSelectionWheelCategory;
    private readonly InputAction m_ConsoleSelectionWheelControls_NextSelectionWheelCategory;

    /// <summary>
    /// This wrapper has no Enable or Disable of its own, so the map is switched through Get(), its
    /// implicit conversion, or the asset-wide methods.
    /// </summary>
    public struct ConsoleSelectionWheelControlsActions
    {
        private InputManager m_Wrapper;

        public ConsoleSelectionWheelControlsActions(InputManager wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction SelctionWheelAxis => m_Wrapper.m_ConsoleSelectionWheelControls_SelctionWheelAxis;
        public InputAction SelectSelectionWheel => m_Wrapper.m_ConsoleSelectionWheelControls_SelectSelectionWheel;
        public InputAction ToggleSelectionPanel => m_Wrapper.m_ConsoleSelectionWheelControls_ToggleSelectionPanel;
        public InputAction PreviousSelectionWheelCategory => m_Wrapper.m_ConsoleSelectionWheelControls_PreviousSelectionWheelCategory;
        public InputAction NextSelectionWheelCategory => m_Wrapper.m_ConsoleSelectionWheelControls_NextSelectionWheelCategory;

        public InputActionMap Get()
        {
            return m_Wrapper.m_ConsoleSelectionWheelControls;
        }

        /// <summary>
        /// The conversion gives callers a way to reach the map for enabling.
        /// </summary>
        public static implicit operator InputActionMap(ConsoleSelectionWheelControlsActions set)
        {
            return set.Get();
        }

        /// <summary>
        /// Unsubscribes the previous callback target from started, performed and canceled of every
        /// action in the map, then subscribes the new one; null only unsubscribes.
        /// </summary>
        public void SetCallbacks(IConsoleSelectionWheelControlsActions instance)
        {
            // Removes the old target's five wheel handlers from all three phases.
            if (m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface != null)
            {
                SelctionWheelAxis.started -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnSelctionWheelAxis;
                SelctionWheelAxis.performed -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnSelctionWheelAxis;
                SelctionWheelAxis.canceled -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnSelctionWheelAxis;
                SelectSelectionWheel.started -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnSelectSelectionWheel;
                SelectSelectionWheel.performed -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnSelectSelectionWheel;
                SelectSelectionWheel.canceled -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnSelectSelectionWheel;
                ToggleSelectionPanel.started -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnToggleSelectionPanel;
                ToggleSelectionPanel.performed -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnToggleSelectionPanel;
                ToggleSelectionPanel.canceled -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnToggleSelectionPanel;
                PreviousSelectionWheelCategory.started -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnPreviousSelectionWheelCategory;
                PreviousSelectionWheelCategory.performed -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnPreviousSelectionWheelCategory;
                PreviousSelectionWheelCategory.canceled -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnPreviousSelectionWheelCategory;
                NextSelectionWheelCategory.started -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnNextSelectionWheelCategory;
                NextSelectionWheelCategory.performed -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnNextSelectionWheelCategory;
                NextSelectionWheelCategory.canceled -= m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface.OnNextSelectionWheelCategory;
            }

            m_Wrapper.m_ConsoleSelectionWheelControlsActionsCallbackInterface = instance;
            if (instance != null)
            {
                SelctionWheelAxis.started += instance.OnSelctionWheelAxis;
                SelctionWheelAxis.performed += instance.OnSelctionWheelAxis;
                SelctionWheelAxis.canceled += instance.OnSelctionWheelAxis;
                SelectSelectionWheel.started += instance.OnSelectSelectionWheel;
                SelectSelectionWheel.performed += instance.OnSelectSelectionWheel;
                SelectSelectionWheel.canceled += instance.OnSelectSelectionWheel;
                ToggleSelectionPanel.started += instance.OnToggleSelectionPanel;
                ToggleSelectionPanel.performed += instance.OnToggleSelectionPanel;
                ToggleSelectionPanel.canceled += instance.OnToggleSelectionPanel;
                PreviousSelectionWheelCategory.started += instance.OnPreviousSelectionWheelCategory;
                PreviousSelectionWheelCategory.performed += instance.OnPreviousSelectionWheelCategory;
                PreviousSelectionWheelCategory.canceled += instance.OnPreviousSelectionWheelCategory;
                NextSelectionWheelCategory.started += instance.OnNextSelectionWheelCategory;
                NextSelectionWheelCategory.performed += instance.OnNextSelectionWheelCategory;
                NextSelectionWheelCategory.canceled += instance.OnNextSelectionWheelCategory;
            }
        }
    }

    /// <summary>
    /// Fresh wrapper each access.
    /// </summary>
    public ConsoleSelectionWheelControlsActions ConsoleSelectionWheelControls => new ConsoleSelectionWheelControlsActions(this);

    // InGameMenuControls
    private readonly InputActionMap m_InGameMenuControls;
    /// <summary>
    /// Current InGameMenuControls callback target.
    /// </summary>
    private IInGameMenuControlsActions m_InGameMenuControlsActionsCallbackInterface;
    private readonly InputAction m_InGameMenuControls_Navigate;
    private readonly InputAction m_InGameMenuControls_Submit;
    private readonly InputAction m_InGameMenuControls_ResumeGame;

    /// <summary>
    /// Like the wheel wrapper, it offers no Enable or Disable; the map is switched through Get() or
    /// the implicit conversion.
    /// </summary>
    public struct InGameMenuControlsActions
    {
        private InputManager m_Wrapper;

        public InGameMenuControlsActions(InputManager wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction Navigate => m_Wrapper.m_InGameMenuControls_Navigate;
        public InputAction Submit => m_Wrapper.m_InGameMenuControls_Submit;
        public InputAction ResumeGame => m_Wrapper.m_InGameMenuControls_ResumeGame;

        public InputActionMap Get()
        {
            return m_Wrapper.m_InGameMenuControls;
        }

        public static implicit operator InputActionMap(InGameMenuControlsActions set)
        {
            return set.Get();
        }

        /// <summary>
        /// Unsubscribes the previous callback target from started, performed and canceled of every
        /// action in the map, then subscribes the new one; null only unsubscribes.
        /// </summary>
        public void SetCallbacks(IInGameMenuControlsActions instance)
        {
            // Removes the old target's three menu handlers from all three phases.
            if (m_Wrapper.m_InGameMenuControlsActionsCallbackInterface != null)
            {
                Navigate.started -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnNavigate;
                Navigate.performed -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnNavigate;
                Navigate.canceled -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnNavigate;
                Submit.started -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnSubmit;
                Submit.performed -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnSubmit;
                Submit.canceled -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnSubmit;
                ResumeGame.started -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnResumeGame;
                ResumeGame.performed -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnResumeGame;
                ResumeGame.canceled -= m_Wrapper.m_InGameMenuControlsActionsCallbackInterface.OnResumeGame;
            }

            m_Wrapper.m_InGameMenuControlsActionsCallbackInterface = instance;
            if (instance != null)
            {
                Navigate.started += instance.OnNavigate;
                Navigate.performed += instance.OnNavigate;
                Navigate.canceled += instance.OnNavigate;
                Submit.started += instance.OnSubmit;
                Submit.performed += instance.OnSubmit;
                Submit.canceled += instance.OnSubmit;
                ResumeGame.started += instance.OnResumeGame;
                ResumeGame.performed += instance.OnResumeGame;
                ResumeGame.canceled += instance.OnResumeGame;
            }
        }
    }

    /// <summary>
    /// Fresh wrapper each access.
    /// </summary>
    public InGameMenuControlsActions InGameMenuControls => new InGameMenuControlsActions(this);

    /// <summary>
    /// An implementer must supply a handler for all twenty-nine actions, even ones it ignores. Each
    /// method receives every phase of its action.
    /// </summary>
    public interface IPlayerControlsActions
    {
        /// <summary>
        /// OnMove, OnOrbit and OnZoom have the same signatures in IPhotomodeActions. A class
        /// implementing both interfaces with one public OnMove uses that method for both maps.
        /// </summary>
        void OnMove(InputAction.CallbackContext context);
        void OnOrbit(InputAction.CallbackContext context);
        void OnLookConsole(InputAction.CallbackContext context);
        void OnZoom(InputAction.CallbackContext context);
        void OnPitch(InputAction.CallbackContext context);
        /// <summary>
        /// Called for both the mouse and gamepad bindings; context.control identifies which one
        /// fired.
        /// </summary>
        void OnPrimarySelection(InputAction.CallbackContext context);
        void OnCancelBuildingPlacement(InputAction.CallbackContext context);
        void OnPause(InputAction.CallbackContext context);
        void OnDecreaseTimeScale(InputAction.CallbackContext context);
        void OnIncreaseTimeScale(InputAction.CallbackContext context);
        void OnMiddleMouse(InputAction.CallbackContext context);
        /// <summary>
        /// Receives each per-frame delta as performed and no started phase, because MouseDelta is
        /// PassThrough.
        /// </summary>
        void OnMouseDelta(InputAction.CallbackContext context);
        void OnShiftModifier(InputAction.CallbackContext context);
        void OnToggleSelectionWheel(InputAction.CallbackContext context);
        void OnSetTimeScale0(InputAction.CallbackContext context);
        void OnRotateClockwise(InputAction.CallbackContext context);
        void OnRotateAntiClockwise(InputAction.CallbackContext context);
        void OnContinueAdvisor(InputAction.CallbackContext context);
        void OnToggleOxygenLens(InputAction.CallbackContext context);
        void OnTogglePowerLens(InputAction.CallbackContext context);
        void OnTogglePhotoMode(InputAction.CallbackContext context);
        void OnSetTimeScale1(InputAction.CallbackContext context);
        void OnSetTimeScale2(InputAction.CallbackContext context);
        void OnSetTimeScale3(InputAction.CallbackContext context);
        void OnToggleHideUI(InputAction.CallbackContext context);
        void OnAutoSave(InputAction.CallbackContext context);
        void OnShortcut_Home(InputAction.CallbackContext context);
        void OnShortcut_Tunnels(InputAction.CallbackContext context);
        void OnShortcut_PowerLines(InputAction.CallbackContext context);
    }

    /// <summary>
    /// OnNavigate, OnSubmit and OnResumeGame match IInGameMenuControlsActions exactly, so one class
    /// implementing both can share those three methods.
    /// </summary>
    public interface IUIEventsActions
    {
        void OnNavigate(InputAction.CallbackContext context);
        void OnSubmit(InputAction.CallbackContext context);
        void OnCancel(InputAction.CallbackContext context);
        /// <summary>
        /// Point, Click, ScrollWheel, MiddleClick and RightClick are PassThrough, so these handlers
        /// see raw value changes.
        /// </summary>
        void OnPoint(InputAction.CallbackContext context);
        void OnClick(InputAction.CallbackContext context);
        void OnScrollWheel(InputAction.CallbackContext context);
        void OnMiddleClick(InputAction.CallbackContext context);
        void OnRightClick(InputAction.CallbackContext context);
        void OnResumeGame(InputAction.CallbackContext context);
    }

    /// <summary>
    /// Single-method interface for the Intro map.
    /// </summary>
    public interface IIntroActions
    {
        void OnSkipIntro(InputAction.CallbackContext context);
    }

    /// <summary>
    /// Single-method interface for the CinematicCamera map.
    /// </summary>
    public interface ICinematicCameraActions
    {
        void OnSkipCutscene(InputAction.CallbackContext context);
    }

    /// <summary>
    /// OnTogglePhotoMode also appears in IPlayerControlsActions. A class implementing both handles
    /// F10 from either map with one method.
    /// </summary>
    public interface IPhotomodeActions
    {
        void OnTogglePhotoMode(InputAction.CallbackContext context);
        void OnMove(InputAction.CallbackContext context);
        void OnOrbit(InputAction.CallbackContext context);
        void OnZoom(InputAction.CallbackContext context);
    }

    /// <summary>
    /// The first method keeps the SelctionWheelAxis spelling to match its action.
    /// </summary>
    public interface IConsoleSelectionWheelControlsActions
    {
        void OnSelctionWheelAxis(InputAction.CallbackContext context);
        void OnSelectSelectionWheel(InputAction.CallbackContext context);
        void OnToggleSelectionPanel(InputAction.CallbackContext context);
        void OnPreviousSelectionWheelCategory(InputAction.CallbackContext context);
        void OnNextSelectionWheelCategory(InputAction.CallbackContext context);
    }

    /// <summary>
    /// Gamepad-only menu callbacks; their signatures match the same-named methods in
    /// IUIEventsActions.
    /// </summary>
    public interface IInGameMenuControlsActions
    {
        void OnNavigate(InputAction.CallbackContext context);
        void OnSubmit(InputAction.CallbackContext context);
        void OnResumeGame(InputAction.CallbackContext context);
    }
}
