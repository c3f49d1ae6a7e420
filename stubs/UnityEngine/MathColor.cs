// Stand-in for UnityEngine colours: Color, Color32, ColorUtility, Gradient (real values and evaluation).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color LerpUnclamped(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator *(Color a, float b) { return new Color(a.r * b, a.g * b, a.b * b, a.a * b); }

        /// <summary>Unity compares colours as 4D vectors with a 1e-5 tolerance.</summary>
        public static bool operator ==(Color lhs, Color rhs)
        {
            float dr = lhs.r - rhs.r;
            float dg = lhs.g - rhs.g;
            float db = lhs.b - rhs.b;
            float da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

        public override bool Equals(object other) { return other is Color && Equals((Color)other); }
        public bool Equals(Color other) { return r == other.r && g == other.g && b == other.b && a == other.a; }
        public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    [Serializable]
    public struct Color32 : IEquatable<Color32>
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }

        public override bool Equals(object other) { return other is Color32 && Equals((Color32)other); }
        public bool Equals(Color32 other) { return r == other.r && g == other.g && b == other.b && a == other.a; }
        public override int GetHashCode() { return r | (g << 8) | (b << 16) | (a << 24); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
        }
    }

    public static class ColorUtility
    {
        /// <summary>"RRGGBB" in upper-case hex, channels clamped to 0..1.</summary>
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    /// <summary>Colour and alpha keys over 0..1; Evaluate blends between them (or steps, in Fixed mode).</summary>
    [Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys =
        {
            new GradientColorKey(Color.white, 0f),
            new GradientColorKey(Color.white, 1f)
        };

        [SerializeField] private GradientAlphaKey[] m_AlphaKeys =
        {
            new GradientAlphaKey(1f, 0f),
            new GradientAlphaKey(1f, 1f)
        };

        public GradientMode mode = GradientMode.Blend;

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                c = m_ColorKeys[n - 1].color;
                if (time <= m_ColorKeys[0].time)
                {
                    c = m_ColorKeys[0].color;
                }
                else
                {
                    for (int i = 1; i < n; i++)
                    {
                        if (time <= m_ColorKeys[i].time)
                        {
                            GradientColorKey k0 = m_ColorKeys[i - 1];
                            GradientColorKey k1 = m_ColorKeys[i];
                            if (mode == GradientMode.Fixed)
                            {
                                c = k1.color;
                            }
                            else
                            {
                                float span = k1.time - k0.time;
                                float t = span > 0f ? (time - k0.time) / span : 1f;
                                c = Color.LerpUnclamped(k0.color, k1.color, t);
                            }
                            break;
                        }
                    }
                }
            }

            float alpha = 1f;
            int m = m_AlphaKeys.Length;
            if (m > 0)
            {
                alpha = m_AlphaKeys[m - 1].alpha;
                if (time <= m_AlphaKeys[0].time)
                {
                    alpha = m_AlphaKeys[0].alpha;
                }
                else
                {
                    for (int i = 1; i < m; i++)
                    {
                        if (time <= m_AlphaKeys[i].time)
                        {
                            GradientAlphaKey k0 = m_AlphaKeys[i - 1];
                            GradientAlphaKey k1 = m_AlphaKeys[i];
                            if (mode == GradientMode.Fixed)
                            {
                                alpha = k1.alpha;
                            }
                            else
                            {
                                float span = k1.time - k0.time;
                                float t = span > 0f ? (time - k0.time) / span : 1f;
                                alpha = k0.alpha + (k1.alpha - k0.alpha) * t;
                            }
                            break;
                        }
                    }
                }
            }
            c.a = alpha;
            return c;
        }
    }
}
