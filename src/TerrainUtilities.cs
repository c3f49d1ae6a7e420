using System.Collections.Generic;
using SYLALIA.Buildings;
using UnityEngine;

/// <summary>
/// Height sampling and editing across the terrain tiles of the world, the split of an area into
/// per-tile pieces, and the area the camera may move over (where the world's content is placed).
/// </summary>
public class TerrainUtilities : MonoBehaviour
{
    [Header("Terrains")]
    public List<Terrain> terrainList = new List<Terrain>();
    public List<TerrainData> terrainDataList = new List<TerrainData>();

    public TerrainGridHandler terrainGridHandler;

    [Header("Camera Bounds")]
    [Tooltip("How far inside the edge of the world the camera area stops.")]
    [SerializeField]
    private float cameraBoundsInset = 256f;

    [Header("Terrain Holes")]
    [Tooltip("Size of the hole cut for a trench: x along the trench's right axis, y along its forward axis.")]
    [SerializeField]
    private Vector2 terrainHoleSize = new Vector2(300f, 80f);

    private static Bounds cameraBounds;

    private void Awake()
    {
        CalculateCameraBounds();
    }

    /// <summary>
    /// The camera area is the union of the terrain tiles, shrunk by cameraBoundsInset on every side.
    /// </summary>
    private void CalculateCameraBounds()
    {
        bool first = true;
        Bounds world = new Bounds();
        for (int i = 0; i < terrainList.Count; i++)
        {
            if (terrainList[i] == null || terrainList[i].terrainData == null)
            {
                continue;
            }

            Vector3 min = terrainList[i].transform.position;
            Bounds tile = new Bounds();
            tile.SetMinMax(min, min + terrainList[i].terrainData.size);
            if (first)
            {
                world = tile;
                first = false;
            }
            else
            {
                world.Encapsulate(tile);
            }
        }

        Vector3 size = world.size;
        size.x = Mathf.Max(0f, size.x - (cameraBoundsInset * 2f));
        size.z = Mathf.Max(0f, size.z - (cameraBoundsInset * 2f));
        world.size = size;
        cameraBounds = world;
    }

    /// <summary>
    /// Checked on the XZ plane only.
    /// </summary>
    public static bool InsideCameraBounds(Vector3 position)
    {
        return position.x >= cameraBounds.min.x && position.x <= cameraBounds.max.x &&
               position.z >= cameraBounds.min.z && position.z <= cameraBounds.max.z;
    }

    /// <summary>
    /// True when the whole area lies inside the camera bounds on the XZ plane.
    /// </summary>
    public static bool InsideCameraBounds(Bounds bounds)
    {
        return InsideCameraBounds(bounds.min) && InsideCameraBounds(bounds.max);
    }

    #region Sampling
    /// <summary>
    /// Index of the tile whose XZ area holds the position, or -1.
    /// </summary>
    private int GetTerrainIndex(Vector3 position)
    {
        for (int i = 0; i < terrainList.Count; i++)
        {
            Terrain terrain = terrainList[i];
            Vector3 origin = terrain.transform.position;
            Vector3 size = terrain.terrainData.size;
            if (position.x >= origin.x && position.x <= origin.x + size.x && position.z >= origin.z && position.z <= origin.z + size.z)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// World height of the terrain surface under the position; 0 outside every tile.
    /// </summary>
    public float SampleTerrainHeight(Vector3 position)
    {
        int index = GetTerrainIndex(position);
        if (index == -1)
        {
            return 0f;
        }

        Terrain terrain = terrainList[index];
        return terrain.SampleHeight(position) + terrain.transform.position.y;
    }

    /// <summary>
    /// Mean height of a 3 by 3 pattern of samples half a grid cell apart around the position.
    /// </summary>
    public float SampleAverageTerrainHeight(Vector3 position)
    {
        float step = SYLALIAUtilities.GridSpaceSize > 0f ? SYLALIAUtilities.GridSpaceSize / 2f : 1f;
        float sum = 0f;
        for (int x = -1; x <= 1; x++)
        {
            for (int z = -1; z <= 1; z++)
            {
                sum += SampleTerrainHeight(new Vector3(position.x + (x * step), 0f, position.z + (z * step)));
            }
        }

        return sum / 9f;
    }

    /// <summary>
    /// Mean height under the centres of the footprint's taken cells.
    /// </summary>
    public float SampleAverageTerrainHeight(Footprint footprint)
    {
        List<Vector3> cellCentres = GetFootprintCellCentres(footprint, footprint.footprintPlaneMeshCollider.bounds.center);
        if (cellCentres.Count == 0)
        {
            return SampleAverageTerrainHeight(footprint.transform.position);
        }

        float sum = 0f;
        for (int i = 0; i < cellCentres.Count; i++)
        {
            sum += SampleTerrainHeight(cellCentres[i]);
        }

        return sum / cellCentres.Count;
    }

    /// <summary>
    /// True when the terrain under the footprint's taken cells, centred on the position, varies by
    /// no more than the tolerance in height.
    /// </summary>
    public bool IsTerrainFlat(Footprint footprint, Vector3 position, int tolerance)
    {
        List<Vector3> cellCentres = GetFootprintCellCentres(footprint, position);
        if (cellCentres.Count == 0)
        {
            return true;
        }

        float min = float.MaxValue;
        float max = float.MinValue;
        for (int i = 0; i < cellCentres.Count; i++)
        {
            float height = SampleTerrainHeight(cellCentres[i]);
            min = Mathf.Min(min, height);
            max = Mathf.Max(max, height);
        }

        return max - min <= tolerance;
    }

    /// <summary>
    /// World centres of the footprint's taken cells when the footprint is centred on the position.
    /// </summary>
    private List<Vector3> GetFootprintCellCentres(Footprint footprint, Vector3 centre)
    {
        List<Vector3> cellCentres = new List<Vector3>();
        if (footprint == null || footprint.Width <= 0 || footprint.Height <= 0)
        {
            return cellCentres;
        }

        Vector3 size = footprint.footprintPlaneMeshCollider != null ? footprint.footprintPlaneMeshCollider.bounds.size : Vector3.zero;
        float cellX = size.x > 0f ? size.x / footprint.Width : SYLALIAUtilities.GridSpaceSize;
        float cellZ = size.z > 0f ? size.z / footprint.Height : SYLALIAUtilities.GridSpaceSize;
        float minX = centre.x - ((footprint.Width * cellX) / 2f);
        float minZ = centre.z - ((footprint.Height * cellZ) / 2f);

        for (int z = 0; z < footprint.Height; z++)
        {
            for (int x = 0; x < footprint.Width; x++)
            {
                if (footprint.IsCellOccupied(x, z))
                {
                    cellCentres.Add(new Vector3(minX + ((x + 0.5f) * cellX), centre.y, minZ + ((z + 0.5f) * cellZ)));
                }
            }
        }

        return cellCentres;
    }
    #endregion

    #region Terrain Data
    /// <summary>
    /// Splits an area (sizes are full widths, centred on centre) into one piece per tile it
    /// overlaps. Positions and sizes are world units inside the tile; middleX/Z is the area's centre
    /// relative to the tile's corner and may lie outside it.
    /// </summary>
    public List<ObjectTerrainData> GetEachObjectTerrainData(Vector3 centre, float sizeX, float sizeZ)
    {
        List<ObjectTerrainData> pieces = new List<ObjectTerrainData>();

        float areaMinX = centre.x - (sizeX / 2f);
        float areaMaxX = centre.x + (sizeX / 2f);
        float areaMinZ = centre.z - (sizeZ / 2f);
        float areaMaxZ = centre.z + (sizeZ / 2f);

        for (int i = 0; i < terrainList.Count; i++)
        {
            Terrain terrain = terrainList[i];
            TerrainData terrainData = i < terrainDataList.Count ? terrainDataList[i] : terrain.terrainData;
            Vector3 origin = terrain.transform.position;
            Vector3 size = terrainData.size;

            float minX = Mathf.Max(areaMinX, origin.x);
            float maxX = Mathf.Min(areaMaxX, origin.x + size.x);
            float minZ = Mathf.Max(areaMinZ, origin.z);
            float maxZ = Mathf.Min(areaMaxZ, origin.z + size.z);

            if (minX >= maxX || minZ >= maxZ)
            {
                continue;
            }

            int xPos = Mathf.FloorToInt(minX - origin.x);
            int zPos = Mathf.FloorToInt(minZ - origin.z);

            pieces.Add(new ObjectTerrainData()
            {
                type = terrain.name,
                cornerID = pieces.Count,
                terrainIndex = i,
                terrain = terrain,
                terrainData = terrainData,
                xPosInsideTerrain = xPos,
                zPosInsideTerrain = zPos,
                xSize = Mathf.Min(Mathf.CeilToInt(maxX - origin.x), (int)size.x) - xPos,
                zSize = Mathf.Min(Mathf.CeilToInt(maxZ - origin.z), (int)size.z) - zPos,
                middleX = Mathf.RoundToInt(centre.x - origin.x),
                middleZ = Mathf.RoundToInt(centre.z - origin.z)
            });
        }

        return pieces;
    }

    /// <summary>
    /// Sets the terrain inside the area (full widths) to a world height. Beyond the area, a border
    /// of `passes` heightmap samples blends from the new height back to the terrain as it was.
    /// </summary>
    public void FlattenTerrainUnderObject(Vector3 centre, float sizeX, float sizeZ, int passes, float height)
    {
        for (int i = 0; i < terrainList.Count; i++)
        {
            Terrain terrain = terrainList[i];
            TerrainData terrainData = i < terrainDataList.Count ? terrainDataList[i] : terrain.terrainData;
            int resolution = terrainData.heightmapResolution;
            Vector3 origin = terrain.transform.position;
            Vector3 size = terrainData.size;
            float sampleSpacingX = size.x / (resolution - 1);
            float sampleSpacingZ = size.z / (resolution - 1);

            float halfX = (sizeX / 2f) + (passes * sampleSpacingX);
            float halfZ = (sizeZ / 2f) + (passes * sampleSpacingZ);
            if (centre.x + halfX < origin.x || centre.x - halfX > origin.x + size.x ||
                centre.z + halfZ < origin.z || centre.z - halfZ > origin.z + size.z)
            {
                continue;
            }

            float targetHeight = Mathf.Clamp01((height - origin.y) / size.y);
            float[,] heights = terrainData.GetHeights(0, 0, resolution, resolution);
            bool changed = false;

            for (int z = 0; z < resolution; z++)
            {
                for (int x = 0; x < resolution; x++)
                {
                    float worldX = origin.x + (x * sampleSpacingX);
                    float worldZ = origin.z + (z * sampleSpacingZ);

                    // Distance outside the area in samples; 0 inside it.
                    float outsideX = Mathf.Max(0f, Mathf.Abs(worldX - centre.x) - (sizeX / 2f)) / sampleSpacingX;
                    float outsideZ = Mathf.Max(0f, Mathf.Abs(worldZ - centre.z) - (sizeZ / 2f)) / sampleSpacingZ;
                    float outside = Mathf.Max(outsideX, outsideZ);

                    if (outside > passes)
                    {
                        continue;
                    }

                    float blend = passes > 0 ? 1f - (outside / (passes + 1)) : 1f;
                    heights[z, x] = Mathf.Lerp(heights[z, x], targetHeight, blend);
                    changed = true;
                }
            }

            if (changed)
            {
                terrainData.SetHeights(0, 0, heights);
                terrain.Flush();
            }
        }
    }

    /// <summary>
    /// Cuts a rectangular hole (terrainHoleSize) centred on the position and turned by the yaw in
    /// degrees, so a trench can open into the seabed.
    /// </summary>
    public void CutTerrainHole(Vector3 position, float yaw)
    {
        Quaternion rotation = Quaternion.Euler(0f, yaw, 0f);
        Vector3 right = rotation * Vector3.right;
        Vector3 forward = rotation * Vector3.forward;
        float halfLength = terrainHoleSize.x / 2f;
        float halfWidth = terrainHoleSize.y / 2f;
        float reach = Mathf.Sqrt((halfLength * halfLength) + (halfWidth * halfWidth));

        for (int i = 0; i < terrainList.Count; i++)
        {
            Terrain terrain = terrainList[i];
            TerrainData terrainData = i < terrainDataList.Count ? terrainDataList[i] : terrain.terrainData;
            Vector3 origin = terrain.transform.position;
            Vector3 size = terrainData.size;

            if (position.x + reach < origin.x || position.x - reach > origin.x + size.x ||
                position.z + reach < origin.z || position.z - reach > origin.z + size.z)
            {
                continue;
            }

            int holesResolution = terrainData.holesResolution;
            bool[,] holes = terrainData.GetHoles(0, 0, holesResolution, holesResolution);
            float cellX = size.x / holesResolution;
            float cellZ = size.z / holesResolution;

            for (int z = 0; z < holesResolution; z++)
            {
                for (int x = 0; x < holesResolution; x++)
                {
                    Vector3 offset = new Vector3(origin.x + ((x + 0.5f) * cellX), 0f, origin.z + ((z + 0.5f) * cellZ)) - new Vector3(position.x, 0f, position.z);
                    if (Mathf.Abs(Vector3.Dot(offset, right)) <= halfLength && Mathf.Abs(Vector3.Dot(offset, forward)) <= halfWidth)
                    {
                        // false marks a hole.
                        holes[z, x] = false;
                    }
                }
            }

            terrainData.SetHoles(0, 0, holes);
        }
    }
    #endregion
}
