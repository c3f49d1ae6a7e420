// Stand-in for engine namespaces src names in `using` but takes nothing from: PlayerLoop, SocialPlatforms(.Impl) (one placeholder type each).
namespace UnityEngine.PlayerLoop
{
    /// <summary>Present so the namespace exists; the stand-in loop is EngineHost's.</summary>
    public struct PlayerLoopSystem
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Present so the namespace exists; no social platform is available.</summary>
    public interface ISocialPlatform
    {
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>Present so the namespace exists.</summary>
    public class LocalUser
    {
    }
}
