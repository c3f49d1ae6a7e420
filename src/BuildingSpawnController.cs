/*
 * Spawns test building instances at startup so exterior materials can be checked. Start picks one
 * of two modes by multiMaterialTesting: either each prefab in buildingModulesForTesting is cloned
 * numberOfBuildingsToSpawn times with one material per clone, or the single buildingModule is
 * cloned that many times with every material in usedMaterials applied to successive mesh slots.
 * Each clone is placed at a random position, and its materials are set through
 * SetMaterialOnBuildingExteriorMeshArray.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Testing Class for Multi Material Buildings
/// </summary>
public class BuildingSpawnController : MonoBehaviour
{
    [Header("Drag the building you want to test here")] [SerializeField]
    private List<BuildingModule> buildingModulesForTesting;

    [SerializeField] [Header("Drag test material here")]
    private List<Material> material;

    [SerializeField] private Material singleMaterial;
    [SerializeField] [Header("Set the number of test buildings you would like to spawn")]
    private int numberOfBuildingsToSpawn;

    [SerializeField] private bool isSingleMaterial;

    private BuildingModule building;

    //Test what happens when a building is made up of 3 different materials
    [Header("Sams Multi Material per Building Test")]
    public BuildingModule buildingModule;
    public List<Material> usedMaterials;
    public bool multiMaterialTesting;

    // Start is called before the first frame update
    private void Start()
    {
        //Spawn a row of each building, material combo
        //in a random location
        if(!multiMaterialTesting)
        {
            // When isSingleMaterial is off, prefab i is paired with material[i], so material needs
            // at least as many entries as buildingModulesForTesting.
            for (var i = 0; i < buildingModulesForTesting.Count; i++)
            {
                for (var j = 0; j < numberOfBuildingsToSpawn; j++)
                {
                    building = Instantiate(buildingModulesForTesting[i]);
                    // Random.Range with int arguments excludes the upper bound, so x falls in
                    // -200..199 and y and z fall in -100..99.
                    building.transform.position = new Vector3(Random.Range(-200, 200), Random.Range(-100, 100),
                        Random.Range(-100, 100));

                    if (isSingleMaterial)
                    {
                        building.SetMaterialOnBuildingExteriorMeshArray(singleMaterial, 0);
                    }
                    else
                    {
                        building.SetMaterialOnBuildingExteriorMeshArray(material[i], 0);
                    }
                }
            }
        }
        else
        {
            for (var j = 0; j < numberOfBuildingsToSpawn; j++)
            {
                building = Instantiate(buildingModule);
                building.transform.position = new Vector3(Random.Range(-200, 200), Random.Range(-100, 100),
                        Random.Range(-100, 100));

                // Material i goes to exterior slot i, so three materials fill slots 0, 1 and 2 of
                // the same clone.
                for(int i = 0; i < usedMaterials.Count; i++)
                {
                    building.SetMaterialOnBuildingExteriorMeshArray(usedMaterials[i], i); 
                }
            }
        }
    }
}
