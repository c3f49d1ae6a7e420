// Stand-in for UnityEngine.Profiling.Profiler: samples are accepted and dropped.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled;

        public static void BeginSample(string name)
        {
        }

        public static void BeginSample(string name, Object targetObject)
        {
        }

        public static void EndSample()
        {
        }
    }
}
