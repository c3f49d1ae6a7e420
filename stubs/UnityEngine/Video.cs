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
    }

    public class VideoPlayer : Behaviour
    {
        private bool playing;
        private bool paused;

        public VideoSource source = VideoSource.VideoClip;
        public VideoClip clip;
        public string url = "";
        public RenderTexture targetTexture;

        public bool isPrepared { get; private set; }

        public void Prepare()
        {
            // Preparation is immediate and depends only on whether a clip or URL is set, while
            // Unity prepares asynchronously.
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
    }
}
