using System;
using System.Collections.Generic;

namespace SYLALIAUnityEvents
{
    /// <summary>
    /// Raised by an AreaOfEffectModule with points of interest in range.
    /// </summary>
    [Serializable]
    public class AOEPOIEvent : SYLALIAUnityEvent<List<PointOfInterest>>
    {
    }
}
