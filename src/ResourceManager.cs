/*
 * Keeps the scene's resources, a lit subset of them and the mining relay buildings in observable
 * collections. It also tears a resource down across the systems that reference it. Initialise
 * subscribes to resourceList so that removed resources have their tag functions unsubscribed.
 * UpdateLitResources syncs the lit subset with each resource's Lit flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using UnityEngine;
using SYLALIA.Buildings;

public class ResourceManager : MonoBehaviour, IInitialise, ISaveable
{
    public ObservableCollection<Resource> resourceList = new();

    public ObservableCollection<Resource> litResources = new();

    public ObservableCollection<BuildingModule> miningRelayBuildingModules = new();

    private void ResourceListChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        var newItems = args.NewItems;
        var oldItems = args.OldItems;

        if (newItems != null)
        {
            for (var i = 0; i < newItems.Count; i++)
            {
                var resource = (Resource)newItems[i];
            }
        }

        // Every resource removed from resourceList, including through DestroyResource, has its tag
        // functions unsubscribed.
        if (oldItems != null)
        {
            for (var i = 0; i < oldItems.Count; i++)
            {
                var resource = (Resource)oldItems[i];

                resource.UnsubscribeTagFunctions();
            }
        }
    }

    public ObservableCollection<Resource> GetLitResources()
    {
        return litResources;
    }


    //Checks if a resource is lit, if it is but not in the litResources colleciton, it is added
    //if not lit, but in the collection, removed
    public void UpdateLitResources()
    {
        for (var i = 0; i < SceneReferenceController.SR.resourceManager.resourceList.Count; i++)
        {
            if (SceneReferenceController.SR.resourceManager.resourceList[i].Lit)
            {
                // The Contains checks keep litResources free of duplicates and avoid raising
                // change events for resources already in the right state.
                if (!litResources.Contains(SceneReferenceController.SR.resourceManager.resourceList[i]))
                {
                    litResources.Add(SceneReferenceController.SR.resourceManager.resourceList[i]);
                }
            }
            else
            {
                if (litResources.Contains(SceneReferenceController.SR.resourceManager.resourceList[i]))
                {
                    litResources.Remove(SceneReferenceController.SR.resourceManager.resourceList[i]);
                }
            }
        }
    }

    public void DestroyResource(Resource resourceToDestroy)
    {
        // The Footprint is read before teardown; when it is absent, the terrain reset below falls
        // back to an 8-unit box.
        var footprint = resourceToDestroy.GetComponent<Footprint>();

        // ToList snapshots let listings be removed from the live collections while they are being
        // iterated.
        foreach (var miningRelayBuilding in SceneReferenceController.SR.resourceManager.miningRelayBuildingModules
                     .ToList())
        {
            foreach (var subRelay in miningRelayBuilding.miningRelayModule.miningRelayListings.ToList())
            {
                if (subRelay.resource == resourceToDestroy)
                {
                    miningRelayBuilding.miningRelayModule.miningRelayListings.Remove(subRelay);
                }
            }
        }

        for (var j = 0; j < SceneReferenceController.SR.resourceManager.miningRelayBuildingModules.Count; j++)
        {
            SceneReferenceController.SR.resourceManager.miningRelayBuildingModules[j].miningRelayModule
                .inRangeResources.Remove(resourceToDestroy);
        }

        // Status tags are cleared before removal from resourceList, whose change handler then
        // unsubscribes the tag functions.
        resourceToDestroy.RemoveAllStatusTags();
        SceneReferenceController.SR.resourceManager.resourceList.Remove(resourceToDestroy);
        litResources.Remove(resourceToDestroy);
        SceneReferenceController.SR.sonarTowerManager.scannedResources.Remove(resourceToDestroy);

        // Resets the grid squares under the footprint bounds, or an 8-unit cube centred on the
        // resource, to the valid main colour with the default seeker tag.
        SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquares(
            resourceToDestroy.gameObject,
            footprint != null
                ? footprint.footprintPlaneMeshCollider.bounds
                : new Bounds(resourceToDestroy.transform.position, Vector3.one * 8),
            SceneReferenceController.SR.objectPlacement.terrainGridHandler.validMainGridColour,
            SeekerTag.Default, true, 0, null, footprint);

        // Unity destroys the GameObject at the end of the frame, after the steps above.
        Destroy(resourceToDestroy.gameObject);
    }

    public void Initialise(bool isLoaded)
    {
        // Because the subscription is made here, removals made before Initialise trigger no
        // unsubscribe.
        resourceList.CollectionChanged += ResourceListChanged;
    }

    public object SaveData()
    {
        return null;
    }

    public void LoadData(object loadData)
    {
    }
}
