using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A biome asset. The terrain generator places copies of it (made with CreateCopyScriptableObject)
/// around the hub; each copy keeps its own bounds, offsets, terrain tiles, trees and resource
/// totals. The Calculate... methods work on one heightmap sample at a time and leave their results
/// on the fields (perlinBiome, perlinBiomeInverseMultiplier, biomeEdgeGradientCalculated,
/// biomeThresholdMet), which the generator reads straight after.
/// </summary>
[CreateAssetMenu(fileName = "Biome", menuName = "ScriptableObjects/Biome", order = 1)]
public class Biome : ScriptableObject
{
    /// <summary>
    /// Heightmap samples are 2 world units apart, as the terrain generator lays them out.
    /// </summary>
    private const float WorldUnitsPerSample = 2f;

    [Header("Biome Details")]
    public string biomeName;
    public string biomeDescription;
    public BiomeTypes biomeType;

    [Tooltip("Expedition progress: 3 or more means the biome has been explored.")]
    public int biomeUnlockAmount;

    [HideInInspector]
    public Bounds bounds;

    [HideInInspector]
    public GameObject gameObjectReference;

    private bool biomeDiscovered;
    private Vector3 position;

    [Header("Wildlife")]
    public List<AnimalDefinition> animalSpecies = new List<AnimalDefinition>();
    public List<MenuControllerBiome.SpeciesInfo> UnlockedSpeciesInfos = new List<MenuControllerBiome.SpeciesInfo>();
    public HabitatSpawnOverride habitatSpawnOverride;

    [Header("Resources")]
    public List<ResourceSpawnInfo> resourceSpawnInfos = new List<ResourceSpawnInfo>();
    public List<PointOfInterestSpawnInfo> pointOfInterestSpawnInfo = new List<PointOfInterestSpawnInfo>();
    [HideInInspector]
    public float minimumResourcesMultiplier = 1f;
    [HideInInspector]
    public List<ResourceCapacity> totalResourceAmount = new List<ResourceCapacity>();
    [NonSerialized]
    public List<Resource> resourcesInBiome = new List<Resource>();

    [Header("Effects & Lighting")]
    public BiomeEffect biomeEffect = new BiomeEffect();
    public BiomeLightSettingsSC BiomeLightSettings;

    [Header("Generation: Shape")]
    public float frequencyBiome = 1f;
    [Tooltip("Height added inside the inner circle of the biome, in heightmap units; capped at the next terrace.")]
    public float biomeOffset;
    [Tooltip("Fades the biome towards its edge. Evaluated from 0 at the edge to 1 at the centre.")]
    public AnimationCurve biomeEdgeGradient = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    [HideInInspector]
    public int xOffset;
    [HideInInspector]
    public int zOffset;

    [Header("Generation: Trees & Rocks")]
    public float frequencyTrees = 1f;
    public float treePerlinThreshold = 0.5f;
    public int averageTreeDensity = 10;
    [Tooltip("Relative chance of each tree prototype.")]
    public float[] treeDensities = new float[0];
    public int averageRockDensity = 10;
    [Tooltip("Decorative rock set: 0, 1 or 2; -1 for none.")]
    public int rockType = -1;

    [Header("Generation: Splat Layers")]
    public int biomeMainTex;
    public bool biomeMainTexAffectedByPerlinNoise;
    public int biomeSteepnessTex;
    public int biomeSecondaryTex;
    public int biomeTertiaryTex;
    public int biomeQuaterniaryTex;
    public int biomeInverseTex;

    [Header("Generation (Runtime)")]
    [HideInInspector]
    public float perlinBiome;
    [HideInInspector]
    public float perlinBiomeInverseMultiplier;
    [HideInInspector]
    public float biomeEdgeGradientCalculated;
    [HideInInspector]
    public bool biomeThresholdMet;

    [NonSerialized]
    public List<ObjectTerrainData> objectTerrainDatas = new List<ObjectTerrainData>();
    [NonSerialized]
    public List<TerrainGenerator3.Trees> trees = new List<TerrainGenerator3.Trees>();

    [Serializable]
    public class BiomeEffect
    {
        [Tooltip("Integrity lost per hull check by a degrading building in this biome.")]
        public int biomeEffectStrength;
        [Tooltip("Buildings here degrade whatever their crew and power.")]
        public bool alwaysDegradeIntegrity;
    }

    public bool BiomeDiscovered
    {
        get { return biomeDiscovered; }
        set { biomeDiscovered = value; }
    }

    /// <summary>
    /// Moving the biome moves its bounds with it.
    /// </summary>
    public Vector3 Position
    {
        get { return position; }
        set
        {
            position = value;
            bounds.center = value;
        }
    }

    #region Generation
    /// <summary>
    /// Gives the biome its own patch of the noise field; the offsets are saved with the biome so a
    /// load rebuilds the same shape.
    /// </summary>
    public void CalculateBiomeOffsets()
    {
        xOffset = UnityEngine.Random.Range(0, 10000);
        zOffset = UnityEngine.Random.Range(0, 10000);
    }

    /// <summary>
    /// x and z are heightmap sample coordinates across the whole world.
    /// </summary>
    public void CalculatePerlinBiomeNoise(float x, float z, int heightmapRes, float frequency)
    {
        perlinBiome = Mathf.Clamp01(Mathf.PerlinNoise((x + xOffset) / heightmapRes * frequency, (z + zOffset) / heightmapRes * frequency));
    }

    /// <summary>
    /// Outside the biome the secondary layers fade with the inverse of the biome noise.
    /// </summary>
    public void CalculateBiomeMultiplier()
    {
        perlinBiomeInverseMultiplier = Mathf.Clamp01(1f - perlinBiome);
    }

    /// <summary>
    /// hubDistance01 is the sample's distance from the biome centre, 0 at the centre and 1 at the
    /// edge. The biome covers the ellipse inside its size, out to its rim: the generator places the
    /// starter biome's habitats and points of interest 160 units and more from its centre.
    /// </summary>
    public void CalculateBiomeDetail(float x, float z, int heightmapRes, float sizeX, float sizeZ, float hubDistance01)
    {
        biomeEdgeGradientCalculated = biomeEdgeGradient.Evaluate(1f - Mathf.Clamp01(hubDistance01));

        float halfX = Mathf.Max(sizeX / 2f, 0.0001f);
        float halfZ = Mathf.Max(sizeZ / 2f, 0.0001f);
        float dx = ((x * WorldUnitsPerSample) - position.x) / halfX;
        float dz = ((z * WorldUnitsPerSample) - position.z) / halfZ;
        float ellipseDistance = Mathf.Sqrt((dx * dx) + (dz * dz));

        biomeThresholdMet = ellipseDistance <= 1f;
    }

    /// <summary>
    /// Whether a world position lies inside the biome's shape. The resolution is the heightmap
    /// resolution the noise is scaled by.
    /// </summary>
    public bool CheckWithinBiomeThreshold(float x, float z, float resolution)
    {
        int res = Mathf.RoundToInt(resolution);
        float sampleX = x / WorldUnitsPerSample;
        float sampleZ = z / WorldUnitsPerSample;

        float distanceX = x - position.x;
        float distanceZ = z - position.z;
        float distance01 = Mathf.Clamp01(Mathf.Sqrt((distanceX * distanceX) + (distanceZ * distanceZ)) / Mathf.Max(bounds.extents.x, 0.0001f));

        CalculatePerlinBiomeNoise(sampleX, sampleZ, res, frequencyBiome);
        CalculateBiomeMultiplier();
        CalculateBiomeDetail(sampleX, sampleZ, res, bounds.size.x, bounds.size.z, distance01);

        return biomeThresholdMet;
    }
    #endregion

    #region Habitats
    /// <summary>
    /// Resets every species' runtime counter to its weighted distribution and returns the total,
    /// which is the number of habitats to spawn in the biome.
    /// </summary>
    public int SetRuntimeHabitatDistributions()
    {
        int total = 0;
        for (int i = 0; i < animalSpecies.Count; i++)
        {
            animalSpecies[i].runtimeDistributionCounter = animalSpecies[i].weightedDistribution;
            total += animalSpecies[i].weightedDistribution;
        }

        return total;
    }

    /// <summary>
    /// index runs from the total distribution (nearest habitat) down to 1 (farthest). The rarest
    /// species take the lowest indices, so rarity rises with distance. Returns false when the
    /// index falls outside the distribution or the chosen species has used up its share.
    /// </summary>
    public bool GetHabitantFromDistribution(int index, out Habitat.Habitant habitant)
    {
        habitant = null;

        List<AnimalDefinition> rarestFirst = new List<AnimalDefinition>(animalSpecies);
        rarestFirst.Sort((a, b) => ((int)b.animalRarity).CompareTo((int)a.animalRarity));

        int cumulative = 0;
        for (int i = 0; i < rarestFirst.Count; i++)
        {
            cumulative += rarestFirst[i].weightedDistribution;
            if (index <= cumulative && index > 0)
            {
                AnimalDefinition definition = rarestFirst[i];
                if (definition.runtimeDistributionCounter <= 0)
                {
                    return false;
                }

                definition.runtimeDistributionCounter--;
                int population = UnityEngine.Random.Range(definition.populationMin, definition.populationMax);
                habitant = new Habitat.Habitant(definition.animalID, population, population);
                return true;
            }
        }

        return false;
    }
    #endregion

    #region Resources
    /// <summary>
    /// Collects the resources whose position lies inside the biome on the XZ plane.
    /// </summary>
    public void GetAllResourcesInBiome()
    {
        resourcesInBiome = new List<Resource>();
        Rect area = new Rect(bounds.min.x, bounds.min.z, bounds.size.x, bounds.size.z);

        var resourceList = SceneReferenceController.SR.resourceManager.resourceList;
        for (int i = 0; i < resourceList.Count; i++)
        {
            if (resourceList[i] == null)
            {
                continue;
            }

            Vector3 resourcePosition = resourceList[i].transform.position;
            if (area.Contains(new Vector2(resourcePosition.x, resourcePosition.z)))
            {
                resourcesInBiome.Add(resourceList[i]);
            }
        }
    }

    /// <summary>
    /// Sums the collected resources per type: amount is what is left, maxAmount what there was.
    /// </summary>
    public void CalculateTotalResources()
    {
        totalResourceAmount = new List<ResourceCapacity>();

        for (int i = 0; i < resourcesInBiome.Count; i++)
        {
            Resource resource = resourcesInBiome[i];
            if (resource == null)
            {
                continue;
            }

            ResourceCapacity total = totalResourceAmount.Find(x => x.resourceType == resource.resourceType);
            if (total == null)
            {
                total = new ResourceCapacity() { resourceType = resource.resourceType, resourceCategory = resource.resourceCategory };
                totalResourceAmount.Add(total);
            }

            total.amount += resource.resourceAmount;
            total.maxAmount += resource.resourceMaxAmount;
        }
    }
    #endregion
}
