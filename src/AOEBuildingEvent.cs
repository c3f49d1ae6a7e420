using System;
using System.Collections.Generic;

namespace SYLALIAUnityEvents
{
    /// <summary>
    /// Raised by an AreaOfEffectModule with a building entering or leaving the range.
    /// </summary>
    [Serializable]
    public class AOEBuildingEvent : SYLALIAUnityEvent<BuildingModule>
    {
    }
}
