// Stand-in for the Dreamteck namespace (utilities shared by Dreamteck packages): src only names it in a using directive.
namespace Dreamteck
{
    internal static class NamespaceAnchor
    {
    }
}
