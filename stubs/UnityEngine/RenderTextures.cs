// Stand-in for UnityEngine textures: Texture, Texture2D (a real pixel array, PNG encode/decode), RenderTexture.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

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

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        ARGBFloat = 11
    }

    public class Texture : Object
    {
        protected int texWidth;
        protected int texHeight;

        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public int anisoLevel = 1;

        public virtual int width { get { return texWidth; } set { texWidth = value; } }
        public virtual int height { get { return texHeight; } set { texHeight = value; } }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public TextureFormat format { get; private set; }
        public bool isReadable { get { return true; } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
            : this(width, height, textureFormat, mipChain)
        {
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

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * texWidth - 0.5f;
            float y = v * texHeight - 0.5f;
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float fx = x - x0;
            float fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= texWidth || y >= texHeight)
            {
                return;
            }
            pixels[y * texWidth + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    block[j * blockWidth + i] = GetPixel(x + i, y + j);
                }
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least blockWidth*blockHeight");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        /// <summary>Pixels are kept on the CPU only; nothing to upload.</summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        /// <summary>Like Unity's Resize: new size, pixel content undefined (here cleared).</summary>
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        public bool Reinitialize(int width, int height)
        {
            return Resize(width, height);
        }

        /// <summary>Copies a region of the active render texture into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x;
            int sy = (int)source.y;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    Color c = rt != null ? rt.GetPixelInternal(sx + i, sy + j) : new Color(0f, 0f, 0f, 1f);
                    SetPixel(destX + i, destY + j, c);
                }
            }
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            ReadPixels(source, destX, destY);
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(this);
        }

        /// <summary>Loads a PNG (8-bit grey, RGB or RGBA, non-interlaced) and resizes to fit it.</summary>
        public bool LoadImage(byte[] data)
        {
            return Png.Decode(data, this);
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            return LoadImage(data);
        }

        internal static class Png
        {
            private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            private static uint[] crcTable;

            private static uint Crc(byte[] type, byte[] data)
            {
                if (crcTable == null)
                {
                    uint[] table = new uint[256];
                    for (uint n = 0; n < 256; n++)
                    {
                        uint c = n;
                        for (int k = 0; k < 8; k++)
                        {
                            c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                        }
                        table[n] = c;
                    }
                    crcTable = table;
                }
                uint crc = 0xFFFFFFFFu;
                foreach (byte b in type) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
                foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
                return crc ^ 0xFFFFFFFFu;
            }

            private static void WriteUInt(Stream s, uint v)
            {
                s.WriteByte((byte)(v >> 24));
                s.WriteByte((byte)(v >> 16));
                s.WriteByte((byte)(v >> 8));
                s.WriteByte((byte)v);
            }

            private static void WriteChunk(Stream s, string type, byte[] data)
            {
                byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
                WriteUInt(s, (uint)data.Length);
                s.Write(t, 0, 4);
                s.Write(data, 0, data.Length);
                WriteUInt(s, Crc(t, data));
            }

            private static byte ToByte(float f)
            {
                return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
            }

            public static byte[] Encode(Texture2D tex)
            {
                int w = tex.texWidth;
                int h = tex.texHeight;
                using (MemoryStream png = new MemoryStream())
                {
                    png.Write(Signature, 0, Signature.Length);
                    using (MemoryStream header = new MemoryStream())
                    {
                        WriteUInt(header, (uint)w);
                        WriteUInt(header, (uint)h);
                        header.WriteByte(8); // bit depth
                        header.WriteByte(6); // RGBA
                        header.WriteByte(0);
                        header.WriteByte(0);
                        header.WriteByte(0);
                        WriteChunk(png, "IHDR", header.ToArray());
                    }
                    using (MemoryStream raw = new MemoryStream())
                    {
                        using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                        {
                            // PNG rows run top to bottom; texture row 0 is the bottom row.
                            byte[] row = new byte[1 + w * 4];
                            for (int y = h - 1; y >= 0; y--)
                            {
                                row[0] = 0;
                                for (int x = 0; x < w; x++)
                                {
                                    Color c = tex.pixels[y * w + x];
                                    row[1 + x * 4] = ToByte(c.r);
                                    row[2 + x * 4] = ToByte(c.g);
                                    row[3 + x * 4] = ToByte(c.b);
                                    row[4 + x * 4] = ToByte(c.a);
                                }
                                z.Write(row, 0, row.Length);
                            }
                        }
                        WriteChunk(png, "IDAT", raw.ToArray());
                    }
                    WriteChunk(png, "IEND", new byte[0]);
                    return png.ToArray();
                }
            }

            private static uint ReadUInt(byte[] d, int i)
            {
                return (uint)(d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]);
            }

            public static bool Decode(byte[] data, Texture2D tex)
            {
                if (data == null || data.Length < 8)
                {
                    return false;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (data[i] != Signature[i]) return false;
                }
                int pos = 8;
                int w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
                MemoryStream idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = (int)ReadUInt(data, pos);
                    string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    int start = pos + 8;
                    if (start + len > data.Length) return false;
                    if (type == "IHDR")
                    {
                        w = (int)ReadUInt(data, start);
                        h = (int)ReadUInt(data, start + 4);
                        depth = data[start + 8];
                        colorType = data[start + 9];
                        interlace = data[start + 12];
                    }
                    else if (type == "IDAT")
                    {
                        idat.Write(data, start, len);
                    }
                    else if (type == "IEND")
                    {
                        break;
                    }
                    pos = start + len + 4;
                }
                int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
                if (w <= 0 || h <= 0 || depth != 8 || channels == 0 || interlace != 0)
                {
                    return false;
                }
                byte[] raw;
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                using (MemoryStream outStream = new MemoryStream())
                {
                    z.CopyTo(outStream);
                    raw = outStream.ToArray();
                }
                int stride = w * channels;
                if (raw.Length < (stride + 1) * h)
                {
                    return false;
                }
                byte[] prev = new byte[stride];
                byte[] cur = new byte[stride];
                tex.Allocate(w, h);
                for (int y = 0; y < h; y++)
                {
                    int rowStart = y * (stride + 1);
                    byte filter = raw[rowStart];
                    for (int i = 0; i < stride; i++)
                    {
                        int x = raw[rowStart + 1 + i];
                        int a = i >= channels ? cur[i - channels] : 0;
                        int b = prev[i];
                        int c = i >= channels ? prev[i - channels] : 0;
                        switch (filter)
                        {
                            case 1: x += a; break;
                            case 2: x += b; break;
                            case 3: x += (a + b) / 2; break;
                            case 4:
                            {
                                int p = a + b - c;
                                int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                                x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                                break;
                            }
                        }
                        cur[i] = (byte)x;
                    }
                    int ty = h - 1 - y;
                    for (int xPix = 0; xPix < w; xPix++)
                    {
                        int o = xPix * channels;
                        float r, g, bl, al = 1f;
                        if (channels <= 2)
                        {
                            r = g = bl = cur[o] / 255f;
                            if (channels == 2) al = cur[o + 1] / 255f;
                        }
                        else
                        {
                            r = cur[o] / 255f;
                            g = cur[o + 1] / 255f;
                            bl = cur[o + 2] / 255f;
                            if (channels == 4) al = cur[o + 3] / 255f;
                        }
                        tex.pixels[ty * w + xPix] = new Color(r, g, bl, al);
                    }
                    byte[] swap = prev;
                    prev = cur;
                    cur = swap;
                }
                return true;
            }
        }
    }

    /// <summary>Holds its size and a cleared pixel buffer; nothing renders into it.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        private Color[] content;

        public int depth;
        public RenderTextureFormat format;
        public bool enableRandomWrite;
        public int antiAliasing = 1;
        private bool created;

        public RenderTexture(int width, int height, int depth)
        {
            texWidth = width;
            texHeight = height;
            this.depth = depth;
            format = RenderTextureFormat.Default;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        public bool Create()
        {
            created = true;
            content = new Color[Math.Max(0, texWidth) * Math.Max(0, texHeight)];
            return true;
        }

        public bool IsCreated()
        {
            return created;
        }

        public void Release()
        {
            created = false;
            content = null;
        }

        internal Color GetPixelInternal(int x, int y)
        {
            if (content == null || x < 0 || y < 0 || x >= texWidth || y >= texHeight)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            return content[y * texWidth + x];
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                temp.Release();
            }
        }
    }
}
