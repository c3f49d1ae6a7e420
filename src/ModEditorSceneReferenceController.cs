/*
 * Keeps one instance reachable through SR. If another instance is already registered when Awake
 * runs, the new one destroys its whole GameObject and returns without registering.
 */
using UnityEngine;

public class ModEditorSceneReferenceController : MonoBehaviour
{
    public MenuControllerGameStart menuControllerGameStart;
    private static ModEditorSceneReferenceController _sceneReferenceController;

    public static ModEditorSceneReferenceController SR
    {
        get
        {
            return _sceneReferenceController;
        }
    }

    private void Awake()
    {
        if (_sceneReferenceController != null && _sceneReferenceController != this)
        {
            Destroy(this.gameObject);
            return;
        }

        _sceneReferenceController = this;

    }
}
