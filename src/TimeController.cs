/*
 * Controls game speed through Time.timeScale and tracks play time. SetTime is the one place that
 * changes the scale, and it records the previous speed and the last non-zero speed.
 * DecreaseTimeScale and IncreaseTimeScale step through 0, 1, 2 and 4 and update the pause menu
 * highlight. Update also passes unscaled time to shaders and adds real time to the current save's
 * play time.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeController : MonoBehaviour
{
    public PersistantController mainController;
    public SceneReferenceController sceneReferenceController;

    public int currentTimeSpeed = 1;
    public int previousTimeSpeed = 1;
    public int timeBeforePause = 1;
    private float t;
    private bool shiftTime;

    public bool paused;
    public AudioSource speedUpTime;
    public AudioSource slowDownTime;

    [Header("UI Digital Clock")] public Text digitalClockText;
    public bool canChangeTimeStep;

    public Image pauseTimeImage;
    public Image playTimeImage;
    public Image fastForwardTimeImage;

    private void Awake()
    {
    }

    /// <summary>
    /// Sets normal speed first and only then allows time-step changes.
    /// </summary>
    public void DelayedStart()
    {
        SetTime(1);
        canChangeTimeStep = true;
    }

    // Update is called once per frame
    private void Update()
    {
        Shader.SetGlobalFloat("UnityUnscaledTime", Time.unscaledTime);
        // The play time the save list shows.
        if (Game.current != null)
        {
            // Unscaled delta time keeps play time counting while the game is paused at time scale
            // 0.
            Game.current.unscaledPlayTime += Time.unscaledDeltaTime;
        }

        if (sceneReferenceController)
        {
            if (sceneReferenceController.gameController.gameIntro.introOver)
            {
                // Both keys must go down in the same frame, and only in developer mode, to jump to
                // speed 10.
                if (!mainController.menuControllerGameStart.gamePaused)
                    if (Input.GetKeyDown(KeyCode.Alpha9) && Input.GetKeyDown(KeyCode.Alpha0) &&
                        DeveloperMode.DM.isDevMode)
                    {
                        SetTime(10);
                    }
            }
        }
    }

    public void SetTime(int timeScale)
    {
        t = 0;
        shiftTime = true;

        if (timeScale == 0)
            paused = true;
        else
            paused = false;

        previousTimeSpeed = currentTimeSpeed;

        // timeBeforePause keeps the last non-zero speed, so pausing from 4 leaves it at 4 while
        // currentTimeSpeed becomes 0.
        if (timeScale != 0)
            timeBeforePause = timeScale;

        currentTimeSpeed = timeScale;
        Time.timeScale = currentTimeSpeed;
    }

    public int getCurrentTime()
    {
        return currentTimeSpeed;
    }

    public void DecreaseTimeScale()
    {
        // Any speed other than 4, 2 or 1, such as the developer speed of 10, is left unchanged.
        if (currentTimeSpeed == 4)
        {
            SetTime(2);
            // activate change indicator
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(2);
        }
        else if (currentTimeSpeed == 2)
        {
            SetTime(1);
            // activate change indicator
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(1);
        }
        else if (currentTimeSpeed == 1)
        {
            SetTime(0);
            // activate change indicator
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(0);
        }
    }

    public void IncreaseTimeScale()
    {
        if (currentTimeSpeed == 0)
        {
            SetTime(1);
            // activate change indicator
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(1);
        }
        else if (currentTimeSpeed == 1)
        {
            SetTime(2);
            // activate change indicator
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(2);
        }
        else if (currentTimeSpeed == 2)
        {
            // The highlight argument is a button position, so speed 4 maps to highlight 3.
            SetTime(4);
            // activate change indicator
            sceneReferenceController.menuController.menuControllerPause.ShowHightlight(3);
        }
    }
}
