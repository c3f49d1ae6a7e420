/*
 * Plays one-shot sounds and manages music volume with two small pieces of state. PlayAudioSection
 * starts a coroutine per call that seeks, plays, waits, fades and then stops the given source.
 * Separate calls on the same source run independently, and each one restores the volume it read at
 * its own start. DropMusicAudio and RestoreMusicAudio share the musicDropped flag and the saved
 * volume, so they work as a pair: only the first drop saves a volume, and a restore with no drop
 * before it does nothing.
 */
using System.Collections;
using UnityEngine;

/*
    This class can be found within the Game Audio object

    The GameAudioController class holds the game scene's sound effects, which other classes play
        through SceneReferenceController.SR.gameAudioController, and plays the ones picked at
        random from a set (threat sounds, building impacts, building selection sounds).

        It also plays a section of a clip, and lowers the music while a panel that needs the
        player's attention is open.
*/
public class GameAudioController : MonoBehaviour
{
#region Variables
    [Header("Music")]
    public AudioSource musicAudio;
    /// <summary>
    /// The volume is set absolutely rather than as a fraction, so 0.2 means 0.2 whatever the music
    /// was at before.
    /// </summary>
    [Tooltip("Music volume while the music is dropped.")]
    public float droppedMusicVolume;
    /// <summary>
    /// Written only by the first DropMusicAudio after a restore, and read back by
    /// RestoreMusicAudio.
    /// </summary>
    private float musicVolumeBeforeDrop;
    /// <summary>
    /// True from the first drop until the next restore. It keeps a second drop from overwriting the
    /// saved volume with the already lowered value.
    /// </summary>
    private bool musicDropped;

    [Header("Buildings")]
    public AudioSource buildingSelectMenuAudio;
    public AudioSource[] buildingSelectionAudioSources;
    public AudioSource placeBuildingAudio;
    public AudioSource placePowerLineAudio;
    public AudioSource invalidBuildingPlacementAudio;
    public AudioSource destroyBuildingAudio;
    public AudioSource buildingOnAudio;
    public AudioSource buildingOffAudio;

    [Header("Research")]
    public AudioSource completeResearchAudio;
    public AudioSource completeResearchTierAudio;

    [Header("Cloning and Exploration")]
    public AudioSource addGenomeToSequenceAudio;
    public AudioSource beginCloningAudio;
    public AudioSource beginExpeditionAudio;
    public AudioSource cinematicBiomeDiscovery;

    [Header("Objectives and Events")]
    public AudioSource ObjectiveRecievedAudio;
    public AudioSource ObjectiveTaskCompleteAudio;
    public AudioSource ObjectiveCompleteAudio;
    public AudioSource emergentEventAudio;
    public AudioSource emergencyModeAudio;

    [Header("Threats")]
    public AudioSource activateUVMode;
    public AudioSource threatActive;
    public AudioSource threatAttackEffect;
    public AudioSource threatWaveStart;
    public AudioSource[] threatAudioSources;
    [Tooltip("Moved to the attacked building, so the impact sounds come from there.")]
    public AudioSource attackImpactSound;
    public AudioSource[] buildingImpactAudioSources;
#endregion

#region Random Sounds
    public void PlayRandomAudioSourceFromArray(AudioSource[] audioSources)
    {
        // A null or empty array, such as one left unassigned in the Inspector, plays nothing
        // instead of throwing.
        if (audioSources == null || audioSources.Length == 0)
        {
            return;
        }

        // Random.Range with int bounds excludes the upper bound, so three sources give index 0, 1
        // or 2.
        audioSources[Random.Range(0, audioSources.Length)].Play();
    }

    public void PlayRandomThreatSound()
    {
        PlayRandomAudioSourceFromArray(threatAudioSources);
    }

    public void PlayRandomBuildingImpact()
    {
        PlayRandomAudioSourceFromArray(buildingImpactAudioSources);
    }
#endregion

#region Audio Sections
    /// <summary>
    /// Plays the clip from startSeconds to endSeconds, fading out over the last fadeOutSeconds,
    /// then stops it and restores its volume. For example (25, 42, 2) plays 17 seconds of the clip
    /// from 0:25, fading from 0:40.
    /// </summary>
    public void PlayAudioSection(AudioSource audioSource, int startSeconds, int endSeconds, int fadeOutSeconds)
    {
        StartCoroutine(PlayAudioSectionRoutine(audioSource, startSeconds, endSeconds, fadeOutSeconds));
    }

    private IEnumerator PlayAudioSectionRoutine(AudioSource audioSource, int startSeconds, int endSeconds, int fadeOutSeconds)
    {
        // The volume is captured before the fade so it can be put back after Stop.
        float volume = audioSource.volume;
        audioSource.time = startSeconds;
        audioSource.Play();

        // Time before the fade starts: (25, 42, 2) gives 42 - 25 - 2 = 15 seconds. Max clamps the
        // result at 0 when the fade is longer than the section, so (10, 12, 5) starts fading at
        // once.
        float fadeStart = Mathf.Max(0, endSeconds - startSeconds - fadeOutSeconds);
        yield return new WaitForSeconds(fadeStart);

        // The rest of the section becomes the fade: (25, 42, 2) gives 2 seconds, and (10, 12, 5)
        // gives the whole 2-second section.
        float fadeDuration = endSeconds - startSeconds - fadeStart;
        float elapsed = 0f;
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // elapsed can overshoot fadeDuration on the last frame. Lerp clamps its factor to 1,
            // so the volume ends at exactly 0. A zero-length fade skips the loop.
            audioSource.volume = Mathf.Lerp(volume, 0f, elapsed / fadeDuration);
            yield return null;
        }

        // Stop comes before the restore so the source is silent when its volume jumps back up, and
        // the next Play starts at the original level.
        audioSource.Stop();
        audioSource.volume = volume;
    }
#endregion

#region Music
    /// <summary>
    /// Lowers the music to droppedMusicVolume until RestoreMusicAudio; dropping twice keeps the
    /// first volume to restore.
    /// </summary>
    public void DropMusicAudio()
    {
        if (!musicDropped)
        {
            musicVolumeBeforeDrop = musicAudio.volume;
            musicDropped = true;
        }

        // The volume is applied on every call, so a repeated drop also re-applies
        // droppedMusicVolume if something changed it in between.
        musicAudio.volume = droppedMusicVolume;
    }

    public void RestoreMusicAudio()
    {
        if (!musicDropped)
        {
            return;
        }

        // The saved volume is restored even if the music was changed in the meantime, and the flag
        // is cleared so the next drop saves a new value.
        musicAudio.volume = musicVolumeBeforeDrop;
        musicDropped = false;
    }
#endregion
}
