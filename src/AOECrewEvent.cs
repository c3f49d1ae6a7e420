using System;
using System.Collections.Generic;

namespace SYLALIAUnityEvents
{
    /// <summary>
    /// Raised by an AreaOfEffectModule with crew in range.
    /// </summary>
    [Serializable]
    public class AOECrewEvent : SYLALIAUnityEvent<List<Crew>>
    {
    }
}
