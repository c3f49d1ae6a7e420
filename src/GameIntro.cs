using System.Collections;
using Scripts.Developer.DeveloperConsole;
using UnityEngine;

/// <summary>
/// Plays the intro at the start of a new game and hands over to gameplay when it ends or is
/// skipped. Loaded games, and developer runs set to skip it, go straight to gameplay.
/// </summary>
public class GameIntro : MonoBehaviour
{
    [SerializeField]
    private MenuControllerGameIntro menuControllerGameIntro;

    [Header("Intro")]
    [SerializeField]
    private float introLength;

    public bool introOver;

    private Coroutine introCoroutine;

    public void StartIntro(bool isLoaded)
    {
        bool skipIntro = isLoaded || DeveloperMode.DM.skipIntro ||
                         (DeveloperConsoleBehaviour.DC != null && DeveloperConsoleBehaviour.DC.skipIntroDev);

        if (skipIntro)
        {
            EndIntro();
            return;
        }

        introOver = false;
        menuControllerGameIntro.gameCanvas.SetActive(false);
        menuControllerGameIntro.introCanvas.SetActive(true);
        introCoroutine = StartCoroutine(PlayIntro());
    }

    /// <summary>
    /// Real time is used so the intro still ends whatever the time scale is.
    /// </summary>
    private IEnumerator PlayIntro()
    {
        yield return new WaitForSecondsRealtime(introLength);

        EndIntro();
    }

    public void SkipIntro()
    {
        if (introCoroutine != null)
        {
            StopCoroutine(introCoroutine);
            introCoroutine = null;
        }

        EndIntro();
    }

    /// <summary>
    /// Shows the game canvas, switches input from the intro map to gameplay, starts the clock and
    /// moves the game out of its intro time state.
    /// </summary>
    private void EndIntro()
    {
        introOver = true;

        menuControllerGameIntro.introCanvas.SetActive(false);
        menuControllerGameIntro.gameCanvas.SetActive(true);

        InputController inputController = SceneReferenceController.SR.inputController;
        inputController.SetCurrentActionMap(inputController.inputManager.PlayerControls);

        SceneReferenceController.SR.timeController.DelayedStart();

        if (Game.current.gameTimeState == GameTimeState.Intro)
        {
            Game.current.SetGameTimeState(GameTimeState.Early);
        }
    }
}
