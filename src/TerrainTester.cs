/*
 * Lets mouse clicks raise patches of terrain for testing. Start clones the TerrainData of every
 * chunk terrain, so edits land on runtime copies. Each LateUpdate casts a ray from the mouse
 * through the camera. A left press raises a 25 by 25 heightmap block on the single large terrain,
 * and a right press does the same on whichever chunk of a 4 by 4 grid holds the hit point, as
 * chosen by GetCurrentTerrain. A latch for each button limits every press to one raise.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainTester : MonoBehaviour
{
    public TerrainUtilities terrainUtilities;

    public LayerMask terrainLayerMask;
    [HideInInspector] public Ray currentPrimaryRay;

    private RaycastHit raycastHitTerrain;

    [SerializeField] [Header("Camera GameObjects")]
    private Camera mainCamera;

    public GameObject largeTerrainGameObject;
    public Terrain largeTerrain;
    public TerrainData largeTerrainData;

    public GameObject chunkTerrainGameObject;
    public List<Terrain> terrainList;
    public List<TerrainData> terrainDataList;
    public List<TerrainCollider> terrainColliderList;

    private bool leftMouseUp = true, rightMouseUp = true;

    // Start is called before the first frame update
    private void Start()
    {
        InstancedTerrain();
    }

    public void InstancedTerrain()
    {
        // terrainColliderList and terrainDataList need at least as many entries as terrainList,
        // since the same index is written in each. The collider gets the clone too, so physics
        // follows the edited heights.
        for (var i = 0; i < terrainList.Count; i++)
        {
            var originalTerrainData = terrainList[i].terrainData;
            terrainList[i].terrainData = Instantiate(terrainList[i].terrainData);
            terrainColliderList[i].terrainData = terrainList[i].terrainData;
            terrainDataList[i] = terrainList[i].terrainData;
            Resources.UnloadAsset(originalTerrainData);
        }
    }

    private void LateUpdate()
    {
        currentPrimaryRay = mainCamera.ScreenPointToRay(Input.mousePosition);

        if (Input.GetMouseButton(0)
            && Physics.Raycast(currentPrimaryRay, out raycastHitTerrain, Mathf.Infinity, terrainLayerMask)
            && largeTerrainGameObject.activeInHierarchy && leftMouseUp) // cap on terrain movement
        {
            var point = raycastHitTerrain.point;

            // The int cast applies to point.x before the division, so a hit at x 101.7 gives
            // sample 50. The clamp keeps the 25-sample window inside the heightmap; a resolution
            // of 513 allows starts up to 488.
            var sampleX = Mathf.Clamp((int) point.x / 2, 0, largeTerrainData.heightmapResolution - 25);
            var sampleZ = Mathf.Clamp((int) point.z / 2, 0, largeTerrainData.heightmapResolution - 25);
            float[,] heights = largeTerrainData.GetHeights(sampleX, sampleZ, 25, 25);
            for (var i = 0; i < 25; i++)
            {
                for (var j = 0; j < 25; j++)
                {
                    heights[j, i] += 1;
                }
            }

            largeTerrainData.SetHeights(sampleX, sampleZ, heights);
            largeTerrainData.SyncHeightmap();

            largeTerrain.Flush();
            // The latch stays false until the button is released, so holding the button raises the
            // patch only once.
            leftMouseUp = false;
        }

        if (Input.GetMouseButton(1)
            && Physics.Raycast(currentPrimaryRay, out raycastHitTerrain, Mathf.Infinity, terrainLayerMask)
            && chunkTerrainGameObject.activeInHierarchy && rightMouseUp)
        {
            var hitPos = raycastHitTerrain.point;

            var terrainIndex = GetCurrentTerrain(hitPos);

            var currentTerrainData = terrainDataList[terrainIndex];

            // Hit coordinates are made local to the chosen chunk before sampling, so each chunk
            // samples from its own origin.
            var x = hitPos.x - terrainList[terrainIndex].transform
                .position.x;
            var z = hitPos.z - terrainList[terrainIndex].transform
                .position.z;

            var sampleX = Mathf.Clamp((int) x / 2, 0, currentTerrainData.heightmapResolution - 25);
            var sampleZ = Mathf.Clamp((int) z / 2, 0, currentTerrainData.heightmapResolution - 25);
            float[,] heights = currentTerrainData.GetHeights(sampleX,
                sampleZ, 25, 25);

            for (var j = 0; j < 25; j++)
            {
                for (var k = 0; k < 25; k++)
                {
                    heights[k, j] += 1; // This just raises it by 1
                }
            }

            currentTerrainData.SetHeights(sampleX, sampleZ, heights);
            currentTerrainData.SyncHeightmap();

            terrainList[terrainIndex].Flush();

            rightMouseUp = false;
        }

        if (Input.GetMouseButtonUp(0))
            leftMouseUp = true;

        if (Input.GetMouseButtonUp(1))
            rightMouseUp = true;
    }

    /// <summary>
    /// Maps a world position to a chunk index in a 4 by 4 grid of 1024-unit tiles, counted row by
    /// row as row * 4 + column. For (2500, y, 1500), z is below 2048, giving row 1, and x is below
    /// 3072, giving column 2, so the index is 6. Positions below 0 fall into the first row or
    /// column, and positions beyond 3072 fall into the last.
    /// </summary>
    public int GetCurrentTerrain(Vector3 pos)
    {
        var terrainIndex = 0;

        //Low Z
        if (pos.z < 1024)
        {
            if (pos.x < 1024)
                terrainIndex = 0;

            else if (pos.x < 2048)
                terrainIndex = 1;

            else if (pos.x < 3072)
                terrainIndex = 2;

            else
                terrainIndex = 3;
        }
        else if (pos.z < 2048)
        {
            if (pos.x < 1024)
                terrainIndex = 4;

            else if (pos.x < 2048)
                terrainIndex = 5;

            else if (pos.x < 3072)
                terrainIndex = 6;

            else
                terrainIndex = 7;
        }
        else if (pos.z < 3072)
        {
            if (pos.x < 1024)
                terrainIndex = 8;

            else if (pos.x < 2048)
                terrainIndex = 9;

            else if (pos.x < 3072)
                terrainIndex = 10;

            else
                terrainIndex = 11;
        }
        else //High Z
        {
            if (pos.x < 1024)
                terrainIndex = 12;

            else if (pos.x < 2048)
                terrainIndex = 13;

            else if (pos.x < 3072)
                terrainIndex = 14;

            else
                terrainIndex = 15;
        }

        return terrainIndex;
    }
}
