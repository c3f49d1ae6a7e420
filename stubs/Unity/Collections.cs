// Stand-in for Unity.Collections and Unity.Collections.LowLevel.Unsafe: src only names the namespaces in using directives, so they hold no public types.
namespace Unity.Collections
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    internal static class NamespaceAnchor
    {
    }
}
