/*
 * Saves and restores a spline-built tunnel or power line piece and forwards selection and hover
 * events to its parent building's tunnel module. SaveData records the local position, each spline
 * point, the parent and power line building UIDs ("-1" when absent), the mesh collider state and
 * the mesh UV scale. LoadData rebuilds the points, resolves the parent by UID according to spline
 * type, reparents the object and registers its renderer with that parent, then sets the mesh
 * channel count the type needs.
 */
using System.Collections.Generic;
using UnityEngine;
using Dreamteck;
using Dreamteck.Splines;

public class TunnelSplineModule : MonoBehaviour, ISaveable
{
    public SplineType splineType;
    public BuildingModule parentBuildingModule;
    public BuildingModule parentPowerLineBuildingModule;

    public SplineComputer splineComputer;
    SerializableVector2 uvModifier;

    public SavableEntity savableEntity;

    public void OnSelect()
    {
        splineComputer.Rebuild(true);
        parentBuildingModule.tunnelModule.OnSelect();        
    }

    public void OnDeselect()
    {
        parentBuildingModule.tunnelModule.OnDeselect();
    }

    public void HoverEnter()
    {
        parentBuildingModule.tunnelModule.HoverEnter();
    }

    public void HoverExit()
    {
        parentBuildingModule.tunnelModule.HoverExit();
    }


    public object SaveData()
    {
        List<SerializableVector3> tempSplinePointPositions = new List<SerializableVector3>();

        for (int i = 0; i < splineComputer.pointCount; i++)
        {
            // Points are saved in index order, which LoadData relies on when it rebuilds them into
            // the same array positions.
            tempSplinePointPositions.Add((SerializableVector3)splineComputer.GetPointPosition(i));
        }

        string tempParentBuildingModuleUID;
        string tempParentPowerLineBuildingModuleUID;

        if (parentBuildingModule != null)
        {
            tempParentBuildingModuleUID = parentBuildingModule.savableEntity.uniqueID;
        }
        else
        {
            // A missing parent is saved as "-1", and LoadData only reparents when the lookup
            // returns a building.
            tempParentBuildingModuleUID = "-1";
        }

        if (parentPowerLineBuildingModule != null)
        {
            tempParentPowerLineBuildingModuleUID = parentPowerLineBuildingModule.savableEntity.uniqueID;
        }
        else
        {
            tempParentPowerLineBuildingModuleUID = "-1";
        }

        MeshCollider tempMeshCollider = GetComponent<MeshCollider>();
        // The collider state goes to the meshColliderEnabled field first and is copied from there
        // into the saved data; only the tunnel branch of LoadData restores it.
        meshColliderEnabled = tempMeshCollider.enabled;

        uvModifier = (SerializableVector2)splineComputer.GetComponent<SplineMesh>().uvScale;


        SavableEntityData currentData = new SavableEntityData()
        {
            splinePosition = (SerializableVector3)gameObject.transform.localPosition,
            splinePointPositions = tempSplinePointPositions,
            parentBuildingModuleUID = tempParentBuildingModuleUID,
            parentPowerLineBuildingModuleUID = tempParentPowerLineBuildingModuleUID,
            mcEnabled = meshColliderEnabled,
            uvModifier = uvModifier

        };

        return currentData;
    }

    public void LoadData(object loadData)
    {
        SavableEntityData currentLoadData = (SavableEntityData)loadData;
        
        gameObject.transform.localPosition = (Vector3)currentLoadData.splinePosition;

        SplinePoint[] tempPoints = new SplinePoint[currentLoadData.splinePointPositions.Count];

        for (int i = 0; i < currentLoadData.splinePointPositions.Count; i++)
        {
            SplinePoint tempPoint = new SplinePoint((Vector3)currentLoadData.splinePointPositions[i]);
            tempPoints[i] = tempPoint;
        }

        splineComputer.SetPoints(tempPoints);

        // Only tunnels look up their parent building here; for other types, parentBuildingModule
        // keeps whatever value it already had, and that value decides the next block.
        if (splineType == SplineType.Tunnel)
        {
            parentBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(currentLoadData.parentBuildingModuleUID);
        }
        
        MeshRenderer tempMeshRenderer = GetComponent<MeshRenderer>();

        // If the building has a tunnel module, the piece joins its spline and renderer lists;
        // otherwise the building takes the object through AddAdditionalTunnelPiece.
        if (parentBuildingModule != null)
        {
            gameObject.transform.SetParent(parentBuildingModule.buildingAssets.transform);
            if (parentBuildingModule.tunnelModule != null)
            {
                parentBuildingModule.tunnelModule.currentSplines.Add(gameObject);
                parentBuildingModule.tunnelModule.currentSplineMeshRenderers.Add(tempMeshRenderer);
            }
            else
            {
                parentBuildingModule.AddAdditionalTunnelPiece(gameObject);
            }      
        }

        GetComponent<Renderer>().staticShadowCaster = true;


        if (splineType == SplineType.Powerline)
        {
            parentPowerLineBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(currentLoadData.parentPowerLineBuildingModuleUID);

            if (parentPowerLineBuildingModule != null)
            {
                // This reparenting runs after the earlier one, so a power line ends up under its
                // power line building even if parentBuildingModule was also set.
                gameObject.transform.SetParent(parentPowerLineBuildingModule.transform);
                parentPowerLineBuildingModule.powerLineModule.powerLineMeshRenderers.Add(tempMeshRenderer);
            }

            // For power lines the channel count is one less than the point count, so 5 points give
            // 4, while a tunnel always uses 1 below.
            splineComputer.GetComponent<SplineMesh>().GetChannel(0).count = tempPoints.Length - 1;
        }
        else if (splineType == SplineType.Tunnel)
        {
            MeshCollider tempMeshCollider = GetComponent<MeshCollider>();
            tempMeshCollider.enabled = currentLoadData.mcEnabled;


            SplineMesh tempSplineMesh = splineComputer.GetComponent<SplineMesh>();
            tempSplineMesh.uvScale = (Vector2)currentLoadData.uvModifier;
            tempSplineMesh.GetChannel(0).count = 1;
            // Tunnels rebuild at once, so the restored points, UV scale and count take effect
            // before the method returns.
            splineComputer.RebuildImmediate();           
        }
        
    }

    bool meshColliderEnabled = true;

    /// <summary>
    /// Shape of one saved piece, written by SaveData and read by LoadData; mcEnabled holds the mesh
    /// collider state.
    /// </summary>
    [System.Serializable]
    public struct SavableEntityData
    {
        public SerializableVector3 splinePosition;
        public List<SerializableVector3> splinePointPositions;
        public string parentBuildingModuleUID;
        public string parentPowerLineBuildingModuleUID;
        public bool mcEnabled;
        public SerializableVector2 uvModifier;
    }
}
