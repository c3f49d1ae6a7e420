/*
 * Builds the build menu and resource menu entries in Awake from the prefab manager's scriptable
 * object. Each building that is not excluded and has a building module gets a selection entry
 * under the parent of its category, wired to the menu controllers and to its own hover events.
 * Each ResourceType value gets one listing in enum order. Values without a resource prefab keep a
 * hidden listing, so listing i still matches resource i. The generated entries are kept in the two
 * public lists.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using UnityEngine;

/*
    This class can be found within the Base Canvas

    The MenuGenerator class builds the entries of the build menu and of the resource menu from
        the prefab manager's lists when the scene starts.

        The build menu gets one BuildingSelectionBehaviour per building that is not excluded from
        the building list, under the parent of its building category. The resource menu gets one
        ResourceListingBehaviour per resource type in ResourceType order, so listing i shows
        resource i; types without a resource prefab get a hidden listing to keep that order.
*/
public class MenuGenerator : MonoBehaviour
{
#region Variables
    // REFERENCE: MenuController.cs
    public MenuController menuController;
    public MenuControllerBuilding menuControllerBuilding;
    public MenuControllerResources menuControllerResources;

    [Header("Build Menu")]
    public GameObject buildingSelectionPrefab;
    [Tooltip("Parents of the building entries, by BuildingCategoryEnum.")]
    public List<Transform> buildingCategoryParents = new List<Transform>();
    public List<BuildingSelectionBehaviour> generatedBuildingSelectionBehaviourList = new List<BuildingSelectionBehaviour>();

    [Header("Resource Menu")]
    public GameObject resourceListingPrefab;
    public Transform resourceListingParent;
    public List<ResourceListingBehaviour> generatedResoureMenuListingBehaviourList = new List<ResourceListingBehaviour>();
#endregion

    private void Awake()
    {
        // Runs in Awake, so SceneReferenceController.SR and its prefab manager must already be
        // available at that point.
        GenerateBuildingMenu();
        GenerateResourceMenu();
    }

    private void GenerateBuildingMenu()
    {
        List<BuildingPrefab> buildings = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.buildings;

        for (int i = 0; i < buildings.Count; i++)
        {
            // Buildings without a module are skipped too, because the category, type and name key
            // below are read from it.
            if (buildings[i].excludeFromBuildingList || buildings[i].buildingModule == null)
            {
                continue;
            }

            BuildingModule buildingModule = buildings[i].buildingModule;
            Transform parent = buildingCategoryParents[(int)buildingModule.buildingCategory];

            BuildingSelectionBehaviour selection = Instantiate(buildingSelectionPrefab, parent).GetComponent<BuildingSelectionBehaviour>();
            // The key is built from the enum name, e.g. PowerLine gives "_PowerLineNameText".
            string nameKey = $"_{buildingModule.buildingType}NameText";

            selection.buildingType = buildingModule.buildingType;
            selection.buildingSelectionName = nameKey;
            // The name is localized now, and the localized text component, if there is one, is
            // given the same key.
            selection.buildingSelectionNameText.text = LocalizationManager.Localize(nameKey);
            if (selection.localizedText != null)
            {
                selection.localizedText.LocalizationKey = nameKey;
            }
            selection.buildingImage.sprite = buildings[i].buildingSelectionSprite;
            selection.menuhandler = menuController;
            selection.menuControllerBuilding = menuControllerBuilding;

            // selection is declared inside the loop body, so each lambda holds its own entry and
            // hover toggles only that entry.
            selection.PointerEnter.AddListener(eventData => selection.HoverFunctionality(true));
            selection.PointerExit.AddListener(eventData => selection.HoverFunctionality(false));

            generatedBuildingSelectionBehaviourList.Add(selection);
        }
    }

    private void GenerateResourceMenu()
    {
        PrefabManagerScriptableObject prefabs = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject;
        // The cast (ResourceType)i below treats the enum values as running from 0 to this count
        // minus one.
        int resourcesCount = Enum.GetNames(typeof(ResourceType)).Length;

        for (int i = 0; i < resourcesCount; i++)
        {
            ResourceListingBehaviour listing = Instantiate(resourceListingPrefab, resourceListingParent).GetComponent<ResourceListingBehaviour>();
            listing.menuControllerResources = menuControllerResources;
            generatedResoureMenuListingBehaviourList.Add(listing);

            // A negative index means the type has no resource prefab. Its listing is still added
            // but hidden, so the positions stay aligned.
            int prefabIndex = prefabs.GetResourceListIndex((ResourceType)i);
            if (prefabIndex < 0)
            {
                listing.gameObject.SetActive(false);
                continue;
            }

            // E.g. with five types and no prefab for type 2, listings 0 to 4 exist and listing 2
            // is inactive.
            ResourcePrefab resourcePrefab = prefabs.resourcePrefabs[prefabIndex];
            listing.resourceName = resourcePrefab.localizationKey;
            listing.resourceNameText.text = LocalizationManager.Localize(resourcePrefab.localizationKey);
            if (listing.localizedText != null)
            {
                listing.localizedText.LocalizationKey = resourcePrefab.localizationKey;
            }
            listing.resourceIcon.sprite = resourcePrefab.resourceSprite;

            // The tooltip localizes its text itself, so it is handed the key.
            menuControllerResources.SetResourceListingButtonPointerEvents(listing, resourcePrefab.localizationKey);
        }
    }
}
