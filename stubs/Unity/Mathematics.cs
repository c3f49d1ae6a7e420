// Stand-in for Unity.Mathematics: only the namespace is named in src (math with a few scalar functions).
using System;

namespace Unity.Mathematics
{
    public static class math
    {
        public const float PI = 3.14159265358979323846f;

        public static float abs(float x) { return Math.Abs(x); }
        public static float min(float a, float b) { return Math.Min(a, b); }
        public static float max(float a, float b) { return Math.Max(a, b); }
        public static float clamp(float x, float a, float b) { return Math.Max(a, Math.Min(b, x)); }
        public static float lerp(float a, float b, float t) { return a + (b - a) * t; }
        public static float sqrt(float x) { return (float)Math.Sqrt(x); }
    }
}
