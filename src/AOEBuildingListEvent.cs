using System;
using System.Collections.Generic;

namespace SYLALIAUnityEvents
{
    /// <summary>
    /// Raised by an AreaOfEffectModule with buildings in range.
    /// </summary>
    [Serializable]
    public class AOEBuildingListEvent : SYLALIAUnityEvent<List<BuildingModule>>
    {
    }
}
