using System;

namespace Example
{
    /// <summary>
    /// The program's start is what Unity calls: loads scene 0 and runs frames.
    /// Input lines, what a player does (README, "The start"): `click &lt;button&gt;|&lt;target&gt;`,
    /// `key &lt;KeyCode&gt;[+&lt;KeyCode&gt;…]` (Mouse0-2 the mouse buttons), `mouse &lt;x&gt; &lt;y&gt;`, `scroll &lt;dy&gt;`,
    /// `press &lt;target&gt;.&lt;Method&gt; [argument]`, `hover [&lt;target&gt;]`, `set &lt;control&gt; [value]`; anything
    /// else is typed into the focused input field followed by Return. A target is `Type` or
    /// `Type[field=value]`. Place a building:
    /// `press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding`, `mouse 960 400`,
    /// `key Mouse0`; select it: `key Mouse1`, `key Mouse0`; press its panel's button:
    /// `press MenuControllerClickableObject.OnClickPowerToggle false`.
    /// Options: --frames N, --step SECONDS, --lines-every FRAMES, --no-dev (developer mode off), --realtime,
    /// --patch-server URL (the address the main menu's patch manager and audio modder fetch from;
    /// nothing is fetched without it), --seed N (the engine's random seed: the same world each new game).
    /// </summary>
    public static class Program
    {
        /// <summary>The address given with --patch-server, or null.</summary>
        public static string PatchServer;

        public static int Main(string[] args)
        {
            HostOptions options = new HostOptions();
            options.RealTime = !Console.IsInputRedirected;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--frames":
                        options.Frames = int.Parse(args[++i]);
                        break;
                    case "--step":
                        options.Step = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "--lines-every":
                        options.FramesPerLine = int.Parse(args[++i]);
                        break;
                    case "--no-dev":
                        options.DeveloperMode = false;
                        break;
                    case "--realtime":
                        options.RealTime = true;
                        break;
                    case "--patch-server":
                        PatchServer = args[++i];
                        break;
                    case "--seed":
                        UnityEngine.Random.InitState(int.Parse(args[++i]));
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            return new Host(options).Run(Console.In);
        }
    }
}
