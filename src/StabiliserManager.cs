using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the placed marine stabilisers.
/// </summary>
public class StabiliserManager : MonoBehaviour
{
    public List<StabiliserModule> stabilisers = new List<StabiliserModule>();
}
