using System.Collections.Generic;
using System.IO;
using SLua;
using UnityEngine;

/// <summary>
/// Owns the game's one Lua state, reached through the static lua. The scripts set in the
/// inspector and those of the active mods run in Awake, so the globals they define (crew names, vital and hook functions) are
/// there before any manager is initialised. Everything the scripts print, and any Lua error, is
/// kept as a log entry.
/// </summary>
public class LuaController : MonoBehaviour
{
    public static LuaController lua;

    public LuaState state;

    [Header("Scripts")]
    [SerializeField]
    private List<TextAsset> luaScripts = new List<TextAsset>();

    private readonly List<string> logEntries = new List<string>();

    private void Awake()
    {
        lua = this;

        state = new LuaState();
        LuaState.logDelegate = AddLogEntry;
        LuaState.errorDelegate = AddErrorEntry;

        for (int i = 0; i < luaScripts.Count; i++)
        {
            state.doString(luaScripts[i].text, luaScripts[i].name);
        }

        // The active mods' scripts define their hook functions.
        ModLoader modLoader = FindObjectOfType<ModLoader>();
        if (modLoader != null)
        {
            foreach (string script in modLoader.ActiveModScripts())
            {
                state.doString(File.ReadAllText(script), Path.GetFileName(script));
            }
        }
    }

    private void OnDestroy()
    {
        if (lua != this)
        {
            return;
        }

        LuaState.logDelegate = null;
        LuaState.errorDelegate = null;
        state.Dispose();
        lua = null;
    }

    private void AddLogEntry(string message)
    {
        logEntries.Add(message);
        Debug.Log(message);
    }

    private void AddErrorEntry(string message)
    {
        logEntries.Add(message);
        Debug.LogError(message);
    }

    /// <summary>
    /// The last line printed by a script, or an empty string when nothing has been printed yet.
    /// </summary>
    public string GetLastLogEntry()
    {
        if (logEntries.Count == 0)
        {
            return string.Empty;
        }

        return logEntries[logEntries.Count - 1];
    }

    /// <summary>
    /// Calls the Lua function named hookName if a loaded script defines it; otherwise nothing
    /// happens.
    /// </summary>
    public static void RunHookScriptFunction(string hookName)
    {
        LuaFunction hook = lua.state.getFunction(hookName);

        if (hook != null)
        {
            hook.call();
        }
    }
}
