// Stand-in for UnityEngine.ParticleSystem: play state and module settings only (nothing simulated or drawn).
using System;

namespace UnityEngine
{
    /// <summary>
    /// ParticleSystem only flips playing and paused flags on itself or its child systems and resets
    /// count and time on a clearing stop; the shape module is an empty handle, and start lifetime
    /// is the only setting stored.
    /// </summary>
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
                constantMin = constant;
                constantMax = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        internal class Settings
        {
            public MinMaxCurve startLifetime = 5f;
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
        }

        [SerializeField] internal Settings settings = new Settings();
        private bool playing;
        private bool paused;
        private int count;

        public ShapeModule shape { get { return new ShapeModule(this); } }

        /// <summary>The old direct form of main.startLifetime (constant).</summary>
        public float startLifetime
        {
            get { return settings.startLifetime.constant; }
            set { settings.startLifetime = value; }
        }

        public float time;

        private System.Collections.Generic.IEnumerable<ParticleSystem> WithChildren(bool withChildren)
        {
            if (!withChildren)
            {
                return new[] { this };
            }
            return GetComponentsInChildren<ParticleSystem>();
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in WithChildren(withChildren))
            {
                ps.playing = true;
                ps.paused = false;
            }
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in WithChildren(withChildren))
            {
                ps.playing = false;
                ps.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    ps.count = 0;
                    ps.time = 0f;
                }
            }
        }
    }
}
