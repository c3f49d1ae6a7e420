// Stand-in for SLua (namespace SLua): LuaState, LuaVar, LuaFunction, LuaTable, the CustomLuaClass attribute, running the scripts on the MoonSharp interpreter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Loaders;
using MoonSharp.Interpreter.Platforms;
using UnityEngine;

namespace SLua
{
    /// <summary>Marks a class whose members scripts may use (every class handed to a LuaState is exposed).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public class CustomLuaClassAttribute : Attribute
    {
    }

    /// <summary>
    /// A Lua virtual machine. Values cross over as in SLua: nil/bool/number/string as themselves
    /// (numbers come back as double), tables as LuaTable, functions as LuaFunction, CLR objects
    /// as userdata whose public members scripts can use.
    /// </summary>
    public class LuaState : IDisposable
    {
        /// <summary>Receives Lua print output; when unset it goes to Debug.Log.</summary>
        public static Action<string> logDelegate;
        /// <summary>Receives Lua error messages; when unset they go to Debug.LogError.</summary>
        public static Action<string> errorDelegate;

        private static LuaState mainState;

        private readonly Script script;
        private bool disposed;

        static LuaState()
        {
            // MoonSharp takes any assembly with UnityEngine types for Unity and then fails to
            // find Unity's Resources (printing to the console). Set it up as the plain .NET host
            // it is: full standard library, scripts loaded from files.
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Null);
            try
            {
                Script.GlobalOptions.Platform = new StandardPlatformAccessor();
                Script.DefaultOptions.ScriptLoader = new FileSystemScriptLoader();
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        public LuaState()
        {
            script = new Script(CoreModules.Preset_Complete);
            script.Options.DebugPrint = Log;
            if (mainState == null)
            {
                mainState = this;
            }
        }

        internal static void Log(string message)
        {
            if (logDelegate != null)
            {
                logDelegate(message);
            }
            else
            {
                Debug.Log(message);
            }
        }

        internal static void LogError(string message)
        {
            if (errorDelegate != null)
            {
                errorDelegate(message);
            }
            else
            {
                Debug.LogError(message);
            }
        }

        /// <summary>Global variable, or a field of nested tables for a dotted path ("a.b.c").</summary>
        public object this[string path]
        {
            get { return getObject(path); }
            set { setObject(path, value); }
        }

        public object getObject(string path)
        {
            return ToObject(GetValue(path));
        }

        public void setObject(string path, object value)
        {
            string[] parts = path.Split('.');
            Table table = script.Globals;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                DynValue next = table.Get(parts[i]);
                if (next.Type != DataType.Table)
                {
                    throw new Exception("Lua: " + string.Join(".", parts, 0, i + 1) + " is not a table");
                }
                table = next.Table;
            }
            table.Set(parts[parts.Length - 1], ToDynValue(value));
        }

        private DynValue GetValue(string path)
        {
            string[] parts = path.Split('.');
            DynValue current = DynValue.NewTable(script.Globals);
            for (int i = 0; i < parts.Length; i++)
            {
                if (current.Type != DataType.Table)
                {
                    return DynValue.Nil;
                }
                current = current.Table.Get(parts[i]);
            }
            return current;
        }

        /// <summary>Runs a chunk; returns its result (object[] for several), or null after an error, which is logged.</summary>
        public object doString(string str)
        {
            return doString(str, "temp buffer");
        }

        public object doString(string str, string chunkname)
        {
            try
            {
                return ToObject(script.DoString(str, null, chunkname));
            }
            catch (InterpreterException e)
            {
                LogError(e.DecoratedMessage ?? e.Message);
                return null;
            }
        }

        /// <summary>The function at the path, or null when there is none.</summary>
        public LuaFunction getFunction(string key)
        {
            return getObject(key) as LuaFunction;
        }

        /// <summary>
        /// Only unlinks the first-created state; the MoonSharp Script stays alive and usable,
        /// whereas SLua's Dispose closes the native Lua state.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (mainState == this)
            {
                mainState = null;
            }
        }

        internal DynValue ToDynValue(object value)
        {
            if (value == null)
            {
                return DynValue.Nil;
            }
            if (value is DynValue dyn)
            {
                return dyn;
            }
            if (value is LuaVar var)
            {
                return var.value;
            }
            if (value is string || value is bool || value is Delegate || value is Table || value is Closure || value is CallbackFunction)
            {
                return DynValue.FromObject(script, value);
            }
            if (value is Enum)
            {
                return DynValue.NewNumber(Convert.ToDouble(value));
            }
            Type type = value.GetType();
            if (type.IsPrimitive || value is decimal)
            {
                return DynValue.NewNumber(Convert.ToDouble(value));
            }
            // Every CLR type is registered with MoonSharp on first use, whether or not it carries
            // CustomLuaClass, so scripts can reach any object passed in; in SLua only types with
            // generated bindings are exposed this way.
            if (!UserData.IsTypeRegistered(type))
            {
                UserData.RegisterType(type);
            }
            return UserData.Create(value);
        }

        internal object ToObject(DynValue value)
        {
            if (value == null)
            {
                return null;
            }
            switch (value.Type)
            {
                case DataType.Nil:
                case DataType.Void:
                    return null;
                case DataType.Boolean:
                    return value.Boolean;
                case DataType.Number:
                    return value.Number;
                case DataType.String:
                    return value.String;
                case DataType.Table:
                    return new LuaTable(this, value.Table);
                case DataType.Function:
                case DataType.ClrFunction:
                    return new LuaFunction(this, value);
                case DataType.UserData:
                    return value.UserData.Object;
                case DataType.Tuple:
                    DynValue[] items = value.Tuple;
                    if (items == null || items.Length == 0)
                    {
                        return null;
                    }
                    if (items.Length == 1)
                    {
                        return ToObject(items[0]);
                    }
                    var result = new object[items.Length];
                    for (int i = 0; i < items.Length; i++)
                    {
                        result[i] = ToObject(items[i]);
                    }
                    return result;
                default:
                    return value.ToObject();
            }
        }

        internal object Call(DynValue function, object[] args)
        {
            var luaArgs = new DynValue[args == null ? 0 : args.Length];
            for (int i = 0; i < luaArgs.Length; i++)
            {
                luaArgs[i] = ToDynValue(args[i]);
            }
            try
            {
                return ToObject(script.Call(function, luaArgs));
            }
            catch (InterpreterException e)
            {
                LogError(e.DecoratedMessage ?? e.Message);
                return null;
            }
        }
    }

    /// <summary>A value living in a LuaState.</summary>
    public abstract class LuaVar : IDisposable
    {
        protected LuaState state;
        internal DynValue value;

        protected LuaVar(LuaState state, DynValue value)
        {
            this.state = state;
            this.value = value;
        }

        /// <summary>
        /// Does nothing in this stub; in SLua, disposing a LuaVar releases its reference held by
        /// the Lua registry.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public override bool Equals(object obj)
        {
            return obj is LuaVar other && ReferenceEquals(state, other.state) && value.Equals(other.value);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }

    public class LuaFunction : LuaVar
    {
        public LuaFunction(LuaState state, DynValue function) : base(state, function)
        {
        }

        /// <summary>Calls the function; returns its result (object[] for several), or null after an error, which is logged.</summary>
        public object call(params object[] args)
        {
            return state.Call(value, args);
        }

        public object call()
        {
            return state.Call(value, new object[0]);
        }
    }

    public class LuaTable : LuaVar, IEnumerable<LuaTable.TablePair>
    {
        public struct TablePair
        {
            public object key;
            public object value;
        }

        private readonly Table table;

        public LuaTable(LuaState state, Table table) : base(state, DynValue.NewTable(table))
        {
            this.table = table;
        }

        public object this[int index]
        {
            get { return state.ToObject(table.Get(index)); }
            set { table.Set(index, state.ToDynValue(value)); }
        }

        /// <summary>The border of the array part (Lua's # operator).</summary>
        public int length()
        {
            return table.Length;
        }

        public bool IsEmpty
        {
            get
            {
                foreach (TablePair pair in this)
                {
                    return false;
                }
                return true;
            }
        }

        public IEnumerator<TablePair> GetEnumerator()
        {
            foreach (MoonSharp.Interpreter.TablePair pair in table.Pairs)
            {
                yield return new TablePair { key = state.ToObject(pair.Key), value = state.ToObject(pair.Value) };
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
