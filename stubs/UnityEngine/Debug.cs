// Stand-in for UnityEngine.Debug, LogType and Application: logs print to stdout and raise Application.logMessageReceived(Threaded); paths, Quit, OpenURL (no-op).
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        static readonly object s_WriteLock = new object();

        public static void Log(object message)
        {
            Write(LogType.Log, ToText(message), null);
        }

        /// <summary>
        /// The context argument is ignored here and in the other overloads that take one; in Unity
        /// it ties the message to that object, which the Editor highlights when the log entry is
        /// selected.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(LogType.Log, ToText(message), null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, ToText(message), null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, ToText(message), new System.Diagnostics.StackTrace(1, false).ToString());
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, ToText(message), new System.Diagnostics.StackTrace(1, false).ToString());
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null)
                return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, ScriptFrames(exception.StackTrace));
        }

        /// <summary>The stack without the frames of the stand-in's reflection call into the script.</summary>
        static string ScriptFrames(string stackTrace)
        {
            if (string.IsNullOrEmpty(stackTrace))
                return string.Empty;
            System.Text.StringBuilder kept = new System.Text.StringBuilder();
            foreach (string line in stackTrace.Split('\n'))
            {
                string trimmed = line.TrimStart();
                if (trimmed.StartsWith("at System.Reflection.") || trimmed.StartsWith("at UnityEngine.EngineCore.")
                    || trimmed.StartsWith("at UnityEngine.CoroutineRunner."))
                    continue;
                kept.Append(line.TrimEnd('\r')).Append('\n');
            }
            return kept.ToString().TrimEnd('\n');
        }

        /// <summary>
        /// Draws nothing in this stub, and neither does DrawLine below; in Unity both draw a line
        /// in the Scene view that stays for the given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(LogType type, string message, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning:
                    prefix = "Warning: ";
                    break;
                case LogType.Error:
                case LogType.Assert:
                    prefix = "Error: ";
                    break;
                case LogType.Exception:
                    prefix = "Exception: ";
                    break;
                default:
                    prefix = string.Empty;
                    break;
            }
            lock (s_WriteLock)
            {
                Console.Out.WriteLine(prefix + message);
                if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
                    Console.Out.WriteLine(stackTrace);
            }
            Application.RaiseLog(message, stackTrace ?? string.Empty, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        [ThreadStatic]
        static bool s_InLogHandler;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (s_InLogHandler)
                return;
            s_InLogHandler = true;
            try
            {
                RaiseEach(logMessageReceivedThreaded, condition, stackTrace, type);
                RaiseEach(logMessageReceived, condition, stackTrace, type);
            }
            finally
            {
                s_InLogHandler = false;
            }
        }

        static void RaiseEach(LogCallback callback, string condition, string stackTrace, LogType type)
        {
            if (callback == null)
                return;
            foreach (LogCallback handler in callback.GetInvocationList())
            {
                try
                {
                    handler(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " (in a log handler)");
                }
            }
        }

        /// <summary>
        /// Always true in this stub; in Unity it is false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>
        /// Setting it only stores the value in this stub; in Unity it asks the player to cap its
        /// frame rate, and -1 means the platform default.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder named by the environment variable PERSISTENT_DATA_PATH, or one under the user's
        /// local application data named after the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    Assembly entry = Assembly.GetEntryAssembly();
                    string product = entry == null ? "Game" : entry.GetName().Name;
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), product);
                }
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/');
            }
        }

        /// <summary>
        /// Only raises a flag that the frame loop reads; in a Unity player Quit ends the
        /// application, and in the Editor it is ignored.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        /// <summary>No browser here: the request is dropped.</summary>
        public static void OpenURL(string url)
        {
        }
    }
}
