using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The mod job from the start: a mod made in the editor is listed in the main menu, applied to
/// the building placed in a new game with its Lua hook running, and no longer once switched off; a
/// Lua callback it names for an area of effect runs on the area's scans.</summary>
[Collection("Engine")]
public class ModJobTests : StartTest
{
    // The modder's hook script waits in the mod's folder; without BuildingData.json it is no mod yet.
    public ModJobTests() : base(dataPath =>
    {
        Directory.CreateDirectory(dataPath + "/mods/DeepMod/Scripts");
        File.WriteAllText(dataPath + "/mods/DeepMod/Scripts/hooks.lua", "function PopulationConsumeFoodStart() print('DeepMod hook') end\n"
            + "function MessHallCrew(crew) messHallScans = (messHallScans or 0) + 1 end");
    })
    {
    }

    void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Handle(line);
            host.RunUntil(() => !host.Busy, 300);
            host.RunUntil(() => false, 30);
        }
    }

    float PlaceLightAndReadItsPower()
    {
        NewGame();
        Do("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1");
        host.RunUntil(() => false, 300);
        return SceneReferenceController.SR.buildingManager.buildingModules.Last(b => b.buildingType == BuildingTypesEnum.IncandescentLight).RequiredPower;
    }

    [Fact]
    public void AModMadeInTheEditorIsAppliedWithItsHookUntilSwitchedOff()
    {
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("ModEditor"), 300));
        Assert.Empty(UnityEngine.Object.FindObjectOfType<ModLoader>().mods);

        // The incandescent light (prefab 4) made to need 7 power, not its 1.
        Do("click ModEditor", "set buildingTypeDropdown 4", "set Value#6 7", "set modNameInputField DeepMod", "click SaveMod", "click BackToMenu");
        Assert.True(File.Exists(Application.persistentDataPath + "/mods/DeepMod/BuildingData.json"));
        Assert.Equal(7f, PlaceLightAndReadItsPower());
        // Its area of effect stays twice its 120 reach (the mod keeps the light's multiplier).
        Assert.Equal(240f, SceneReferenceController.SR.buildingManager.buildingModules.Last(b => b.buildingType == BuildingTypesEnum.IncandescentLight).objectAreaOfEffect.transform.localScale.x);
        Assert.Equal("DeepMod hook", LuaController.lua.GetLastLogEntry());

        Do("key Escape", "click ExitToMenu", "set DeepMod false");
        Assert.Equal(1f, PlaceLightAndReadItsPower());
        Assert.Equal(string.Empty, LuaController.lua.GetLastLogEntry());
    }

    [Fact]
    public void AnAreaOfEffectCallbackNamedByAModRunsOnEachScan()
    {
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("ModEditor"), 300));
        // The mess hall (prefab 9) has its area of effect report the crew in reach to the mod's MessHallCrew.
        Do("click ModEditor", "set buildingTypeDropdown 9", "set Value#13 MessHallCrew", "set modNameInputField DeepMod", "click SaveMod", "click BackToMenu");
        NewGame();
        Do("press BuildingSelectionBehaviour[buildingType=MessHall].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1");
        host.RunUntil(() => false, 120);
        Assert.NotNull(LuaController.lua.state.getObject("messHallScans"));
    }
}
