using System;
using System.Collections.Generic;
using Example;
using UnityEngine;

/// <summary>
/// The game scene's hub (SceneReferenceController.SR) holding only the managers a test's job reaches,
/// joined as the scene joins them: each reference field to the one object of its type, blank views
/// where the code writes into the interface, the serializer's defaults everywhere.
/// </summary>
public static class TestScene
{
    /// <summary>A fresh engine with the hub and the given managers under one scene root.</summary>
    public static SceneReferenceController Hub(params Type[] managers)
    {
        TestWorld.Reset();
        GameObject scene = new GameObject("Scene");
        SceneReferenceController sr = scene.AddComponent<SceneReferenceController>();
        foreach (Type type in managers)
        {
            GameObject holder = new GameObject(type.Name);
            holder.transform.SetParent(scene.transform, false);
            Wiring.AddComponent(holder, type);
        }
        Wiring.Wire(new List<GameObject> { scene }, scene.transform, null, new HashSet<Type>(), false);
        if (sr.upgradeController != null)
        {
            // The upgrade controller's reset data: multipliers of 1 for every building type.
            sr.upgradeController.ResetModuleUpgrades();
            foreach (UpgradeController.ModuleUpgrades entry in sr.upgradeController.allModuleUpgrades)
            {
                Wiring.ApplySerializerDefaults(entry);
            }
        }
        return sr;
    }

    /// <summary>A new object with the component and the serializer's defaults.</summary>
    public static T Component<T>(string name) where T : Component
    {
        T component = TestWorld.Add<T>(name);
        Wiring.ApplySerializerDefaults(component);
        return component;
    }

    /// <summary>
    /// The alert pop-ups (MenuControllerNotification.AlertPanel): a UI style and the hub's object pool
    /// (SimpleObjectPooler, one of the given managers) with the alert prefab, one outcome panel and
    /// inventory per OutcomePanels.
    /// </summary>
    public static void Alerts()
    {
        GameAssets.Reset();
        UIStyle style = GameAssets.UIStyle;
        SimpleObjectPooler.Pool pool = new SimpleObjectPooler.Pool();
        pool.tag = "Notification";
        pool.objectToPool = GameSceneData.NotificationPrefab().gameObject;
        pool.amountToPool = 1;
        pool.shouldExpand = true;
        UnityEngine.Object.FindObjectOfType<SimpleObjectPooler>().itemsToPool.Add(pool);
    }
}
