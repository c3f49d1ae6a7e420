// Stand-in for Unity.Profiling: ProfilerMarker with Begin/End/Auto (there is no profiler: nothing is recorded).
using System;

namespace Unity.Profiling
{
    public struct ProfilerMarker
    {
        private readonly string name;

        public ProfilerMarker(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }

        public void Begin()
        {
        }

        public void Begin(UnityEngine.Object contextUnityObject)
        {
        }

        public void End()
        {
        }

        public AutoScope Auto()
        {
            return new AutoScope(this);
        }

        public struct AutoScope : IDisposable
        {
            private readonly ProfilerMarker marker;

            internal AutoScope(ProfilerMarker marker)
            {
                this.marker = marker;
                marker.Begin();
            }

            public void Dispose()
            {
                marker.End();
            }
        }
    }
}
