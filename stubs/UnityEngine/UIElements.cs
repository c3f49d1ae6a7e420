// Stand-in for UnityEngine.UIElements: src only names the namespace in a using directive, so it holds no public types.
namespace UnityEngine.UIElements
{
    internal static class NamespaceAnchor
    {
    }
}
