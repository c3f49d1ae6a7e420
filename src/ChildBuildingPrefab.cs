using UnityEngine;

/// <summary>
/// The visual model of a building: its exterior meshes, animated parts, interior and the mesh the
/// crew navigation is built from.
/// </summary>
public class ChildBuildingPrefab : MonoBehaviour
{
    [Header("Animation")]
    public Animator animationController;

    [Header("Meshes")]
    public MeshRenderer[] exteriorMeshes;
    public Renderer[] animatedMeshes;

    [Tooltip("Height of the model, used to fill the construction shader from the ground up.")]
    public float height;

    [Header("Materials (Runtime)")]
    [HideInInspector]
    public Material[] buildingOriginalMaterials;

    [Header("Interior & Navigation")]
    public BuildingInterior buildingInterior;
    public MeshFilter navMeshFilter;

    /// <summary>
    /// Captures the materials currently on the first exterior mesh, so they can be put back on
    /// every exterior mesh after the construction or lens materials.
    /// </summary>
    public void SetBuildingOriginalMaterials()
    {
        if (exteriorMeshes == null || exteriorMeshes.Length == 0 || exteriorMeshes[0] == null)
        {
            return;
        }

        Material[] current = exteriorMeshes[0].sharedMaterials;
        buildingOriginalMaterials = new Material[current.Length];
        for (int i = 0; i < current.Length; i++)
        {
            buildingOriginalMaterials[i] = current[i];
        }
    }
}
