using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Mods saved by the mod editor are loaded for the game, switched on or off by the save.</summary>
[Collection("Engine")]
public class ModLoaderTests
{
    [Fact]
    public void EditorSavedModsLoadWithTheirActiveFlag()
    {
        TestWorld.Reset();
        TextAssetGenerator editor = TestWorld.Add<TextAssetGenerator>("ModEditor");
        InputField modName = TestWorld.Add<InputField>("ModName");
        ModAsset asset = new ModAsset { modID = "4" };
        asset.buildingModule.requiredPower = 12.5f;
        TestWorld.Set(editor, "modNameInputField", modName);
        TestWorld.Set(editor, "modAsset", asset);
        modName.text = "DeepDrill";
        editor.SaveAsset();
        modName.text = "OldDome";
        asset.modID = "2";
        editor.SaveAsset();

        Game.current = new Game();
        Game.current.modActivationInfo = new ModActivationInfo(new List<Mod> { new Mod { modName = "OldDome", active = false } }, null);
        ModLoader loader = TestWorld.Add<ModLoader>("ModLoader");

        Assert.Equal(2, loader.buildingMods.Count);
        BuildingMod drill = loader.buildingMods[0];
        BuildingMod dome = loader.buildingMods[1];
        Assert.Equal(("DeepDrill", "4", true, 12.5f), (drill.modName, drill.prefabID, drill.active, drill.modAsset.buildingModule.requiredPower));
        Assert.Equal(("OldDome", "2", false), (dome.modName, dome.prefabID, dome.active));
    }
}
