// Stand-in for the Unity User Reporting client: ILogListener, UserReportingScript, UserReportingState, UnityUserReporting.CurrentClient (state only: screenshots are recorded, nothing is captured or sent).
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

    public class UserReportingClient
    {
        private readonly List<UserReportScreenshot> screenshots = new List<UserReportScreenshot>();

        public IReadOnlyList<UserReportScreenshot> Screenshots { get { return screenshots; } }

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

    public void CreateUserReport()
    {
        if (State != UserReportingState.Closed)
        {
            return;
        }
        State = UserReportingState.CreatingUserReport;
        UnityUserReporting.CurrentClient.TakeScreenshot(2048, 2048, s => { });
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
