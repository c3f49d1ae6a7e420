// Stand-in for IE.RichFX (post-processing effects): the Scanlines volume override that the main menu sets (state only).
using UnityEngine.Rendering;

namespace IE.RichFX
{
    public class Scanlines : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 10f);
    }
}
