// Stand-in for IE.RichFX (post-processing effects): src only names the namespace in a using directive, so it holds no public types.
namespace IE.RichFX
{
    internal static class NamespaceAnchor
    {
    }
}
