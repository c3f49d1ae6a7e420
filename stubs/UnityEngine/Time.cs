// Stand-in for UnityEngine.Time: clocks advanced by EngineHost.Step (scaled and unscaled), fixed steps, timeScale.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static double s_Time;
        static double s_UnscaledTime;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static float s_SmoothDeltaTime;
        static double s_FixedTime;
        static double s_RealtimeSinceStartup;
        static int s_FrameCount;
        static bool s_InFixedStep;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time
        {
            get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float smoothDeltaTime
        {
            get { return s_SmoothDeltaTime; }
        }

        internal static float realtimeSinceStartup
        {
            get { return (float)s_RealtimeSinceStartup; }
        }

        internal static int frameCount
        {
            get { return s_FrameCount; }
        }

        internal static void BeginFrame(float deltaTime)
        {
            if (deltaTime < 0f || float.IsNaN(deltaTime))
                deltaTime = 0f;
            float scale = Math.Max(0f, timeScale);
            s_UnscaledDeltaTime = deltaTime;
            // No cap like Unity's Time.maximumDeltaTime is applied, so a long step gives an
            // equally long deltaTime.
            s_DeltaTime = deltaTime * scale;
            s_SmoothDeltaTime = s_FrameCount == 0 ? s_DeltaTime : s_SmoothDeltaTime + (s_DeltaTime - s_SmoothDeltaTime) * 0.2f;
            s_Time += s_DeltaTime;
            s_UnscaledTime += deltaTime;
            // This clock advances only by the stepped delta, not by wall-clock time as Unity's
            // does, so it stands still between steps.
            s_RealtimeSinceStartup += deltaTime;
            s_FrameCount++;
        }

        /// <summary>Advances the fixed clock by one step while it lags behind the frame clock.</summary>
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime > 0f && s_FixedTime + fixedDeltaTime <= s_Time + 1e-6)
            {
                s_FixedTime += fixedDeltaTime;
                s_InFixedStep = true;
                return true;
            }
            s_InFixedStep = false;
            return false;
        }

        internal static void EndFixedSteps()
        {
            s_InFixedStep = false;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_SmoothDeltaTime = 0f;
            s_FixedTime = 0;
            s_RealtimeSinceStartup = 0;
            s_FrameCount = 0;
            s_InFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
