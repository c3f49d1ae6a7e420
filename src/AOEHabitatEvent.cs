using System;
using System.Collections.Generic;

namespace SYLALIAUnityEvents
{
    /// <summary>
    /// Raised by an AreaOfEffectModule with habitats in range.
    /// </summary>
    [Serializable]
    public class AOEHabitatEvent : SYLALIAUnityEvent<List<Habitat>>
    {
    }
}
