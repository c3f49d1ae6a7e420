using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index: 0 is the main menu, 2 the game and 4 the mod editor.
/// </summary>
public class SceneController : MonoBehaviour
{
    public void LoadScene(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }
}
