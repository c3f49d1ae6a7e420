// Stand-in for UnityEngine.Assertions: src only names the namespace in a using directive, so it holds no public types.
namespace UnityEngine.Assertions
{
    internal static class NamespaceAnchor
    {
    }
}
