/*
 * Generates a tiled Unity terrain world and rebuilds it from save data. GenerateHeights draws two
 * noise seeds and runs TerrainFirstPass over every tile. It then places a starter biome at the
 * world centre and the tier biomes around it; each biome raises heights inside its circle and may
 * scatter trees and rocks. It then flattens the start area and paints the splat maps. A new game
 * also spawns a trench, starter rocks, points of interest, resources and habitats. Random.state
 * snapshots go into `states` as biomes are placed, so LoadData can restore them in the same order
 * and replay placement from saved bounds and offsets. The splat helpers share scratch arrays and
 * fields that hold one pixel's working values at a time.
 */
using System.Collections.Generic;
using Unity.Profiling;
using UnityEngine;
using System.Linq;
using SYLALIA.Buildings;

public class TerrainGenerator3 : MonoBehaviour, IInitialise, ISaveable
{
    [SerializeField]
    private ObjectPlacement objectPlacement;

    [SerializeField]
    private BiomeController biomeController;

    [SerializeField]
    private TerrainUtilities terrainUtilities;

    [SerializeField]
    private GameObject rockObj;
    
    [SerializeField]
    private GameObject rockType2Obj;
    
    [SerializeField]
    private GameObject hydrothermalVentObj;
    
    [SerializeField]
    private GameObject steelObj;

    [SerializeField]
    private List<GameObject> smallRocks;

    /// <summary>
    /// Biome templates. A saved biome's biomeType is looked up here, and CalculateBiomeOffsets runs
    /// on each of them when a new game is generated.
    /// </summary>
    public List<Biome> listOfBiomeScriptableObjects;

    /// <summary>
    /// Physics layers tested by every OverlapBox check below. A candidate spot is rejected when any
    /// collider on these layers overlaps its box.
    /// </summary>
    public LayerMask blockingLayers;
    public int maxResourceChance;
    /// <summary>
    /// Compared with Random.Range(0, averageRockDensity). Because the integer Range excludes its
    /// maximum, a density of 10 and a resourceChance of 3 let draws 0, 1 and 2 through, which is 3
    /// in 10.
    /// </summary>
    public int resourceChance;
    
    [SerializeField]
    private Transform spawnedObjectsParent;

    [SerializeField, Header("Rocks")]
    private GameObject[] decorativeRocksType1;

    [SerializeField]
    private GameObject[] decorativeRocksType2;

    [SerializeField]
    private GameObject[] decorativeRocksType3;

    /// <summary>
    /// Four yaw angles in 90 degree steps. Each index is also the number of footprint.Rotate(false)
    /// calls made, which keeps the grid footprint turned the same way as the mesh.
    /// </summary>
    private float[] fixedRockRotations = new float[] {
        0,
        90,
        180,
        270
    };

    [SerializeField]
    private Transform instantiatedObjectsParent;

    /// <summary>
    /// Passed to each Tier's CalculateTierSize. Doubled, it is also the size handed to
    /// SetBiomeBounds for a new starter biome.
    /// </summary>
    public float firstTierInnerRadius = 150;
    
    /// <summary>
    /// Radius used on both axes when PrepareStartingArea flattens the centre of the world.
    /// </summary>
    [Header("Biome distribution")]
    public float startingAreaFlattenRadius;

    #region Rapid Testing

    /// <summary>
    /// When true, GenerateBiomeHeights reads rapidTestingTiers instead of tiers.
    /// </summary>
    public bool rapidTesting;
    /// <summary>
    /// In SpawnHabitats, this many of the first habitats in a SeaGrassDunes biome are spawned with
    /// the starter flag set to true.
    /// </summary>
    public int numberOfStarterHabitats;
    #endregion

    [Tooltip("If enabled, habitats will progress in rarity based on their distance from the Central Hub. If disabled, habitats will progress in rarity from the center of their biome.")]
    public bool habitatRarityDirection;
    
    /// <summary>
    /// OnValidate rescales these entries so their sizes and biome chances stay within 100, and it
    /// fills their cumulative limits.
    /// </summary>
    public List<Tier> tiers;
    public List<Tier> rapidTestingTiers;

    public GameObject habitatPrefab;
    public GameObject anomalyHabitatPrefab;
    
    public List<Mesh> habitatRarityMeshes;

    [HideInInspector]
    public List<Vector3> centralHubPositions = new List<Vector3>();

    public List<Texture2D> terrainNoise = new List<Texture2D>();

    /// <summary>
    /// World centre, set before any biome is placed. Biome placement, tree and rock clearings and
    /// the hub distances passed to placement filters are all measured from it.
    /// </summary>
    private Vector3 centralHubStartingPosition;

    //Terrain first pass storage
    [Header("Terrain first pass")]
    public float perlinScale = 0.15f;
    /// <summary>
    /// Multiplies each of the three first-pass Perlin octaves before they are averaged.
    /// </summary>
    public float perlinStrength = 1.5f;

    public float perlinCliff;

    //Seeding
    public float minSeed;
    public float maxSeed;
    /// <summary>
    /// Random offsets added to world X and Z in TerrainFirstPass. They are saved so a load
    /// reproduces the same base heights.
    /// </summary>
    private float seedX;
    private float seedZ;

    public float biomePlateauFallOff = 0.8f;
    /// <summary>
    /// Number of times TerrainSmoothPass blurs every tile.
    /// </summary>
    public int smoothingPasses = 1;

    /// <summary>
    /// Random.state snapshots in placement order. Index 0 is the starter biome, 1..n are the
    /// generated biomes, and the last entry is taken before the starter SpawnRocks. LoadData
    /// restores them by the same indices.
    /// </summary>
    private List<Random.State> states = new List<Random.State>();

    //THIS SHOULD BE SLIGHTLY BELOW THE UNDERWATER HABITAT FLOOR POSITION
    public float defaultHeight = 143f;

    /// <summary>
    /// Working weights for one alpha-map pixel in SetAlphaMaps, indexed by splat layer. Twelve
    /// entries are read from every pixel, so the alpha maps must have at least twelve layers.
    /// </summary>
    private float[] splatWeights = new float[12];

    /// <summary>
    /// The pixel's weights before SetAlphaMaps changes them. ResetTerrainAlphamaps later spreads
    /// the last such copy over whole terrains.
    /// </summary>
    private float[] oldSplatWeights = new float[12];

    /// <summary>
    /// Per-pixel noise values shared between steps of SetAlphaMaps. Each one is recomputed for
    /// every pixel before it is read.
    /// </summary>
    private float perlinBiomeSplat1;
    private float perlinBiomeSplat2;
    private float perlinBiomeSplat3;
    private float perlinBiomeSplat4;
    private float perlinBiomeSplat5;
    private float steepness;

    /// <summary>
    /// Divisor used by ResetTerrainAlphamaps to normalise oldSplatWeights.
    /// </summary>
    private float splatWeightSum;

    /// <summary>
    /// Profiler markers named for the height and splat generation stages.
    /// </summary>
    private static readonly ProfilerMarker s_SplatMarker = new ProfilerMarker("Splatmap.Generation");
    private static readonly ProfilerMarker s_SplatDetailsMarker = new ProfilerMarker("Splatmap.Generation.SpawnDetails");
    private static readonly ProfilerMarker s_SplatGetMarker = new ProfilerMarker("Splatmap.Generation.GetMaps");
    private static readonly ProfilerMarker s_SplatPerPixelMarker = new ProfilerMarker("Splatmap.Generation.PerPixel");
    private static readonly ProfilerMarker s_SplatSetMarker = new ProfilerMarker("Splatmap.Generation.SetAlphas");
    private static readonly ProfilerMarker s_HeightMarker = new ProfilerMarker("Heights.Generation");
    private static readonly ProfilerMarker s_HeightPerPixelMarker = new ProfilerMarker("Heights.Generation.PerPixel");
    private static readonly ProfilerMarker s_HeightPerTileMarker = new ProfilerMarker("Heights.Generation.PerTile");
    private static readonly ProfilerMarker s_HeightRockPlacementMarker = new ProfilerMarker("Heights.Generation.RockPlacement");
    private static readonly ProfilerMarker s_HeightTreePlacementMarker = new ProfilerMarker("Heights.Generation.TreePlacement");
    private static readonly ProfilerMarker s_HeightDistanceCheckMarker = new ProfilerMarker("Heights.Generation.DistanceCheck");
    private static readonly ProfilerMarker s_HeightCalcMarker = new ProfilerMarker("Heights.Generation.CalculateHeight");
    private static readonly ProfilerMarker s_HeightBiomePerlinMarker = new ProfilerMarker("Heights.Generation.BiomePerlinCalc");
    private static readonly ProfilerMarker s_HeightBiomeNoiseMarker = new ProfilerMarker("Heights.Generation.Noise");
    private static readonly ProfilerMarker s_HeightBiomeMultiMarker = new ProfilerMarker("Heights.Generation.Multiplier");
    private static readonly ProfilerMarker s_HeightBiomeDetailMarker = new ProfilerMarker("Heights.Generation.Detail");
    private static readonly ProfilerMarker s_HeightDiffsMarker = new ProfilerMarker("Heights.Generation.DiffCalc");

    /// <summary>
    /// Runs in the editor when values change. If the tier sizes add up to more than 100, the
    /// largest tier is reduced by the excess, and the same is done with each tier's biome chances.
    /// It then rebuilds each biome's cumulative [lowLim, hiLim] range and each tier's cumulative
    /// relativeMapSize from the corrected numbers. A tier only replaces the current largest when
    /// its size is strictly greater, so on a tie the first one is reduced.
    /// </summary>
    private void OnValidate()
    {
        float instance1PercentageMax = 0;
        System.Action action1 = null;

        int tierSum = 0;
        foreach (Tier tier in tiers)
        {
            if(tier.tierSize > instance1PercentageMax)
            {
                instance1PercentageMax = tier.tierSize;
                action1 = delegate ()
                {
                    // The lambda captures tierSum itself, not its value at this point. When it is
                    // invoked after the loop it sees the full total, so the largest tier shrinks
                    // by exactly the excess; for sizes 60, 30, 20 the 60 becomes 50.
                    tier.tierSize -= tierSum - 100;
                };
            }

            tierSum += tier.tierSize;

            float instance2PercentageMax = 0;
            System.Action action2 = null;

            int sum = 0;
            foreach (Tier.BiomeDetails biome in tier.biomeDetails)
            {
                if (biome.chanceOfSpawning > instance2PercentageMax)
                {
                    instance2PercentageMax = biome.chanceOfSpawning;
                    action2 = delegate ()
                    {
                        biome.chanceOfSpawning -= sum - 100;
                    };
                }
                sum += biome.chanceOfSpawning;
            }

            // Only an excess is corrected. A total below 100 is left alone, which leaves part of
            // the 0..99 roll in GenerateBiomeHeights uncovered.
            if (sum > 100)
            {
                if (action2 != null)
                {
                    action2.Invoke();
                }
            }

            // Builds consecutive ranges from the corrected chances. For chances 30, 40, 30 the
            // ranges are [0,30], [30,70], [70,100]. Adjacent ranges share their boundary value.
            for (int i = 0; i < tier.biomeDetails.Count; i++)
            {
                if (i == 0)
                {
                    tier.biomeDetails[i].lowLim = 0;
                    tier.biomeDetails[i].hiLim = tier.biomeDetails[i].chanceOfSpawning;
                }
                else
                {
                    tier.biomeDetails[i].lowLim = tier.biomeDetails[i - 1].hiLim;
                    tier.biomeDetails[i].hiLim = tier.biomeDetails[i].lowLim + tier.biomeDetails[i].chanceOfSpawning;
                }
            }
        }
        if (tierSum > 100)
        {
            if (action1 != null)
            {
                action1.Invoke();
            }
        }

        // relativeMapSize is a running total of the tier sizes, so sizes 20, 30, 50 give 20, 50,
        // 100.
        for (int i = 0; i < tiers.Count; i++)
        {
            if (i == 0)
            {
                tiers[i].relativeMapSize = tiers[i].tierSize;
            }
            else
            {
                tiers[i].relativeMapSize = tiers[i].tierSize + tiers[i - 1].relativeMapSize;
            }
        }
    }

    /// <summary>
    /// Writes defaultHeight into every sample of every tile. terrainDataList and terrainList are
    /// read at the same index here and throughout, so the two lists must stay parallel.
    /// </summary>
    public void ResetHeights()
    {
        for (int i = 0; i < terrainUtilities.terrainDataList.Count; i++)
        {
            TerrainData terrainData = terrainUtilities.terrainDataList[i];
            Terrain terrain = terrainUtilities.terrainList[i];
            float[,] _heights = terrainData.GetHeights(0, 0, terrainData.heightmapResolution, terrainData.heightmapResolution);

            for (int y = 0; y < terrainData.heightmapResolution; y++)
            {
                for (int x = 0; x < terrainData.heightmapResolution; x++)
                {
                    _heights[x, y] = defaultHeight;
                }
            }
            terrainData.SetHeights(0, 0, _heights);

            terrain.Flush();
        }
    }
    
    /// <summary>
    /// Adds three averaged Perlin octaves to the heights already on each tile; it does not replace
    /// them, so running it twice stacks the noise. Each sum is then pushed up toward, but never
    /// past, the value RoundUpToNearest gives with a 0.08 step. How far it is pushed comes from a
    /// gradient and a second set of noise. Seeds are added to world positions, so the same seeds
    /// produce the same result.
    /// </summary>
    public void TerrainFirstPass(float seedX, float seedZ)
    {
        for (int currentTerrainCount = 0; currentTerrainCount < terrainUtilities.terrainDataList.Count; currentTerrainCount++)
        {
            TerrainData terrainData = terrainUtilities.terrainDataList[currentTerrainCount];
            Terrain currentTerrain = terrainUtilities.terrainList[currentTerrainCount];
            float[,] _heights = terrainData.GetHeights(0, 0, terrainData.heightmapResolution, terrainData.heightmapResolution);

            for (int y = 0; y < terrainData.heightmapResolution; y++)
            {
                for (int x = 0; x < terrainData.heightmapResolution; x++)
                {
                    //get absolute positions (not position relative to individual terrains)
                    float globalXPos = seedX + currentTerrain.transform.position.x + y * 2;
                    // The first array index is the heightmap row, which runs along Z, so y drives
                    // world X and x drives world Z. The factor 2 treats each heightmap sample as
                    // two world units.
                    float globalZPos = seedZ + currentTerrain.transform.position.z + x * 2;

                    //store perlin values
                    float layer0Perlin = Mathf.PerlinNoise(
                        (globalXPos) * (perlinScale / 2),
                        (globalZPos) * perlinScale) / 2 * perlinStrength;

                    // With the default perlinScale of 0.15, the three octaves sample at X/Z
                    // frequencies of 0.075/0.15, 0.15/0.15 and 0.3/0.3. The first octave's value
                    // is also halved.
                    float layer1Perlin = Mathf.PerlinNoise(
                        (globalXPos) * perlinScale,
                        (globalZPos) * perlinScale) * perlinStrength;

                    float layer2Perlin = Mathf.PerlinNoise(
                        (globalXPos) * perlinScale * 2,
                        (globalZPos) * perlinScale * 2) * perlinStrength;

                    // The average of the three octaves is added to whatever height the sample
                    // already holds.
                    float value = (_heights[x, y] + ((layer0Perlin + layer1Perlin + layer2Perlin) / 3));

                    // The gap up to the rounded value drives the detail. Scaled by 16, a gap of
                    // 0.05 becomes 0.8, which is the input the edge gradient receives before the
                    // noise factor is applied.
                    float roundedUpValue = SYLALIAUtilities.RoundUpToNearest(value, .08f);
                    float roundedUpDifference = roundedUpValue - value;
                    
                    float roundedMultipler = roundedUpDifference * 16;

                    // These three samples use frequencies relative to the heightmap resolution, so
                    // they vary far more slowly than the octaves above.
                    float perlinTop = Mathf.PerlinNoise(globalXPos / terrainData.heightmapResolution * 6f, globalZPos / terrainData.heightmapResolution * 6f);
                    float perlinTop2 = Mathf.PerlinNoise(globalXPos / terrainData.heightmapResolution * 10f, globalZPos / terrainData.heightmapResolution * 10f);
                    float perlinTop3 = Mathf.PerlinNoise(globalXPos / terrainData.heightmapResolution * 3f, globalZPos / terrainData.heightmapResolution * 3f);

                    // The offsets and clamps keep the factors in [0.5,1], [0.5,1] and [0.2,1]. For
                    // example 0.6, 1 and 0.5 give ((0.6+1)/2)*0.5 = 0.4.
                    perlinTop = Mathf.Clamp(perlinTop + .2f, .5f, 1);
                    perlinTop2 = Mathf.Clamp(perlinTop2 + .7f, .5f, 1);
                    perlinTop3 = Mathf.Clamp(perlinTop3 + .6f, .2f, 1);

                    float biomeDetailPerlin = Mathf.Clamp(((perlinTop + perlinTop2) / 2) * perlinTop3, 0, 1);

                    // The default biome's edge gradient maps the scaled gap to a modifier.
                    // Multiplying that modifier by the gap gives the actual raise.
                    float biomeDetailModifier = biomeController.defaultBiome.biomeEdgeGradient.Evaluate(((roundedMultipler * biomeDetailPerlin)));

                    float biomeDetail = roundedUpDifference * biomeDetailModifier;

                    //Apply the calculated height
                    float newVal = Mathf.Clamp(value + biomeDetail, value, roundedUpValue);

                    // The clamp keeps the final height between the raw noisy value and
                    // roundedUpValue, so the raise never crosses into the next step.
                    _heights[x, y] = newVal;
                }
            }
            terrainData.SetHeights(0, 0, _heights);

            currentTerrain.Flush();
        }
    }

    /// <summary>
    /// Replaces each sample with the mean of its 3x3 block, as returned by SumOfAllNeighbours. The
    /// results go into a separate array, so every mean uses unblurred neighbours whatever the loop
    /// order. Each pass reads the heights back from the terrain, so passes build on one another.
    /// </summary>
    public void TerrainSmoothPass()
    {
        for (int i = 0; i < smoothingPasses; i++)
        {
            //loop over each terrain
            for (int currentTerrainCount = 0; currentTerrainCount < terrainUtilities.terrainDataList.Count; currentTerrainCount++)
            {
                TerrainData terrainData = terrainUtilities.terrainDataList[currentTerrainCount];
                Terrain currentTerrain = terrainUtilities.terrainList[currentTerrainCount];
                float[,] _heights = terrainData.GetHeights(0, 0, terrainData.heightmapResolution, terrainData.heightmapResolution);
                var extended = new float[terrainData.heightmapResolution, terrainData.heightmapResolution];

                for (int y = 0; y < terrainData.heightmapResolution; y++)
                {
                    for (int x = 0; x < terrainData.heightmapResolution; x++)
                    {
                        var neighbourSum = SumOfAllNeighbours(x, y, _heights, terrainData.heightmapResolution);
                        extended[x, y] = neighbourSum;
                    }
                }

                // The new array replaces the whole heightmap for this tile.
                terrainData.SetHeights(0, 0, extended);

                currentTerrain.Flush();
            }
        }
    }

    /// <summary>
    /// Returns the mean of the nine samples around (x, y). If any neighbour index falls outside the
    /// test range, it returns the centre value unchanged and discards the partial sum. Because the
    /// low-side tests are "&gt; 0", samples with x or y equal to 0 or 1 are kept as they are, as
    /// are samples with x or y equal to resolution - 1. For a resolution of 513, only indices 2
    /// through 511 are averaged.
    /// </summary>
    public float SumOfAllNeighbours(int x, int y, float[,] heights, int resolution)
    {
        float sum = heights[x, y]; // middle of 3x3
        int count = 1;
        if ((x - 1) > 0)
        {
            sum += heights[x - 1, y];
            count++;

            if (y - 1 > 0)
            {
                sum += heights[x - 1, y - 1];
                count++;
            }
            else
            {
                return heights[x, y];
            }

            if (y + 1 < resolution)
            {
                sum += heights[x - 1, y + 1];
                count++;
            }
            else
            {
                return heights[x, y];
            }
        }
        else
        {
            return heights[x, y];
        }

        if (y - 1 > 0)
        {
            sum += heights[x, y - 1];
            count++;

            if (x + 1 < resolution)
            {
                sum += heights[x + 1, y - 1];
                count++;
            }
            else
            {
                return heights[x, y];
            }
        }
        else
        {
            return heights[x, y];
        }

        if (x + 1 < resolution)
        {
            sum += heights[x + 1, y];
            count++;

            if (y + 1 < resolution)
            {
                sum += heights[x + 1, y + 1];
                count++;
            }
            else
            {
                return heights[x, y];
            }
        }
        else
        {
            return heights[x, y];
        }

        if (y + 1 < resolution)
        {
            sum += heights[x, y + 1];
            count++;
        }
        else
        {
            return heights[x, y];
        }

        // Only reached when all eight neighbours were added, so count is 9 here.
        return sum / (float)count;
    }

    /// <summary>
    /// Nothing happens here when isLoaded is true; the rebuild path for saved games is LoadData.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        if (isLoaded == false)
        {
            // This call always passes false, so every "loaded == false" branch in GenerateHeights
            // runs.
            GenerateHeights(isLoaded);
        }
    }

    /// <summary>
    /// Expects generatedBiomes to be filled already. Index 0 is the starter biome, which becomes
    /// discovered with an unlock amount of 3.
    /// </summary>
    public void InitialiseAfterGameStart()
    {
        biomeController.generatedBiomes[0].BiomeDiscovered = true;
        biomeController.generatedBiomes[0].biomeUnlockAmount = 3;
    }

    /// <summary>
    /// Full new-world build. Heights come first, then biomes and the flattened start area, then the
    /// splat maps read the final heights, and objects are spawned last.
    /// </summary>
    private void GenerateHeights(bool loaded)
    {
        objectPlacement.SetUpGridSpacing();

        for(int i = 0; i < listOfBiomeScriptableObjects.Count; i++)
        {
            if(loaded == false)
            {
                listOfBiomeScriptableObjects[i].CalculateBiomeOffsets();
            }
        }

        // Both seeds come from the current Random stream. They are kept in fields so SaveData can
        // store them.
        seedX = Random.Range(minSeed, maxSeed);
        seedZ = Random.Range(minSeed, maxSeed);
        Debug.Log($"TerrainGenerator.GenerateHeights:\n\tseedX: {seedX}\n\tseedZ: {seedZ}");
        TerrainFirstPass(seedX, seedZ);
        // generatedBiomes is cleared right after setup, so the starter biome added next lands at
        // index 0.
        biomeController.SetUpBiomes(0);
        biomeController.generatedBiomes.Clear();
        // Must be set before biome placement, because every placement and clearing test below
        // measures from it.
        centralHubStartingPosition = SYLALIAUtilities.GetCenterOfWorld();

        // Placing the starter first is what makes generatedBiomes[0] the starter. The oil
        // exclusion, the starter annulus, the habitat exclusion and InitialiseAfterGameStart all
        // rely on that index.
        PlaceStartingBiomes();
        GenerateBiomeHeights();
        
        // Flattening runs after the biome raises, so the start area ends level whatever the biomes
        // did there. The splat pass then reads steepness from the flattened heights.
        PrepareStartingArea();
        GenerateAlphaMaps();

        if (loaded == false)
        {
            objectPlacement.SpawnTrench();
            
            // This snapshot lands at index generatedBiomes.Count, which is the index LoadData
            // restores right before it calls SpawnRocks.
            states.Add(Random.state);
            
            SpawnRocks(biomeController.generatedBiomes[0]);

            for (int i = 0; i < biomeController.generatedBiomes.Count; i++)
            {
                SpawnPointsOfInterest(biomeController.generatedBiomes[i]);
            }

            // Starter resources are drawn from a ring around the starter biome's centre. The inner
            // radius is 190 and the outer radius is the biome's X extent truncated to an int.
            // There are no exclusion bounds here, so GetPositionInBiome uses the ring.
            SpawnResources(biomeController.generatedBiomes[0], radialRange: new SYLALIAUtilities.Range(190, (int)biomeController.generatedBiomes[0].bounds.extents.x));
            for (int i = 0; i < biomeController.generatedBiomes.Count; i++)
            {
                if(i > 0)
                {
                    SpawnResources(biomeController.generatedBiomes[i]);
                }
            }

            // The starter biome takes starterBiomeHabitatOverride; the following loop gives every
            // other biome its own habitatSpawnOverride.
            SpawnHabitats(biomeController.generatedBiomes[0], biomeController.starterBiomeHabitatOverride,
                exclusionBounds: new Bounds(centralHubStartingPosition, new Vector3(300, 0, 300)));
            for (int i = 0; i < biomeController.generatedBiomes.Count; i++)
            {
                if(i > 0)
                {
                    SpawnHabitats(biomeController.generatedBiomes[i], biomeController.generatedBiomes[i].habitatSpawnOverride);
                }
            }
        }

        if (loaded == false)
        {
            // Grid handler textures are refreshed after all terrain changes and placements are
            // done.
            terrainUtilities.terrainGridHandler.SetHeightMapTexture();
            terrainUtilities.terrainGridHandler.UpdateBiomeTexture();
            terrainUtilities.terrainGridHandler.ResetLitAreaTexture();
        }
    }

    /// <summary>
    /// For each tier: clears its visuals, sizes it on a 4096 by 4096 map around the hub, then
    /// creates numberOfBiomesToSpawn biome copies. Each copy is given bounds, placed by the tier,
    /// recorded, snapshotted in states and stamped into the terrain.
    /// </summary>
    public void GenerateBiomeHeights()
    {
        List<Tier> tierToCheck = tiers;

        if (rapidTesting == true)
        {
            tierToCheck = rapidTestingTiers;
        }

        for (int i = 0; i < tierToCheck.Count; i++)
        {
            tierToCheck[i].ClearVisualObjects();
            // The tier list itself is passed in, so CalculateTierSize can see the other tiers.
            tierToCheck[i].CalculateTierSize(4096, 4096, centralHubStartingPosition, tierToCheck, firstTierInnerRadius, gameObject.transform);

            for (int j = 0; j < tierToCheck[i].numberOfBiomesToSpawn; j++)
            {
                int biomeChance = Random.Range(0, 100);
                Biome biomeToSpawn = null;

                Tier.BiomeDetails detailsOfChosenBiome = null;

                #region Biome chance

                // Guaranteed spawns win first. The first entry in list order with
                // minimumAmountToSpawn above zero is taken and its counter decremented. The
                // counter lives on the shared Tier entry, so it stays reduced afterwards.
                for (int k = 0; k < tierToCheck[i].biomeDetails.Count; k++)
                {
                    if (tierToCheck[i].biomeDetails[k].minimumAmountToSpawn > 0)
                    {
                        detailsOfChosenBiome = tierToCheck[i].biomeDetails[k];
                        biomeToSpawn = tierToCheck[i].biomeDetails[k].biome;
                        tierToCheck[i].biomeDetails[k].minimumAmountToSpawn--;
                        break;
                    }
                }

                if (biomeToSpawn == null)
                {
                    for (int j2 = 0; j2 < tierToCheck[i].biomeDetails.Count; j2++)
                    {
                        // The roll is 0..99 and both limits are inclusive. A roll on a shared
                        // boundary matches two entries, and the later one wins because the loop
                        // does not break; with [0,30] and [30,70], a roll of 30 picks the second.
                        if (biomeChance >= tierToCheck[i].biomeDetails[j2].lowLim && biomeChance <= tierToCheck[i].biomeDetails[j2].hiLim)
                        {
                            detailsOfChosenBiome = tierToCheck[i].biomeDetails[j2];
                            biomeToSpawn = tierToCheck[i].biomeDetails[j2].biome;
                        }
                    }
                }
                #endregion
                #region Spawn biomes

                // When the ranges do not cover the roll, for example ranges that end at 80 and a
                // roll of 90, this slot produces no biome and nothing is added to states for it.
                if (biomeToSpawn == null)
                {
                    Debug.LogError($"No biome chosen, biomeChance = {biomeChance}");
                    continue;
                }

                // The tier's template stays untouched; all per-instance values are set on the
                // copy.
                Biome newBiome = (Biome)SYLALIAUtilities.CreateCopyScriptableObject(biomeToSpawn);
                newBiome.BiomeDiscovered = false;
                // Bounds are sized from the chosen details and the tier's TierDiff before
                // TryToPlaceBiome positions the copy. The biomes already generated are passed in
                // as well.
                detailsOfChosenBiome.SetBiomeBounds(newBiome, tierToCheck[i].TierDiff);

                tierToCheck[i].TryToPlaceBiome(newBiome, detailsOfChosenBiome, centralHubStartingPosition, biomeController.generatedBiomes);
                biomeController.generatedBiomes.Add(newBiome);
                // Snapshot taken before PlaceBiome, so the random draws for this biome's trees and
                // rocks can be replayed from states[i] on load.
                states.Add(Random.state);
                PlaceBiome(newBiome, false);

                #endregion
            }
        }

        biomeController.SpawnExpeditionDestintationObjectsForBiomes();
    }

    /// <summary>
    /// Rebuilds every saved biome after the starter one. Each loop restores the matching
    /// Random.state snapshot, copies a template, takes bounds, position, offsets and discovery
    /// state from the save, and stamps the biome with PlaceBiome.
    /// </summary>
    private void LoadBiomeHeights(List<BiomeSaveData> loadedBiomes)
    {
        Biome biomeToSpawn = biomeController.defaultBiome;

        // Starts at 1 because entry 0 is the starter biome, which PlaceStartingBiomes has already
        // rebuilt.
        for (int i = 1; i < loadedBiomes.Count; i++)
        {
            // states[i] was captured just before this biome's PlaceBiome during generation.
            Random.state = states[i];

            // biomeToSpawn is not reset for each entry. An entry whose type matches no template
            // keeps the previous entry's choice, or defaultBiome for the first. When several
            // templates match, the last one wins.
            for (int j = 0; j < listOfBiomeScriptableObjects.Count; j++)
            {
                if (listOfBiomeScriptableObjects[j].biomeType == loadedBiomes[i].biomeType)
                {
                    biomeToSpawn = listOfBiomeScriptableObjects[j];
                }
            }

            Biome newBiome = (Biome)SYLALIAUtilities.CreateCopyScriptableObject(biomeToSpawn);
            newBiome.BiomeDiscovered = loadedBiomes[i].discovered;
            newBiome.biomeUnlockAmount = loadedBiomes[i].biomeUnlockAmount;
            // Saved bounds and position stand in for tier placement, so no random draws are spent
            // positioning the biome.
            newBiome.bounds = new Bounds(loadedBiomes[i].bounds.center, loadedBiomes[i].bounds.size);
            newBiome.Position = loadedBiomes[i].bounds.center;
            newBiome.xOffset = loadedBiomes[i].seedX;
            newBiome.zOffset = loadedBiomes[i].seedZ;

            biomeController.generatedBiomes.Add(newBiome);
            PlaceBiome(newBiome, false);
        }
    }

    /// <summary>
    /// Creates the starter biome from defaultBiome or, when save data is given, from the template
    /// of the saved type. The biome is then stamped with starterBiome set to true, which skips rock
    /// scattering inside PlaceBiome.
    /// </summary>
    private void PlaceStartingBiomes(BiomeSaveData? saveData = null)
    {
        Biome biomeToSpawn = biomeController.defaultBiome;

        if(saveData != null)
        {
            for (int j = 0; j < listOfBiomeScriptableObjects.Count; j++)
            {
                if (listOfBiomeScriptableObjects[j].biomeType == saveData?.biomeType)
                {
                    biomeToSpawn = listOfBiomeScriptableObjects[j];
                }
            }
        }

        Biome newBiome = (Biome)SYLALIAUtilities.CreateCopyScriptableObject(biomeToSpawn);
        // These details are only used in the new-game branch, to size the biome from
        // firstTierInnerRadius * 2.
        var detailsOfChosenBiome = new Tier.BiomeDetails
        {
            xSize = 1.25f,
            zSize = 1.25f
        };
        
        // A saved starter takes its bounds, offsets and discovered flag from the save; its
        // biomeUnlockAmount is not restored here.
        if (saveData != null)
        {
            newBiome.bounds = new Bounds(saveData.Value.bounds.center, saveData.Value.bounds.size);
            newBiome.Position = saveData.Value.bounds.center;
            newBiome.xOffset = saveData.Value.seedX;
            newBiome.zOffset = saveData.Value.seedZ;
            newBiome.BiomeDiscovered = saveData.Value.discovered;
        }
        else
        {
            newBiome.BiomeDiscovered = false;
            detailsOfChosenBiome.SetBiomeBounds(newBiome, firstTierInnerRadius * 2f);
            newBiome.Position = centralHubStartingPosition;
        }

        biomeController.generatedBiomes.Add(newBiome);
        states.Add(Random.state);
        PlaceBiome(newBiome, true);
    }
    
    /// <summary>
    /// Raises heights and plants trees for one biome across every terrain tile its rectangle
    /// overlaps. Each tile's heights are read once, changed sample by sample and written back with
    /// its tree list. Outside the starter biome it also instantiates decorative rocks, snapped to
    /// the grid and marked on it.
    /// </summary>
    private void PlaceBiome(Biome newBiome, bool starterBiome)
    {
        List<ObjectTerrainData> tiles = terrainUtilities.GetEachObjectTerrainData(newBiome.Position, newBiome.bounds.size.x, newBiome.bounds.size.z);

        // Multiplies frequencyBiome; the value is 1 for starter and other biomes alike.
        float varietyMultiplier = 1;

        if (starterBiome == true)
        {
            varietyMultiplier = 1f;
        }

        // GenerateAlphaMaps later finds which biome painted a tile by searching these lists.
        newBiome.objectTerrainDatas = tiles;
        
        for (int tileCount = 0; tileCount < tiles.Count; tileCount++)
        {
            ObjectTerrainData tile = tiles[tileCount];
            float[,] height = tile.terrainData.GetHeights(0, 0, tile.terrainData.heightmapResolution, tile.terrainData.heightmapResolution);
            List<TreeInstance> currentTreeInstances = new List<TreeInstance>(0);

            // Tile offsets and sizes are in world units; halving them gives heightmap samples. The
            // end index is pushed one further, unless it already sits on the last sample, so the
            // tile's far edge is included. For an offset of 100 and a size of 200, the inclusive
            // range is 50..101.
            int startXPosition = tile.xPosInsideTerrain / 2;
            int startZPosition = tile.zPosInsideTerrain / 2;

            int endXPosition = startXPosition + (tile.xSize / 2);
            if (endXPosition != tile.terrainData.heightmapResolution - 1)
            {
                endXPosition++;
            }

            int endZPosition = startZPosition + (tile.zSize / 2);
            if (endZPosition != tile.terrainData.heightmapResolution - 1)
            {
                endZPosition++;
            }

            // Despite the variable names below, distances are measured to the middle of this tile,
            // in sample units, not to the hub.
            Vector3 middleOfTilePosition = new Vector3(tile.middleX / 2, 0, tile.middleZ / 2);

            for (int i = startXPosition; i <= endXPosition; i++)
            {
                for (int j = startZPosition; j <= endZPosition; j++)
                {
                    float distanceToHubX = middleOfTilePosition.x - i;
                    float distanceToHubZ = middleOfTilePosition.z - j;
                    float distanceToHub = Mathf.Sqrt((distanceToHubX * distanceToHubX) + (distanceToHubZ * distanceToHubZ));

                    // Global position in sample units (world position / 2). This keeps noise
                    // continuous across tile borders.
                    float xPos = i + (tile.terrain.transform.position.x / 2);
                    float zPos = j + (tile.terrain.transform.position.z / 2);

                    // The three biome calculations run in this order for each sample, and the
                    // biome fields read below are read only after them. The last argument is the
                    // distance ratio; 30 samples away with extents.x = 120 gives 30 / 60 = 0.5.
                    newBiome.CalculatePerlinBiomeNoise(xPos, zPos, tile.terrainData.heightmapResolution, newBiome.frequencyBiome * varietyMultiplier);
                    newBiome.CalculateBiomeMultiplier();
                    newBiome.CalculateBiomeDetail(xPos, zPos, tile.terrainData.heightmapResolution,
                        newBiome.bounds.size.x, newBiome.bounds.size.z,
                        Mathf.Abs(Mathf.Clamp01((distanceToHub / (newBiome.bounds.extents.x / 2f)))));

                    float val = 0;
                    try
                    {
                        // Heights are indexed [row = j along Z, column = i along X]. An index
                        // outside the heightmap is logged and rethrown. The 0.001 lift applies to
                        // every sample in range, inside or outside the circle.
                        val = height[j, i] + 0.001f;
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError(ex);
                        throw;
                    }

                    // extents.x / 2 samples equals the biome's world half-width. Inside that
                    // circle biomeOffset is added, but clamped at the next 0.08 step, the same
                    // step size the first pass uses.
                    if (distanceToHub < (newBiome.bounds.extents.x / 2f))
                    {
                        float roundedUpValueX = SYLALIAUtilities.RoundUpToNearest(val, .08f);
                        val = Mathf.Clamp(val + newBiome.biomeOffset, val, roundedUpValueX);
                    }

                    height[j, i] = val;

                    // Trees and rocks are only considered where biomeThresholdMet is true after
                    // the calculations above.
                    if (newBiome.biomeThresholdMet == true)
                    {
                        bool setTreeInstance = true;

                        // Dividing by 0.8 stretches the noise so it can exceed 1 before it is
                        // compared with treePerlinThreshold.
                        float perlinNoiseTreeSpawnValue =
                            Mathf.PerlinNoise(xPos / tile.terrainData.heightmapResolution * newBiome.frequencyTrees,
                            zPos / tile.terrainData.heightmapResolution * newBiome.frequencyTrees);
                        perlinNoiseTreeSpawnValue = perlinNoiseTreeSpawnValue / 0.8f;

                        if (perlinNoiseTreeSpawnValue > newBiome.treePerlinThreshold)
                        {
                            // Only a draw of exactly 1 plants a tree, so an averageTreeDensity of
                            // 20 gives 1 chance in 20. A density of 1 or less never yields 1.
                            // Index -1, no usable weight, also skips the tree.
                            int actualDensityOfTrees = Random.Range(0, newBiome.averageTreeDensity);
                            int chosenIndex = GetRandomWeightedIndex(newBiome.treeDensities);
                            
                            if (actualDensityOfTrees == 1 && chosenIndex != -1)
                            {
                                // Converts the sample back to world units (sample * 2 + terrain
                                // origin) to measure the squared distance from the hub.
                                float xDist = i * 2 + tile.terrain.transform.position.x - centralHubStartingPosition.x;
                                float zDist = j * 2 + tile.terrain.transform.position.z - centralHubStartingPosition.z;
                                float d = xDist * xDist + zDist * zDist;
                                //Keep a 70m radius around the hub clear
                                if (d < 70 * 70)
                                {
                                    setTreeInstance = false;
                                }

                                if (setTreeInstance == true)
                                {
                                    TreeInstance treeInstance = new TreeInstance();
                                    // Tree positions are normalised to the tile: X and Z divided
                                    // by the resolution, and Y is the normalised height just
                                    // written.
                                    treeInstance.position = new Vector3((float)i / tile.terrainData.heightmapResolution, height[j, i], (float)j / tile.terrainData.heightmapResolution);
                                    treeInstance.rotation = (Random.Range(0, 360) * Mathf.Deg2Rad);
                                    treeInstance.prototypeIndex = chosenIndex;
                                    float width = Random.Range(.3f, 1.5f);
                                    treeInstance.widthScale = width;
                                    treeInstance.heightScale = width;
                                    treeInstance.lightmapColor = new Color(1f, 1f, 1f);
                                    treeInstance.color = Color.white;

                                    currentTreeInstances.Add(treeInstance);
                                    // A sample that receives a tree gets no rock.
                                    continue;
                                }
                            }
                        }

                        // Rocks inside the starter biome come from SpawnRocks instead; a rockType
                        // of -1 means the biome has none.
                        if (starterBiome == false && newBiome.rockType != -1)
                        {
                            // World X and Z are the sample coordinates times 2; the normalised
                            // height is scaled by 200 for the world Y.
                            Vector3 raycastPos = new Vector3(xPos * 2, val * 200f, zPos * 2);
                            float perlinNoiseRockSpawnValue =
                                Mathf.PerlinNoise(xPos / tile.terrainData.heightmapResolution * 10,
                                zPos / tile.terrainData.heightmapResolution * 10);

                            perlinNoiseRockSpawnValue = perlinNoiseRockSpawnValue / 0.92f;

                            // A rock needs to lie inside the camera bounds, have stretched noise
                            // above 0.566 and pass the same resourceChance draw that SpawnRocks
                            // uses.
                            if (TerrainUtilities.InsideCameraBounds(raycastPos) == true && perlinNoiseRockSpawnValue > 0.566f &&
                                Random.Range(0, newBiome.averageRockDensity) < resourceChance)
                            {
                                float xDist = j * 2 + tile.terrain.transform.position.x - centralHubStartingPosition.x;
                                float zDist = i * 2 + tile.terrain.transform.position.z - centralHubStartingPosition.z;
                                float d = xDist * xDist + zDist * zDist;
                                //Keep a 70m radius around the hub clear
                                if (d < 70 * 70)
                                {
                                    setTreeInstance = false;
                                }

                                if (setTreeInstance == true)
                                {
                                    // The half extents give a 24 by 200 by 24 test box. Any
                                    // collider on blockingLayers inside it cancels the rock.
                                    if (Physics.OverlapBox(raycastPos, new Vector3(12, 100, 12),
                                            Quaternion.identity,
                                            blockingLayers).Length < 1)
                                    {
                                        GameObject[] chosenRockTypes;
                                        if (newBiome.rockType == 0)
                                        {
                                            chosenRockTypes = decorativeRocksType1;
                                        }
                                        else if (newBiome.rockType == 1)
                                        {
                                            chosenRockTypes = decorativeRocksType2;
                                        }
                                        else
                                        {
                                            chosenRockTypes = decorativeRocksType3;
                                        }
                                        
                                        // rockType 0 and 1 pick their own arrays; any other value
                                        // uses decorativeRocksType3.
                                        int rotationIndex = UnityEngine.Random.Range(0, fixedRockRotations.Length);

                                        GameObject rock = Instantiate(
                                            chosenRockTypes[UnityEngine.Random.Range(0, chosenRockTypes.Length)],
                                            raycastPos,
                                            Quaternion.Euler(
                                                0,
                                                fixedRockRotations[rotationIndex],
                                                0));
                                        
                                        Footprint footprint = rock.GetComponent<Footprint>();

                                        // The rock is snapped to the placement grid by its
                                        // footprint bounds; then the footprint is turned as many
                                        // quarter turns as the mesh yaw.
                                        rock.transform.position = objectPlacement.SnapObjectToGrid(footprint.footprintPlaneMeshCollider.bounds);

                                        for (int rotations = 0; rotations < rotationIndex; rotations++)
                                        {
                                            footprint.Rotate(false);
                                        }

                                        // A rock on grid squares already marked invalid is
                                        // destroyed. Otherwise its squares are marked invalid with
                                        // a heavy path penalty, so later rocks, resources and
                                        // habitats avoid them.
                                        if (terrainUtilities.terrainGridHandler.CheckValidByFootprint(rock.transform.position, footprint.footprintPlaneMeshCollider.bounds,
                                                0, terrainUtilities.terrainGridHandler.texMain, terrainUtilities.terrainGridHandler.invalidMainGridColours, null, footprint))
                                        {
                                            terrainUtilities.terrainGridHandler.SetTerrainGridSquares(rock, footprint.footprintPlaneMeshCollider.bounds,
                                                terrainUtilities.terrainGridHandler.invalidMainGridColour, SeekerTag.HeavyPenalty, false, 0, null, footprint);

                                            rock.transform.SetParent(spawnedObjectsParent);
                                        }
                                        else
                                        {
                                            Destroy(rock);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Heights are written once per tile after all samples. The tree list is stored on the
            // biome under the terrain's name.
            tile.terrainData.SetHeights(0, 0, height);
            newBiome.trees.Add(new Trees
            {
                terrainName = tile.terrain.name,
                trees = currentTreeInstances
            });

            tile.terrain.Flush();
        }
    }

    /// <summary>
    /// Spawns the number of habitats given by SetRuntimeHabitatDistributions, then ranks those that
    /// were placed by distance from the progression centre. The nearest habitat is populated with
    /// the highest value.
    /// </summary>
    private void SpawnHabitats(Biome newBiome, HabitatSpawnOverride habitatSpawnOverride = null, Bounds? exclusionBounds = null)
    {
        // The tooltip on habitatRarityDirection decides whether ranking starts from the hub or
        // from the biome's own position.
        Vector3 habitatProgressionCenter = (habitatRarityDirection == true) ? centralHubStartingPosition : newBiome.Position;

        int distributions = newBiome.SetRuntimeHabitatDistributions();

        List<Habitat> allSpawnedHabitats = new List<Habitat>(distributions);

        for (int i = 0; i < distributions; i++)
        {
            // Only in a SeaGrassDunes biome do the first numberOfStarterHabitats spawns pass true
            // for the starter flag.
            if (i < numberOfStarterHabitats && newBiome.biomeType == BiomeTypes.SeaGrassDunes)
            {
                Habitat newHabitat = SceneReferenceController.SR.objectPlacement.SpawnHabitatAndPlaceAtLocationInBiome(Vector3.zero, newBiome, true);

                if (newHabitat != null)
                {
                    allSpawnedHabitats.Add(newHabitat);
                }
                else
                {
                    // Failed spawns are logged and skipped, so fewer habitats can come back than
                    // were asked for.
                    Debug.LogError("Could not find location to spawn habitat");
                }
            }
            else
            {
                Habitat newHabitat = SceneReferenceController.SR.objectPlacement.SpawnHabitatAndPlaceAtLocationInBiome(Vector3.zero, newBiome, false);
                
                if (newHabitat != null)
                {
                    allSpawnedHabitats.Add(newHabitat);
                }
                else
                {
                    Debug.LogError("Could not find location to spawn habitat");
                }
            }
        }

        // Sorted by squared distance, ascending; squaring keeps the order the same as with real
        // distances.
        allSpawnedHabitats = allSpawnedHabitats.OrderBy(x => (x.transform.position - habitatProgressionCenter).sqrMagnitude).ToList();

        for (int i = 0; i < allSpawnedHabitats.Count; i++)
        {
            allSpawnedHabitats[i].gameObject.name = allSpawnedHabitats[i].gameObject.name + "_" + (allSpawnedHabitats[i].transform.position - habitatProgressionCenter).sqrMagnitude.ToString();
            // The value is distributions - i: with 5 distributions, the nearest gets 5 and the
            // fifth gets 1. If two spawns failed, the three placed get 5, 4 and 3.
            allSpawnedHabitats[i].PopulateHabitat(newBiome, distributions - i);
        }
    }

    /// <summary>
    /// Samples random positions inside the bounds until the filter accepts one. The loop runs
    /// maxAttempts + 1 times. When every attempt fails, it logs an error and returns false,
    /// with potentialPosition left at the last candidate.
    /// </summary>
    public bool GetPositionInBiome(Bounds bounds, int maxAttempts, Vector3 halfExtents,
        System.Func<Vector3, float, bool> filter, out Vector3 potentialPosition, Bounds? exclusionBounds = null, Footprint footprint = null,
        SYLALIAUtilities.Range? radialRange = null)
    {
        // Edges of the sampling rectangle on X and Z. Y is ignored here and filled from the
        // terrain below.
        float biomeEdgeBoundsXMax = bounds.center.x + bounds.extents.x;
        float biomeEdgeBoundsZMax = bounds.center.z + bounds.extents.z;

        float biomeEdgeBoundsXMin = bounds.center.x - bounds.extents.x;
        float biomeEdgeBoundsZMin = bounds.center.z - bounds.extents.z;
        
        // Starts at the centre so the out parameter is set even when maxAttempts is negative and
        // the loop never runs.
        potentialPosition = bounds.center;
        
        for (int i = 0; i <= maxAttempts; i++)
        {
            potentialPosition = new Vector3(Random.Range(biomeEdgeBoundsXMin, biomeEdgeBoundsXMax), 0,
                Random.Range(biomeEdgeBoundsZMin, biomeEdgeBoundsZMax));
            
            // Exclusion bounds take precedence over the ring. Either one replaces the rectangle
            // sample drawn just above, although that draw still advances the Random stream.
            if (exclusionBounds != null && exclusionBounds.HasValue)
            {
                potentialPosition = SYLALIAUtilities.GetPointUsingExclusionBounds(bounds, exclusionBounds.Value);
            }
            else if (radialRange != null && radialRange.HasValue)
            {
                potentialPosition = MathUtilities.RandomPointInAnnulus(bounds.center, radialRange.Value.min, radialRange.Value.max);
            }

            // Every candidate is put on the terrain surface before any test.
            potentialPosition.y = terrainUtilities.SampleTerrainHeight(potentialPosition);

            // With a footprint, a candidate must pass the grid check and the filter; otherwise the
            // search goes on to the next candidate.
            if (footprint != null)
            {
                Bounds footprintBounds = new Bounds(potentialPosition, footprint.footprintPlaneMeshCollider.bounds.size);

                potentialPosition = objectPlacement.SnapObjectToGrid(footprintBounds);

                if (terrainUtilities.terrainGridHandler.CheckValidByFootprint(potentialPosition, footprint.footprintPlaneMeshCollider.bounds,
                       0, terrainUtilities.terrainGridHandler.texMain, terrainUtilities.terrainGridHandler.invalidMainGridColours, null, footprint))
                {
                    // Distance to the hub is measured flat, because Y is set to the hub's own
                    // height.
                    Vector3 newVector = new Vector3(potentialPosition.x, centralHubStartingPosition.y, potentialPosition.z);

                    float distance = Vector3.Distance(newVector, centralHubStartingPosition);
                    if (filter(potentialPosition, distance))
                    {
                        // The accepted footprint object is renamed with its hub distance.
                        footprint.gameObject.name = "Valid_" + distance;
                        return true;
                    }

                    continue;
                }
            }

            // Reached without a footprint, or when the footprint's grid check fails. The candidate
            // is then accepted if no collider on blockingLayers overlaps the halfExtents box and
            // the filter agrees.
            if (Physics.OverlapBox(potentialPosition, halfExtents, Quaternion.identity, blockingLayers).Length < 1)
            {
                Vector3 newVector = new Vector3(potentialPosition.x, centralHubStartingPosition.y, potentialPosition.z);

                float distance = Vector3.Distance(newVector, centralHubStartingPosition);
                if (filter(potentialPosition, distance))
                {
                    return true;
                }
            }
        }
        
        if (footprint != null)
        {
            Debug.LogError($"Couldn't find a position in {maxAttempts} attempts.\n{System.Environment.StackTrace}", footprint.gameObject);
        }
        else
        {
            Debug.LogError($"Couldn't find a position in {maxAttempts} attempts");
        }
        return false;
    }

    /// <summary>
    /// Scatters decorative rocks over every whole world coordinate in the biome's bounds. A
    /// coordinate needs to lie inside the camera bounds, pass the resourceChance draw, have noise
    /// above 0.566, be within the biome threshold and lie outside the hub clearing. Unlike
    /// PlaceBiome, rocks are marked on the grid without a validity check. Used for the starter
    /// biome on a new game and again after LoadData.
    /// </summary>
    private void SpawnRocks(Biome newBiome)
    {
        if (newBiome.rockType == -1)
        {
            return;
        }

        // Every tile is assumed to share the resolution of the first one.
        float hiResolution = terrainUtilities.terrainList[0].terrainData.heightmapResolution;
        float perlinNoiseSpawnValue;
        bool setTreeInstance = true;
        int actualDensityOfTrees;

        // Here i and j are world units, not heightmap samples as in PlaceBiome.
        for (int i = Mathf.RoundToInt(newBiome.bounds.min.x); i < Mathf.RoundToInt(newBiome.bounds.max.x); i++)
        {
            for (int j = Mathf.RoundToInt(newBiome.bounds.min.z); j < Mathf.RoundToInt(newBiome.bounds.max.z); j++)
            {
                // i / 2 and j / 2 are integer divisions, so each pair of neighbouring world
                // coordinates shares a noise value.
                perlinNoiseSpawnValue = Mathf.PerlinNoise(i / 2 / hiResolution * 10, j / 2 / hiResolution * 10);
                perlinNoiseSpawnValue /= 0.92f;

                // One draw is taken for every coordinate, whether or not a rock follows, which
                // keeps the Random sequence tied to the bounds.
                actualDensityOfTrees = UnityEngine.Random.Range(0, newBiome.averageRockDensity);

                Vector3 potentialPos = new Vector3(i, 0, j);

                if (TerrainUtilities.InsideCameraBounds(potentialPos) == true && 
                    actualDensityOfTrees < resourceChance &&
                    perlinNoiseSpawnValue > .566f && 
                    newBiome.CheckWithinBiomeThreshold(i, j, hiResolution) == true)
                {
                    setTreeInstance = true;

                    float xDist = i - centralHubStartingPosition.x;
                    float zDist = j - centralHubStartingPosition.z;
                    float d = xDist * xDist + zDist * zDist;

                    // Keep a circle of about 113m radius around the hub clear
                    if (d < 12800)
                    {
                        setTreeInstance = false;
                    }

                    if (setTreeInstance == true)
                    {
                        potentialPos.y = terrainUtilities.SampleTerrainHeight(potentialPos);
                        // The half extents give a 40 by 200 by 40 box, which keeps these rocks
                        // farther apart than the ones PlaceBiome places.
                        if (Physics.OverlapBox(potentialPos, new Vector3(20, 100, 20),
                                    Quaternion.identity,
                                    blockingLayers).Length < 1)
                        {
                            GameObject[] chosenTypes;
                            if (newBiome.rockType == 0)
                            {
                                chosenTypes = decorativeRocksType1;
                            }
                            else if (newBiome.rockType == 1)
                            {
                                chosenTypes = decorativeRocksType2;
                            }
                            else
                            {
                                chosenTypes = decorativeRocksType3;
                            }

                            int rotationIndex = UnityEngine.Random.Range(0, fixedRockRotations.Length);

                            GameObject rock = Instantiate(
                                chosenTypes[UnityEngine.Random.Range(0, chosenTypes.Length)],
                                potentialPos,
                                Quaternion.Euler(
                                    0,
                                    fixedRockRotations[rotationIndex],
                                    0));

                            Footprint footprint = rock.GetComponent<Footprint>();

                            // The footprint is snapped and turned to match the mesh's quarter
                            // turns before its squares are marked.
                            rock.transform.position = objectPlacement.SnapObjectToGrid(footprint.footprintPlaneMeshCollider.bounds);

                            for (int rotations = 0; rotations < rotationIndex; rotations++)
                            {
                                footprint.Rotate(false);
                            }
                            
                            // Squares are marked invalid with a heavy path penalty even if they
                            // were already taken.
                            terrainUtilities.terrainGridHandler.SetTerrainGridSquares(rock, footprint.footprintPlaneMeshCollider.bounds,
                                terrainUtilities.terrainGridHandler.invalidMainGridColour, SeekerTag.HeavyPenalty, false, 0, null, footprint);
                           
                            rock.transform.SetParent(spawnedObjectsParent);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each resource entry, draws an amount with integer Random.Range, so min 2 and max 5 gives
    /// 2, 3 or 4. Each unit is then tried in the biome's bounds. Resource totals are recalculated
    /// only after all attempts.
    /// </summary>
    private void SpawnResources(Biome newBiome, Bounds? exclusionBounds = null, SYLALIAUtilities.Range? radialRange = null)
    {
        for (int i = 0; i < newBiome.resourceSpawnInfos.Count; i++)
        {
            int amount = Random.Range(newBiome.resourceSpawnInfos[i].minimumAmountToSpawn, newBiome.resourceSpawnInfos[i].maximumAmountToSpawn);
            for (int j = 0; j < amount; j++)
            {
                TryToPlaceResourceInBounds(newBiome.resourceSpawnInfos[i].resourceType,
                    newBiome.resourceSpawnInfos[i].isLargeDeposit, newBiome.bounds, exclusionBounds, radialRange);
            }
        }
        
        newBiome.GetAllResourcesInBiome();
        newBiome.CalculateTotalResources();
    }

    public Resource TryToPlaceResourceInBounds(ResourceType type, bool isLargeDeposit, Bounds boundsOfPlacement,
        Bounds? exclusionBounds = null, SYLALIAUtilities.Range? radialRange = null)
    {
        // The footprint is turned the same number of 90 degree steps as the chosen rotation.
        int rotationIndex = Random.Range(0, fixedRockRotations.Length);
        // The resource object is created before a position is known, so its footprint can be used
        // in the grid checks of the search.
        GameObject resource = objectPlacement.SpawnResource(type, isLargeDeposit, fixedRockRotations[rotationIndex]);

        Footprint footprint = resource.GetComponent<Footprint>();
        // One more than this many candidates are tried, because the search loop is inclusive.
        int maxAttempts = 100;
        if (footprint != null)
        {
            resource.transform.position = objectPlacement.SnapObjectToGrid(footprint.footprintPlaneMeshCollider.bounds);

            for (int rotations = 0; rotations < rotationIndex; rotations++)
            {
                footprint.Rotate(false);
            }
        }
        else
        {
            // Without a footprint, the search below uses only the overlap-box test.
            Debug.LogError($"Missing footprint: {resource.name}");
        }

        // The half extents of 4 give an 8 by 8 by 8 box for the overlap test.
        bool positionFound = GetPositionInBiome(boundsOfPlacement, maxAttempts, new Vector3(4, 4, 4),
            (potentialPosition, distanceFromHub) =>
            {
                // Oil may never be placed inside the starter biome's bounds.
                if (type == ResourceType.Oil)
                {
                    if (biomeController.generatedBiomes[0].bounds.Contains(potentialPosition))
                    {
                        return false;
                    }
                }

                // Large deposits additionally need flat terrain under their footprint.
                if (isLargeDeposit == true)
                {
                    if (terrainUtilities.IsTerrainFlat(footprint, potentialPosition, 2) == false)
                    {
                        return false;
                    }
                }

                // Large deposits stay at least 190 from the hub and others at least 150, and all
                // must lie inside the camera bounds.
                if (distanceFromHub < (isLargeDeposit ? 190 : 150) || TerrainUtilities.InsideCameraBounds(potentialPosition) == false)
                {
                    return false;
                }

                return true;
            }, out Vector3 placementPosition, exclusionBounds, footprint, radialRange: radialRange);

        // A resource that finds no accepted position is not placed.
        if (!positionFound)
        {
            Destroy(resource);
            return null;
        }
        // PlaceResource receives the accepted position and returns the result.
        return objectPlacement.PlaceResource(placementPosition, resource, true, isLargeDeposit);
    }

    /// <summary>
    /// Spawns each point of interest type a random number of times, with the same integer
    /// Random.Range rule as resources. Each one is placed where it is within the biome threshold,
    /// more than 160 from the hub and inside the camera. A trench also cuts a hole in the terrain
    /// there. Objects that find no position are destroyed.
    /// </summary>
    private void SpawnPointsOfInterest(Biome newBiome, Bounds? exclusionBounds = null)
    {
        // Every tile is assumed to share the resolution of the first one.
        float terrainTileRes = terrainUtilities.terrainList[0].terrainData.heightmapResolution;
        
        for (int i = 0; i < newBiome.pointOfInterestSpawnInfo.Count; i++)
        {
            int amount = Random.Range(newBiome.pointOfInterestSpawnInfo[i].minimumAmountToSpawn, newBiome.pointOfInterestSpawnInfo[i].maximumAmountToSpawn);
            for (int j = 0; j < amount; j++)
            {
                int maxAttempts = 100;
                int rotationIndex = UnityEngine.Random.Range(0, fixedRockRotations.Length);

                // A trench keeps rotation index 0, so its model and the cut hole are both at 0
                // degrees.
                if(newBiome.pointOfInterestSpawnInfo[i].pointOfInterestType == PointOfInterestTypes.Trench)
                {
                    rotationIndex = 0;
                }
                var poi = objectPlacement.SpawnPointOfInterest((int)newBiome.pointOfInterestSpawnInfo[i].pointOfInterestType, fixedRockRotations[rotationIndex]);
                
                Footprint footprint = poi.GetComponent<Footprint>();

                if (footprint != null)
                {
                    poi.transform.position = objectPlacement.SnapObjectToGrid(footprint.footprintPlaneMeshCollider.bounds);

                    for (int rotations = 0; rotations < rotationIndex; rotations++)
                    {
                        footprint.Rotate(false);
                    }
                }
                else
                {
                    Debug.LogError($"Missing footprint: {poi.name}");
                }

                // No footprint is passed to the search, so candidates are tested only with the
                // overlap box and the filter, not against the grid.
                if (GetPositionInBiome(newBiome.bounds, maxAttempts, new Vector3(20, 100, 20),
                    (potentialPosition, distanceFromHub) =>
                    {
                        return newBiome.CheckWithinBiomeThreshold(potentialPosition.x, potentialPosition.z, terrainTileRes) &&
                        distanceFromHub > 160 && TerrainUtilities.InsideCameraBounds(potentialPosition);
                    }, out Vector3 placementPosition, exclusionBounds))
                {
                    objectPlacement.PlacePointOfInterest(poi, placementPosition);

                    if (newBiome.pointOfInterestSpawnInfo[i].pointOfInterestType == PointOfInterestTypes.Trench)
                    {
                        // The hole uses the same angle the point of interest was spawned with.
                        terrainUtilities.CutTerrainHole(placementPosition, fixedRockRotations[rotationIndex]);
                    }
                }
                else
                {
                    Destroy(poi);
                }
            }
        }
    }
    
    /// <summary>
    /// Paints every terrain's splat map from the biomes that cover it. For each tile area, the
    /// biome that placed the tile recomputes its noise per pixel, and SetAlphaMaps overwrites that
    /// pixel's weights. The biome trees found for the terrain are applied, and the whole map is
    /// written back once per terrain.
    /// </summary>
    private void GenerateAlphaMaps()
    {
        List<ObjectTerrainData> affectedTerrains;
        List<Biome> affectedBiomes;
        List<TreeInstance> affectedTrees;

        Biome biomeAppliedToTile;

        // Reused across terrains. It is only reloaded and written for terrains with affected
        // tiles.
        float[,,] splatData = new float[0, 0, 0];

        int startXPosition;
        int startZPosition;

        for (int gridCount = 0; gridCount < terrainUtilities.terrainList.Count; gridCount++)
        {
            affectedTerrains = biomeController.GetAllAffectedTerrainData(terrainUtilities.terrainList[gridCount]);
            affectedBiomes = biomeController.GetBiomesAffectingTerrain(terrainUtilities.terrainList[gridCount]);
            affectedTrees = biomeController.GetAllTreesOnTerrain(terrainUtilities.terrainList[gridCount]);

            if (affectedTerrains.Count > 0)
            {
                // alphamapWidth is passed for both dimensions, so square alpha maps are assumed.
                splatData = terrainUtilities.terrainDataList[gridCount].GetAlphamaps(0, 0,
                    terrainUtilities.terrainDataList[gridCount].alphamapWidth,
                    terrainUtilities.terrainDataList[gridCount].alphamapWidth);
            }

            for (int affectedTilesCount = 0; affectedTilesCount < affectedTerrains.Count; affectedTilesCount++)
            {
                // The tile's owning biome is the first one whose objectTerrainDatas contains this
                // tile, the list PlaceBiome stored.
                biomeAppliedToTile = affectedBiomes.FirstOrDefault(x => x.objectTerrainDatas.Contains(affectedTerrains[affectedTilesCount]));

                // Same halving as in PlaceBiome, from world units to samples.
                startXPosition = affectedTerrains[affectedTilesCount].xPosInsideTerrain / 2;

                startZPosition = affectedTerrains[affectedTilesCount].zPosInsideTerrain / 2;

                // The end index is pushed one further unless it already equals the alpha map
                // width. The loops below exclude it.
                int endXPosition = startXPosition + (affectedTerrains[affectedTilesCount].xSize / 2);
                if (endXPosition != affectedTerrains[affectedTilesCount].terrainData.alphamapWidth)
                {
                    endXPosition++;
                }

                int endZPosition = startZPosition + (affectedTerrains[affectedTilesCount].zSize / 2);
                if (endZPosition != affectedTerrains[affectedTilesCount].terrainData.alphamapHeight)
                {
                    endZPosition++;
                }

                for (int i = startXPosition; i < endXPosition; i++)
                {
                    for (int j = startZPosition; j < endZPosition; j++)
                    {
                        float distanceToHubX = new Vector3(affectedTerrains[affectedTilesCount].middleX / 2, 0,
                            affectedTerrains[affectedTilesCount].middleZ / 2).x - i;
                        float distanceToHubZ = new Vector3(affectedTerrains[affectedTilesCount].middleX / 2, 0,
                            affectedTerrains[affectedTilesCount].middleZ / 2).z - j;
                        float distanceToHub = Mathf.Sqrt((distanceToHubX * distanceToHubX) + (distanceToHubZ * distanceToHubZ));

                        float originalPositionX = i + (affectedTerrains[affectedTilesCount].terrain.transform.position.x / 2);
                        float originalPositionZ = j + (affectedTerrains[affectedTilesCount].terrain.transform.position.z / 2);

                        // The same noise, multiplier and detail calls as in PlaceBiome, so the
                        // biome's fields describe this pixel before SetAlphaMaps reads them.
                        biomeAppliedToTile.CalculatePerlinBiomeNoise(originalPositionX, originalPositionZ, 
                            affectedTerrains[affectedTilesCount].terrainData.heightmapResolution, biomeAppliedToTile.frequencyBiome);
                        biomeAppliedToTile.CalculateBiomeMultiplier();
                        biomeAppliedToTile.CalculateBiomeDetail(originalPositionX, originalPositionZ,
                            affectedTerrains[affectedTilesCount].terrainData.heightmapResolution,
                            biomeAppliedToTile.bounds.size.x, biomeAppliedToTile.bounds.size.z, Mathf.Abs(Mathf.Clamp01((distanceToHub / (biomeAppliedToTile.bounds.extents.x / 2)))));

                        // j is passed as the first index and i as the second, matching the [row
                        // along Z, column along X, layer] layout of the alpha array.
                        splatData = SetAlphaMaps(splatData, biomeAppliedToTile, affectedTerrains[affectedTilesCount],
                            j, i, originalPositionX, originalPositionZ);
                    }
                }
            }
            // Trees are applied to every terrain, including those with no affected tiles, in which
            // case the list may be empty.
            terrainUtilities.terrainDataList[gridCount].SetTreeInstances(affectedTrees.ToArray(), true);

            if (affectedTerrains.Count > 0)
            {
                // One write per terrain after all its tiles are painted.
                affectedTerrains[0].terrainData.SetAlphamaps(0, 0, splatData);
                affectedTerrains[0].terrain.Flush();
            }
        }
    }

    /// <summary>
    /// Fills every pixel of every terrain with the same layer mix. That mix is oldSplatWeights, the
    /// copy of the last pixel SetAlphaMaps handled, divided by its sum. If that copy sums to 0, as
    /// before any SetAlphaMaps call, every weight becomes NaN.
    /// </summary>
    public void ResetTerrainAlphamaps()
    {
        float[,,] splatData = new float[0, 0, 0];

        for (int gridCount = 0; gridCount < terrainUtilities.terrainList.Count; gridCount++)
        {
            splatData = terrainUtilities.terrainDataList[gridCount].GetAlphamaps(0, 0,
                terrainUtilities.terrainDataList[gridCount].alphamapWidth,
                terrainUtilities.terrainDataList[gridCount].alphamapWidth);

            // Both branches write 0, so splatWeights ends all zero; the loop below never reads it.
            for (int i = 0; i < splatWeights.Length; i++)
            {
                if (i == 0)
                {
                    splatWeights[i] = 0f;
                }
                else
                {
                    splatWeights[i] = 0;
                }
            }

            splatWeightSum = oldSplatWeights.Sum();

            for (int j = 0; j < terrainUtilities.terrainDataList[gridCount].alphamapHeight; j++)
            {
                for (int k = 0; k < terrainUtilities.terrainDataList[gridCount].alphamapWidth; k++)
                {
                    for (int m = 0; m < terrainUtilities.terrainDataList[gridCount].alphamapLayers; m++)
                    {
                        // Normalising by the sum makes the layers add up to 1 at every pixel.
                        // oldSplatWeights must have at least alphamapLayers entries.
                        splatData[j, k, m] = oldSplatWeights[m] / splatWeightSum;
                    }
                }
            }
            
            terrainUtilities.terrainDataList[gridCount].SetAlphamaps(0, 0, splatData);
            terrainUtilities.terrainList[gridCount].Flush();
        }
    }
    
    /// <summary>
    /// Computes new layer weights for one alpha pixel from the biome's current noise fields and
    /// writes them back into splatData. Layers the biome does not name keep their old values.
    /// Weights are written as computed and are not normalised here. When two texture indices are
    /// equal, the later assignment wins.
    /// </summary>
    private float[,,] SetAlphaMaps(float[,,] splatData, Biome newBiome, ObjectTerrainData tile, int x, int y,
        float globalPositionX, float globalPositionZ)
    {
        // Copies exactly twelve layers out of the pixel, whatever alphamapLayers is.
        for (int i = 0; i < splatWeights.Length; i++)
        {
            splatWeights[i] = splatData[x, y, i];
            oldSplatWeights[i] = splatData[x, y, i];
        }

        // Inside the biome threshold, the biome's main, steepness, secondary, tertiary and
        // quaternary layers are driven by noise. Outside it, the inverse layer is used, and the
        // secondary and later layers are also scaled by perlinBiomeInverseMultiplier.
        if (newBiome.biomeThresholdMet == true)
        {
            // Layer 0 is set to a small base weight at every painted pixel.
            splatWeights[0] = .05f;

            // Offsets of 1000, 2000, 3000 and 5000 sample the same noise at separate places so the
            // channels vary independently. Dividing by 6 or 8 keeps each channel near 0..1/6 or
            // 0..1/8.
            perlinBiomeSplat1 = Mathf.PerlinNoise(globalPositionX / (tile.terrainData.heightmapResolution) * 10f,
                globalPositionZ / (tile.terrainData.heightmapResolution) * 10f) / 6f;
            perlinBiomeSplat2 = Mathf.PerlinNoise((globalPositionX + 1000) / (tile.terrainData.heightmapResolution) * 10f,
                (globalPositionZ + 1000) / (tile.terrainData.heightmapResolution) * 10f) / 6f;
            perlinBiomeSplat3 = Mathf.PerlinNoise((globalPositionX + 2000) / (tile.terrainData.heightmapResolution) * 10f,
                (globalPositionZ + 2000) / (tile.terrainData.heightmapResolution) * 10f) / 6f;
            perlinBiomeSplat4 = Mathf.PerlinNoise((globalPositionX + 3000) / (tile.terrainData.heightmapResolution) * 10f,
                (globalPositionZ + 3000) / (tile.terrainData.heightmapResolution) * 10f) / 8f;
            perlinBiomeSplat5 = Mathf.PerlinNoise((globalPositionX + 5000) / (tile.terrainData.heightmapResolution) * 4f,
                (globalPositionZ + 5000) / (tile.terrainData.heightmapResolution) * 4f) / 6f;

            // Index 0 is treated as "no main texture". With perlinBiome 1, an edge gradient of 1
            // and a second channel of 0.1, the noisy main weight is 4 * 0.1 = 0.4.
            if (newBiome.biomeMainTex != 0)
            {
                if (newBiome.biomeMainTexAffectedByPerlinNoise == true)
                {
                    splatWeights[newBiome.biomeMainTex] = 4f * newBiome.perlinBiome * perlinBiomeSplat2 * newBiome.biomeEdgeGradientCalculated;
                }
                else
                {
                    splatWeights[newBiome.biomeMainTex] = .5f * newBiome.perlinBiome * newBiome.biomeEdgeGradientCalculated;
                }
            }

            // The arguments are normalised coordinates, column first, which puts y before x here.
            steepness = tile.terrainData.GetSteepness(y / (float)tile.terrainData.heightmapResolution,
                x / (float)tile.terrainData.heightmapResolution);

            // Steepness is divided by 3, then faded by the edge gradient and the first noise
            // channel.
            splatWeights[newBiome.biomeSteepnessTex] = (steepness / 3) * newBiome.biomeEdgeGradientCalculated * perlinBiomeSplat1;
            splatWeights[newBiome.biomeSecondaryTex] = 4f * newBiome.perlinBiome * perlinBiomeSplat3 * newBiome.biomeEdgeGradientCalculated;
            splatWeights[newBiome.biomeTertiaryTex] = 3f * newBiome.perlinBiome * perlinBiomeSplat4 * newBiome.biomeEdgeGradientCalculated;

            // The quaternary layer adds to the pixel's existing weight instead of replacing it.
            if (newBiome.biomeQuaterniaryTex != 0)
            {
                splatWeights[newBiome.biomeQuaterniaryTex] = splatData[x, y, newBiome.biomeQuaterniaryTex] + 3f * newBiome.perlinBiome *
                perlinBiomeSplat5 * newBiome.biomeEdgeGradientCalculated;
            }
        }
        else
        {
            // The same noise channels are recomputed in this branch, so every pixel gets fresh
            // values whichever branch runs.
            splatWeights[0] = .05f;

            perlinBiomeSplat1 = Mathf.PerlinNoise(globalPositionX / (tile.terrainData.heightmapResolution) * 10f,
                globalPositionZ / (tile.terrainData.heightmapResolution) * 10f) / 6f;
            perlinBiomeSplat2 = Mathf.PerlinNoise((globalPositionX + 1000) / (tile.terrainData.heightmapResolution) * 10f,
                (globalPositionZ + 1000) / (tile.terrainData.heightmapResolution) * 10f) / 6f;
            perlinBiomeSplat3 = Mathf.PerlinNoise((globalPositionX + 2000) / (tile.terrainData.heightmapResolution) * 10f,
                (globalPositionZ + 2000) / (tile.terrainData.heightmapResolution) * 10f) / 6f;
            perlinBiomeSplat4 = Mathf.PerlinNoise((globalPositionX + 3000) / (tile.terrainData.heightmapResolution) * 10f,
                (globalPositionZ + 3000) / (tile.terrainData.heightmapResolution) * 10f) / 8f;
            perlinBiomeSplat5 = Mathf.PerlinNoise((globalPositionX + 5000) / (tile.terrainData.heightmapResolution) * 4f,
                (globalPositionZ + 5000) / (tile.terrainData.heightmapResolution) * 4f) / 6f;

            // When the inverse layer is 0, the base layer, its weight is never below 0.3.
            if (newBiome.biomeInverseTex == 0)
            {
                splatWeights[newBiome.biomeInverseTex] = Mathf.Max(.2f * newBiome.biomeEdgeGradientCalculated * perlinBiomeSplat1, .3f);
            }
            else
            {
                splatWeights[newBiome.biomeInverseTex] = .2f * newBiome.biomeEdgeGradientCalculated * perlinBiomeSplat1;
            }

            steepness = tile.terrainData.GetSteepness(y / (float)tile.terrainData.heightmapResolution,
                x / (float)tile.terrainData.heightmapResolution);

            splatWeights[newBiome.biomeSteepnessTex] = (steepness / 3) * newBiome.biomeEdgeGradientCalculated * perlinBiomeSplat2;
            // Outside the threshold, the inverse multiplier scales these layers on top of the
            // usual noise.
            splatWeights[newBiome.biomeSecondaryTex] = 4f * newBiome.perlinBiome * perlinBiomeSplat3 * newBiome.biomeEdgeGradientCalculated * newBiome.perlinBiomeInverseMultiplier;
            splatWeights[newBiome.biomeTertiaryTex] = 3f * newBiome.perlinBiome * perlinBiomeSplat4 * newBiome.biomeEdgeGradientCalculated * newBiome.perlinBiomeInverseMultiplier;

            if (newBiome.biomeQuaterniaryTex != 0)
            {
                splatWeights[newBiome.biomeQuaterniaryTex] = splatData[x, y, newBiome.biomeQuaterniaryTex] + 3f * newBiome.perlinBiome *
                perlinBiomeSplat5 * newBiome.biomeEdgeGradientCalculated * newBiome.perlinBiomeInverseMultiplier;
            }
        }

        // Writes back only as many layers as the terrain has.
        for (int i = 0; i < tile.terrainData.alphamapLayers; i++)
        {
            splatData[x, y, i] = splatWeights[i];
        }

        return splatData;
    }

    /// <summary>
    /// Picks an index with probability proportional to its weight. Weights of [1, 3] give 0 a
    /// quarter of the time and 1 three quarters.
    /// </summary>
    public int GetRandomWeightedIndex(float[] weights)
    {
        // Returns -1 for a null or empty array; callers treat -1 as "no choice".
        if (weights == null || weights.Length == 0)
        {
            return -1;
        }

        float w;
        float totalWeight = 0.0f;

        for (int i = 0; i < weights.Length; i++)
        {
            w = weights[i];

            // A positive-infinity weight is chosen at once, and the first such entry wins.
            if (float.IsPositiveInfinity(w))
            {
                return i;
            }
            else if (w >= 0f && !float.IsNaN(w))
            {
                totalWeight += weights[i];
            }
        }

        // Walks the running total of normalised weights until it reaches a uniform draw. With [1,
        // 3] and a draw of 0.6, the totals go 0.25 then 1.0, so 1 is returned.
        float step = 0.0f;
        float rand = Random.value;
        
        for (int i = 0; i < weights.Length; i++)
        {
            w = weights[i];
            if (float.IsNaN(w) || w <= 0f)
            {
                continue;
            }
            
            // NaN, zero and negative weights are skipped here, just as they were left out of the
            // total.
            step += w / totalWeight;
            if (step >= rand)
            {
                return i;
            }
        }

        // Reached when no weight is positive, or when the running total stays just under the draw
        // through float rounding.
        return -1;
    }

    /// <summary>
    /// Levels a square around the world centre to one height taken from the average there. The
    /// average is rounded with a step of 8 and then lowered by 4, and the flatten runs five times.
    /// </summary>
    public void PrepareStartingArea()
    {
        Vector3 centerOfWorld = SYLALIAUtilities.GetCenterOfWorld();

        float averageHeight = terrainUtilities.SampleAverageTerrainHeight(centerOfWorld);
        averageHeight = (SYLALIAUtilities.RoundUpToNearest(averageHeight, 8)) - 4;

        int flattenPasses = 5;

        terrainUtilities.FlattenTerrainUnderObject(centerOfWorld, startingAreaFlattenRadius, startingAreaFlattenRadius, flattenPasses, averageHeight);
    }

    /// <summary>
    /// Saves one entry per generated biome, in list order so entry 0 is the starter biome, together
    /// with the two seeds and every Random.state snapshot. LoadData depends on that order and on
    /// the snapshot indices.
    /// </summary>
    public object SaveData()
    {
        List<BiomeSaveData> biomes = new List<BiomeSaveData>(biomeController.generatedBiomes.Count);
        for (int i = 0; i < biomeController.generatedBiomes.Count; i++)
        {
            var biome = biomeController.generatedBiomes[i];
            biomes.Add(new BiomeSaveData()
            {
                bounds = new SerializableBounds()
                {
                    center = biome.bounds.center,
                    size = biome.bounds.size,
                },
                biomeType = biome.biomeType,
                seedX = biome.xOffset,
                seedZ = biome.zOffset,
                discovered = biome.BiomeDiscovered,
                biomeUnlockAmount = biome.biomeUnlockAmount
            });
        }
        
        // The snapshot list is stored as the same list object that the field holds.
        SaveEntityData data = new SaveEntityData()
        {
            states = states,
            seedX = seedX,
            seedZ =  seedZ,
            biomes = biomes
        };
        return data;
    }

    /// <summary>
    /// Rebuilds terrain from saved data. The seeds reproduce the first pass, and each biome is
    /// replayed with its own Random.state snapshot. Splat maps are painted again, and starter rocks
    /// are replayed from the snapshot after the last biome. Resources, points of interest and
    /// habitats are not spawned here. states must hold at least biomes.Count + 1 entries.
    /// </summary>
    public void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;

        // The loaded list becomes the live list, and PlaceStartingBiomes appends another snapshot
        // to it below.
        states = data.states;
        seedX = data.seedX;
        seedZ = data.seedZ;

        // The saved seeds and the heights already on the tiles produce the first pass.
        TerrainFirstPass(data.seedX, data.seedZ);
        // As in GenerateHeights, generatedBiomes is cleared right after setup, so the rebuilt
        // starter lands at index 0.
        biomeController.SetUpBiomes(data.biomes.Count);
        biomeController.generatedBiomes.Clear();
        centralHubStartingPosition = SYLALIAUtilities.GetCenterOfWorld();

        // The state captured just before the starter biome's PlaceBiome call during generation.
        Random.state = states[0];
        PlaceStartingBiomes(data.biomes[0]);
        // LoadBiomeHeights sets states[i] itself for each later biome.
        LoadBiomeHeights(data.biomes);

        PrepareStartingArea();
        GenerateAlphaMaps();
        // Index biomes.Count is the snapshot GenerateHeights took right before its starter
        // SpawnRocks, so the same rocks come back.
        Random.state = states[data.biomes.Count];
        SpawnRocks(SceneReferenceController.SR.biomeController.generatedBiomes[0]);
    }

    /// <summary>
    /// One biome's saved placement. seedX and seedZ hold the biome's xOffset and zOffset, not the
    /// world seeds.
    /// </summary>
    [System.Serializable]
    public struct BiomeSaveData
    {
        public SerializableBounds bounds;
        public BiomeTypes biomeType;
        public int seedX;
        public int seedZ;
        public bool discovered;

        public int biomeUnlockAmount;
    }
    /// <summary>
    /// Everything LoadData needs: the Random snapshots, the world seeds and the ordered biome list.
    /// </summary>
    [System.Serializable]
    public struct SaveEntityData
    {
        /// <summary>
        /// Indexed as described on the states field; the order must not change between save and
        /// load.
        /// </summary>
        public List<Random.State> states;
        public float seedX;
        public float seedZ;
        public List<BiomeSaveData> biomes;
    }
    
    /// <summary>
    /// Bounds stored as two serialisable vectors, centre and full size.
    /// </summary>
    [System.Serializable]
    public struct SerializableBounds
    {
        public SerializableVector3 center;
        public SerializableVector3 size;
    }

    /// <summary>
    /// Tree instances PlaceBiome collected for one terrain, keyed by that terrain's name.
    /// </summary>
    public struct Trees
    {
        public string terrainName;
        public List<TreeInstance> trees;
    }
}
