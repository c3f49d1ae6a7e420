/*
 * Drives interactive path drawing through the active IPathBuilder. While isDrawingPath is set,
 * LateUpdate moves the builder's end transform to the grid cell under the cursor. It asks the
 * builder to rebuild the path whenever that cell changes and hands hovered building modules to the
 * builder. RecalculatePath passes ValidatePass as the builder's completion callback.
 * CancelDrawingPath lets the builder cancel, optionally spawning the selected prefab again
 * afterwards.
 */
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using Unity.Mathematics;

public class PathController : MonoBehaviour
{
    [Header("Path Controller References")]
    [HideInInspector]
    public IPathBuilder activePathBuilder;

    [Header("General References")]
    public InputController inputController;
    public ClickController clickController;
    public BuildingManager buildingManager;
    public TerrainUtilities terrainNoiseMachine;
    public ObjectPlacement objectPlacement;
    public LensController lensController;
    public AreaLightManager areaLightManager;

    public SimpleObjectPooler tunnelObjectPooler;

    [Header("Powerline Object Parent")]
    public Transform powerlinesParent;

    [HideInInspector]
    public int startingOctFace;
    public TunnelConnection startingConnection;

    public bool overrideHitFace;
    public int hitFaceOverride;

    private int _hitOctFace;

    /// <summary>
    /// When overrideHitFace is on, reads return hitFaceOverride while writes still update the
    /// stored face, which is returned again once the override is off.
    /// </summary>
    [HideInInspector]
    public int hitOctFace
    {
        get
        {
            if (overrideHitFace)
            {
                return hitFaceOverride;
            }

            return _hitOctFace;
        }
        set
        {
            _hitOctFace = value;
        }
    }

    public TunnelConnection hitConnection;
    
    [HideInInspector]
    public bool isDrawingPath = false;
    [HideInInspector]
    public PathType pathType;
    [HideInInspector]
    public float initialHeightDiff;
    [HideInInspector]
    public Vector3 originalMousePosition; // Used to determine bool for Mouse moved or not

    [HideInInspector]
    public TunnelModule currentTunnelModule;

    [HideInInspector]
    public PowerLineModule currentPowerLineModule;

    [Header("Validation")]
    [HideInInspector]
    public bool currentPathValid = true;

    public Material tunnelMaterial;

    [Header("Layers")]
    public LayerMask buildingVolumeLayerMask;
    public LayerMask buildingVolumeAndTunnelLayerMask;
    public LayerMask clickableObjectAndBuildingVolumeLayerMask;
    public LayerMask terrainLayerMask;

    [Header("Raycast Building")]
    [HideInInspector]
    public BuildingModule connectionOriginBuilding;

    [HideInInspector]
    public RaycastHit buildingVolumeRaycastHit;

    [Header("Calculate path variables")]
    public float junctionAngleLimit;

    /* 
    Each frame, if we are drawing a path: update its endpoints to match our mouse
    position and verify path connectivity and valid origin 
    */
    public void LateUpdate()
    {
        if (isDrawingPath && activePathBuilder != null)
        {
            // Validity is reset to true each frame before the builder's validation callback reads
            // it.
            currentPathValid = true;

            Vector3 mp = originalMousePosition;

            if (clickController.raycastHitTerrain.collider)
            {
                mp = clickController.raycastHitTerrain.point;

                Vector3 snappedPosition = objectPlacement.SnapToPositionWithOffset(mp, new Vector2(0f, 0f));

                // Adds half a grid space to the snapped x and z; for example, a grid size of 10
                // turns a snapped x of 20 into 25.
                mp.x = snappedPosition.x + (objectPlacement.GridSpaceSize / 2f);
                mp.z = snappedPosition.z + (objectPlacement.GridSpaceSize / 2f);

                activePathBuilder.PathEndTransform.position = mp;
            }

            // Mouse has moved since last saving of our mp, recalculate our path as it has been updated
            if (!originalMousePosition.Equals(new Vector3(mp.x, 0f, mp.z)))
            {
                // Stored with y at 0 so only horizontal movement triggers a rebuild.
                originalMousePosition = new Vector3(mp.x, 0f, mp.z);
                RecalculatePath();

                lensController.ResetAllTCMarkers(activePathBuilder.PathStartTransform.position.y);
            }

            if (clickController.hoveredBuildingModule != null && originalMousePosition.Equals(new Vector3(mp.x, 0f, mp.z)))
            {
                // A hovered building is handed to the builder every frame it stays hovered.
                ObjectPlacement.selectedTransform = clickController.hoveredBuildingModule.transform;
                activePathBuilder.OnBuildingHit(clickController.hoveredBuildingModule);
            }
            else
            {
                if (ObjectPlacement.selectedTransform != null)
                {
                    // Once the hover ends, the path is rebuilt once before selectedTransform is
                    // cleared.
                    RecalculatePath();
                }

                ObjectPlacement.selectedTransform = null;
            }

            if (Input.GetKeyUp(KeyCode.G) && activePathBuilder != null)
            {
                // G key releases are forwarded to the builder while drawing.
                activePathBuilder.KeyPress(KeyCode.G);
            }
        }
    }

    // Validate our new path, set indicators accordingly
    private void ValidatePass()
    {
        // Runs as the completion callback of UpdatePath, passing this frame's validity and the
        // origin building.
        activePathBuilder.Validate(false, currentPathValid, connectionOriginBuilding);
    }

    public void RecalculatePath()
    {
        if (activePathBuilder != null)
        {
            activePathBuilder.UpdatePath(ValidatePass);
        }
    }

    // Cancel drawing path, reset variables to their defaults
    public void CancelDrawingPath(bool spawnNewPath)
    {
        // Does nothing when no builder is active.
        if (activePathBuilder != null)
        {
            if (spawnNewPath)
            {
                // The spawn runs inside the builder's cancel callback, so it happens only when the
                // builder invokes it.
                activePathBuilder.CancelPath(() =>
                {
                    objectPlacement.SpawnGameObject(objectPlacement.indexOfSelectedObjectInPrefabManagerList);
                });
            }
            else
            {
                activePathBuilder.CancelPath(null);
            }
        }
    }
}
