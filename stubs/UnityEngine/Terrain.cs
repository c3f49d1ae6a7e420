// Stand-in for UnityEngine terrain: Terrain, TerrainData (real height, alpha-map and tree arrays), TerrainLayer, TreeInstance.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A tree placed on a terrain; position is normalised to the terrain (0..1 on each axis).</summary>
    [Serializable]
    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale;
        public float heightScale;
        /// <summary>Rotation about Y in radians.</summary>
        public float rotation;
        public Color32 color;
        public Color32 lightmapColor;
        public int prototypeIndex;
    }

    /// <summary>A splat layer of a terrain (one channel of the alpha maps).</summary>
    public class TerrainLayer : Object
    {
    }

    /// <summary>
    /// Terrain asset: a square height map of normalised heights (0..1, times size.y in world units),
    /// splat alpha maps [y, x, layer] and tree instances.
    /// </summary>
    public class TerrainData : Object
    {
        private int m_HeightmapResolution = 33;
        private float[,] m_Heights = new float[33, 33];
        private Vector3 m_Size = new Vector3(1000f, 600f, 1000f);
        private int m_AlphamapResolution = 16;
        private TerrainLayer[] m_TerrainLayers = new TerrainLayer[0];
        private float[,,] m_Alphamaps = new float[16, 16, 0];
        private List<TreeInstance> m_TreeInstances = new List<TreeInstance>();

        /// <summary>
        /// Samples per side of the height map; setting it clears the map and, as Unity, keeps the
        /// spacing between samples, so size.x and size.z change with it (set it before size).
        /// </summary>
        public int heightmapResolution
        {
            get { return m_HeightmapResolution; }
            set
            {
                int res = Math.Max(33, Math.Min(4097, value));
                Vector3 scale = heightmapScale;
                m_HeightmapResolution = res;
                m_Heights = new float[res, res];
                m_Size = new Vector3(scale.x * (res - 1), m_Size.y, scale.z * (res - 1));
            }
        }

        /// <summary>World size of the terrain; y is the height that a normalised 1 reaches.</summary>
        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public Vector3 heightmapScale
        {
            get
            {
                int cells = Math.Max(1, m_HeightmapResolution - 1);
                return new Vector3(m_Size.x / cells, m_Size.y, m_Size.z / cells);
            }
        }

        /// <summary>Heights as [y, x] over the block starting at (xBase, yBase).</summary>
        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            if (xBase < 0 || yBase < 0 || width < 0 || height < 0 || xBase + width > m_HeightmapResolution || yBase + height > m_HeightmapResolution)
            {
                throw new ArgumentException("Trying to access out-of-bounds terrain height information.");
            }
            float[,] result = new float[height, width];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    result[y, x] = m_Heights[yBase + y, xBase + x];
                }
            }
            return result;
        }

        /// <summary>Writes heights [y, x] (clamped to 0..1) from (xBase, yBase); the block is cut at the map's edge.</summary>
        public void SetHeights(int xBase, int yBase, float[,] heights)
        {
            if (heights == null)
            {
                throw new NullReferenceException();
            }
            if (xBase < 0 || yBase < 0 || xBase + heights.GetLength(1) > m_HeightmapResolution || yBase + heights.GetLength(0) > m_HeightmapResolution)
            {
                throw new ArgumentException("X or Y base out of bounds. Setting up to " + (xBase + heights.GetLength(1)) + "x"
                    + (yBase + heights.GetLength(0)) + " while map size is " + m_HeightmapResolution + "x" + m_HeightmapResolution);
            }
            int h = heights.GetLength(0);
            int w = heights.GetLength(1);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    m_Heights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
                }
            }
        }

        private bool[,] m_Holes;

        /// <summary>Cells per side of the hole map: one less than the height map, as Unity.</summary>
        public int holesResolution { get { return m_HeightmapResolution - 1; } }

        private bool[,] Holes()
        {
            int res = holesResolution;
            if (m_Holes == null || m_Holes.GetLength(0) != res)
            {
                m_Holes = new bool[res, res];
                for (int y = 0; y < res; y++)
                {
                    for (int x = 0; x < res; x++)
                    {
                        m_Holes[y, x] = true;
                    }
                }
            }
            return m_Holes;
        }

        /// <summary>Hole map as [y, x]; true is solid ground, false a hole.</summary>
        public bool[,] GetHoles(int xBase, int yBase, int width, int height)
        {
            bool[,] holes = Holes();
            bool[,] result = new bool[height, width];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    result[y, x] = holes[yBase + y, xBase + x];
                }
            }
            return result;
        }

        public void SetHoles(int xBase, int yBase, bool[,] holes)
        {
            bool[,] map = Holes();
            for (int y = 0; y < holes.GetLength(0); y++)
            {
                for (int x = 0; x < holes.GetLength(1); x++)
                {
                    map[yBase + y, xBase + x] = holes[y, x];
                }
            }
        }

        /// <summary>Level-of-detail sync after delayed writes; the heights are already in place here.</summary>
        public void SyncHeightmap()
        {
        }

        /// <summary>Bilinear world height at normalised coordinates (x across, y along z).</summary>
        public float GetInterpolatedHeight(float x, float y)
        {
            int last = m_HeightmapResolution - 1;
            float fx = Mathf.Clamp01(x) * last;
            float fy = Mathf.Clamp01(y) * last;
            int x0 = Math.Min((int)fx, last);
            int y0 = Math.Min((int)fy, last);
            int x1 = Math.Min(x0 + 1, last);
            int y1 = Math.Min(y0 + 1, last);
            float tx = fx - x0;
            float ty = fy - y0;
            float h00 = m_Heights[y0, x0];
            float h10 = m_Heights[y0, x1];
            float h01 = m_Heights[y1, x0];
            float h11 = m_Heights[y1, x1];
            float h = (h00 * (1f - tx) + h10 * tx) * (1f - ty) + (h01 * (1f - tx) + h11 * tx) * ty;
            return h * m_Size.y;
        }

        /// <summary>Surface normal at normalised coordinates, from the height slopes.</summary>
        public Vector3 GetInterpolatedNormal(float x, float y)
        {
            int last = Math.Max(1, m_HeightmapResolution - 1);
            float d = 1f / last;
            float hl = GetInterpolatedHeight(x - d, y);
            float hr = GetInterpolatedHeight(x + d, y);
            float hd = GetInterpolatedHeight(x, y - d);
            float hu = GetInterpolatedHeight(x, y + d);
            float dx = m_Size.x * (Mathf.Clamp01(x + d) - Mathf.Clamp01(x - d));
            float dz = m_Size.z * (Mathf.Clamp01(y + d) - Mathf.Clamp01(y - d));
            float sx = dx > 0f ? (hr - hl) / dx : 0f;
            float sz = dz > 0f ? (hu - hd) / dz : 0f;
            return new Vector3(-sx, 1f, -sz).normalized;
        }

        /// <summary>Slope in degrees (0 flat, 90 vertical) at normalised coordinates.</summary>
        public float GetSteepness(float x, float y)
        {
            Vector3 n = GetInterpolatedNormal(x, y);
            return Vector3.Angle(n, Vector3.up);
        }

        // ---- Alpha maps ----

        /// <summary>Alpha-map samples per side; setting it resizes the maps (first layer full).</summary>
        public int alphamapResolution
        {
            get { return m_AlphamapResolution; }
            set
            {
                m_AlphamapResolution = Math.Max(16, Math.Min(2048, value));
                ResetAlphamaps();
            }
        }

        public int alphamapWidth { get { return m_AlphamapResolution; } }
        public int alphamapHeight { get { return m_AlphamapResolution; } }
        public int alphamapLayers { get { return m_TerrainLayers.Length; } }

        /// <summary>The splat layers; setting them resizes the alpha maps to one channel per layer.</summary>
        public TerrainLayer[] terrainLayers
        {
            get { return (TerrainLayer[])m_TerrainLayers.Clone(); }
            set
            {
                m_TerrainLayers = value != null ? (TerrainLayer[])value.Clone() : new TerrainLayer[0];
                ResetAlphamaps();
            }
        }

        private void ResetAlphamaps()
        {
            int res = m_AlphamapResolution;
            int layers = m_TerrainLayers.Length;
            float[,,] maps = new float[res, res, layers];
            int keepLayers = Math.Min(layers, m_Alphamaps.GetLength(2));
            int keep = Math.Min(res, m_Alphamaps.GetLength(0));
            for (int y = 0; y < res; y++)
            {
                for (int x = 0; x < res; x++)
                {
                    if (y < keep && x < keep && keepLayers > 0)
                    {
                        for (int l = 0; l < keepLayers; l++)
                        {
                            maps[y, x, l] = m_Alphamaps[y, x, l];
                        }
                    }
                    else if (layers > 0)
                    {
                        maps[y, x, 0] = 1f;
                    }
                }
            }
            m_Alphamaps = maps;
        }

        /// <summary>Alpha-map weights as [y, x, layer] over the block starting at (x, y).</summary>
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > m_AlphamapResolution || y + height > m_AlphamapResolution)
            {
                throw new ArgumentException("Invalid argument for GetAlphaMaps");
            }
            int layers = m_Alphamaps.GetLength(2);
            float[,,] result = new float[height, width, layers];
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    for (int l = 0; l < layers; l++)
                    {
                        result[j, i, l] = m_Alphamaps[y + j, x + i, l];
                    }
                }
            }
            return result;
        }

        /// <summary>Writes alpha-map weights [y, x, layer] from (x, y); the layer count must match.</summary>
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            if (map.GetLength(2) != m_Alphamaps.GetLength(2))
            {
                throw new ArgumentException("Float array size wrong (layers should be " + m_Alphamaps.GetLength(2) + ")");
            }
            int h = map.GetLength(0);
            int w = map.GetLength(1);
            if (x < 0 || y < 0 || x + w > m_AlphamapResolution || y + h > m_AlphamapResolution)
            {
                throw new ArgumentException("Invalid argument for SetAlphaMaps");
            }
            int layers = map.GetLength(2);
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    for (int l = 0; l < layers; l++)
                    {
                        m_Alphamaps[y + j, x + i, l] = map[j, i, l];
                    }
                }
            }
        }

        /// <summary>Replaces the trees; with snapToHeightmap each tree's y is set to the surface height there.</summary>
        public void SetTreeInstances(TreeInstance[] instances, bool snapToHeightmap)
        {
            if (instances == null)
            {
                throw new ArgumentNullException("instances");
            }
            List<TreeInstance> list = new List<TreeInstance>(instances.Length);
            foreach (TreeInstance tree in instances)
            {
                TreeInstance t = tree;
                if (snapToHeightmap)
                {
                    float h = m_Size.y > 0f ? GetInterpolatedHeight(t.position.x, t.position.z) / m_Size.y : 0f;
                    t.position = new Vector3(t.position.x, h, t.position.z);
                }
                list.Add(t);
            }
            m_TreeInstances = list;
        }
    }

    /// <summary>The terrain component: its data sits at the object's position (corner at the origin of the tile).</summary>
    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public float heightmapPixelError = 5f;
        public float basemapDistance = 1000f;

        public static Terrain[] activeTerrains
        {
            get
            {
                List<Terrain> list = new List<Terrain>();
                foreach (Terrain t in Object.FindObjectsOfType<Terrain>())
                {
                    if (t != null && t.enabled && t.gameObject.activeInHierarchy)
                    {
                        list.Add(t);
                    }
                }
                return list.ToArray();
            }
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        /// <summary>Surface height at the world x/z, relative to the terrain's own y (as Unity).</summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            if (terrainData == null)
            {
                return 0f;
            }
            Vector3 p = transform.position;
            Vector3 size = terrainData.size;
            float nx = size.x != 0f ? (worldPosition.x - p.x) / size.x : 0f;
            float nz = size.z != 0f ? (worldPosition.z - p.z) / size.z : 0f;
            return terrainData.GetInterpolatedHeight(nx, nz);
        }

        /// <summary>Pushes pending changes to rendering; nothing is drawn here.</summary>
        public void Flush()
        {
        }
    }
}
