// Stand-in for PowerTools (sprite animation): src only names the namespace in a using directive, so it holds no public types.
namespace PowerTools
{
    internal static class NamespaceAnchor
    {
    }
}
