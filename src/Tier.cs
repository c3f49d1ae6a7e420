/*
 * Places biomes in rings around a central hub. CalculateTierSize takes a tier's inner radius from
 * the previous tier's outer radius, so tiers must be sized in list order. TryToPlaceBiome then
 * picks candidate points through GetPointInsideTier, which moves to the next of four quadrants on
 * every call. It rejects points whose bounds fall outside the camera bounds, cover the hub, or
 * clash with biomes already placed. BiomeDetails holds per-biome spawn settings and sizes a
 * biome's Bounds from the tier size.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Tier
{
    public string name;
    private float innerRadius, outerRadius;
    public int numberOfBiomesToSpawn;
    [Range(1, 100)]
    public int tierSize;
    [HideInInspector]
    public int relativeMapSize;
    public bool debugTierVisuals;
    public int placementAttemptLimit = 100;

    public List<BiomeDetails> biomeDetails = new List<BiomeDetails>();

    private float _tierDiff;
    private float _tierDiffFraction;

    /// <summary>
    /// Only xMax and zMax start at 1, so until Quadrant is first set, points are sampled from the
    /// positive x, positive z quadrant.
    /// </summary>
    float xMin, xMax = 1f;
    float zMin, zMax = 1f;

    private List<Biome> biomesInTier = new List<Biome>();
    Vector3 centralHubPosition;

    int quadrant;
    public int Quadrant
    {
        get { return quadrant; }

        set
        {
            // Setting 4 stores 0, so incrementing cycles 1, 2, 3, 4 and back to 1 through (-x,+z),
            // (-x,-z), (+x,-z), (+x,+z); any value outside 1 to 4 changes nothing.
            switch(value)
            {
                case 1:
                    quadrant = 1;
                    xMin = -1;
                    xMax = 0;
                    zMin = 0;
                    zMax = 1;
                    break;
                case 2:
                    quadrant = 2;
                    xMin = -1;
                    xMax = 0;
                    zMin = -1;
                    zMax = 0;
                    break;
                case 3:
                    quadrant = 3;
                    xMin = 0;
                    xMax = 1;
                    zMin = -1;
                    zMax = 0;
                    break;
                case 4:
                    quadrant = 0;
                    xMin = 0;
                    xMax = 1;
                    zMin = 0;
                    zMax = 1;
                    break;
            }
        }
    }

    public float TierDiff
    {
        get
        {
            // Recomputed from the radii on every get, so a value given to the setter is
            // overwritten at the next read.
            _tierDiff = outerRadius - innerRadius;
            return _tierDiff;
        }
        set
        {
            _tierDiff = value;
        }

    }
    public float TierDiffFraction
    {
        get
        {
            // The same recompute-on-read rule holds here; with an inner radius of 0 the float
            // division gives infinity.
            _tierDiffFraction = (outerRadius / innerRadius);
            return _tierDiffFraction;
        }
        set
        {
            _tierDiffFraction = value;
        }
    }

    private List<GameObject> visualObjects = new List<GameObject>();
    public void AddVisualObject(GameObject obj)
    {
        visualObjects.Add(obj);
    }

    public void ClearVisualObjects()
    {
        foreach (GameObject obj in visualObjects)
        {
            GameObject.DestroyImmediate(obj);
        }
        visualObjects.Clear();
    }

    public void CalculateTierSize(int mapWidth, int mapLength, Vector3 centralHubPos, List<Tier> allTiers, float firstTierInnerRadius, Transform parent)
    {
        centralHubPosition = centralHubPos;
        // This tier must be in allTiers: otherwise IndexOf gives -1, and allTiers[-2] below
        // throws.
        int currentTierIndex = allTiers.IndexOf(this);

        //calculate map dimensions
        int tempMapSize = (mapWidth + mapLength) / 2;
        float distanceFromHubToCenterofMap = Vector2.Distance(new Vector2(centralHubPos.x, centralHubPos.z), new Vector2(mapWidth / 2, mapLength / 2));
        // Example: a 2048 by 2048 map with the hub at (1024, 0, 1024) gives tempMapSize 2048,
        // distance 0 and baseSize 1024, so relativeMapSize 50 yields an outer radius of 512;
        // moving the hub off centre enlarges every tier.
        float baseSize = (tempMapSize / 2f) + distanceFromHubToCenterofMap;

        //set tier dimensions
        float _outerRadius = baseSize * (relativeMapSize / 100f);
        if (currentTierIndex == 0)
        {
            innerRadius = firstTierInnerRadius;
        }
        else
        {
            // Reads the previous tier's outerRadius, so that tier must already have been sized in
            // this pass.
            innerRadius = allTiers[currentTierIndex - 1].outerRadius;
        }
        outerRadius = _outerRadius;

        if (debugTierVisuals)
        {
            GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // Only the first three tiers get names; later spheres keep the primitive's default
            // name.
            switch (currentTierIndex)
            {
                case 0:
                    obj.name = "First";
                    break;
                case 1:
                    obj.name = "Second";
                    break;
                case 2:
                    obj.name = "Third";
                    break;
            }

            obj.transform.position = centralHubPosition;
            obj.transform.localScale = new Vector3(outerRadius * 2f, outerRadius * 2f, outerRadius * 2f);
            obj.transform.SetParent(parent);
        }

    }

    Vector3 GetPointInsideTier(Vector3 center, BiomeDetails biomeDetails = null)
    {
        float _radius = 1f;
        if (biomeDetails != null && biomeDetails.useFixedRadius)
        {
            // A fixed radius ignores this tier's inner and outer radii, so the point can land
            // outside the ring.
            _radius = biomeDetails.fixedRadius + UnityEngine.Random.Range(-biomeDetails.fixedRadiusVariation, biomeDetails.fixedRadiusVariation);
        }
        else
        {
            _radius = UnityEngine.Random.Range(innerRadius, outerRadius);
        }

        float x = UnityEngine.Random.Range(xMin, xMax);
        float z = UnityEngine.Random.Range(zMin, zMax);

        // The point just sampled used the quadrant set by the previous call; advancing here moves
        // the next point to the following quadrant.
        Quadrant++;

        Vector2 randPointInCircle = new Vector2(x, z);
        // Only the direction of (x, z) is kept, so the point lies exactly _radius from center on
        // the xz plane; if both samples are 0, the normalized vector is zero and the point sits on
        // center.
        Vector2 _final = new Vector2(center.x, center.z) + (randPointInCircle.normalized * _radius);

        return new Vector3(_final.x, center.y, _final.y);
    }

    private bool CheckForIntersectsInTier(Biome biome)
    {
        foreach (Biome b in biomesInTier)
        {
            if (biome.bounds.Intersects(b.bounds))
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckForContainingBounds(Biome biome, List<Biome> placedBiomes, Vector3 center)
    {
        if (biome.bounds.Contains(center))
        {
            return true;
        }

        foreach (Biome b in placedBiomes)
        {
            // Tests whether either box holds the other biome's position, not whether the boxes
            // overlap, so two large boxes can overlap and still pass.
            if (biome.bounds.Contains(b.Position) || b.bounds.Contains(biome.Position))
            {
                return true;
            }
        }

        return false;
    }

    public void TryToPlaceBiome(Biome biome, BiomeDetails biomeDetails, Vector3 center, List<Biome> placedBiomes, int recursionCount = 0)
    {
        if (!biomesInTier.Contains(biome))
            biomesInTier.Add(biome);

        // recursionCount counts loop iterations, not recursive calls; each rejected candidate uses
        // up one of placementAttemptLimit tries.
        while (recursionCount < placementAttemptLimit)
        {
            biome.Position = GetPointInsideTier(center, biomeDetails);

            if(!TerrainUtilities.InsideCameraBounds(biome.bounds))
            {
                recursionCount++;
                continue;
            }

            if (biome.bounds.Contains(centralHubPosition))
            {
                recursionCount++;
                continue;
            }

            // This check only runs once at least one biome has been placed.
            if(placedBiomes.Count > 0 && CheckForContainingBounds(biome, placedBiomes, center))
            {
                recursionCount++;
                continue;
            }

            Debug.Log("Found position after " + recursionCount + " attempts");
            return;

        }

        // On failure the biome keeps the last rejected position and stays in biomesInTier.
        Debug.LogError("Couldn't find suitable position for biome: " + biome.biomeName + " in " + this.name + " tier");
        return;
    }

    [System.Serializable]
    public class BiomeDetails
    {
        public Biome biome;
        [Range(0.1f, 3f)]
        public float xSize = 1f;

        [Range(0.1f, 3f)]
        public float zSize = 1f;

        public int minimumAmountToSpawn;

        [Range(1, 100)]
        public int chanceOfSpawning;

        [HideInInspector]
        public int lowLim, hiLim;

        [Tooltip("Specify a fixed size for the biome to spawn with.")]
        public bool overrideSize;
        public float overrideXDiameter, overrideZDiameter;
        public float overrideXDiameterVariation, overrideZDiameterVariation;

        [Tooltip("Specify a fixed radius from the hub for this biome to spawn at.")]
        public bool useFixedRadius;
        public float fixedRadius, fixedRadiusVariation;

        public void SetBiomeBounds(Biome b, float tierSize)
        {
            Vector3 pos = b.Position;
            // Example: tierSize 800 with xSize 1.5 and zSize 0.5 gives x 1200 clamped to 1024, an
            // unclamped height of 1200 taken from xSize, and z 400.
            Vector3 bounds = new Vector3((tierSize * xSize) > 1024 ? 1024 : tierSize * xSize, tierSize * xSize, (tierSize * zSize) > 1024 ? 1024 : tierSize * zSize);

            if (overrideSize)
            {
                // Overriding replaces only x and z; the height taken from xSize stays.
                bounds.x = overrideXDiameter + UnityEngine.Random.Range(-overrideXDiameterVariation, overrideXDiameterVariation);
                bounds.z = overrideZDiameter + UnityEngine.Random.Range(-overrideZDiameterVariation, overrideZDiameterVariation);
            }

            b.bounds = new Bounds(pos, bounds);
            // Example: xSize 1.5 and zSize 0.5 give a multiplier of 1, even when overrideSize has
            // replaced the box's dimensions.
            b.minimumResourcesMultiplier = (xSize + zSize) / 2;
        }
    }
}
