using System;
using Example;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>A player's input given to the start's Host reaches the game: the mouse, key chords,
/// handlers pressed, hover, the menu's buttons and controls; a handler that throws is logged.</summary>
[Collection("Engine")]
public class HostInputTests : StartTest
{
    [Fact]
    public void InputInTheGameReachesIt()
    {
        NewGame();
        Assert.True(SceneReferenceController.SR.gameIntro.introOver, "Space skipped the intro");

        host.Handle("mouse 100 200");
        host.StepFrame();
        Assert.Equal(new Vector2(100f, 200f), InputSystemHost.ReadControl("<Mouse>/position"));
        Assert.Equal(Camera.main.ScreenPointToRay(new Vector3(100f, 200f, 0f)).direction, SceneReferenceController.SR.inputController.currentPrimaryRay.direction);

        // The developer chord: 9 and 0 go down in the same frame.
        host.Handle("key 9+0");
        host.StepFrame();
        Assert.Equal(10, SceneReferenceController.SR.timeController.currentTimeSpeed);
        host.Handle("press TimeController.SetTime 2");
        Assert.Equal(2, SceneReferenceController.SR.timeController.currentTimeSpeed);

        // The pointer rests on the light's build-menu item, then moves to the hub's: the light's
        // highlight goes off, the hub's comes on.
        host.Handle("hover BuildingSelectionBehaviour[buildingType=IncandescentLight]");
        host.Handle("hover BuildingSelectionBehaviour[buildingType=CentralHub]");
        Assert.False(((BuildingSelectionBehaviour)Host.Target("BuildingSelectionBehaviour[buildingType=IncandescentLight]")).buildingHighlightImageBackground.activeSelf);
        Assert.True(((BuildingSelectionBehaviour)Host.Target("BuildingSelectionBehaviour[buildingType=CentralHub]")).buildingHighlightImageBackground.activeSelf);

        host.Handle("key Escape");
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("UserReport"), 30), "Escape opened the pause menu");
        host.Handle("click UserReport");
        Assert.Equal(Unity.Cloud.UserReporting.UserReportingState.ShowingForm, SceneReferenceController.SR.persistantController.userReportingScript.State);
    }

    [Fact]
    public void SettingsFromTheMainMenuOpensTheLivePanelAndItsControlsWork()
    {
        host.Handle("click Settings");
        SettingsManager settings = UnityEngine.Object.FindObjectOfType<PersistantController>().settingsManager;
        Assert.True(settings.gameObject.activeInHierarchy, "the live settings panel is open");

        host.Handle("set masterVolumeSlider 0.1");
        float volume;
        settings.audioMixerGroup.audioMixer.GetFloat("MasterVolume", out volume);
        Assert.Equal(-20f, volume, 3);
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void AHandlerThatThrowsIsLoggedAndTheFramesGoOn()
    {
        Button broken = new GameObject("Broken").AddComponent<Button>();
        broken.onClick.AddListener(() => { throw new InvalidOperationException("broken handler"); });
        host.Handle("click Broken");
        Assert.Contains("broken handler", exceptions);

        int frame = host.Frame;
        host.Handle("click Settings");
        host.StepFrame();
        Assert.Equal(frame + 1, host.Frame);
        Assert.True(UnityEngine.Object.FindObjectOfType<PersistantController>().settingsManager.gameObject.activeInHierarchy);
    }
    [Fact]
    public void APlayerPlacesABuildingWithTheMouseSelectsItAndPressesItsPanelsButton()
    {
        NewGame();
        Assert.True(SceneReferenceController.SR.gameIntro.introOver, "Space skipped the intro");
        Vector3 hub = SceneReferenceController.SR.buildingManager.centralHubModule.transform.position;

        // The README's lines: the build menu's light, the pointer on the floor south of the hub, the
        // left button; the right button ends placing; the left button on the light's side; Power off.
        Lines("press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1", "mouse 960 420", "key Mouse0", "press MenuControllerClickableObject.OnClickPowerToggle false");

        BuildingModule light = Assert.Single(UnityEngine.Object.FindObjectsOfType<BuildingModule>(), x => x.buildingType == BuildingTypesEnum.IncandescentLight);
        Assert.Equal(new Vector3(hub.x, hub.y, hub.z - 48), light.transform.position);
        Assert.Same(light, SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule);
        Assert.True(light.buildingManuallyPoweredDown, "Power off reached the selected light");
        Assert.Equal(string.Empty, exceptions);
    }
}
