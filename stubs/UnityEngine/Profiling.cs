// Stand-in for UnityEngine.Profiling: src only names the namespace in a using directive, so it holds no public types.
namespace UnityEngine.Profiling
{
    internal static class NamespaceAnchor
    {
    }
}
