// Stand-in for the Unity User Reporting client: ILogListener, UserReportingScript, UserReportingState, UnityUserReporting.CurrentClient (state only: screenshots and log lines are recorded into a report, nothing is captured or sent).
using System;
using System.Collections.Generic;
using UnityEngine;
using Unity.Cloud.UserReporting;
using Unity.Cloud.UserReporting.Plugin;

namespace Assets.UserReporting.Scripts.Plugin
{
    public interface ILogListener
    {
        void ReceiveLogMessage(string logString, string stackTrace, LogType logType);
    }
}

namespace Unity.Cloud.UserReporting
{
    public enum UserReportingState
    {
        Closed = 0,
        CreatingUserReport = 1,
        ShowingForm = 2,
        SubmittingForm = 3
    }

    public struct UserReportScreenshot
    {
        public int FrameNumber;
        public int Width;
        public int Height;
        public string DataBase64;
    }

    /// <summary>What a report carries: the screenshots taken and the log lines kept when it was made.</summary>
    public class UserReport
    {
        public List<UserReportScreenshot> Screenshots = new List<UserReportScreenshot>();
        public List<string> LogLines = new List<string>();
    }

    /// <summary>Registers with LogDispatcher and keeps the latest log lines (as many as MaximumLogLines).</summary>
    public class UserReportingClient : Assets.UserReporting.Scripts.Plugin.ILogListener
    {
        public const int MaximumLogLines = 300;

        private readonly List<UserReportScreenshot> screenshots = new List<UserReportScreenshot>();
        private readonly List<string> logLines = new List<string>();

        public UserReportingClient()
        {
            // The game's LogDispatcher (Assets.UserReporting.Scripts.Plugin, in the game's assembly) forwards every log message.
            Type logDispatcher = Type.GetType("Assets.UserReporting.Scripts.Plugin.LogDispatcher, Game");
            logDispatcher?.GetMethod("Register").Invoke(null, new object[] { this });
        }

        public void ReceiveLogMessage(string logString, string stackTrace, LogType logType)
        {
            lock (logLines)
            {
                logLines.Add(logType + ": " + logString);
                if (logLines.Count > MaximumLogLines)
                {
                    logLines.RemoveAt(0);
                }
            }
        }

        /// <summary>A report of the screenshots and log lines held now, passed to callback.</summary>
        public void CreateUserReport(Action<UserReport> callback)
        {
            var report = new UserReport();
            report.Screenshots.AddRange(screenshots);
            lock (logLines)
            {
                report.LogLines.AddRange(logLines);
            }
            callback?.Invoke(report);
        }

        public void ClearScreenshots()
        {
            screenshots.Clear();
        }

        /// <summary>Records a screenshot entry of at most the given size (no pixels) and passes it to callback.</summary>
        public void TakeScreenshot(int maximumWidth, int maximumHeight, Action<UserReportScreenshot> callback)
        {
            var shot = new UserReportScreenshot
            {
                FrameNumber = Time.frameCount,
                Width = Math.Min(maximumWidth, Screen.width),
                Height = Math.Min(maximumHeight, Screen.height),
                DataBase64 = string.Empty,
            };
            screenshots.Add(shot);
            callback?.Invoke(shot);
        }
    }
}

namespace Unity.Cloud.UserReporting.Plugin
{
    public static class UnityUserReporting
    {
        private static UserReportingClient currentClient;

        public static UserReportingClient CurrentClient
        {
            get
            {
                if (currentClient == null)
                {
                    currentClient = new UserReportingClient();
                }
                return currentClient;
            }
        }
    }
}

/// <summary>The user report form: Closed until a report is created, ShowingForm while it is filled in.</summary>
public class UserReportingScript : MonoBehaviour
{
    public UserReportingState State { get; private set; } = UserReportingState.Closed;

    /// <summary>The report being shown in the form.</summary>
    public UserReport CurrentUserReport { get; private set; }

    private void Start()
    {
        // The client is made (and starts keeping log lines) when the script starts, as the
        // plugin configures it.
        UserReportingClient client = UnityUserReporting.CurrentClient;
    }

    public void CreateUserReport()
    {
        if (State != UserReportingState.Closed)
        {
            return;
        }
        State = UserReportingState.CreatingUserReport;
        UnityUserReporting.CurrentClient.TakeScreenshot(2048, 2048, s => { });
        UnityUserReporting.CurrentClient.CreateUserReport(report => CurrentUserReport = report);
        Debug.Log("User report: " + CurrentUserReport.Screenshots.Count + " screenshots, " + CurrentUserReport.LogLines.Count + " log lines");
        State = UserReportingState.ShowingForm;
    }

    public void SubmitUserReport()
    {
        if (State != UserReportingState.ShowingForm)
        {
            return;
        }
        State = UserReportingState.SubmittingForm;
        UnityUserReporting.CurrentClient.ClearScreenshots();
        State = UserReportingState.Closed;
    }

    public void CancelUserReport()
    {
        UnityUserReporting.CurrentClient.ClearScreenshots();
        State = UserReportingState.Closed;
    }
}
