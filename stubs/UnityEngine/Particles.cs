// Stand-in for UnityEngine.ParticleSystem: play state, particle count and module settings only (nothing simulated or drawn).
using System;

namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Mesh = 6,
        Circle = 10,
        Edge = 12
    }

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

            public MinMaxCurve(float min, float max)
            {
                constant = max;
                constantMin = min;
                constantMax = max;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color)
            {
                this.color = color;
                colorMin = color;
                colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                color = max;
                colorMin = min;
                colorMax = max;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        [Serializable]
        internal class Settings
        {
            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public float simulationSpeed = 1f;
            public int maxParticles = 1000;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxGradient startColor = new Color(1f, 1f, 1f, 1f);
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public bool shapeEnabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f;
            public float angle = 25f;
            public Vector3 shapePosition;
            public Vector3 shapeRotation;
            public Vector3 shapeScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>Module views onto the system's settings, as Unity's module structs are.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.settings.duration; } set { ps.settings.duration = value; } }
            public bool loop { get { return ps.settings.loop; } set { ps.settings.loop = value; } }
            public bool playOnAwake { get { return ps.settings.playOnAwake; } set { ps.settings.playOnAwake = value; } }
            public float simulationSpeed { get { return ps.settings.simulationSpeed; } set { ps.settings.simulationSpeed = value; } }
            public int maxParticles { get { return ps.settings.maxParticles; } set { ps.settings.maxParticles = value; } }
            public MinMaxCurve startLifetime { get { return ps.settings.startLifetime; } set { ps.settings.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.settings.startSpeed; } set { ps.settings.startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.settings.startSize; } set { ps.settings.startSize = value; } }
            public MinMaxGradient startColor { get { return ps.settings.startColor; } set { ps.settings.startColor = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.settings.emissionEnabled; } set { ps.settings.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.settings.rateOverTime; } set { ps.settings.rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.settings.shapeEnabled; } set { ps.settings.shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return ps.settings.shapeType; } set { ps.settings.shapeType = value; } }
            public float radius { get { return ps.settings.radius; } set { ps.settings.radius = value; } }
            public float angle { get { return ps.settings.angle; } set { ps.settings.angle = value; } }
            public Vector3 position { get { return ps.settings.shapePosition; } set { ps.settings.shapePosition = value; } }
            public Vector3 rotation { get { return ps.settings.shapeRotation; } set { ps.settings.shapeRotation = value; } }
            public Vector3 scale { get { return ps.settings.shapeScale; } set { ps.settings.shapeScale = value; } }
        }

        [SerializeField] internal Settings settings = new Settings();
        private bool playing;
        private bool paused;
        private int count;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        /// <summary>The old direct form of main.startLifetime (constant).</summary>
        public float startLifetime
        {
            get { return settings.startLifetime.constant; }
            set { settings.startLifetime = value; }
        }

        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing && !paused && count == 0; } }
        public bool isEmitting { get { return playing && !paused; } }
        public int particleCount { get { return count; } }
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
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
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

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in WithChildren(withChildren))
            {
                if (ps.playing)
                {
                    ps.paused = true;
                }
            }
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in WithChildren(withChildren))
            {
                ps.count = 0;
            }
        }

        public void Emit(int count)
        {
            this.count = Math.Min(settings.maxParticles, this.count + Math.Max(0, count));
        }
    }
}
