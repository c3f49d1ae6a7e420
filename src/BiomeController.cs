/*
 * Keeps the world's generated biomes in one list and answers spatial questions about them: which
 * biome holds or lies nearest to a point, which overlap a radius, and which terrain data and trees
 * belong to a terrain. SetUpBiomes empties the lists before generation fills them. Initialise has
 * each biome gather and total its resources, and SpawnExpeditionDestintationObjectsForBiomes gives
 * each biome a scene object registered with the exploration manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.LookDev;
using System.Linq;
using UnityEngine.Events;

public class BiomeController : MonoBehaviour, IInitialise
{
    public List<Vector2> biomePositions;
    public List<Biome> generatedBiomes;

    public Biome defaultBiome;

    public HabitatSpawnOverride starterBiomeHabitatOverride;

    [SerializeField]
    private GameObject newBiomeExpeditionDestinationGameobject;

    /// <summary>
    /// Raised only on a biome's first discovery through CheckDiscoverBiome, never for defaultBiome;
    /// the biome is passed as both sender and argument.
    /// </summary>
    public event EventHandler<Biome> OnDiscoverNewBiome;

    public void SetUpBiomes(int size)
    {
        // Replaces both lists with new empty ones whose capacity is size, so any biomes held
        // before are dropped; this must run before generation adds to them.
        biomePositions = new List<Vector2>(size);
        generatedBiomes = new List<Biome>(size);
    }

    public void SpawnExpeditionDestintationObjectsForBiomes()
    {
        // Each call spawns a fresh destination object per biome and registers it again, so calling
        // twice leaves two objects per biome, with gameObjectReference pointing at the newer one.
        for (int i = 0; i < generatedBiomes.Count; i++)
        {
            GameObject expeditionDestination = Instantiate(newBiomeExpeditionDestinationGameobject);

            generatedBiomes[i].gameObjectReference = expeditionDestination;

            expeditionDestination.transform.SetParent(SceneReferenceController.SR.objectPlacement.resourceSceneParentTransform);
            expeditionDestination.transform.position = generatedBiomes[i].Position;

            ExpeditionObject expedition = expeditionDestination.GetComponent<ExpeditionObject>();

            expedition.destinationBiomeGameObject = expeditionDestination;
            expedition.destinationBiomeScriptableObject = generatedBiomes[i];
            expedition.Initialize();

            SceneReferenceController.SR.explorationManager.expeditionObjects.Add(expedition);
        }
    }

    public void CheckDiscoverBiome(Biome discoveredBiome)
    {
        if (!discoveredBiome.BiomeDiscovered)
        {
            discoveredBiome.BiomeDiscovered = true;

            if (!discoveredBiome.Equals(defaultBiome))
            {
                OnDiscoverNewBiome?.Invoke(discoveredBiome, discoveredBiome);
            }
        }
    }

    public Biome GetNearestBiome(Vector3 position, float minDistanceThreshold, Func<Biome, bool> filter = null)
    {
        return generatedBiomes[GetNearestBiomeIndex(position, minDistanceThreshold, filter)];
    }

    public int GetNearestBiomeIndex(Vector3 targetPosition, float minDistanceThreshold = 200f, Func<Biome, bool> filter = null)
    {
        // A biome whose bounds contain the point wins at once, in list order, if it passes filter.
        // Otherwise the nearest centre under minDistanceThreshold wins, and -1 means none
        // qualified. Example: for target (0,0,0) and biomes centred at (150,0,0) and (80,0,300),
        // neither containing it, the distances are 150 and about 310.5, so index 0 is returned
        // with the default threshold of 200.
        float closestDistance = 99999;
        int closestBiomeIndex = -1;

        for (int i = 0; i < generatedBiomes.Count; i++)
        {
            if (generatedBiomes[i].bounds.Contains(targetPosition))
            {
                if (filter != null)
                {
                    if (filter(generatedBiomes[i]))
                    {
                        return i;
                    }
                }
                else
                {
                    return i;
                }
            }

            float xDist = Mathf.Abs(targetPosition.x - generatedBiomes[i].Position.x);
            float zDist = Mathf.Abs(targetPosition.z - generatedBiomes[i].Position.z);
            // Height is ignored; only x and z enter the distance.
            float dist = Vector2.Distance(new Vector2(targetPosition.x, targetPosition.z), new Vector2(generatedBiomes[i].Position.x, generatedBiomes[i].Position.z));

            if (dist < closestDistance && dist < minDistanceThreshold)
            {
                if (filter != null)
                {
                    if (filter(generatedBiomes[i]))
                    {
                        closestDistance = dist;
                        closestBiomeIndex = i;
                    }
                }
                else
                {
                    closestDistance = dist;
                    closestBiomeIndex = i;
                }
            }
        }

        return closestBiomeIndex;
    }

    public List<Biome> GetAllBiomesInRange(Vector3 origin, float radius)
    {
        List<Biome> biomesInRange = new List<Biome>(0);

        // The box reaches radius in each horizontal direction but only radius/2 above and below
        // origin; for example, radius 50 gives extents 50, 25, 50.
        Bounds radialBounds = new Bounds(origin, new Vector3(radius * 2f, radius, radius * 2f));

        for (int i = 0; i < generatedBiomes.Count; i++)
        {
            if (generatedBiomes[i].bounds.Contains(origin) || generatedBiomes[i].bounds.Intersects(radialBounds))
            {
                biomesInRange.Add(generatedBiomes[i]);
            }
        }

        return biomesInRange;
    }

    public void SetBuildingBiomeEffects(BuildingModule buildingModule, int biomeIndex)
    {
    }

    public List<ObjectTerrainData> GetAllAffectedTerrainData(Terrain t)
    {
        List<ObjectTerrainData> affectedObjTDs = new List<ObjectTerrainData>(0);
        for (int i = 0; i < generatedBiomes.Count; i++)
        {
            affectedObjTDs.AddRange(generatedBiomes[i].objectTerrainDatas.Where(x => x.terrain.Equals(t)));
        }
        return affectedObjTDs;
    }

    public List<Biome> GetBiomesAffectingTerrain(Terrain t)
    {
        List<Biome> affectedBiomes = new List<Biome>(0);
        for (int i = 0; i < generatedBiomes.Count; i++)
        {
            for (int j = 0; j < generatedBiomes[i].objectTerrainDatas.Count; j++)
            {
                // A biome is added once for each of its terrain data entries on t, so the result
                // can hold the same biome more than once.
                if (generatedBiomes[i].objectTerrainDatas[j].terrain.Equals(t))
                {
                    affectedBiomes.Add(generatedBiomes[i]);
                }
            }
        }

        return affectedBiomes;
    }

    public List<TreeInstance> GetAllTreesOnTerrain(Terrain t)
    {
        List<TreeInstance> trees = new List<TreeInstance>(0);
        for (int i = 0; i < generatedBiomes.Count; i++)
        {
            for (int j = 0; j < generatedBiomes[i].trees.Count; j++)
            {
                // Tree groups are matched by terrain name rather than by reference, so terrains
                // that share a name pool their trees.
                if (generatedBiomes[i].trees[j].terrainName.Equals(t.name))
                {
                    trees.AddRange(generatedBiomes[i].trees[j].trees);
                }
            }
        }
        return trees;
    }

    public void Initialise(bool isLoaded)
    {
        for (int i = 0; i < generatedBiomes.Count; i++)
        {
            // For each biome, resources are gathered before they are totalled.
            generatedBiomes[i].GetAllResourcesInBiome();
            generatedBiomes[i].CalculateTotalResources();
        }
    }
}
