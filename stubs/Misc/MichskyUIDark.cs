// Stand-in for Michsky.UI.Dark (UI kit): src only names the namespace in a using directive, so it holds no public types.
namespace Michsky.UI.Dark
{
    internal static class NamespaceAnchor
    {
    }
}
