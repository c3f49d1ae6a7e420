// Stand-in for UnityEngine.Random: seeded xorshift128 generator whose whole state is the serializable Random.State.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>The generator's full state; saving and restoring it replays the same sequence.</summary>
        [Serializable]
        public struct State
        {
            [SerializeField] private int s0;
            [SerializeField] private int s1;
            [SerializeField] private int s2;
            [SerializeField] private int s3;

            internal State(uint a, uint b, uint c, uint d)
            {
                s0 = (int)a;
                s1 = (int)b;
                s2 = (int)c;
                s3 = (int)d;
            }

            internal uint A { get { return (uint)s0; } }
            internal uint B { get { return (uint)s1; } }
            internal uint C { get { return (uint)s2; } }
            internal uint D { get { return (uint)s3; } }
        }

        private static uint x;
        private static uint y;
        private static uint z;
        private static uint w;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static State state
        {
            get { return new State(x, y, z, w); }
            set
            {
                x = value.A;
                y = value.B;
                z = value.C;
                w = value.D;
                if ((x | y | z | w) == 0)
                {
                    // An all-zero xorshift state would only ever give zeros.
                    w = 1;
                }
            }
        }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253u + 1u;
            z = y * 1812433253u + 1u;
            w = z * 1812433253u + 1u;
        }

        private static uint NextUInt()
        {
            uint t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = w ^ (w >> 19) ^ t ^ (t >> 8);
            return w;
        }

        /// <summary>Uniform float in 0..1, both ends included.</summary>
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        /// <summary>Float in min..max, both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        /// <summary>Integer in min..max-1 (max excluded); when max &lt;= min, as Unity, a value in max+1..min or min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            long lo = minInclusive;
            long hi = maxExclusive;
            if (hi < lo)
            {
                // Unity swaps the bounds: the result lies in (max, min].
                long span2 = lo - hi;
                return (int)(lo - (long)(NextUInt() % (ulong)span2));
            }
            long span = hi - lo;
            return (int)(lo + (long)(NextUInt() % (ulong)span));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f;
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
