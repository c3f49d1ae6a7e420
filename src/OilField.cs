/*
 * Models a circular oil deposit. On a new game it picks a random radius and a random
 * "max-efficiency" point inside it, then scales the area-of-effect object to match. Later it sorts
 * world positions into gathering-rate zones by their flat x/z distance to that point:
 * GetGatheringRateZone turns the percent from CheckDistanceFromMaxEfficiency into a zone, and
 * GetGatheringRateValue turns the zone into a random daily amount. Radius, point and well flag are
 * saved and restored through ISaveable, and Start skips Initialize when loading so LoadData's
 * values are kept.
 */
using System;
using UnityEngine;

[Serializable]
public class OilField : MonoBehaviour, ISaveable
{
    public enum GatheringRateZone
    {
        none,
        low,
        medium,
        high
    }

    [Header("Crude Oil Gathering Rate")]
    [Tooltip("How much crude all can be gathered per day in a high GR zone.")]
    public int[] highGatheringRateRange = { 11, 15 };
    [Tooltip("How much crude all can be gathered per day in a medium GR zone.")]
    public int[] mediumGatheringRateRange = { 6, 10 };
    [Tooltip("How much crude all can be gathered per day in a low GR zone.")]
    public int[] lowGatheringRateRange = { 1, 5 };

    [Range(1, 100)]
    [Tooltip("Percent distance from 'point of maximum gathering rate' to still be considered a high GR zone.")]
    [Header("Gathering Rate Percent Distance")]
    public int highGatheringRateDistancePercent = 20;
    [Tooltip("Percent distance from 'point of maximum gathering rate' to still be considered a medium GR zone.")]
    [Range(1, 100)]
    public int mediumGatheringRateDistancePercent = 40;
    [Range(1, 100)]
    [Tooltip("Percent distance from 'point of maximum gathering rate' to still be considered a low GR zone.")]
    public int lowGatheringRateDistancePercent = 100;

    [Header("Oil Field Settings")]
    [Range(10, 200)]
    [SerializeField]
    private int maxRadius = (200);
    [Range(10, 200)]
    [SerializeField]
    private int minRadius = (10);
    [HideInInspector]
    public int radius = 100;

    [SerializeField]
    private GameObject areaOfEffectGameObject;

    [HideInInspector]
    public SerializableVector3 maxEfficiencyLocalPosition;
    [HideInInspector]
    public bool oilWellIsPlaced;

    private void Start()
    {
        if (!SceneReferenceController.SR.gameController.loadedFromSaveFile)
        {
            Initialize();
        }

    }
    public void Initialize()
    {
        // Integer Random.Range excludes maxRadius, so radius runs from minRadius to maxRadius - 1.
        radius = UnityEngine.Random.Range(minRadius, maxRadius);
        // Scale uses the diameter, radius * 2, on all axes; LoadData repeats this so a loaded
        // field looks the same.
        areaOfEffectGameObject.transform.localScale = new Vector3(radius * 2, radius * 2, radius * 2);

        Vector2 randomPoint = UnityEngine.Random.insideUnitCircle * radius;
        // The point lies within radius on the x/z plane, is truncated to whole units and stays
        // local so it moves with the field.
        maxEfficiencyLocalPosition = new SerializableVector3((int)randomPoint.x, 0, (int)randomPoint.y);
    }

    /// <summary>
    /// Returns true if the world-space position is within gameobjects scaled radius.
    /// </summary>
    public bool CheckPositionWithinOilField(Vector3 position)
    {
        // Uses full 3D distance, unlike CheckDistanceFromMaxEfficiency, which ignores height.
        return Vector3.Distance(position, this.transform.position) < radius;
    }

    /// <summary>
    /// Dictates which GR Zone the world position is in based on its distance from the "max-efficiency" point on the plain.
    /// </summary>
    public GatheringRateZone GetGatheringRateZone(Vector3 positionToCheck)
    {
        float distancePercent = CheckDistanceFromMaxEfficiency(positionToCheck);

        // With defaults, percent 15 gives high, 30 medium, 50 low; the 100 returned for outside
        // positions is not below 100, so it gives none.
        if (distancePercent < highGatheringRateDistancePercent)
            return GatheringRateZone.high;
        if (distancePercent < mediumGatheringRateDistancePercent)
            return GatheringRateZone.medium;
        if (distancePercent < lowGatheringRateDistancePercent)
            return GatheringRateZone.low;

        return GatheringRateZone.none;
    }
    public int GetGatheringRateValue(GatheringRateZone zone)
    {
        switch (zone)
        {
            case GatheringRateZone.high:
                // Each range array needs at least two elements.
                return UnityEngine.Random.Range(highGatheringRateRange[0], highGatheringRateRange[1]);
            case GatheringRateZone.medium:
                return UnityEngine.Random.Range(mediumGatheringRateRange[0], mediumGatheringRateRange[1]);
            case GatheringRateZone.low:
                return UnityEngine.Random.Range(lowGatheringRateRange[0], lowGatheringRateRange[1]);
            case GatheringRateZone.none:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns the percent distance from the "max-efficiency" point of the oil field.
    /// </summary>
    public int CheckDistanceFromMaxEfficiency(Vector3 positionToCheck)
    {
        Vector3 maxEfficiencyWorldPosition = transform.TransformPoint(maxEfficiencyLocalPosition); //Transform the local position of the "max-efficiency" point to world position.
        // The Vector3 arguments convert implicitly to Vector2 keeping x and y, which hold world x
        // and z here, so height is ignored.
        float maxEfficiencyDistance = Vector2.Distance(new Vector3(positionToCheck.x, positionToCheck.z), new Vector3(maxEfficiencyWorldPosition.x, maxEfficiencyWorldPosition.z)); //Get the distance the "max-efficiency" point is from given position.

        // The outside test measures from the field's centre, not from the max-efficiency point.
        if (Vector2.Distance(new Vector3(positionToCheck.x, positionToCheck.z), new Vector3(this.transform.position.x, this.transform.position.z)) > radius)  //Check if position is outside the oil field.
            return 100;

        // Both points lie within radius of the centre, so their distance is at most radius * 2,
        // giving 0 to 100; radius 100 and distance 50 give (50 / 200) * 100 = 25, which is medium
        // by default. The cast truncates.
        return (int)((maxEfficiencyDistance / (radius * 2)) * 100); //Convert the distance from scale 0-(radius * 2) to 0-100 and return it.
    }

    public void ToggleOilBoundriesVisuals(bool toggle)
    {
        areaOfEffectGameObject.SetActive(toggle);
    }

    public object SaveData()
    {
        // Only these three values are saved; zone settings come from the serialized component.
        SavableEntityData saveData = new SavableEntityData()
        {
            radius = this.radius,
            maxEfficiencyLocalPosition = this.maxEfficiencyLocalPosition,
            oilWellIsPlaced = this.oilWellIsPlaced
        };
        return saveData;
    }

    [Serializable]
    public struct SavableEntityData
    {
        public int radius;
        public SerializableVector3 maxEfficiencyLocalPosition;
        public bool oilWellIsPlaced;
    }

    public void LoadData(object loadData)
    {
        // Unboxing throws unless loadData is exactly a SavableEntityData.
        SavableEntityData data = (SavableEntityData)loadData;
        this.radius = data.radius;
        areaOfEffectGameObject.transform.localScale = new Vector3(radius * 2, radius * 2, radius * 2);
        maxEfficiencyLocalPosition = data.maxEfficiencyLocalPosition;
        oilWellIsPlaced = data.oilWellIsPlaced;
    }
}
