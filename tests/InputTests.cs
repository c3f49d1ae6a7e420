using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>Keys reach the game's input handlers through the shared InputManager.</summary>
[Collection("Engine")]
public class InputTests
{
    [Fact]
    public void MoveKeyDrivesTheCameraMovementWhileHeld()
    {
        TestWorld.Reset();
        // The persistent controller comes from the main menu; here only the parts input uses.
        GameObject persistent = new GameObject("PersistantController");
        persistent.SetActive(false);
        PersistantController persistantController = persistent.AddComponent<PersistantController>();
        persistantController.persistentEventSystem = persistent.AddComponent<EventSystemPersistentController>();
        persistantController.menuControllerGameStart = persistent.AddComponent<MenuControllerGameStart>();
        TestWorld.Add<RebindController>("RebindController");
        SceneReferenceController sr = TestWorld.Add<SceneReferenceController>("SceneReferenceController");
        sr.persistantController = persistantController;
        sr.menuControllerGameStart = persistantController.menuControllerGameStart;
        InputController input = TestWorld.Add<InputController>("InputController");
        TestWorld.Set(input, "sceneReferenceController", sr);
        TestWorld.Set(input, "playerInput", TestWorld.Add<PlayerInput>("PlayerInput"));
        input.Initialise(true);

        InputSystemHost.Press("<Keyboard>/w");
        Assert.Equal(Vector2.up, input.movementVector2);

        InputSystemHost.Release("<Keyboard>/w");
        Assert.Equal(Vector2.zero, input.movementVector2);
    }
}
