using System.Collections;
using UnityEngine;

/*
    This class can be found within the Persistent Controller

    The PersistentAudioController class plays the audio that outlives the scenes: the main menu
        music, faded out when gameplay starts, and the UI highlight and select sound effects.
*/
public class PersistentAudioController : MonoBehaviour
{
#region Variables
    [Header("Music")]
    public AudioSource mainMenuAudio;
    private float mainMenuVolume;

    [Header("UI Sound Effects")]
    public AudioSource uiHighlightAudio;
    public AudioSource uiSelectAudio;
#endregion

    private void Awake()
    {
        mainMenuVolume = mainMenuAudio.volume;
    }

    /// <summary>
    /// Starts the main menu music at its full volume, unless it is already playing.
    /// </summary>
    public void PlayMainMenuAudio()
    {
        mainMenuAudio.volume = mainMenuVolume;
        if (!mainMenuAudio.isPlaying)
        {
            mainMenuAudio.Play();
        }
    }

    public void PlayUIHighlightSoundEffect()
    {
        uiHighlightAudio.Play();
    }

    public void PlaySelectSoundEffect()
    {
        uiSelectAudio.Play();
    }

    /// <summary>
    /// After delay seconds, moves the source's volume to targetVolume over duration seconds of
    /// real time; a source faded to 0 is stopped. (mainMenuAudio, 4, 0, 3) waits 4 seconds, then
    /// fades the music out over 3.
    /// </summary>
    public IEnumerator StartFade(AudioSource audioSource, float delay, float targetVolume, float duration)
    {
        yield return new WaitForSecondsRealtime(delay);

        float startVolume = audioSource.volume;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.unscaledDeltaTime;
            audioSource.volume = Mathf.Lerp(startVolume, targetVolume, elapsed / duration);
            yield return null;
        }

        audioSource.volume = targetVolume;
        if (targetVolume <= 0f)
        {
            audioSource.Stop();
        }
    }
}
