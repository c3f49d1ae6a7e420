// Stand-in for UnityEngine.Video: VideoPlayer and VideoClip (playback state only, no frames decoded).
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public class VideoClip : Object
    {
        public double length;
        public ulong frameCount;
        public double frameRate;
        public uint width;
        public uint height;
        public string originalPath = "";
    }

    public class VideoPlayer : Behaviour
    {
        private bool playing;
        private bool paused;

        public VideoSource source = VideoSource.VideoClip;
        public VideoClip clip;
        public string url = "";
        public RenderTexture targetTexture;
        public Camera targetCamera;
        public bool playOnAwake = true;
        public bool isLooping;
        public float playbackSpeed = 1f;
        public double time;
        public long frame = -1;

        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isPrepared { get; private set; }

        public double length { get { return clip != null ? clip.length : 0.0; } }

        public void Prepare()
        {
            isPrepared = source == VideoSource.Url ? !string.IsNullOrEmpty(url) : clip != null;
        }

        public void Play()
        {
            Prepare();
            if (!isPrepared)
            {
                return;
            }
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            if (playing)
            {
                paused = true;
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            isPrepared = false;
            time = 0.0;
            frame = -1;
        }
    }
}
