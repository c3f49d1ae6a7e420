// Stand-in for UnityEngine global settings: Screen and Resolution (a fixed desktop of 1920x1080@60 with no display), Cursor, QualitySettings (state only), RuntimePlatform.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        static int s_Width = 1920;
        static int s_Height = 1080;
        static int s_RefreshRate = 60;
        static bool s_FullScreen = true;

        static Resolution Desktop()
        {
            Resolution r = new Resolution();
            r.width = 1920;
            r.height = 1080;
            r.refreshRate = 60;
            return r;
        }

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static bool fullScreen
        {
            get { return s_FullScreen; }
            set { s_FullScreen = value; }
        }

        /// <summary>In full screen the resolution set last; in a window the desktop's.</summary>
        public static Resolution currentResolution
        {
            get
            {
                if (!s_FullScreen)
                    return Desktop();
                Resolution r = new Resolution();
                r.width = s_Width;
                r.height = s_Height;
                r.refreshRate = s_RefreshRate;
                return r;
            }
        }

        public static Resolution[] resolutions
        {
            get { return new Resolution[] { Desktop() }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
            if (preferredRefreshRate > 0)
                s_RefreshRate = preferredRefreshRate;
        }
    }

    /// <summary>Named only as a type by src (ISaveService); no member is read.</summary>
    public enum RuntimePlatform
    {
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        static Texture2D s_Texture;
        static Vector2 s_Hotspot;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            // cursorMode is ignored and nothing is shown; Unity applies the texture as the
            // hardware or software cursor.
            s_Texture = texture;
            s_Hotspot = hotspot;
        }
    }

    public static class QualitySettings
    {
        static int s_Level;

        public static RenderPipelineAsset renderPipeline { get; set; }

        public static int masterTextureLimit { get; set; }

        public static int vSyncCount { get; set; } = 1;

        public static int antiAliasing { get; set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // Only the index is stored; Unity switches to that level's settings, which changes
            // values such as vSyncCount and antiAliasing.
            s_Level = index;
        }
    }
}
