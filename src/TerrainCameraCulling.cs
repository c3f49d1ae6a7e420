/*
 * Hides or shows each terrain tile in terrainUtilities.terrainList, and the grid object at the
 * same index in terrainGridHandler.gridTerrains. The decision rests on whether the current
 * camera's frustum sees the tile and how far the camera is from it. Initialise starts a loop in
 * which SlowUpdate runs CheckTerrainInView every 0.5 seconds. Visible tiles get coarse or fine
 * terrain detail by distance, and grid objects show only while isTerrainGridActive is set.
 */
using UnityEngine;

public class TerrainCameraCulling : MonoBehaviour, IInitialise
{
    [SerializeField]
    TerrainUtilities terrainUtilities;
    [SerializeField]
    TerrainGridHandler terrainGridHandler;

    [SerializeField]
    int distInFront = 2048;
    [SerializeField]
    private int distBehind = 1024;

    [SerializeField]
    private float minViewport = -0.2f, maxViewport = 1.2f;

    [SerializeField]
    Camera currentCamera, mainCamera, photomodeCamera;

    /// <summary>
    /// Read on every culling pass; when false, grid objects stay hidden even for visible tiles.
    /// </summary>
    [HideInInspector]
    public bool isTerrainGridActive;

    public void ToggleCamera()
    {
        // Any camera other than mainCamera, photomodeCamera included, switches back to mainCamera.
        if(currentCamera == mainCamera)
        {
            currentCamera = photomodeCamera;
            return;
        }

        currentCamera = mainCamera;
    }
    private void SlowUpdate()
    {
        CheckTerrainInView();
        // Each run queues the next through Invoker with a 0.5 delay, so the check repeats for as
        // long as that chain continues.
        Invoker.InvokeDelayed(new Invokable(SlowUpdate), 0.5f);
    }

    private bool IsVisible(Bounds bounds, Camera camera)
    {
        // Rebuilds the frustum planes on every call; a box only partly inside the frustum counts
        // as visible.
        return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(camera), bounds);
    }

    public void CheckTerrainInView()
    {
        float distanceToTerrain;
        Bounds terrainBounds = default;

        for(int i = 0; i < terrainUtilities.terrainList.Count; i++)
        {
            // Example: a tile at (2048, y, 0) gets a box centred at (2560, 80, 512) that spans x
            // 2023 to 3097, y -176 to 336 and z -25 to 1049, whatever the tile's own height.
            terrainBounds.center = new Vector3(terrainUtilities.terrainList[i].gameObject.transform.position.x, 0f, terrainUtilities.terrainList[i].gameObject.transform.position.z) + new Vector3(512, 80, 512);
            terrainBounds.size = new Vector3(1024 + 50, 512, 1024 + 50);
            // ClosestPoint returns the camera position itself when the camera is inside the box,
            // so the distance is 0 there.
            distanceToTerrain = Vector3.Distance(terrainBounds.ClosestPoint(currentCamera.transform.position), currentCamera.transform.position);
            
            if (IsVisible(terrainBounds, currentCamera))
            {
                // Tiles at or beyond distInFront take this path and get heightmapPixelError 200, a
                // much coarser terrain mesh than the 5 that nearer visible tiles get.
                if (distanceToTerrain >= distInFront)
                {
                    // A far tile that is also at least distBehind away is hidden the same way as
                    // an unseen tile, and the loop moves on.
                    if(distanceToTerrain >= distBehind)
                    {
                        if (terrainUtilities.terrainList[i].gameObject.activeSelf)
                        {
                            terrainUtilities.terrainList[i].gameObject.SetActive(false);
                        }

                        if(isTerrainGridActive)
                        {
                            // gridTerrains is read with the same index as terrainList, so it needs
                            // at least as many entries.
                            terrainGridHandler.gridTerrains[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            terrainGridHandler.gridTerrains[i].gameObject.SetActive(false);
                        }

                        continue;
                    }

                    terrainUtilities.terrainList[i].heightmapPixelError = 200;
                    terrainUtilities.terrainList[i].basemapDistance = 0;
                    if (!terrainUtilities.terrainList[i].gameObject.activeSelf)
                    {
                        terrainUtilities.terrainList[i].gameObject.SetActive(true);
                    }

                    if (isTerrainGridActive)
                    {
                        terrainGridHandler.gridTerrains[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        terrainGridHandler.gridTerrains[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    terrainUtilities.terrainList[i].heightmapPixelError = 5;
                    terrainUtilities.terrainList[i].basemapDistance = 0;
                    if (!terrainUtilities.terrainList[i].gameObject.activeSelf)
                    {
                        terrainUtilities.terrainList[i].gameObject.SetActive(true);
                    }

                    if (isTerrainGridActive)
                    {
                        terrainGridHandler.gridTerrains[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        terrainGridHandler.gridTerrains[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (terrainUtilities.terrainList[i].gameObject.activeSelf)
                {
                    terrainUtilities.terrainList[i].gameObject.SetActive(false);
                }

                if (isTerrainGridActive)
                {
                    terrainGridHandler.gridTerrains[i].gameObject.SetActive(false);
                }
                else
                {
                    terrainGridHandler.gridTerrains[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Turns every tile off and then back on before the first culling check, then starts the
    /// 0.5-second SlowUpdate chain.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        for (int i = 0; i < terrainUtilities.terrainList.Count; i++)
        {
            terrainUtilities.terrainList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < terrainUtilities.terrainList.Count; i++)
        {
            terrainUtilities.terrainList[i].gameObject.SetActive(true);
        }

        Invoker.InvokeDelayed(new Invokable(SlowUpdate), 0.5f);
    }
}
