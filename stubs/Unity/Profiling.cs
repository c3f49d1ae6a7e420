// Stand-in for Unity.Profiling: ProfilerMarker (there is no profiler: nothing is recorded).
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
    }
}
