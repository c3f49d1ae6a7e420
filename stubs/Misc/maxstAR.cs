// Stand-in for maxstAR (AR SDK): src only names the namespace in a using directive, so it holds no public types.
namespace maxstAR
{
    internal static class NamespaceAnchor
    {
    }
}
