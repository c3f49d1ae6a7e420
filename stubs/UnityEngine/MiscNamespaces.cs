// Stand-in for engine namespaces src names in `using` but takes nothing from: PlayerLoop, SocialPlatforms(.Impl) (no public types).
namespace UnityEngine.PlayerLoop
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    internal static class NamespaceAnchor
    {
    }
}
