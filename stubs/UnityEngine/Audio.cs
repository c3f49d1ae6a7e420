// Stand-in for UnityEngine audio: AudioSource, AudioClip, AudioType and UnityEngine.Audio mixers (state only, no sound).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0,
        ACC = 1,
        AIFF = 2,
        IT = 10,
        MOD = 12,
        MPEG = 13,
        OGGVORBIS = 14,
        S3M = 17,
        WAV = 20,
        XM = 21,
        XMA = 22,
        VAG = 23,
        AUDIOQUEUE = 24
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;

        /// <summary>Length in seconds, from the sample count and frequency.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }

    /// <summary>
    /// Holds playback state. Playing time follows Time.unscaledTime (audio is not slowed by
    /// timeScale), so a non-looping clip stops "playing" once its length has passed.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;
        private float startedAt;
        private float offsetAtStart;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null)
                {
                    return false;
                }
                if (Time.unscaledTime < startedAt)
                {
                    // Scheduled or delayed start not reached yet; Unity reports it as playing.
                    return true;
                }
                return loop || Elapsed() < clip.length;
            }
        }

        private float Elapsed()
        {
            return offsetAtStart + Math.Max(0f, Time.unscaledTime - startedAt) * Math.Abs(pitch);
        }

        /// <summary>Playback position in seconds; set before Play to start from there.</summary>
        public float time
        {
            get
            {
                if (clip == null || !playing || paused)
                {
                    return offsetAtStart;
                }
                float len = clip.length;
                if (len <= 0f)
                {
                    return 0f;
                }
                float t = Elapsed();
                return loop ? t % len : Math.Min(t, len);
            }
            set
            {
                offsetAtStart = Math.Max(0f, value);
                if (playing && !paused)
                {
                    startedAt = Time.unscaledTime;
                }
            }
        }

        /// <summary>Restarts a playing source; otherwise starts from the set time.</summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (isPlaying || (playing && !paused))
            {
                offsetAtStart = 0f;
            }
            StartAt(Time.unscaledTime);
        }

        private void StartAt(float when)
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            paused = false;
            startedAt = when;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            offsetAtStart = 0f;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            exposed[name] = value;
            return true;
        }

        /// <summary>False for a parameter never set (nothing known about the mixer asset).</summary>
        public bool GetFloat(string name, out float value)
        {
            return exposed.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
