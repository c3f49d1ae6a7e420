// Stand-in for Unity.Mathematics: src only names the namespace in a using directive, so it holds no public types.
namespace Unity.Mathematics
{
    internal static class NamespaceAnchor
    {
    }
}
