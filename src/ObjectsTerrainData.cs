/*
 * Partner holds two distances and a list of GameObjects; ObjectTerrainData holds a Terrain, its
 * TerrainData, and integer cell position, size and middle.
 */
using UnityEngine;

public struct Partner
{
    public float distFromPrevious;
    public float distToNext;
    /// <summary>
    /// The type is fully qualified because this file imports only UnityEngine.
    /// </summary>
    public System.Collections.Generic.List<GameObject> gameObjects;
}

public struct ObjectTerrainData
{
    public string type;
    public int cornerID;
    public int terrainIndex;
    public Terrain terrain;
    public TerrainData terrainData;
    public int xPosInsideTerrain;
    public int zPosInsideTerrain;
    public int xSize;
    public int zSize;
    public int middleX;
    public int middleZ;

}
