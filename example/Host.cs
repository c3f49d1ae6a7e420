using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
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
    /// at a fixed step; input lines become what a player does: clicks, key presses and chords, the
    /// mouse, handlers pressed, hover, typed text and set controls. A handler that throws is logged
    /// with Debug.LogException and the frames go on, as Unity's event system does.
    /// </summary>
    public sealed class Host
    {
        readonly HostOptions options;
        readonly List<string> keysToRelease = new List<string>();
        readonly List<KeyCode> legacyKeysToRelease = new List<KeyCode>();
        readonly List<int> mouseButtonsToRelease = new List<int>();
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

        /// <summary>Wipes the engine, registers scenes 0, 2 and 4 and loads scene 0 (the first frame builds it).</summary>
        public void Start()
        {
            EngineHost.Reset();
            InputSystemHost.Reset();
            Scenes.RegisterAll(options);
            SceneManager.LoadScene(Scenes.MainMenu);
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
            foreach (int button in mouseButtonsToRelease)
            {
                Input.SetMouseButton(button, false);
            }
            mouseButtonsToRelease.Clear();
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

        /// <summary>
        /// Handles one input line: `click name|target`, `key KeyCode[+KeyCode…]`, `mouse x y`, `scroll dy`,
        /// `press target.Method [argument]`, `hover [target]`, `set name value`, or text for the focused
        /// input field. A target is `Type` or `Type[field=value]` (the active object of that type).
        /// </summary>
        public void Handle(string line)
        {
            if (line == null)
            {
                return;
            }
            string trimmed = line.Trim();
            string command = trimmed.Split(' ')[0];
            string rest = trimmed.Substring(command.Length).Trim();
            switch (command)
            {
                case "click":
                    if (FindType(rest.Split('[')[0]) != null)
                    {
                        // A target (EventTrigger, IPointerClickHandler): the pointer clicks it.
                        Component clicked = Target(rest);
                        Safely(() => EventSystem.current.HostClick(clicked?.gameObject));
                    }
                    else if (!TryClick(rest))
                    {
                        // The button may not be up yet (the menu appears after the splash): wait for it.
                        pendingClick = rest;
                        pendingClickFrames = options.ClickWaitFrames;
                    }
                    return;
                case "key":
                    Console.WriteLine("[host] key " + rest);
                    // A chord (LeftShift+W, 9+0) holds its keys together for the frame.
                    foreach (string key in rest.Split('+'))
                    {
                        PressKey(key);
                    }
                    return;
                case "mouse":
                    Console.WriteLine("[host] " + trimmed);
                    string[] xy = rest.Split(' ');
                    Vector2 position = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                    Input.SetMousePosition(position);
                    InputSystemHost.SetValue("<Mouse>/position", position);
                    // The pointer is over the world now, off any UI it rested on.
                    Safely(() => EventSystem.current?.HostPointerMove(null, position));
                    return;
                case "scroll":
                    Console.WriteLine("[host] " + trimmed);
                    InputSystemHost.SetValue("<Mouse>/scroll", new Vector2(0f, float.Parse(rest, CultureInfo.InvariantCulture)));
                    keysToRelease.Add("<Mouse>/scroll");
                    return;
                case "press":
                    Press(rest);
                    return;
                case "hover":
                    Console.WriteLine("[host] " + trimmed);
                    Component hovered = rest.Length > 0 ? Target(rest) : null;
                    Safely(() => EventSystem.current.HostPointerMove(hovered != null ? hovered.gameObject : null, Input.mousePosition));
                    return;
                case "set":
                    string name = rest.Split(' ')[0];
                    Set(name, rest.Substring(name.Length).Trim());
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
                    // As a pointer does: down (a press away from the selection clears it), up, click.
                    Safely(() => EventSystem.current.HostClick(button.gameObject));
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

        /// <summary>Presses a key or mouse button (Mouse0-2) for the next frame: the legacy Input key or
        /// button and the Input System keyboard or mouse control; or an Input System control by its path.</summary>
        public void PressKey(string keyName)
        {
            if (keyName.Length == 1 && char.IsDigit(keyName[0]))
            {
                keyName = "Alpha" + keyName;
            }
            KeyCode key;
            if (Enum.TryParse(keyName, true, out key))
            {
                Input.SetKey(key, true);
                legacyKeysToRelease.Add(key);
            }
            // A control path (<Gamepad>/dpad/left) is pressed as it is.
            string path = keyName.StartsWith("<") ? keyName : "<Keyboard>/" + KeyboardControl(keyName);
            int button = Array.IndexOf(new[] { "mouse0", "mouse1", "mouse2" }, keyName.ToLowerInvariant());
            if (button >= 0)
            {
                Input.SetMouseButton(button, true);
                mouseButtonsToRelease.Add(button);
                path = "<Mouse>/" + new[] { "leftButton", "rightButton", "middleButton" }[button];
            }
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
        /// Presses what a button's persistent call names: `target.Method [argument]`, a public method with
        /// at most one int, float, string, bool, enum or Object argument (an Object by target).
        /// </summary>
        public static void Press(string call)
        {
            string head = call.Split(' ')[0];
            string argument = call.Substring(head.Length).Trim();
            int dot = head.IndexOf('.', Math.Max(0, head.IndexOf(']')));
            Component target = dot > 0 ? Target(head.Substring(0, dot)) : null;
            MethodInfo method = null;
            if (target != null)
            {
                foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (m.Name == head.Substring(dot + 1) && m.GetParameters().Length == (argument.Length > 0 ? 1 : 0))
                    {
                        method = m;
                    }
                }
            }
            if (method == null)
            {
                Console.WriteLine("[host] no handler " + head);
                return;
            }
            Console.WriteLine("[host] press " + call);
            Safely(() =>
            {
                object[] arguments = new object[method.GetParameters().Length];
                if (arguments.Length == 1)
                {
                    Type type = method.GetParameters()[0].ParameterType;
                    if (type.IsEnum)
                    {
                        arguments[0] = Enum.Parse(type, argument, true);
                    }
                    else if (typeof(Object).IsAssignableFrom(type))
                    {
                        Component component = Target(argument);
                        arguments[0] = type == typeof(GameObject) && component != null ? (object)component.gameObject : component;
                    }
                    else
                    {
                        arguments[0] = Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
                    }
                }
                method.Invoke(target, arguments);
            });
        }

        /// <summary>
        /// Sets the active control on the GameObject of that name as a player would: a Toggle on or off, a
        /// Slider's value, a Dropdown's option by index, or an InputField's text (empty too), typed into it
        /// with focus and then left, so its onEndEdit runs. Their handlers run.
        /// </summary>
        public static void Set(string name, string value)
        {
            // `name#n`: the n-th (from 0) active control of that name, such as one row of a list.
            string[] nameAndRow = name.Split('#');
            List<Selectable> controls = new List<Selectable>();
            foreach (Selectable selectable in Object.FindObjectsOfType<Selectable>())
            {
                if (string.Equals(selectable.gameObject.name, nameAndRow[0], StringComparison.OrdinalIgnoreCase) && selectable.IsActive())
                {
                    controls.Add(selectable);
                }
            }
            int row = nameAndRow.Length > 1 ? int.Parse(nameAndRow[1]) : controls.Count - 1;
            Selectable control = row >= 0 && row < controls.Count ? controls[row] : null;
            Console.WriteLine("[host] set " + name + " " + value + (control == null ? ": no active control of that name" : string.Empty));
            Safely(() =>
            {
                if (control is Toggle)
                {
                    ((Toggle)control).isOn = bool.Parse(value);
                }
                else if (control is Slider)
                {
                    ((Slider)control).value = float.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (control is Dropdown)
                {
                    ((Dropdown)control).value = int.Parse(value);
                }
                else if (control is TMPro.TMP_Dropdown)
                {
                    ((TMPro.TMP_Dropdown)control).value = int.Parse(value);
                }
                else if (control is InputField)
                {
                    ((InputField)control).ActivateInputField();
                    ((InputField)control).text = value;
                    EventSystem.current.SetSelectedGameObject(null);
                }
            });
        }

        /// <summary>The active object a target names: `Type` or `Type[field=value]` (a field or property,
        /// compared by its text or, for an Object, its name); null if none.</summary>
        public static Component Target(string target)
        {
            string[] parts = target.TrimEnd(']').Split('[', '=');
            Type type = FindType(parts[0]);
            if (type == null)
            {
                Console.WriteLine("[host] no component type " + parts[0]);
                return null;
            }
            foreach (Object found in (Object[])typeof(Object).GetMethod("FindObjectsOfType", Type.EmptyTypes).MakeGenericMethod(type).Invoke(null, null))
            {
                Component component = (Component)found;
                if (!component.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (parts.Length < 3)
                {
                    return component;
                }
                FieldInfo field = type.GetField(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                PropertyInfo property = type.GetProperty(parts[1]);
                object value = field != null ? field.GetValue(component) : property != null ? property.GetValue(component) : null;
                string text = value is Object ? ((Object)value).name : Convert.ToString(value, CultureInfo.InvariantCulture);
                if (string.Equals(text, parts[2], StringComparison.OrdinalIgnoreCase))
                {
                    return component;
                }
            }
            Console.WriteLine("[host] no active " + target);
            return null;
        }

        /// <summary>The game's or the engine's component type of that name.</summary>
        static Type FindType(string name)
        {
            foreach (Assembly assembly in new[] { typeof(GameController).Assembly, typeof(Button).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.Name == name && typeof(Component).IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        /// <summary>Runs a handler as Unity's event system does: an exception is logged and the frames go on.</summary>
        static void Safely(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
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
