using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>Saving the running game and loading it back into the scene.</summary>
[Collection("Engine")]
public class SaveLoadTests
{
    [Fact]
    public async Task SavedSceneStateComesBackAfterLoading()
    {
        TestWorld.Reset();
        // The persistent controller comes from the main menu; here only its save controller.
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        PersistantController persistantController = persistent.AddComponent<PersistantController>();
        SaveGameController saves = persistantController.saveGameController = persistent.AddComponent<SaveGameController>();
        TestWorld.Add<SceneReferenceController>("SceneReferenceController").persistantController = persistantController;
        DayCycleController days = TestWorld.Add<DayCycleController>("DayCycleController");
        SavableEntity entity = days.gameObject.AddComponent<SavableEntity>();
        entity.uniqueID = "DayCycleController";
        entity.isReadyToSave = true;
        entity.savableType = SavableType.Preinstantiated;
        days.CurrentNumberedDay = 12;
        Game.current = new Game { scaledPlayTime = 125f };
        string folder = Application.persistentDataPath + "/Saves";
        Directory.CreateDirectory(folder);

        await SaveLoadGame.CreateNewSaveAsync("Colony", Game.current, folder, false);
        days.CurrentNumberedDay = 1;
        Game.current = null;
        SaveLoadGame.LoadPreviousGame(folder + "/Colony");
        saves.LoadObjectData(SavableType.Preinstantiated);

        Assert.Equal(125f, Game.current.scaledPlayTime);
        Assert.Equal(12, days.CurrentNumberedDay);
    }
}
