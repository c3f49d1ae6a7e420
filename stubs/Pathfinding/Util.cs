// Stand-in for the A* Pathfinding Project's Pathfinding.Util: ListPool, BatchedEvents.Event and PathInterpolator (walks a point list on the XZ plane).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding.Util
{
    /// <summary>Reuses lists to avoid allocations.</summary>
    public static class ListPool<T>
    {
        private static readonly Stack<List<T>> pool = new Stack<List<T>>();
        private static readonly HashSet<List<T>> inPool = new HashSet<List<T>>();

        public static List<T> Claim()
        {
            lock (pool)
            {
                if (pool.Count > 0)
                {
                    List<T> list = pool.Pop();
                    inPool.Remove(list);
                    return list;
                }
            }
            return new List<T>();
        }

        /// <summary>Clears the list and returns it to the pool.</summary>
        public static void Release(List<T> list)
        {
            list.Clear();
            lock (pool)
            {
                if (!inPool.Add(list))
                {
                    throw new InvalidOperationException("You are trying to pool a list twice. Please make sure that you only pool it once.");
                }
                pool.Push(list);
            }
        }
    }

    public static class BatchedEvents
    {
        [Flags]
        public enum Event
        {
            FixedUpdate = 1 << 0,
            Update = 1 << 1,
            Custom = 1 << 2,
            None = 0
        }
    }

    /// <summary>
    /// A position on a polyline. Distances are measured on the XZ plane (the agents' movement
    /// plane); heights are interpolated.
    /// </summary>
    public class PathInterpolator
    {
        private List<Vector3> path;
        private float distanceToSegmentStart;
        private float currentDistance;
        private float totalDistance = float.PositiveInfinity;

        public int segmentIndex { get; private set; }

        public bool valid { get { return path != null; } }

        public Vector3 position
        {
            get
            {
                if (!valid)
                {
                    return Vector3.zero;
                }
                float len = SegmentLength(segmentIndex);
                float t = len > 0.0001f ? currentDistance / len : 1f;
                return Vector3.Lerp(path[segmentIndex], path[segmentIndex + 1], t);
            }
        }

        public Vector3 endPoint { get { return valid ? path[path.Count - 1] : new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); } }

        public float distance
        {
            get { return distanceToSegmentStart + currentDistance; }
            set
            {
                if (!valid)
                {
                    return;
                }
                value = Mathf.Clamp(value, 0f, totalDistance);
                segmentIndex = 0;
                distanceToSegmentStart = 0f;
                while (segmentIndex < path.Count - 2 && distanceToSegmentStart + SegmentLength(segmentIndex) < value)
                {
                    distanceToSegmentStart += SegmentLength(segmentIndex);
                    segmentIndex++;
                }
                currentDistance = Mathf.Min(value - distanceToSegmentStart, SegmentLength(segmentIndex));
            }
        }

        public float remainingDistance
        {
            get { return totalDistance - distance; }
            set { distance = totalDistance - value; }
        }

        /// <summary>Starts at the beginning of the list (null makes the interpolator invalid).</summary>
        public void SetPath(List<Vector3> path)
        {
            this.path = path;
            segmentIndex = 0;
            distanceToSegmentStart = 0f;
            currentDistance = 0f;
            if (path == null)
            {
                totalDistance = float.PositiveInfinity;
                return;
            }
            if (path.Count < 2)
            {
                throw new ArgumentException("Path must have a length of at least 2");
            }
            totalDistance = 0f;
            for (int i = 0; i < path.Count - 1; i++)
            {
                totalDistance += SegmentLength(i);
            }
        }

        /// <summary>Adds the points after the current segment start.</summary>
        public void GetRemainingPath(List<Vector3> buffer)
        {
            if (!valid)
            {
                throw new Exception("PathInterpolator is not valid");
            }
            // Only the points after the segment start are added here; the library's
            // GetRemainingPath first adds the current interpolated position.
            for (int i = segmentIndex + 1; i < path.Count; i++)
            {
                buffer.Add(path[i]);
            }
        }

        /// <summary>The point at the given distance from the start, clamped to the path.</summary>
        public Vector3 PointAtDistance(float d)
        {
            if (!valid)
            {
                return Vector3.zero;
            }
            d = Mathf.Clamp(d, 0f, totalDistance);
            float start = 0f;
            for (int i = 0; i < path.Count - 1; i++)
            {
                float len = SegmentLength(i);
                if (start + len >= d || i == path.Count - 2)
                {
                    float t = len > 0.0001f ? Mathf.Clamp01((d - start) / len) : 1f;
                    return Vector3.Lerp(path[i], path[i + 1], t);
                }
                start += len;
            }
            return endPoint;
        }

        /// <summary>Moves forward to the closest point on the current or the next few segments.</summary>
        public void MoveToLocallyClosestPoint(Vector3 point, bool allowForwards = true, bool allowBackwards = true)
        {
            if (!valid)
            {
                return;
            }
            int last = allowForwards ? Math.Min(segmentIndex + 3, path.Count - 2) : segmentIndex;
            float bestSqr = float.PositiveInfinity;
            int bestSegment = segmentIndex;
            float bestAlong = currentDistance;
            for (int i = segmentIndex; i <= last; i++)
            {
                Vector2 a = new Vector2(path[i].x, path[i].z);
                Vector2 b = new Vector2(path[i + 1].x, path[i + 1].z);
                Vector2 p = new Vector2(point.x, point.z);
                Vector2 ab = b - a;
                float len = ab.magnitude;
                float along = len > 0.0001f ? Mathf.Clamp(Vector2.Dot(p - a, ab) / len, 0f, len) : 0f;
                if (i == segmentIndex && !allowBackwards)
                {
                    along = Mathf.Max(along, currentDistance);
                }
                Vector2 closest = len > 0.0001f ? a + ab * (along / len) : a;
                float sqr = (p - closest).sqrMagnitude;
                if (sqr < bestSqr - 0.00001f)
                {
                    bestSqr = sqr;
                    bestSegment = i;
                    bestAlong = along;
                }
            }
            while (segmentIndex < bestSegment)
            {
                distanceToSegmentStart += SegmentLength(segmentIndex);
                segmentIndex++;
            }
            currentDistance = bestAlong;
        }

        private float SegmentLength(int i)
        {
            // Height is ignored here, unlike the library's PathInterpolator, which uses full 3D
            // segment lengths. A segment running 3 across and 4 up counts as 3 here instead of 5.
            float dx = path[i + 1].x - path[i].x;
            float dz = path[i + 1].z - path[i].z;
            return Mathf.Sqrt(dx * dx + dz * dz);
        }
    }
}
