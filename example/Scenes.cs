using System;
using System.Collections.Generic;
using Scripts.Developer.DeveloperConsole;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The scenes the code loads (0 main menu, 2 game, 4 mod editor), built from the game's own
    /// components and registered with the SceneManager, and the PersistantController prefab that
    /// scene 0 instantiates.
    /// </summary>
    public static class Scenes
    {
        public const int MainMenu = 0;
        public const int Game = 2;
        public const int ModEditor = 4;

        /// <summary>The names of the buttons whose handlers the scenes wire (what `click` lists).</summary>
        public static readonly HashSet<string> WiredButtons = new HashSet<string>();

        static HostOptions s_Options = new HostOptions();

        /// <summary>The PersistantController prefab (a template, not in any scene).</summary>
        public static GameObject PersistantControllerPrefab { get; private set; }

        /// <summary>Registers scenes 0, 2 and 4 and builds the prefabs and assets they point to.
        /// Call after EngineHost.Reset().</summary>
        public static void RegisterAll(HostOptions options)
        {
            s_Options = options ?? new HostOptions();
            WiredButtons.Clear();
            GameAssets.Reset();
            PersistantControllerPrefab = BuildPersistantControllerPrefab();
            SceneManager.RegisterScene(MainMenu, "MainMenu", BuildMainMenu);
            SceneManager.RegisterScene(Game, "Game", BuildGame);
            SceneManager.RegisterScene(ModEditor, "ModEditor", BuildModEditor);
        }

        // ------------------------------------------------------------------ helpers

        /// <summary>A new object with the component, under parent (or a scene root).</summary>
        public static T Add<T>(string name, Transform parent) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go.AddComponent<T>();
        }

        static Button WiredButton(string name, Transform parent, UnityEngine.Events.UnityAction handler)
        {
            Button button = Add<Button>(name, parent);
            button.onClick.AddListener(handler);
            WiredButtons.Add(name);
            return button;
        }

        /// <summary>count blank views of a UI item type under parent (lists the code indexes).</summary>
        public static List<T> Views<T>(int count, string name, Transform parent) where T : Component
        {
            List<T> views = new List<T>();
            for (int i = 0; i < count; i++)
            {
                T view = Add<T>(name + i, parent);
                Wiring.ApplySerializerDefaults(view);
                Wiring.AddPlaceholders(view);
                views.Add(view);
            }
            return views;
        }

        /// <summary>The scene's camera (tagged MainCamera) and its global post-processing volume.</summary>
        static List<GameObject> CameraAndVolume()
        {
            Camera camera = Add<Camera>("Main Camera", null);
            camera.gameObject.tag = "MainCamera";
            // The settings reach the scene's cameras through its SceneCameras list.
            UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData hd = camera.gameObject.AddComponent<UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData>();
            SceneCameras sceneCameras = camera.gameObject.AddComponent<SceneCameras>();
            sceneCameras.allCameras = new[] { hd };
            sceneCameras.allCameraComps = new[] { camera };
            Volume volume = Add<Volume>("Global Volume", null);
            volume.sharedProfile = GameAssets.VolumeProfile;
            return new List<GameObject> { camera.gameObject, volume.gameObject };
        }

        /// <summary>The persistent objects (kept by DontDestroyOnLoad) that a scene's references may name.</summary>
        static List<GameObject> PersistentRoots()
        {
            List<GameObject> roots = new List<GameObject>();
            PersistantController pc = Object.FindObjectOfType<PersistantController>();
            if (pc != null)
            {
                Transform root = pc.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                roots.Add(root.gameObject);
            }
            return roots;
        }

        // ------------------------------------------------------------------ PersistantController prefab

        /// <summary>
        /// The prefab scene 0 instantiates: the PersistantController (tag MainController) with
        /// SceneController, SaveGameController, SettingsManager, ModLoader, DeveloperConsoleBehaviour,
        /// MenuControllerGameStart and the rest it names, and the shared menu with its buttons.
        /// </summary>
        static GameObject BuildPersistantControllerPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("PersistantController");
            root.tag = "MainController";
            PersistantController pc = root.AddComponent<PersistantController>();
            pc.uIStyle = GameAssets.UIStyle;
            DeveloperMode developerMode = root.AddComponent<DeveloperMode>();
            developerMode.isDevMode = s_Options.DeveloperMode;

            // The one event system (kept across scenes) and the version flags the UI reads.
            pc.eventSystem = Add<UnityEngine.EventSystems.EventSystem>("EventSystem", root.transform);
            Add<VersionController>("VersionController", root.transform);

            // The settings panel (a second-level menu, inactive until opened) carries the SettingsManager;
            // the save controller beside the persistent controller loads the saved settings into it.
            SettingsManager settingsManager = Add<SettingsManager>("SettingsPanel", root.transform);
            settingsManager.gameObject.SetActive(false);
            root.AddComponent<SettingsSaveController>().settingsManager = settingsManager;
            pc.settingsManager = settingsManager;
            // The option buttons of the settings panel, as many as the code highlights by index.
            GameAssets.SetField(settingsManager, "fullScreenModeButtons", Views<SharedButtonBehaviour>(2, "FullScreenMode", settingsManager.transform));
            GameAssets.SetField(settingsManager, "textureQualityButtons", Views<SharedButtonBehaviour>(4, "TextureQuality", settingsManager.transform));
            GameAssets.SetField(settingsManager, "volumetricFogQualityButtons", Views<SharedButtonBehaviour>(3, "FogQuality", settingsManager.transform));
            GameAssets.SetField(settingsManager, "framesPerSecondButtons", Views<SharedButtonBehaviour>(5, "FramesPerSecond", settingsManager.transform));
            GameAssets.SetField(settingsManager, "depthOfFieldQualityButtons", Views<SharedButtonBehaviour>(4, "DepthOfFieldQuality", settingsManager.transform));
            GameAssets.SetField(settingsManager, "bloomQualityButtons", Views<SharedButtonBehaviour>(4, "BloomQuality", settingsManager.transform));
            GameAssets.SetField(settingsManager, "vSyncSettingButtons", Views<SharedButtonBehaviour>(3, "VSync", settingsManager.transform));
            GameAssets.SetField(settingsManager, "shadowLevelButtons", Views<SharedButtonBehaviour>(4, "ShadowLevel", settingsManager.transform));
            GameAssets.SetField(settingsManager, "ambientOcclusionQualityButtons", Views<SharedButtonBehaviour>(4, "AmbientOcclusionQuality", settingsManager.transform));
            GameAssets.SetField(settingsManager, "qualityLevelButtons", Views<SharedButtonBehaviour>(4, "QualityLevel", settingsManager.transform));
            // Its tabs (0 video, 1 audio, 2 key bindings) and their buttons.
            settingsManager.fullscreenSettingsMenus = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                settingsManager.fullscreenSettingsMenus[i] = new GameObject("SettingsTab" + i);
                settingsManager.fullscreenSettingsMenus[i].transform.SetParent(settingsManager.transform, false);
            }
            settingsManager.fullscreenSettingsMenuButtons = Views<SharedButtonBehaviour>(3, "SettingsTabButton", settingsManager.transform).ToArray();
            settingsManager.defaultSettings = DefaultSettings();
            // The language is read and set when the persistent controller wakes.
            root.AddComponent<Assets.SimpleLocalization.SetLocalizationLanguage>();

            MenuControllerGameStart menu = Add<MenuControllerGameStart>("MenuControllerGameStart", root.transform);
            pc.menuControllerGameStart = menu;

            // The shared menu: top level with the buttons, second level with the load/save/settings panels.
            GameObject sharedMenu = new GameObject("SharedMenu");
            sharedMenu.transform.SetParent(root.transform, false);
            sharedMenu.SetActive(false);
            menu.sharedMenu = sharedMenu;
            GameObject topLevel = new GameObject("TopLevelMenu");
            topLevel.transform.SetParent(sharedMenu.transform, false);
            GameAssets.SetField(menu, "topLevelMenuObject", topLevel);
            GameObject secondLevel = new GameObject("SecondLevelMenu");
            secondLevel.transform.SetParent(sharedMenu.transform, false);
            secondLevel.SetActive(false);
            menu.secondLevelMenuSharedObject = secondLevel;
            menu.secondLevelMenuObjects = new List<GameObject>();
            foreach (string panel in new[] { "LoadPanel", "SavePanel" })
            {
                GameObject p = new GameObject(panel);
                p.transform.SetParent(secondLevel.transform, false);
                p.SetActive(false);
                menu.secondLevelMenuObjects.Add(p);
            }
            settingsManager.transform.SetParent(secondLevel.transform, false);
            menu.secondLevelMenuObjects.Add(settingsManager.gameObject);
            // The mod list (3) and the new-game settings (4, the panel a new game begins from).
            foreach (string panel in new[] { "ModActiveListPanel", "NewGameSettingsPanel" })
            {
                GameObject p = new GameObject(panel);
                p.transform.SetParent(secondLevel.transform, false);
                p.SetActive(false);
                menu.secondLevelMenuObjects.Add(p);
            }

            // Settings and SaveMenu call OpenSecondaryMenu(2 / 1) on the live MenuControllerGameStart, as
            // their persistent calls do (Instantiate does not remap a closure over the prefab's `menu`).
            Transform buttons = topLevel.transform;
            menu.returnToGameButton = WiredButton("ReturnToGame", buttons, pc.ReturnToGame).gameObject;
            menu.newGameButton = WiredButton("NewGame", buttons, pc.NewGame).gameObject;
            GameObject settings = WiredButton("Settings", buttons, () => Object.FindObjectOfType<MenuControllerGameStart>().OpenSecondaryMenu(2)).gameObject;
            menu.exitToMenuButton = WiredButton("ExitToMenu", buttons, pc.ReturnToMainMenu).gameObject;
            menu.openModSceneButton = WiredButton("ModEditor", buttons, pc.OpenModEditorScene).gameObject;
            menu.openSaveMenuButton = WiredButton("SaveMenu", buttons, () => Object.FindObjectOfType<MenuControllerGameStart>().OpenSecondaryMenu(1)).gameObject;
            pc.userReportingScript = Add<UserReportingScript>("UserReportingScript", root.transform);
            menu.userReportButton = WiredButton("UserReport", buttons, pc.userReportingScript.CreateUserReport).gameObject;
            menu.continueButton = WiredButton("Continue", buttons, pc.Continue).gameObject;
            WiredButton("Exit", buttons, pc.ExitGame);
            menu.menuButtons = new[]
            {
                menu.returnToGameButton, menu.newGameButton, settings, menu.exitToMenuButton,
                menu.openModSceneButton, menu.openSaveMenuButton, menu.userReportButton
            };

            // The developer console: its commands (one asset per command class; the action word is the
            // class name in lower case, less "Command"), the history entry prefab, and its canvas, off
            // until opened.
            DeveloperConsoleBehaviour console = Add<DeveloperConsoleBehaviour>("DeveloperConsole", root.transform);
            pc.developerConsoleBehaviour = console;
            console.mainController = pc;
            GameAssets.SetField(console, "commands", GameAssets.ConsoleCommands());
            PreviousConsoleCommandBehviour entry = GameAssets.ViewPrefab<PreviousConsoleCommandBehviour>("PreviousCommand");
            GameAssets.SetField(console, "previousCommandPrefab", entry.gameObject);
            GameAssets.SetField(console, "previousCommandBehaviours", new List<PreviousConsoleCommandBehviour>());
            GameObject canvas = new GameObject("DeveloperConsoleCanvas");
            canvas.transform.SetParent(console.transform, false);
            GameAssets.SetField(console, "developerConsoleCanvas", canvas);
            InputField field = (InputField)Wiring.Placeholder(typeof(InputField), canvas.transform, "InputField");
            GameAssets.SetField(console, "inputField", field);
            // The console's Help button lists every command.
            WiredButton("Help", canvas.transform, console.OutputHelp);
            canvas.SetActive(false);

            // The menu's mod list: ModLoader puts one toggle with the mod's name there per loaded mod.
            ModLoader modLoader = Add<ModLoader>("ModLoader", root.transform);
            pc.modLoader = modLoader;
            ModToggle modToggle = GameAssets.ViewPrefab<ModToggle>("ModToggle");
            modToggle.toggle = modToggle.gameObject.AddComponent<Toggle>();
            GameAssets.SetField(modLoader, "modTogglePrefab", modToggle);
            GameAssets.SetField(modLoader, "modListParent", topLevel.transform);

            Wiring.Wire(new List<GameObject> { root }, root.transform, null, Wiring.TypesNamedBy(typeof(PersistantController)), false);
            GameSceneData.SettingsBindingsAndLanguages(root);
            return root;
        }

        /// <summary>The settings a first start writes: half volume, full screen, the middle quality steps.</summary>
        static SettingsManager.SettingsConfig DefaultSettings()
        {
            SettingsManager.SettingsConfig config = (SettingsManager.SettingsConfig)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(SettingsManager.SettingsConfig));
            config.masterVolumeFloat = 0.5f;
            config.musicVolumeFloat = 0.5f;
            config.sfxVolumeFloat = 0.5f;
            config.isFullScreen = true;
            config.selectedTextureQuality = 2;
            config.isDepthOfField = true;
            config.depthOfFieldLevel = 1;
            config.isBloom = true;
            config.bloomQuality = 1;
            config.fieldOfView = 60;
            config.vSyncCount = 1;
            config.targetFrameRate = 2;
            config.shadowSetting = 1;
            config.shadowToggle = true;
            config.volumetricFogQualityIndex = 2;
            config.affectsVolumetric = true;
            config.qualitySettingsLevel = 1;
            config.ambientOcclusionToggle = true;
            config.ambientOcclusionLevel = 1;
            return config;
        }

        // ------------------------------------------------------------------ scene 0

        /// <summary>Main menu: MainMenuSceneController (instantiates the PersistantController prefab), camera, volume.</summary>
        static void BuildMainMenu()
        {
            List<GameObject> roots = CameraAndVolume();
            MainMenuSceneController controller = Add<MainMenuSceneController>("MainMenuSceneController", null);
            controller.persistantControllerObj = PersistantControllerPrefab;
            roots.Add(controller.gameObject);
            // The patch manager and the audio modder fetch from the address given with --patch-server;
            // without it their object stays off and nothing is fetched.
            GameObject patches = new GameObject("Patches");
            patches.SetActive(false);
            patches.AddComponent<PatchManager>().url = Program.PatchServer + "patch.bundle";
            AudioModder audioModder = patches.AddComponent<AudioModder>();
            audioModder.url = Program.PatchServer + "mod.mp3";
            audioModder.modAudioSource = patches.AddComponent<AudioSource>();
            patches.SetActive(Program.PatchServer != null);
            roots.Add(patches);
            GameObject managers = new GameObject("Scene");
            roots.Add(managers);
            Wiring.Wire(roots, managers.transform, PersistentRoots(), new HashSet<Type>(), false);
        }

        // ------------------------------------------------------------------ scene 2

        /// <summary>
        /// Game: SceneReferenceController, GameController, every manager and menu controller that SR
        /// and MenuController name (made by the wiring step), camera, volume, and their inspector data.
        /// </summary>
        static void BuildGame()
        {
            List<GameObject> roots = CameraAndVolume();
            // The camera rig: the camera controller sits on the camera with the scene's camera list.
            roots[0].AddComponent<CameraController>();
            GameObject managers = new GameObject("Scene");
            roots.Add(managers);
            SceneReferenceController sr = Add<SceneReferenceController>("SceneReferenceController", managers.transform);
            Add<GameController>("GameController", managers.transform);
            Add<LuaController>("LuaController", managers.transform);
            GameSceneData.Before(managers.transform);
            Wiring.Wire(roots, managers.transform, PersistentRoots(), Wiring.TypesNamedBy(typeof(SceneReferenceController), typeof(MenuController)), true);
            GameSceneData.After(managers.transform);
        }

        // ------------------------------------------------------------------ scene 4

        /// <summary>Mod editor: ModEditorSceneReferenceController, TextAssetGenerator and the prefab list it edits.</summary>
        static void BuildModEditor()
        {
            List<GameObject> roots = CameraAndVolume();
            GameObject managers = new GameObject("Scene");
            roots.Add(managers);
            Add<ModEditorSceneReferenceController>("ModEditorSceneReferenceController", managers.transform);
            TextAssetGenerator editor = Add<TextAssetGenerator>("TextAssetGenerator", managers.transform);
            // The building prefabs the editor lists.
            Add<PrefabManager>("PrefabManager", managers.transform).prefabManagerScriptableObject = GameAssets.Prefabs;
            // The editor's own fields, each named after its inspector field; the building list calls
            // DropdownValueChanged, Save calls SaveAsset and Back returns to the main menu.
            foreach (string field in new[] { "buildingNameInputField", "modNameInputField", "maxPopulationInputField", "powerUsageInputField",
                "footprintScaleXInputField", "footprintScaleZInputField", "xScaleInputField", "yScaleInputField", "zScaleInputField" })
            {
                GameAssets.SetField(editor, field, Add<InputField>(field, managers.transform));
            }
            GameAssets.SetField(editor, "buildingCategoryDropdown", Add<Dropdown>("buildingCategoryDropdown", managers.transform));
            Dropdown buildingList = Add<Dropdown>("buildingTypeDropdown", managers.transform);
            buildingList.onValueChanged.AddListener(editor.DropdownValueChanged);
            GameAssets.SetField(editor, "buildingTypeDropdown", buildingList);
            WiredButton("SaveMod", managers.transform, editor.SaveAsset);
            WiredButton("BackToMenu", managers.transform, Object.FindObjectOfType<PersistantController>().ReturnToMainMenu);
            // The property list: a row is the property's name and an input field for its value.
            ModSceneInventory properties = Add<ModSceneInventory>("ModSceneInventory", managers.transform);
            properties.inventoryBase = properties.gameObject.AddComponent<InventoryBase>();
            InventoryItem row = GameAssets.ViewPrefab<InventoryItem>("PropertyRow");
            row.textItems.Add(Add<Text>("Name", row.transform));
            InputField value = Add<InputField>("Value", row.transform);
            Wiring.AddPlaceholders(value);
            row.gameObjects.Add(value.gameObject);
            properties.inventoryBase.specificInventoryObject = row.gameObject;
            properties.inventoryBase.inventoryParent = properties.gameObject;
            Wiring.Wire(roots, managers.transform, PersistentRoots(), Wiring.TypesNamedBy(typeof(ModEditorSceneReferenceController)), false);
        }
    }
}
