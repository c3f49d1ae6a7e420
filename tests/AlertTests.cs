/*
 * Checks that choosing a building the colony cannot afford raises an alert whose Invalid-outcome
 * panel shows the localized shortfall message, with the building's localized name appended as the
 * second text item.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AlertTests
{
    [Fact]
    public void ABuildMenuShortfallAlertShowsItsTextWithTheBuildingNameFilledIn()
    {
        SceneReferenceController sr = TestScene.Hub(typeof(BuildingManager), typeof(ResourceController), typeof(TechTreeController),
            typeof(PrefabManager), typeof(UpgradeController), typeof(MenuController), typeof(MenuControllerNotification),
            typeof(SimpleObjectPooler), typeof(GameAudioController));
        TestScene.Alerts();
        Assets.SimpleLocalization.LocalizationManager.Read();
        sr.prefabManager.prefabManagerScriptableObject = GameAssets.Prefabs;

        // A power line costs 6 steel; the colony has none.
        int types = System.Enum.GetValues(typeof(ResourceType)).Length;
        // Every building type gets a cost list with one zero per resource type, so only the power
        // line's steel entry set next can make a cost unmet.
        sr.buildingManager.buildingCostList = Enumerable.Range(0, System.Enum.GetValues(typeof(BuildingTypesEnum)).Length)
            .Select(i => new List<int>(new int[types])).ToList();
        sr.buildingManager.buildingCostList[(int)BuildingTypesEnum.PowerLine][(int)ResourceType.Steel] = 6;
        // Stocks hold one zero for every resource type, so the 6 steel cannot be paid and
        // SetSpawnBuilding has to take the shortfall path.
        sr.resourceController.allResources = new System.Collections.ObjectModel.ObservableCollection<float>(new float[types]);

        BuildingSelectionBehaviour item = TestScene.Component<BuildingSelectionBehaviour>("Power line");
        item.buildingType = BuildingTypesEnum.PowerLine;
        item.objectToSpawn = GameAssets.Prefabs.buildings[0].gameObject;
        item.SetSpawnBuilding();

        // The alert is found as a NotificationUIItem under the alert panel's content parent, so
        // the test relies on TestScene.Alerts having built that panel.
        NotificationUIItem alert = sr.menuController.menuControllerAlerts.notificationContentParent.GetComponentInChildren<NotificationUIItem>();
        // The alert's outcomePanelInventories array is indexed by OutcomePanels.Invalid to reach
        // the panel that shows the failure text.
        InventoryItem panel = ((InventoryItem[])GameAssets.GetField(alert, "outcomePanelInventories"))[(int)OutcomePanels.Invalid];
        Assert.Equal("Not enough resources for building: "
            + Assets.SimpleLocalization.LocalizationManager.Localize("_PowerLineNameText"), panel.textItemsTMP[1].text);
    }
}
