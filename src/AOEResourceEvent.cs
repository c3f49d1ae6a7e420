using System;
using System.Collections.Generic;

namespace SYLALIAUnityEvents
{
    /// <summary>
    /// Raised by an AreaOfEffectModule with resources in range.
    /// </summary>
    [Serializable]
    public class AOEResourceEvent : SYLALIAUnityEvent<List<Resource>>
    {
    }
}
