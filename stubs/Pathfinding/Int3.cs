// Stand-in for the A* Pathfinding Project's Int3: integer node coordinates at 1000 units per world unit.
using System;
using UnityEngine;

namespace Pathfinding
{
    [Serializable]
    public struct Int3 : IEquatable<Int3>
    {
        public const int Precision = 1000;
        public const float FloatPrecision = 1000f;
        public const float PrecisionFactor = 0.001f;

        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Int3(Vector3 position)
        {
            x = (int)Math.Round(position.x * FloatPrecision);
            y = (int)Math.Round(position.y * FloatPrecision);
            z = (int)Math.Round(position.z * FloatPrecision);
        }

        public static explicit operator Int3(Vector3 ob)
        {
            return new Int3(ob);
        }

        public static explicit operator Vector3(Int3 ob)
        {
            return new Vector3(ob.x * PrecisionFactor, ob.y * PrecisionFactor, ob.z * PrecisionFactor);
        }

        public static Int3 operator -(Int3 a, Int3 b) { return new Int3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static bool operator ==(Int3 a, Int3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Int3 a, Int3 b) { return !(a == b); }

        public long sqrMagnitudeLong { get { return (long)x * x + (long)y * y + (long)z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitudeLong); } }
        /// <summary>Magnitude rounded to an int, as used for path costs.</summary>
        public int costMagnitude { get { return (int)Math.Round(magnitude); } }

        public bool Equals(Int3 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Int3 o && this == o; }
        public override int GetHashCode() { return x * 73856093 ^ y * 19349669 ^ z * 83492791; }
        public override string ToString() { return "( " + x + ", " + y + ", " + z + ")"; }
    }
}
