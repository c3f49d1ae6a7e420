/*
 * Tests that start the program through a Host, drive it with command lines such as "click X", "key
 * Y", "press Type.Method arg" and "set name value", play frames until a condition holds, and then
 * check game state reached through SceneReferenceController.SR and Object.Find. Start builds a
 * host on the main menu, NewGame takes it into a running game, and Key and Field are small helpers
 * the tests share. The tests share static state: SR, Time.timeScale, the data folder,
 * RebindController.inputManager, LocalizationManager.Language and Program.PatchServer. Each test
 * therefore ends with EngineHost.Reset(), and the "Engine" collection runs the tests one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Assets.SimpleLocalization;
using Example;
using Scripts.Developer.DeveloperConsole;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The menus and the game's flow from the start: new game, pause, exit to the menu, time control,
/// saves, settings, language, the developer console, the camera and photo mode, bug reports and
/// the patch download.
/// </summary>
[Collection("Engine")]
public class FlowTests
{
    /// <summary>The program as example/ starts it, on the main menu, with a fresh data folder.</summary>
    private static Host Start(HostOptions options = null)
    {
        // The reset comes before the host is built, so the new program sees a fresh data folder
        // and none of the world a previous test left behind.
        TestWorld.Reset();
        // A new program: the input manager the rebindings live in is made afresh.
        RebindController.inputManager = null;
        // A null argument means default options. Only the developer-console test passes its own
        // options, with DeveloperMode switched off.
        Host host = new Host(options ?? new HostOptions());
        host.Start();
        // RunUntil plays at most the given number of frames and returns false if the condition
        // never held. The assert turns that into a failure with the quoted message. A "NewGame"
        // button among the shown buttons is how every test recognises the main menu.
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up");
        return host;
    }

    /// <summary>Clicks NewGame and plays until the game loop runs and the intro is over.</summary>
    private static void NewGame(Host host)
    {
        // A frame budget of 300 covers both the scene load and the intro.
        host.Handle("click NewGame");
        Assert.True(host.RunUntil(() =>
        {
            // FindObjectOfType returns null until the game scene's controller exists, so the null
            // check must come first. Waiting for introOver as well means later input reaches the
            // game and not the intro.
            GameController game = Object.FindObjectOfType<GameController>();
            return game != null && game.isGameLoopReady && game.gameIntro.introOver;
        }, 300), "the game loop runs");
    }

    /// <summary>Presses a key for one frame and plays the frame after it.</summary>
    private static void Key(Host host, string key)
    {
        // Tests that assert straight after Key rely on these two frames: one in which the press is
        // read, and one in which its effects land.
        host.Handle("key " + key);
        host.StepFrame();
        host.StepFrame();
    }

    private static T Field<T>(object target, string name)
    {
        // Private fields declared on a base class are not found this way. If no field matches,
        // GetField returns null and GetValue throws. A field of another type makes the cast throw.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void ASecondNewGameAfterExitToMenuPausesOnEscape()
    {
        Host host = Start();
        NewGame(host);
        MenuControllerGameStart menu = SceneReferenceController.SR.menuControllerGameStart;
        Key(host, "Escape");
        Assert.True(host.RunUntil(() => menu.gamePaused && menu.sharedMenu.activeSelf, 30), "the first game paused");
        host.Handle("click ExitToMenu");
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "back on the main menu");

        NewGame(host);
        // The menu object was captured during the first game. This check shows that, after the
        // second NewGame, it points to the new game's menu controller, so Escape in the second
        // game reaches the live menu.
        Assert.Same(SceneReferenceController.SR.menuController, menu.menuController);
        Key(host, "Escape");
        Assert.True(host.RunUntil(() => menu.gamePaused && menu.sharedMenu.activeSelf, 30), "the second game paused");
        // A paused game runs with a time scale of 0.
        Assert.Equal(0f, Time.timeScale);

        host.Handle("click Exit");
        // Exit on the pause menu only records a quit request here. Reset clears it so later tests
        // do not see it.
        Assert.True(EngineHost.QuitRequested);
        EngineHost.Reset();
    }

    [Fact]
    public void TimeKeysSetTheSpeedAndTheSpeedButtonsHighlightIt()
    {
        Host host = Start();
        NewGame(host);

        // The sequence is traced through the time scale: Alpha2 gives 2, Equals raises it to 4,
        // Minus brings it back to 2, and Space stops time at 0.
        Key(host, "Alpha2");
        Assert.Equal(2f, Time.timeScale);
        Key(host, "Equals");
        Assert.Equal(4f, Time.timeScale);
        Key(host, "Minus");
        Assert.Equal(2f, Time.timeScale);
        Key(host, "Space");
        Assert.Equal(0f, Time.timeScale);

        // The pause menu's speed buttons: SetSpeed, then CheckTimeHighlight.
        Key(host, "Escape");
        // Busy being false after the click is taken to mean the command found the button and
        // finished. The button then sets currentTimeSpeed to 1.
        host.Handle("click SpeedButton1");
        Assert.False(host.Busy, "the pause menu shows its speed buttons");
        Assert.Equal(1, SceneReferenceController.SR.timeController.currentTimeSpeed);
        // The highlight list is read by reflection and indexed by speed. SpeedButton1 should light
        // entry 1 and leave entry 0 dark.
        List<GameObject> highlights = Field<List<GameObject>>(SceneReferenceController.SR.menuController.menuControllerPause, "buttonSelectedList");
        Assert.True(highlights[1].activeSelf);
        Assert.False(highlights[0].activeSelf);
        EngineHost.Reset();
    }

    [Fact]
    public void SavesMadeOverwrittenAndDeletedFromTheSaveMenu()
    {
        Host host = Start();
        NewGame(host);
        // A condition that never holds makes RunUntil play its whole budget, here 30 frames, as a
        // plain wait.
        host.RunUntil(() => false, 30);
        Assert.True(Game.current.unscaledPlayTime > 0f, "play time counts");
        string folder = Application.persistentDataPath + "/Saves";
        Key(host, "F5");
        // Assert.Single proves the quick save is the folder's only file. The Substring drops the
        // folder path and its separator before the name is compared.
        Assert.StartsWith(SaveGameController.QUICKSAVENAME, Assert.Single(Directory.GetFiles(folder)).Substring(folder.Length + 1));
        // The quick save is removed so that the menu saves below are counted from an empty folder.
        File.Delete(Directory.GetFiles(folder)[0]);

        // "set SaveName" without a value leaves the name empty, and confirming it writes no file.
        // The check below confirms the folder is still empty.
        foreach (string line in new[] { "key Escape", "click SaveMenu", "click NewSave", "set SaveName", "click Confirm" })
        {
            host.Handle(line);
            host.RunUntil(() => !host.Busy, 60);
        }
        Assert.Empty(Directory.GetFiles(folder));
        // After Back, SaveMenu is reopened so the save list is rebuilt with both new saves.
        foreach (string line in new[] { "click NewSave", "set SaveName Colony", "click Confirm", "click NewSave", "set SaveName Second", "click Confirm", "click Back", "click SaveMenu" })
        {
            host.Handle(line);
            host.RunUntil(() => !host.Busy, 60);
        }
        // Directory.GetFiles gives no fixed order, so the names are sorted. Each file is named
        // exactly after its save, with no extension.
        Assert.Equal(new[] { "Colony", "Second" }, Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName).OrderBy(name => name));

        // The newest save is the list's first: overwritten without typing, it keeps its name, then it is deleted.
        foreach (string line in new[] { "click SavedGame", "click Overwrite", "click Confirm" })
        {
            host.Handle(line);
            host.RunUntil(() => !host.Busy, 60);
        }
        // Overwriting leaves the same two file names, so no file was added or renamed.
        Assert.Equal(new[] { "Colony", "Second" }, Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName).OrderBy(name => name));
        foreach (string line in new[] { "click SavedGame", "click DeleteSave", "click Confirm" })
        {
            host.Handle(line);
            host.RunUntil(() => !host.Busy, 60);
        }
        // Only "Colony" remains. This shows that the list's first entry, the one clicked, was
        // "Second".
        Assert.Equal(new[] { "Colony" }, Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName));

        // Loaded from the menu, the save closes it: Escape then shows the pause buttons, not the save menu.
        GameController before = Object.FindObjectOfType<GameController>();
        // The extra frame after each line gives the load time to begin before the next click.
        foreach (string line in new[] { "click Back", "click SaveMenu", "click SavedGame", "click LoadSave" })
        {
            host.Handle(line);
            host.RunUntil(() => !host.Busy, 60);
            host.StepFrame();
        }
        Assert.True(host.RunUntil(() =>
        {
            GameController game = Object.FindObjectOfType<GameController>();
            // A loaded save brings a new GameController, so comparing with the one from before
            // keeps the old controller's ready flag from passing the wait.
            return game != null && game != before && game.isGameLoopReady;
        }, 600), "the save loads");
        Key(host, "Escape");
        // ReturnToGame among the buttons means Escape opened the pause buttons and not the save
        // menu still left open.
        Assert.Contains("ReturnToGame", Host.ButtonNames());
        host.Handle("click SaveMenu");
        host.RunUntil(() => !host.Busy, 60);
        foreach (string line in new[] { "click DeleteAllSaves", "click Confirm" })
        {
            host.Handle(line);
            host.RunUntil(() => !host.Busy, 60);
        }
        // Delete all saves empties the whole folder, including "Colony".
        Assert.Empty(Directory.GetFiles(folder));
        EngineHost.Reset();
    }

    [Fact]
    public void AQuickSaveContinuedFromTheMenuRestoresTheColony()
    {
        Host host = Start();
        host.Handle("click Continue");
        // The assert expects false: with no save present, 60 frames pass without any game
        // controller appearing.
        Assert.False(host.RunUntil(() => Object.FindObjectOfType<GameController>() != null, 60), "Continue with no save stays on the menu");
        NewGame(host);
        foreach (string line in new[] { "press BuildingSelectionBehaviour[buildingType=IncandescentLight].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1" })
        {
            host.Handle(line);
            // Each placement line is given 30 frames before the next one is sent.
            host.RunUntil(() => false, 30);
        }
        // Another 300 frames pass before the colony's state is recorded for comparison after the
        // load.
        host.RunUntil(() => false, 300);
        SceneReferenceController sr = SceneReferenceController.SR;
        int buildings = Object.FindObjectsOfType<BuildingModule>().Length;
        Assert.True(buildings > 1, "the light was placed");
        int day = sr.dayCycleController.CurrentNumberedDay;
        double clock = sr.dayCycleController.currentTimeDouble;
        List<string> crew = new List<string>();
        foreach (Crew member in sr.crewManager.allCrew)
        {
            crew.Add(member.crewFirstName + " " + member.crewLastName);
        }
        List<float> stock = new List<float>(sr.resourceController.allResources);
        // seedX is read by reflection. An equal value after the load shows the terrain was rebuilt
        // from the same seed.
        float seed = Field<float>(Object.FindObjectOfType<TerrainGenerator3>(), "seedX");
        int deposits = Object.FindObjectsOfType<Resource>().Length;
        // The floor's height across the 4096-unit square, the biomes, the hub, the expedition objects, the drones.
        float[] floor = SceneStartTests.Floor();
        Vector3[] biomes = sr.biomeController.generatedBiomes.Select(x => x.bounds.center).ToArray();
        Vector3 hub = sr.buildingManager.centralHubModule.transform.position;
        int expeditionObjects = sr.explorationManager.expeditionObjects.Count;
        int drones = Object.FindObjectsOfType<ControllableUnit>().Length;

        // Escape and ExitToMenu are sent straight after the quick save without extra frames, so
        // the save must be written within Key's two frames.
        Key(host, "F5");
        host.Handle("key Escape");
        host.Handle("click ExitToMenu");
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<GameController>() == null, 300), "back on the menu");
        // As on a fresh start, no grid left over from the game before.
        SYLALIAUtilities.SetGridSpaceSize(0);
        // Continue loads the newest save, here the quick save just made.
        host.Handle("click Continue");
        Assert.True(host.RunUntil(() =>
        {
            GameController game = Object.FindObjectOfType<GameController>();
            return game != null && game.isGameLoopReady;
        }, 300), "the quick save loads");

        sr = SceneReferenceController.SR;
        Assert.True(sr.persistantController.isLoadedGame);
        // The grid size was set to 0 before Continue, so a size of 8 here shows that the load
        // itself sets it.
        Assert.Equal(8f, SYLALIAUtilities.GridSpaceSize);
        Assert.Equal(day, sr.dayCycleController.CurrentNumberedDay);
        // A precision of 0 rounds both clock values to whole numbers before comparing them.
        Assert.Equal(clock, sr.dayCycleController.currentTimeDouble, 0);
        List<string> loadedCrew = new List<string>();
        foreach (Crew member in sr.crewManager.allCrew)
        {
            loadedCrew.Add(member.crewFirstName + " " + member.crewLastName);
        }
        Assert.Equal(crew, loadedCrew);
        Assert.Equal(buildings, Object.FindObjectsOfType<BuildingModule>().Length);
        // The resources are compared entry by entry, in resource-type order.
        Assert.Equal(stock, new List<float>(sr.resourceController.allResources));
        Assert.Equal(seed, Field<float>(Object.FindObjectOfType<TerrainGenerator3>(), "seedX"));
        Assert.Equal(deposits, Object.FindObjectsOfType<Resource>().Length);
        Assert.Equal(floor, SceneStartTests.Floor());
        Assert.Equal(biomes, sr.biomeController.generatedBiomes.Select(x => x.bounds.center).ToArray());
        Assert.Equal(hub, sr.buildingManager.centralHubModule.transform.position);
        Assert.Equal(expeditionObjects, sr.explorationManager.expeditionObjects.Count);
        // Every expedition object must have been found again on load; a null would mean one was
        // not restored.
        Assert.DoesNotContain(null, sr.explorationManager.expeditionObjects);
        Assert.Equal(drones, Object.FindObjectsOfType<ControllableUnit>().Length);
        // The oil fields' area shows their loaded radius.
        OilField[] oilFields = Object.FindObjectsOfType<OilField>();
        Assert.NotEmpty(oilFields);
        // Each field's area object is scaled to the field's diameter. For example, a radius of 10
        // should give a local scale of (20, 20, 20).
        Assert.All(oilFields, f => Assert.Equal(Vector3.one * f.radius * 2, Field<GameObject>(f, "areaOfEffectGameObject").transform.localScale));
        EngineHost.Reset();
    }

    [Fact]
    public void ASaveThatFailsIsLoggedAndShowsTheSaveErrorPanel()
    {
        Host host = Start();
        NewGame(host);
        // An expedition bound for a biome object that has no savable entity: its SaveData throws.
        GameObject expedition = new GameObject("Expedition");
        SavableEntity entity = expedition.AddComponent<SavableEntity>();
        entity.uniqueID = "Expedition";
        // Marking the entity ready makes the quick save include it, so its failing SaveData is
        // reached.
        entity.isReadyToSave = true;
        expedition.AddComponent<ExpeditionObject>().destinationBiomeGameObject = new GameObject("Biome");
        List<string> errors = new List<string>();
        // Only Error entries are collected, since the failed write is reported as an error and not
        // as an exception.
        Application.LogCallback onLog = (message, stack, type) =>
        {
            if (type == LogType.Error)
            {
                errors.Add(message);
            }
        };
        Application.logMessageReceived += onLog;

        Key(host, "F5");

        // The handler is removed before the asserts, so a failing assert cannot leave it attached
        // for later tests.
        Application.logMessageReceived -= onLog;
        Assert.Contains(errors, e => e.StartsWith("Couldn't write save file"));
        GlobalConfirmationPanel panel = SceneReferenceController.SR.persistantController.globalConfirmationPanel;
        Assert.True(panel.gameObject.activeSelf);
        // The panel header is compared with the localized key, so the check holds in whatever
        // language is loaded.
        Assert.Equal(LocalizationManager.Localize("_SLSaveFileErrorTextKey"), panel.headerText.text);
        EngineHost.Reset();
    }

    [Fact]
    public void ChangedSettingsAreReadBackOnTheNextStart()
    {
        Host host = Start();
        // The change, not confirmed, is asked about on Back, and confirmed there.
        foreach (string line in new[] { "click Settings", "set musicVolumeSlider 0.25", "set isBloomToggle false", "set ambientOcclusionToggle false", "click Back", "click Confirm" })
        {
            host.Handle(line);
        }
        Assert.True(File.Exists(Application.persistentDataPath + "/settings.gd"));
        Assert.True(Host.ButtonNames().Contains("NewGame"), "Back shows the menu again");

        // The host is built directly rather than through Start, whose reset would give a fresh
        // data folder and lose settings.gd.
        host = new Host(new HostOptions());
        host.Start();
        host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300);
        SettingsManager settings = Object.FindObjectOfType<PersistantController>().settingsManager;
        Assert.Equal(0.25f, settings.settingsConfig.musicVolumeFloat);
        // Applying the read-back settings keeps the effects switched off, though their quality levels are set.
        VolumeProfile profile = Object.FindObjectOfType<Volume>().profile;
        // TryGet is false when the profile lacks the effect, so each line checks both that the
        // effect is present and that it is switched off.
        Assert.True(profile.TryGet(out Bloom bloom) && !bloom.active);
        Assert.True(profile.TryGet(out AmbientOcclusion ambientOcclusion) && !ambientOcclusion.active);
        EngineHost.Reset();
    }

    [Fact]
    public void AReboundKeyStillWorksAfterARestart()
    {
        // Rebound in a game after a tunnel is drawn (its drag switches the building panel's texts off,
        // not the binding row's).
        Host host = Start();
        NewGame(host);
        foreach (string line in new[] { "key T", "mouse 1000 640", "key Mouse0", "mouse 1300 640", "key Mouse0", "key Mouse1", "key Mouse1",
            "key Escape", "click Settings", "press SettingsManager.OnClickKeyBindingsTab 2", "press RebindUIObject[actionName=Pause].DoRebind", "key F1" })
        {
            host.Handle(line);
            host.RunUntil(() => false, 30);
        }
        // Confirming the rebinding stores the new key, so the next start can read it back.
        host.Handle("press SettingsManager.OnClickConfirmRebindingsChanged");

        // The next start: a new input manager, the settings not opened; F1 pauses, Escape does not.
        RebindController.inputManager = null;
        // As with the settings test, a direct Host keeps the data folder, where the rebinding was
        // stored.
        host = new Host(new HostOptions());
        host.Start();
        host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300);
        NewGame(host);
        MenuControllerGameStart menu = SceneReferenceController.SR.menuControllerGameStart;
        Key(host, "Escape");
        Assert.False(menu.gamePaused, "Escape no longer pauses");
        Key(host, "F1");
        Assert.True(menu.gamePaused, "F1 pauses");
        // The input manager is cleared again so the F1 binding does not carry into the next test.
        RebindController.inputManager = null;
        EngineHost.Reset();
    }

    [Fact]
    public void AnUnknownLanguageIsRefusedAndTheLanguageStaysEnglish()
    {
        Host host = Start();
        NewGame(host);
        // Only Exception entries are collected, because the unknown language is reported as a
        // logged exception rather than thrown into the test.
        string exceptions = string.Empty;
        Application.LogCallback onLog = (message, stack, type) =>
        {
            if (type == LogType.Exception)
            {
                exceptions += message + "\n";
            }
        };
        Application.logMessageReceived += onLog;
        PersistantController persistantController = SceneReferenceController.SR.persistantController;
        // The finally restores English and removes the handler even when an assert fails, since
        // the language is static and would leak into later tests.
        try
        {
            host.Handle("key Escape");
            host.StepFrame();
            host.Handle("click Settings");
            host.RunUntil(() => !host.Busy, 60);
            // The press calls SetLocalization with the unknown name. The asserts then expect the
            // logged message and an unchanged selected language.
            host.Handle("press SetLocalizationLanguage.SetLocalization Klingon");
            Assert.Contains("Language not found: Klingon", exceptions);
            Assert.Equal("English", persistantController.selectedLanguage);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            LocalizationManager.Language = "English";
            EngineHost.Reset();
        }
    }

    [Fact]
    public void EveryConsoleCommandAndLuaModeRunFromTheConsole()
    {
        Host host = Start();
        NewGame(host);
        SceneReferenceController sr = SceneReferenceController.SR;
        // With default options, developer mode is on, so BackQuote opens the console and the lines
        // below go to it.
        Key(host, "BackQuote");
        int buildings = Object.FindObjectsOfType<BuildingModule>().Length;
        bool events = sr.eventManager.emergentEventsActive;
        bool uiPostProcessing = Field<GameObject>(sr.menuController, "uiPostProcessing").activeSelf;
        int animals = sr.wildlifeManager.allAnimals.Count;
        // After "lua", lines are run as Lua until "lua off", so print(6 * 7) should show 42 in the
        // console history.
        foreach (string line in new[] { "spawnnumberofbuildings 2", "toggleemergentevents", "toggleuipp", "unlockallbuildings", "spawnspecificfish anglerfish", "spawnexpedition resource 1", "flyaway 3", "lua", "print(6 * 7)", "lua off" })
        {
            host.Handle(line);
            host.StepFrame();
        }
        Assert.Equal(buildings + 2, Object.FindObjectsOfType<BuildingModule>().Length);
        // The toggles are checked only against the values read before, so the test holds whichever
        // way each one started.
        Assert.NotEqual(events, sr.eventManager.emergentEventsActive);
        Assert.NotEqual(uiPostProcessing, Field<GameObject>(sr.menuController, "uiPostProcessing").activeSelf);
        Assert.All(sr.techTreeController.allTechTreeItems, item => Assert.Equal(ItemState.Unlocked, item.itemState));
        Assert.True(sr.wildlifeManager.allAnimals.Count > animals, "a fish came");
        // The history is read by reflection as the texts of its entries. Entry 0 is the newest,
        // which is why it holds the reply to "lua off".
        List<string> shown = Field<List<PreviousConsoleCommandBehviour>>(DeveloperConsoleBehaviour.DC, "previousCommandBehaviours").ConvertAll(entry => entry.previousCommandText.text);
        Assert.Contains("flyaway 3", shown);
        Assert.Contains("42", shown);
        Assert.Equal("Lua console off, now accepting standard console commands", shown[0]);
        EngineHost.Reset();
    }

    [Fact]
    public void WithoutDeveloperModeTheConsoleStaysShut()
    {
        Host host = Start(new HostOptions { DeveloperMode = false });
        NewGame(host);
        Key(host, "BackQuote");
        // With developer mode off, BackQuote leaves the console closed.
        Assert.False(DeveloperConsoleBehaviour.DC.devConsoleOpen);
        EngineHost.Reset();
    }

    [Fact]
    public void OrbitPitchAndZoomKeysTurnTheCameraAroundItsTarget()
    {
        Host host = Start();
        NewGame(host);
        CameraController camera = SceneReferenceController.SR.cameraController;
        Vector3 target = camera.cameraOrbitTarget.transform.position;
        Transform eye = camera.transform;
        float distance = Vector3.Distance(eye.position, target);
        float height = eye.position.y - target.y;
        Vector3 start = eye.position;

        // Q orbits the camera: its height over the target stays the same to 2 decimals while its x
        // position changes.
        Key(host, "Q");
        Assert.Equal(height, eye.position.y - target.y, 2);
        Assert.NotEqual(start.x, eye.position.x);
        // PageUp pitches the camera up: its height rises while its distance from the target stays
        // the same.
        Key(host, "PageUp");
        Assert.True(eye.position.y - target.y > height, "pitched up");
        Assert.Equal(distance, Vector3.Distance(eye.position, target), 2);
        // A scroll of 5 brings the camera 50 units closer, checked after a single frame.
        host.Handle("scroll 5");
        host.StepFrame();
        Assert.Equal(distance - 50f, Vector3.Distance(eye.position, target), 2);
        // W pans the camera, so the orbit target itself moves.
        Key(host, "W");
        Assert.NotEqual(target, camera.cameraOrbitTarget.transform.position);

        PhotoModeController photoMode = SceneReferenceController.SR.photoModeController;
        MenuControllerPhotoMode photoMenu = SceneReferenceController.SR.menuController.menuControllerPhotoMode;
        Assert.False(photoMenu.photoModeMenu.activeSelf || photoMenu.CinematicCanvas.activeSelf, "photo mode's menu and the cinematic canvas start off");
        Key(host, "F10");
        Assert.True(photoMode.photoModeCamera.activeSelf, "photo mode");
        // W moves the photo camera, E orbits it, the wheel zooms it along its view.
        Vector3 shot = photoMode.photoModeCamera.transform.position;
        Key(host, "W");
        Assert.NotEqual(shot, photoMode.photoModeCamera.transform.position);
        Key(host, "E");
        // E orbiting is seen on the orbital transposer's X axis, which leaves 0.
        Assert.NotEqual(0f, photoMode.photoModeFreeCamera.vc1OrbitalTransposer.m_XAxis.Value);
        shot = photoMode.photoModeCamera.transform.position;
        host.Handle("scroll 5");
        host.StepFrame();
        Assert.NotEqual(shot, photoMode.photoModeCamera.transform.position);
        host.Handle("press MenuControllerPhotoMode.ToggleMusic");
        Assert.True(SceneReferenceController.SR.gameAudioController.musicAudio.mute);
        // The property setter is called by name with 30. A non-zero orbit speed starts orbiting,
        // and ResetCamera stops it and puts the photo camera back on the game camera.
        host.Handle("press MenuControllerPhotoMode.set_OrbitSpeed 30");
        Assert.True(photoMode.photoModeFreeCamera.isOrbiting);
        host.Handle("press MenuControllerPhotoMode.ResetCamera");
        Assert.False(photoMode.photoModeFreeCamera.isOrbiting);
        Assert.Equal(photoMode.gameCamera.transform.position, photoMode.photoModeCamera.transform.position);
        EngineHost.Reset();
    }

    [Fact]
    public void TheBugReportCarriesTheScreenshotsAndTheLogLines()
    {
        Host host = Start();
        NewGame(host);
        // This line is logged before the report is made, so it must appear among the report's log
        // lines with the "Log: " prefix.
        Debug.Log("before the bug report");
        // The pause menu's UserReport button: the pause took two screenshots, the report a third.
        Key(host, "Escape");
        host.Handle("click UserReport");
        UserReportingScript reporting = SceneReferenceController.SR.persistantController.userReportingScript;
        Assert.Equal(3, reporting.CurrentUserReport.Screenshots.Count);
        Assert.Contains("Log: before the bug report", reporting.CurrentUserReport.LogLines);
        EngineHost.Reset();
    }

    [Fact]
    public void ThePatchManagerAndTheAudioModderFetchFromTheGivenServer()
    {
        // Binding to port 0 lets the system pick a free port. The listener is stopped at once so
        // the HTTP listener can take that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string address = "http://127.0.0.1:" + port + "/";
        List<string> requested = new List<string>();
        // Disposing the listener at the end stops it, which ends the serving loop below.
        using (HttpListener listener = new HttpListener())
        {
            listener.Prefixes.Add(address);
            listener.Start();
            Task serving = Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // GetContext blocks until a request arrives. It throws
                        // HttpListenerException once the listener is stopped, and returning then
                        // ends the task.
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    // The lock is needed because the test thread reads the same list while this
                    // task writes to it.
                    lock (requested)
                    {
                        requested.Add(context.Request.Url.AbsolutePath);
                    }
                    // Every path is answered with the same three bytes; the test checks only which
                    // paths were asked for.
                    byte[] body = new byte[] { 1, 2, 3 };
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            // The server address is set before Start so the new program fetches from it. The
            // finally clears it for later tests.
            Program.PatchServer = address;
            try
            {
                Host host = Start();
                PatchManager patch = Object.FindObjectOfType<PatchManager>();
                AudioModder audio = Object.FindObjectOfType<AudioModder>();
                // The frames run faster than real time; each waits a little for the server.
                Assert.True(host.RunUntil(() =>
                {
                    // The sleep gives the server real time to answer between frames.
                    System.Threading.Thread.Sleep(10);
                    return !patch.isCheckingRequest && audio.modAudioSource.clip != null;
                }, 1000), "both fetched");
                lock (requested)
                {
                    Assert.Contains("/patch.bundle", requested);
                    Assert.Contains("/mod.mp3", requested);
                }
            }
            finally
            {
                Program.PatchServer = null;
                EngineHost.Reset();
            }
        }
    }
}
