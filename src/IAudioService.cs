/// <summary>
/// Plays or stops a sound by integer ID, or stops all sounds.
/// </summary>
public interface IAudioService
{
    void playSound(int soundID);
    void stopSound(int soundID);
    void stopAllSounds();
}
