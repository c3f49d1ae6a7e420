/*
 * Drives the in-game developer console UI. The back-quote key opens and closes it in dev mode
 * only; while it is open, time is paused and game input is disabled, and Enter submits the input
 * line. Submitted lines go either to a DeveloperConsole built from the Inspector prefix and
 * command assets or, after typing "lua", to the Lua state. Each result is inserted at the top of a
 * scrolling history, which the Up and Down arrows walk through to refill the input. DC refers to
 * the instance that ran Awake last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Developer.DeveloperConsole
{
    public class DeveloperConsoleBehaviour : MonoBehaviour
    {
        public static DeveloperConsoleBehaviour DC;

        public SceneReferenceController sceneReferenceController;
        public PersistantController mainController;

        /// <summary>
        /// The prefix every console line must start with. It is handed to DeveloperConsole when
        /// that property is first read.
        /// </summary>
        [SerializeField] private string initialiser = string.Empty;
        [SerializeField] private ConsoleCommand[] commands = new ConsoleCommand[0];

        public bool devConsoleOpen;

        /// <summary>
        /// Time.timeScale captured when the console opens, used to restore time when it closes.
        /// </summary>
        [HideInInspector]
        public float savedTimeScale;

        [Header("UI Objects")]
        [SerializeField] private GameObject developerConsoleCanvas;
        [SerializeField] private InputField inputField;
        [SerializeField] private GameObject scrollViewContentParent;
        [SerializeField] private GameObject previousCommandPrefab;
        /// <summary>
        /// Index 0 is the newest entry, since AddPreviousCommand inserts at the front.
        /// </summary>
        [SerializeField] private List<PreviousConsoleCommandBehviour> previousCommandBehaviours;
        [HideInInspector]
        public bool skipIntroDev;
        [HideInInspector]
        public bool infiniteResources;
        [HideInInspector]
        public bool infiniteGeneticSamples;

        /// <summary>
        /// Position in the history while browsing. It is reset to -1 after each submission, so the
        /// first Up press selects entry 0, the newest.
        /// </summary>
        private int selectedPreviousCommand;
        /// <summary>
        /// When true, ExecuteCommand sends input to Lua instead of to the console commands.
        /// </summary>
        private bool luaEnabled = false;

        #region DeveloperCommands

        private DeveloperConsole developerConsole;
        /// <summary>
        /// Built on first access and then reused, so later changes to initialiser or commands are
        /// not picked up.
        /// </summary>
        private DeveloperConsole DeveloperConsole
        {
            get
            {
                if (developerConsole != null)
                    return developerConsole;

                return developerConsole = new DeveloperConsole(initialiser, commands);
            }
        }
        #endregion

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                ToggleDeveloperConsole();
            }
            // The keys below are handled only while the console canvas is shown.
            if (developerConsoleCanvas.activeSelf)
                {
                if (Input.GetKeyDown(KeyCode.Return) && inputField.text.Length > 0)
                {
                    ExecuteCommand(inputField.text);
                }
                if (previousCommandBehaviours.Count > 0)
                {
                    // Up moves to older entries and stops at the oldest, index Count - 1.
                    if( Input.GetKeyDown(KeyCode.UpArrow) && selectedPreviousCommand < (previousCommandBehaviours.Count - 1) )
                    {
                        selectedPreviousCommand++;
                        inputField.text = previousCommandBehaviours[selectedPreviousCommand].previousCommandText.text;
                        inputField.caretPosition = inputField.text.Length;
                        inputField.MoveTextEnd(true);
                    }
                    // Down moves to newer entries. At index 0 or below it clears the field
                    // instead, so right after a submit (index -1) Down just empties the input.
                    if( Input.GetKeyDown(KeyCode.DownArrow) )
                    {
                        if(selectedPreviousCommand > 0 )
                        {
                            selectedPreviousCommand--;
                            inputField.text = previousCommandBehaviours[selectedPreviousCommand].previousCommandText.text;
                            inputField.MoveTextEnd(true);
                        }
                        else
                        {
                            inputField.text = string.Empty;
                        }
                    }
                }
            }
        }

        public void Awake()
        {
            DC = this;
        }

        public void ToggleDeveloperConsole()
        {
            // Outside dev mode the key press does nothing.
            if (!DeveloperMode.DM.isDevMode)
            {
                return;
            }
            if (!developerConsoleCanvas.activeSelf)
            {
                developerConsoleCanvas.SetActive(true);
                // Saved before SetTime(0) pauses the game, so closing can restore it.
                savedTimeScale = Time.timeScale;
                // With no sceneReferenceController, time and input are left untouched in both
                // directions.
                if (sceneReferenceController != null)
                {
                    sceneReferenceController.timeController.SetTime(0);
                    sceneReferenceController.inputController.DisableInputManager();
                }
                inputField.ActivateInputField();
                devConsoleOpen = true;
            }
            else
            {
                developerConsoleCanvas.SetActive(false);
                // The saved scale is cast to int for SetTime, so a scale of 1.5 comes back as 1.
                if (sceneReferenceController != null)
                {
                    //Set the time back to what it was when you opened the developer console
                    sceneReferenceController.timeController.SetTime((int)savedTimeScale);
                    sceneReferenceController.inputController.EnableInputManager();
                }
                devConsoleOpen = false;
            }
        }

        public void ExecuteCommand(string inputValue)
        {
            string previousCommand;
            // In Lua mode every line except "lua off" runs as a Lua chunk.
            if (luaEnabled)
            {
                if (inputValue == "lua off")
                {
                    luaEnabled = false;
                    previousCommand = "Lua console off, now accepting standard console commands";
                }
                else
                {
                    // The last log entry is read before and after the chunk runs. An unchanged
                    // entry counts as no output; otherwise only the first line of the new entry is
                    // shown.
                    var priorMessage = LuaController.lua.GetLastLogEntry();
                    LuaController.lua.state.doString(inputValue);
                    var log = LuaController.lua.GetLastLogEntry().Split(System.Environment.NewLine.ToCharArray())[0];
                    //The log can be empty and isn't always cleared correctly by the lua component
                    previousCommand = priorMessage == log ? "(lua command executed without response)" : log;

                    // The Lua input is recorded here and its output below, so the output ends up
                    // above the input in the history.
                    AddPreviousCommand(inputValue);
                }
            }
            else
            {
                if (inputValue == "lua")
                {
                    luaEnabled = true;
                    previousCommand = "Commands will now be evaluated as Lua. Type \"lua off\" to return to normal console.";
                }
                else
                {
                    DeveloperConsole.ExecuteCommand(inputValue);
                    previousCommand = inputField.text;
                }
            }
            // After each submission the field is cleared and refocused, and history browsing
            // restarts from the newest entry.
            AddPreviousCommand(previousCommand);
            inputField.text = string.Empty;
            inputField.ActivateInputField();
            selectedPreviousCommand = -1;
        }

        /// <summary>
        /// Adds each command asset's commandInfo to the history in green. Because every entry is
        /// inserted at the top, the last command in the array is shown first.
        /// </summary>
        public void OutputHelp()
        {
            for( int i = 0; i < commands.Length; i++)
            {
                AddPreviousCommand(commands[i].commandInfo, Color.green);
            }
        }

        private void AddPreviousCommand(string s)
        {
            AddPreviousCommand(s, Color.white);
        }

        /// <summary>
        /// Instantiates a history row under scrollViewContentParent, records it as the newest entry
        /// and sets its text and colour. The prefab must carry a PreviousConsoleCommandBehviour.
        /// </summary>
        private void AddPreviousCommand(string s, Color color)
        {
            PreviousConsoleCommandBehviour newCommandDisplay = new PreviousConsoleCommandBehviour();
            var per = Instantiate(previousCommandPrefab, scrollViewContentParent.transform.position, Quaternion.identity);
            per.transform.parent = scrollViewContentParent.transform;
            newCommandDisplay=per.GetComponent<PreviousConsoleCommandBehviour>();
            previousCommandBehaviours.Insert(0, newCommandDisplay);
            newCommandDisplay.previousCommandText.text = s;
            newCommandDisplay.previousCommandText.color = color;
        }

        
    }
}
