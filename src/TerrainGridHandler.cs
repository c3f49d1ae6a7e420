using System;
using System.Collections.Generic;
using Pathfinding;
using SYLALIA.Buildings;
using UnityEngine;

/// <summary>
/// The placement grid painted over the terrain. Each pixel of texMain is one grid cell of the world
/// and its colour says whether the cell is free, taken or a resource; texPower holds the cells a
/// power line reaches, and the light texture the lit areas. Painting an object's cells also tags
/// the A* nodes under them, so crew and paths route around (or through) what stands there.
/// </summary>
public class TerrainGridHandler : MonoBehaviour
{
    [Header("Grid Terrains & Material")]
    public List<Terrain> gridTerrains = new List<Terrain>();
    [SerializeField]
    private Material gridMaterial;

    [Header("Textures")]
    public Texture2D texMain;
    public Texture2D texPower;
    [SerializeField]
    private Texture2D texLight;
    [SerializeField]
    private Texture2D texHeightMap;
    [SerializeField]
    private Texture2D texBiome;

    [Header("Main Grid Colours")]
    public Color validMainGridColour = Color.white;
    public Color invalidMainGridColour = Color.red;
    public Color resourceColour = Color.blue;
    [Tooltip("Colours on texMain that make a cell unplaceable.")]
    public Color[] invalidMainGridColours = new Color[0];

    [Header("Power Grid Colours")]
    public Color validPowerlineGridColour = Color.green;
    public Color invalidPowerlineGridColour = Color.black;
    [Tooltip("Colours on texPower that make a cell unplaceable for power buildings.")]
    public Color[] invalidPowerlineGridColours = new Color[0];
    [Tooltip("Colours on texPower that mean a power line reaches the cell.")]
    public Color[] validPowerlineGridColours = new Color[0];
    [Tooltip("How many cells around each power line node the line reaches.")]
    [SerializeField]
    private int powerlineGridSquareRadius = 1;

    [Header("Light Grid")]
    [SerializeField]
    private Color litAreaColour = Color.white;
    [SerializeField]
    private Color unlitAreaColour = Color.black;

    [Header("Prebake")]
    [Tooltip("Height difference across a cell above which SetFullGridSystem marks it invalid.")]
    [SerializeField]
    private float maxCellHeightDifference = 4f;

    [Tooltip("How close two colours must be, per channel, to count as the same grid colour.")]
    [SerializeField]
    private float colourTolerance = 0.02f;

    private readonly HashSet<Texture2D> texturesToApply = new HashSet<Texture2D>();

    /// <summary>
    /// Textures painted without highlightAgain are applied once, at the end of the frame, so a
    /// generation pass painting hundreds of objects uploads each texture only once.
    /// </summary>
    private void LateUpdate()
    {
        ApplyPendingTextures();
    }

    private void ApplyPendingTextures()
    {
        foreach (Texture2D texture in texturesToApply)
        {
            if (texture != null)
            {
                texture.Apply();
            }
        }

        texturesToApply.Clear();
    }

    #region Cells
    /// <summary>
    /// XZ rectangle covered by the grid terrains.
    /// </summary>
    private Rect GetWorldRect()
    {
        if (gridTerrains.Count == 0 || gridTerrains[0] == null)
        {
            return new Rect(0f, 0f, 1f, 1f);
        }

        float minX = float.MaxValue;
        float minZ = float.MaxValue;
        float maxX = float.MinValue;
        float maxZ = float.MinValue;
        for (int i = 0; i < gridTerrains.Count; i++)
        {
            Vector3 origin = gridTerrains[i].transform.position;
            Vector3 size = gridTerrains[i].terrainData.size;
            minX = Mathf.Min(minX, origin.x);
            minZ = Mathf.Min(minZ, origin.z);
            maxX = Mathf.Max(maxX, origin.x + size.x);
            maxZ = Mathf.Max(maxZ, origin.z + size.z);
        }

        return new Rect(minX, minZ, maxX - minX, maxZ - minZ);
    }

    private Vector2Int WorldToCell(Texture2D texture, Rect world, Vector3 position)
    {
        int x = Mathf.FloorToInt((position.x - world.xMin) / world.width * texture.width);
        int z = Mathf.FloorToInt((position.z - world.yMin) / world.height * texture.height);
        return new Vector2Int(x, z);
    }

    private Vector3 CellToWorld(Texture2D texture, Rect world, int x, int z)
    {
        float cellX = world.width / texture.width;
        float cellZ = world.height / texture.height;
        return new Vector3(world.xMin + ((x + 0.5f) * cellX), 0f, world.yMin + ((z + 0.5f) * cellZ));
    }

    private bool InTexture(Texture2D texture, Vector2Int cell)
    {
        return cell.x >= 0 && cell.y >= 0 && cell.x < texture.width && cell.y < texture.height;
    }

    /// <summary>
    /// The cells an object covers when its footprint area (bounds, moved to centre) sits there,
    /// grown by offset cells on every side. With a footprint only its taken cells count; without
    /// one every cell under the bounds does.
    /// </summary>
    private List<Vector2Int> GetCells(Texture2D texture, Vector3 centre, Bounds bounds, int offset, Footprint footprint)
    {
        Rect world = GetWorldRect();
        List<Vector2Int> cells = new List<Vector2Int>();
        float cellX = world.width / texture.width;
        float cellZ = world.height / texture.height;

        int width = footprint != null ? footprint.Width : Mathf.Max(1, Mathf.RoundToInt(bounds.size.x / cellX));
        int height = footprint != null ? footprint.Height : Mathf.Max(1, Mathf.RoundToInt(bounds.size.z / cellZ));
        float footprintCellX = bounds.size.x > 0f ? bounds.size.x / width : cellX;
        float footprintCellZ = bounds.size.z > 0f ? bounds.size.z / height : cellZ;
        float minX = centre.x - ((width * footprintCellX) / 2f);
        float minZ = centre.z - ((height * footprintCellZ) / 2f);

        for (int z = -offset; z < height + offset; z++)
        {
            for (int x = -offset; x < width + offset; x++)
            {
                bool inside = x >= 0 && z >= 0 && x < width && z < height;
                if (inside && footprint != null && !footprint.IsCellOccupied(x, z))
                {
                    continue;
                }

                Vector3 cellCentre = new Vector3(minX + ((x + 0.5f) * footprintCellX), 0f, minZ + ((z + 0.5f) * footprintCellZ));
                Vector2Int cell = WorldToCell(texture, world, cellCentre);
                if (InTexture(texture, cell) && !cells.Contains(cell))
                {
                    cells.Add(cell);
                }
            }
        }

        return cells;
    }

    private bool ColourMatches(Color a, Color b)
    {
        return Mathf.Abs(a.r - b.r) <= colourTolerance && Mathf.Abs(a.g - b.g) <= colourTolerance &&
               Mathf.Abs(a.b - b.b) <= colourTolerance && Mathf.Abs(a.a - b.a) <= colourTolerance;
    }

    private static float Brightness(Color colour)
    {
        return (colour.r + colour.g + colour.b) / 3f;
    }

    private bool ColourInList(Color colour, Color[] colours)
    {
        for (int i = 0; i < colours.Length; i++)
        {
            if (ColourMatches(colour, colours[i]))
            {
                return true;
            }
        }

        return false;
    }

    private void MarkForApply(Texture2D texture, bool applyNow)
    {
        if (applyNow)
        {
            texture.Apply();
            texturesToApply.Remove(texture);
        }
        else
        {
            texturesToApply.Add(texture);
        }
    }
    #endregion

    #region Validity
    /// <summary>
    /// True when none of the cells the object would cover at pos carries one of the colours on the
    /// texture. Cells that do are added to foundCells when a list is passed.
    /// </summary>
    public bool CheckValidByFootprint(Vector3 pos, Bounds bounds, int offset, Texture2D tex, Color[] colours, List<Vector2Int> foundCells, Footprint footprint)
    {
        List<Vector2Int> cells = GetCells(tex, pos, bounds, offset, footprint);
        bool valid = true;
        for (int i = 0; i < cells.Count; i++)
        {
            if (ColourInList(tex.GetPixel(cells[i].x, cells[i].y), colours))
            {
                valid = false;
                if (foundCells == null)
                {
                    break;
                }

                foundCells.Add(cells[i]);
            }
        }

        return valid;
    }

    /// <summary>
    /// A connection is blocked when the cell just beyond it is taken.
    /// </summary>
    public void SetBlockedConnections(BuildingModule buildingModule)
    {
        Rect world = GetWorldRect();
        float cellSize = world.width / texMain.width;
        Vector3 origin = buildingModule.buildingFootprintCollider.transform.position;

        for (int i = 0; i < buildingModule.tunnelConnections.Count; i++)
        {
            TunnelConnection connection = buildingModule.tunnelConnections[i];
            Vector3 beyond = origin + connection.pos + (connection.dirVector.normalized * (cellSize / 2f));
            Vector2Int cell = WorldToCell(texMain, world, beyond);
            connection.blocked = InTexture(texMain, cell) && ColourInList(texMain.GetPixel(cell.x, cell.y), invalidMainGridColours);
        }
    }
    #endregion

    #region Painting
    /// <summary>
    /// Paints the object's cells with the colour and gives the A* nodes under them the tag;
    /// onComplete runs once the nodes are tagged. highlightAgain uploads the texture at once
    /// instead of at the end of the frame.
    /// </summary>
    public void SetTerrainGridSquares(GameObject obj, Bounds bounds, Color colour, SeekerTag tag, bool highlightAgain, int offset, Action onComplete, Footprint footprint)
    {
        List<Vector2Int> cells = GetCells(texMain, bounds.center, bounds, offset, footprint);
        Rect world = GetWorldRect();
        List<Vector3> cellCentres = new List<Vector3>(cells.Count);

        for (int i = 0; i < cells.Count; i++)
        {
            texMain.SetPixel(cells[i].x, cells[i].y, colour);
            cellCentres.Add(CellToWorld(texMain, world, cells[i].x, cells[i].y));
        }

        MarkForApply(texMain, highlightAgain);
        SetNodeTags(cellCentres, tag, onComplete);
    }

    /// <summary>
    /// Tunnel form: the cells under the tunnel's nodes are freed for the default tag and taken for
    /// any other.
    /// </summary>
    public void SetTerrainGridSquares(List<Vector3> nodes, SeekerTag tag, bool highlightAgain, Action onComplete)
    {
        Rect world = GetWorldRect();
        Color colour = tag == SeekerTag.Default ? validMainGridColour : invalidMainGridColour;

        for (int i = 0; i < nodes.Count; i++)
        {
            Vector2Int cell = WorldToCell(texMain, world, nodes[i]);
            if (InTexture(texMain, cell))
            {
                texMain.SetPixel(cell.x, cell.y, colour);
            }
        }

        MarkForApply(texMain, highlightAgain);
        SetNodeTags(nodes, tag, onComplete);
    }

    private void SetNodeTags(List<Vector3> positions, SeekerTag tag, Action onComplete)
    {
        if (AstarPath.active == null)
        {
            onComplete?.Invoke();
            return;
        }

        AstarPath.active.AddWorkItem(new AstarWorkItem(() =>
        {
            for (int i = 0; i < positions.Count; i++)
            {
                GraphNode node = AstarPath.active.GetNearest(positions[i], NNConstraint.None).node;
                if (node != null)
                {
                    node.Tag = (uint)tag;
                }
            }

            onComplete?.Invoke();
        }));
    }

    /// <summary>
    /// Marks the cells within range of a light as lit (or clears them). The last step of the
    /// range fades out, so the lit area has a soft rim.
    /// </summary>
    public void SetTerrainGridSquaresLight(Vector3 pos, float range, float step, bool lit)
    {
        if (texLight == null)
        {
            return;
        }

        Rect world = GetWorldRect();
        Vector2Int min = WorldToCell(texLight, world, pos - new Vector3(range, 0f, range));
        Vector2Int max = WorldToCell(texLight, world, pos + new Vector3(range, 0f, range));

        for (int z = min.y; z <= max.y; z++)
        {
            for (int x = min.x; x <= max.x; x++)
            {
                if (!InTexture(texLight, new Vector2Int(x, z)))
                {
                    continue;
                }

                Vector3 cellCentre = CellToWorld(texLight, world, x, z);
                float distance = Vector2.Distance(new Vector2(cellCentre.x, cellCentre.z), new Vector2(pos.x, pos.z));
                if (distance > range)
                {
                    continue;
                }

                if (lit)
                {
                    float strength = step > 0f ? Mathf.Clamp01((range - distance) / step) : 1f;
                    Color current = texLight.GetPixel(x, z);
                    Color target = Color.Lerp(unlitAreaColour, litAreaColour, strength);
                    // Overlapping lights keep the brighter value.
                    texLight.SetPixel(x, z, Brightness(target) >= Brightness(current) ? target : current);
                }
                else
                {
                    texLight.SetPixel(x, z, unlitAreaColour);
                }
            }
        }

        MarkForApply(texLight, false);
    }

    /// <summary>
    /// Paints the power cells around each node of a power line.
    /// </summary>
    public void SetTerrainGridSquaresPower(List<Vector3> nodes, Color colour)
    {
        Rect world = GetWorldRect();
        for (int i = 0; i < nodes.Count; i++)
        {
            Vector2Int centre = WorldToCell(texPower, world, nodes[i]);
            for (int z = -powerlineGridSquareRadius; z <= powerlineGridSquareRadius; z++)
            {
                for (int x = -powerlineGridSquareRadius; x <= powerlineGridSquareRadius; x++)
                {
                    Vector2Int cell = new Vector2Int(centre.x + x, centre.y + z);
                    if (InTexture(texPower, cell))
                    {
                        texPower.SetPixel(cell.x, cell.y, colour);
                    }
                }
            }
        }

        MarkForApply(texPower, true);
    }

    /// <summary>
    /// Repaints the reach of every power line, so cells shared with a removed line stay powered.
    /// </summary>
    public void RefreshAllValidPowerlineGridSqaures()
    {
        List<BuildingModule> powerLines = SceneReferenceController.SR.powerManager.powerLineBuildingModules;
        for (int i = 0; i < powerLines.Count; i++)
        {
            if (powerLines[i] != null && powerLines[i].powerLineModule != null && powerLines[i].powerLineModule.nodesToSave != null)
            {
                SetTerrainGridSquaresPower(powerLines[i].powerLineModule.nodesToSave, validPowerlineGridColour);
            }
        }
    }
    #endregion

    #region Whole Textures
    /// <summary>
    /// Prebake: every cell starts free, then cells whose terrain varies by more than
    /// maxCellHeightDifference across them are marked invalid.
    /// </summary>
    public void SetFullGridSystem()
    {
        ResetTexture();

        Rect world = GetWorldRect();
        float cellX = world.width / texMain.width;
        float cellZ = world.height / texMain.height;

        for (int z = 0; z < texMain.height; z++)
        {
            for (int x = 0; x < texMain.width; x++)
            {
                Vector3 centre = CellToWorld(texMain, world, x, z);
                float min = float.MaxValue;
                float max = float.MinValue;
                for (int corner = 0; corner < 4; corner++)
                {
                    Vector3 samplePoint = centre + new Vector3(((corner & 1) == 0 ? -0.5f : 0.5f) * cellX, 0f, ((corner & 2) == 0 ? -0.5f : 0.5f) * cellZ);
                    float height = SampleGridTerrainHeight(samplePoint);
                    min = Mathf.Min(min, height);
                    max = Mathf.Max(max, height);
                }

                if (max - min > maxCellHeightDifference)
                {
                    texMain.SetPixel(x, z, invalidMainGridColour);
                }
            }
        }

        texMain.Apply();
    }

    /// <summary>
    /// Frees every main cell and clears the power reach.
    /// </summary>
    public void ResetTexture()
    {
        FillTexture(texMain, validMainGridColour);
        FillTexture(texPower, invalidPowerlineGridColour);
    }

    public void ResetLitAreaTexture()
    {
        FillTexture(texLight, unlitAreaColour);
    }

    /// <summary>
    /// Writes the height of the terrain at each cell, scaled 0..1 by the terrain height, into the
    /// grid material's height map.
    /// </summary>
    public void SetHeightMapTexture()
    {
        if (texHeightMap == null || gridTerrains.Count == 0)
        {
            return;
        }

        Rect world = GetWorldRect();
        float heightScale = gridTerrains[0].terrainData.size.y;
        for (int z = 0; z < texHeightMap.height; z++)
        {
            for (int x = 0; x < texHeightMap.width; x++)
            {
                float height = SceneReferenceController.SR.terrainUtilities.SampleTerrainHeight(CellToWorld(texHeightMap, world, x, z));
                float value = heightScale > 0f ? Mathf.Clamp01(height / heightScale) : 0f;
                texHeightMap.SetPixel(x, z, new Color(value, value, value, 1f));
            }
        }

        texHeightMap.Apply();
        if (gridMaterial != null)
        {
            gridMaterial.SetTexture("_HeightMap", texHeightMap);
        }
    }

    /// <summary>
    /// Writes, per cell, which generated biome covers it (red = (index + 1) / count, 0 for none)
    /// into the grid material's biome texture.
    /// </summary>
    public void UpdateBiomeTexture()
    {
        if (texBiome == null)
        {
            return;
        }

        List<Biome> biomes = SceneReferenceController.SR.biomeController.generatedBiomes;
        Rect world = GetWorldRect();
        for (int z = 0; z < texBiome.height; z++)
        {
            for (int x = 0; x < texBiome.width; x++)
            {
                Vector3 centre = CellToWorld(texBiome, world, x, z);
                float value = 0f;
                for (int i = biomes.Count - 1; i >= 0; i--)
                {
                    Bounds b = biomes[i].bounds;
                    if (centre.x >= b.min.x && centre.x <= b.max.x && centre.z >= b.min.z && centre.z <= b.max.z)
                    {
                        value = (i + 1f) / biomes.Count;
                        break;
                    }
                }

                texBiome.SetPixel(x, z, new Color(value, 0f, 0f, 1f));
            }
        }

        texBiome.Apply();
        if (gridMaterial != null)
        {
            gridMaterial.SetTexture("_BiomeTex", texBiome);
        }
    }

    private void FillTexture(Texture2D texture, Color colour)
    {
        if (texture == null)
        {
            return;
        }

        Color[] pixels = new Color[texture.width * texture.height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = colour;
        }

        texture.SetPixels(pixels);
        texture.Apply();
        texturesToApply.Remove(texture);
    }

    private float SampleGridTerrainHeight(Vector3 position)
    {
        for (int i = 0; i < gridTerrains.Count; i++)
        {
            Vector3 origin = gridTerrains[i].transform.position;
            Vector3 size = gridTerrains[i].terrainData.size;
            if (position.x >= origin.x && position.x <= origin.x + size.x && position.z >= origin.z && position.z <= origin.z + size.z)
            {
                return gridTerrains[i].SampleHeight(position) + origin.y;
            }
        }

        return 0f;
    }
    #endregion

    #region Grid Material
    public float GetGridMaterialFloat(string property)
    {
        return gridMaterial.GetFloat(property);
    }

    public void SetGridMaterialFloat(string property, float value)
    {
        gridMaterial.SetFloat(property, value);
    }

    public void SetGridMaterialVector(string property, Vector3 value)
    {
        gridMaterial.SetVector(property, value);
    }
    #endregion
}
