/*
 * Data-only component holding its building module, a per-chamber crew cap defaulting to five, and
 * starting positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmbryonicsModule : MonoBehaviour
{
    [Header("General References")]
    public BuildingModule buildingModule;

    public int maxCrewPerEmbryonicChamber = 5;

    public List<Transform> geneticallyModifiedCrewStartingPositions = new List<Transform>();
}
