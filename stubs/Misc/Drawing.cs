// Stand-in for Drawing (ALINE gizmo drawing): src only names the namespace in a using directive, so it holds no public types.
namespace Drawing
{
    internal static class NamespaceAnchor
    {
    }
}
