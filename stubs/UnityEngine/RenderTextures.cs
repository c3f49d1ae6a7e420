// Stand-in for UnityEngine textures: Texture, Texture2D (a real pixel array), RenderTexture.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// TextureWrapMode only changes how GetPixel reads coordinates outside the texture; SetPixel
    /// ignores it and drops such writes.
    /// </summary>
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGBAFloat = 20
    }

    public class Texture : Object
    {
        protected int texWidth;
        protected int texHeight;

        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

        public virtual int width { get { return texWidth; } set { texWidth = value; } }
        public virtual int height { get { return texHeight; } set { texHeight = value; } }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // mipChain is ignored and only one level of pixels is kept, whereas Unity allocates a
            // mip chain when it is true.
            format = textureFormat;
            Allocate(width, height);
        }

        public override int width { get { return texWidth; } set { throw new NotSupportedException("Texture2D width is set through Resize"); } }
        public override int height { get { return texHeight; } set { throw new NotSupportedException("Texture2D height is set through Resize"); } }

        private void Allocate(int w, int h)
        {
            texWidth = Math.Max(0, w);
            texHeight = Math.Max(0, h);
            pixels = new Color[texWidth * texHeight];
            // Unity fills a new texture with opaque white-ish grey; white keeps GetPixel meaningful.
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color(1f, 1f, 1f, 1f);
            }
        }

        private int Wrap(int v, int size)
        {
            if (size <= 0)
            {
                return 0;
            }
            switch (wrapMode)
            {
                case TextureWrapMode.Repeat:
                    v %= size;
                    return v < 0 ? v + size : v;
                case TextureWrapMode.Mirror:
                {
                    int period = size * 2;
                    v %= period;
                    if (v < 0) v += period;
                    return v < size ? v : period - 1 - v;
                }
                case TextureWrapMode.MirrorOnce:
                    if (v < 0) v = -v - 1;
                    return v >= size ? size - 1 : v;
                default:
                    return v < 0 ? 0 : (v >= size ? size - 1 : v);
            }
        }

        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            return pixels[Wrap(y, texHeight) * texWidth + Wrap(x, texWidth)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            // A coordinate outside the texture is dropped here, while Unity's SetPixel clamps or
            // repeats it according to the wrap mode.
            if (x < 0 || y < 0 || x >= texWidth || y >= texHeight)
            {
                return;
            }
            pixels[y * texWidth + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Pixels are kept on the CPU only; nothing to upload.</summary>
        public void Apply()
        {
        }
    }

    /// <summary>Holds its size and a cleared pixel buffer; nothing renders into it.</summary>
    public class RenderTexture : Texture
    {
    }
}
