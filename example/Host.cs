using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>How the start runs.</summary>
    public sealed class HostOptions
    {
        /// <summary>Stop after this many frames (null: run until Application.Quit or the end of input).</summary>
        public int? Frames;

        /// <summary>Seconds of game time per frame.</summary>
        public float Step = 1f / 30f;

        /// <summary>Frames run after each input line before the next one is taken.</summary>
        public int FramesPerLine = 30;

        /// <summary>Frames a `click` waits for its button to come up before it gives up.</summary>
        public int ClickWaitFrames = 300;

        /// <summary>DeveloperMode.isDevMode (the developer console opens only with it).</summary>
        public bool DeveloperMode = true;

        /// <summary>Pace frames in real time (for a person typing at a terminal).</summary>
        public bool RealTime;
    }

    /// <summary>
    /// Unity's player: registers the scenes, loads scene 0 and runs the frame loop with Time advancing
    /// at a fixed step; input lines become clicks, key presses and typed text.
    /// </summary>
    public sealed class Host
    {
        readonly HostOptions options;
        readonly List<string> keysToRelease = new List<string>();
        readonly List<KeyCode> legacyKeysToRelease = new List<KeyCode>();
        string pendingClick;
        int pendingClickFrames;
        int frame;

        public Host(HostOptions options)
        {
            this.options = options ?? new HostOptions();
        }

        public HostOptions Options
        {
            get { return options; }
        }

        /// <summary>Frames run so far.</summary>
        public int Frame
        {
            get { return frame; }
        }

        /// <summary>Wipes the engine, registers scenes 0, 2 and 4 and loads scene 0 (the first frame builds it).</summary>
        public void Start()
        {
            EngineHost.Reset();
            InputSystemHost.Reset();
            Scenes.RegisterAll(options);
            SceneManager.LoadScene(0);
        }

        /// <summary>Runs one frame; keys pressed for it are released afterwards.</summary>
        public void StepFrame()
        {
            InputSystem.Update();
            EngineHost.Step(options.Step);
            frame++;
            foreach (string path in keysToRelease)
            {
                InputSystemHost.Release(path);
            }
            keysToRelease.Clear();
            foreach (KeyCode key in legacyKeysToRelease)
            {
                Input.SetKey(key, false);
            }
            legacyKeysToRelease.Clear();
            if (pendingClick != null)
            {
                if (TryClick(pendingClick))
                {
                    pendingClick = null;
                }
                else if (--pendingClickFrames <= 0)
                {
                    Console.WriteLine("[host] no active button named '" + pendingClick + "'; buttons: " + string.Join(", ", ButtonNames()));
                    pendingClick = null;
                }
            }
        }

        /// <summary>Runs frames until the condition holds or maxFrames pass; returns whether it held.</summary>
        public bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !EngineHost.QuitRequested; i++)
            {
                if (condition())
                {
                    return true;
                }
                StepFrame();
            }
            return condition();
        }

        /// <summary>Handles one input line: `click name`, `key KeyCode`, or text for the focused input field.</summary>
        public void Handle(string line)
        {
            if (line == null)
            {
                return;
            }
            string trimmed = line.Trim();
            if (trimmed.StartsWith("click ", StringComparison.Ordinal))
            {
                string name = trimmed.Substring(6).Trim();
                if (!TryClick(name))
                {
                    // The button may not be up yet (the menu appears after the splash): wait for it.
                    pendingClick = name;
                    pendingClickFrames = options.ClickWaitFrames;
                }
                return;
            }
            if (trimmed.StartsWith("key ", StringComparison.Ordinal))
            {
                Console.WriteLine("[host] key " + trimmed.Substring(4).Trim());
                PressKey(trimmed.Substring(4).Trim());
                return;
            }
            TypeText(line);
        }

        /// <summary>Whether a click on a pending button is still waiting.</summary>
        public bool Busy
        {
            get { return pendingClick != null; }
        }

        /// <summary>Presses the active, interactable button whose GameObject has that name.</summary>
        public static bool TryClick(string name)
        {
            foreach (Button button in Object.FindObjectsOfType<Button>())
            {
                if (string.Equals(button.gameObject.name, name, StringComparison.OrdinalIgnoreCase)
                    && button.IsActive() && button.IsInteractable())
                {
                    Console.WriteLine("[host] click " + button.gameObject.name);
                    button.onClick.Invoke();
                    return true;
                }
            }
            return false;
        }

        public static List<string> ButtonNames()
        {
            List<string> names = new List<string>();
            foreach (Button button in Object.FindObjectsOfType<Button>())
            {
                if (button.IsActive() && button.IsInteractable() && Scenes.WiredButtons.Contains(button.gameObject.name))
                {
                    names.Add(button.gameObject.name);
                }
            }
            return names;
        }

        /// <summary>Presses a key for the next frame: the legacy Input key and the Input System keyboard control.</summary>
        public void PressKey(string keyName)
        {
            KeyCode key;
            if (Enum.TryParse(keyName, true, out key))
            {
                Input.SetKey(key, true);
                legacyKeysToRelease.Add(key);
            }
            string path = "<Keyboard>/" + KeyboardControl(keyName);
            InputSystemHost.Press(path);
            keysToRelease.Add(path);
        }

        /// <summary>The Input System's keyboard control name for a KeyCode name.</summary>
        static string KeyboardControl(string keyName)
        {
            switch (keyName.ToLowerInvariant())
            {
                case "return":
                    return "enter";
                case "keypadenter":
                    return "numpadEnter";
                case "leftcontrol":
                    return "leftCtrl";
                case "rightcontrol":
                    return "rightCtrl";
                case "uparrow":
                    return "upArrow";
                case "downarrow":
                    return "downArrow";
                case "leftarrow":
                    return "leftArrow";
                case "rightarrow":
                    return "rightArrow";
            }
            if (keyName.Length == 6 && keyName.StartsWith("Alpha", StringComparison.OrdinalIgnoreCase))
            {
                return keyName.Substring(5);
            }
            return char.ToLowerInvariant(keyName[0]) + keyName.Substring(1);
        }

        /// <summary>Types the line into the focused input field and presses Return.</summary>
        public void TypeText(string text)
        {
            InputField focused = null;
            foreach (InputField field in Object.FindObjectsOfType<InputField>())
            {
                if (field.isFocused)
                {
                    focused = field;
                    break;
                }
            }
            if (focused == null)
            {
                Console.WriteLine("[host] no focused input field for: " + text);
                return;
            }
            Console.WriteLine("[host] type " + text);
            focused.text = text;
            PressKey("Return");
        }

        /// <summary>
        /// Starts, then runs frames: one input line every FramesPerLine frames (a click waits for its
        /// button). Stops on Application.Quit, after Frames frames if set, else at the end of input.
        /// </summary>
        public int Run(TextReader input)
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = input.ReadLine()) != null)
                    {
                        lines.Add(line);
                    }
                }
                catch (IOException)
                {
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Start();
            int wait = options.FramesPerLine;
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (!EngineHost.QuitRequested)
            {
                if (options.Frames.HasValue && frame >= options.Frames.Value)
                {
                    break;
                }
                if (wait <= 0 && !Busy)
                {
                    string line;
                    if (lines.TryTake(out line))
                    {
                        Handle(line);
                        wait = options.FramesPerLine;
                    }
                    else if (lines.IsCompleted && !options.Frames.HasValue)
                    {
                        break;
                    }
                }
                StepFrame();
                wait--;
                if (options.RealTime)
                {
                    double due = frame * options.Step * 1000.0;
                    double now = clock.Elapsed.TotalMilliseconds;
                    if (due > now)
                    {
                        Thread.Sleep((int)(due - now));
                    }
                }
            }
            Console.WriteLine("[host] stopped after " + frame + " frames" + (EngineHost.QuitRequested ? " (Application.Quit)" : string.Empty));
            return 0;
        }
    }
}
