// Stand-in for Dreamteck Splines: Spline, SplinePoint, SplineSample, SplineComputer (evaluation, projection and length computed from the points), SplineUser, SplineMesh (state only).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dreamteck.Splines
{
    [Serializable]
    public struct SplinePoint
    {
        public enum Type
        {
            SmoothMirrored,
            Broken,
            SmoothFree
        }

        public Type type;
        public Vector3 position;
        public Color color;
        public Vector3 normal;
        public float size;
        /// <summary>Incoming Bezier handle.</summary>
        public Vector3 tangent;
        /// <summary>Outgoing Bezier handle.</summary>
        public Vector3 tangent2;

        public SplinePoint(Vector3 position)
        {
            type = Type.SmoothMirrored;
            this.position = position;
            tangent = position;
            tangent2 = position;
            color = Color.white;
            normal = Vector3.up;
            size = 1f;
        }

        /// <summary>The point with position, handles and normal taken from the transform's local space to world space or back.</summary>
        internal SplinePoint Transformed(Transform t, bool toWorld)
        {
            SplinePoint p = this;
            if (toWorld)
            {
                p.position = t.TransformPoint(position);
                p.tangent = t.TransformPoint(tangent);
                p.tangent2 = t.TransformPoint(tangent2);
                p.normal = t.rotation * normal;
            }
            else
            {
                p.position = t.InverseTransformPoint(position);
                p.tangent = t.InverseTransformPoint(tangent);
                p.tangent2 = t.InverseTransformPoint(tangent2);
                p.normal = Quaternion.Inverse(t.rotation) * normal;
            }
            return p;
        }
    }

    /// <summary>A point evaluated on a spline.</summary>
    [Serializable]
    public class SplineSample
    {
        public Vector3 position;
        public Vector3 up = Vector3.up;
        public Vector3 forward = Vector3.forward;
        public Color color = Color.white;
        public float size = 1f;
        public double percent;

        public SplineSample()
        {
        }
    }

    /// <summary>Spline math over a point list (world space).</summary>
    [Serializable]
    public class Spline
    {
        public enum Type
        {
            CatmullRom,
            BSpline,
            Bezier,
            Linear
        }

        public SplinePoint[] points = new SplinePoint[0];
        public Type type = Type.CatmullRom;
        public bool closed;

        public Spline(Type type)
        {
            this.type = type;
        }

        public bool isClosed { get { return closed && points.Length >= 3; } }

        private int SegmentCount
        {
            get
            {
                if (points.Length < 2)
                {
                    return 0;
                }
                return isClosed ? points.Length : points.Length - 1;
            }
        }

        private SplinePoint PointAt(int i)
        {
            int n = points.Length;
            if (isClosed)
            {
                return points[((i % n) + n) % n];
            }
            return points[Mathf.Clamp(i, 0, n - 1)];
        }

        /// <summary>
        /// percent 0..1 spreads evenly over the segments (not over the length), as Dreamteck does.
        /// </summary>
        public void Evaluate(double percent, SplineSample result)
        {
            result.percent = Clamp01(percent);
            if (points.Length == 0)
            {
                result.position = Vector3.zero;
                return;
            }
            if (points.Length == 1)
            {
                SplinePoint only = points[0];
                result.position = only.position;
                result.up = only.normal;
                result.size = only.size;
                result.color = only.color;
                return;
            }
            int segments = SegmentCount;
            double scaled = result.percent * segments;
            int seg = Math.Min((int)Math.Floor(scaled), segments - 1);
            float t = (float)(scaled - seg);

            SplinePoint a = PointAt(seg);
            SplinePoint b = PointAt(seg + 1);
            result.position = PositionOnSegment(seg, t);
            result.forward = TangentOnSegment(seg, t);
            if (result.forward.sqrMagnitude < 1e-12f)
            {
                result.forward = (b.position - a.position).sqrMagnitude > 0f ? (b.position - a.position).normalized : Vector3.forward;
            }
            Vector3 up = Vector3.Lerp(a.normal, b.normal, t);
            result.up = up.sqrMagnitude > 0f ? up.normalized : Vector3.up;
            result.size = Mathf.Lerp(a.size, b.size, t);
            result.color = Color.Lerp(a.color, b.color, t);
        }

        public Vector3 EvaluatePosition(double percent)
        {
            if (points.Length == 0)
            {
                return Vector3.zero;
            }
            if (points.Length == 1)
            {
                return points[0].position;
            }
            int segments = SegmentCount;
            double scaled = Clamp01(percent) * segments;
            int seg = Math.Min((int)Math.Floor(scaled), segments - 1);
            return PositionOnSegment(seg, (float)(scaled - seg));
        }

        private Vector3 PositionOnSegment(int seg, float t)
        {
            SplinePoint p1 = PointAt(seg);
            SplinePoint p2 = PointAt(seg + 1);
            switch (type)
            {
                case Type.Linear:
                    return Vector3.Lerp(p1.position, p2.position, t);
                case Type.Bezier:
                {
                    Vector3 c1 = p1.tangent2;
                    Vector3 c2 = p2.tangent;
                    float u = 1f - t;
                    return u * u * u * p1.position + 3f * u * u * t * c1 + 3f * u * t * t * c2 + t * t * t * p2.position;
                }
                case Type.BSpline:
                {
                    Vector3 p0 = EndAwarePoint(seg - 1, p1, p2, true);
                    Vector3 p3 = EndAwarePoint(seg + 2, p2, p1, false);
                    float t2 = t * t;
                    float t3 = t2 * t;
                    return ((-t3 + 3f * t2 - 3f * t + 1f) * p0 + (3f * t3 - 6f * t2 + 4f) * p1.position + (-3f * t3 + 3f * t2 + 3f * t + 1f) * p2.position + t3 * p3) / 6f;
                }
                default:
                {
                    Vector3 p0 = EndAwarePoint(seg - 1, p1, p2, true);
                    Vector3 p3 = EndAwarePoint(seg + 2, p2, p1, false);
                    float t2 = t * t;
                    float t3 = t2 * t;
                    return 0.5f * (2f * p1.position + (-p0 + p2.position) * t + (2f * p0 - 5f * p1.position + 4f * p2.position - p3) * t2 + (-p0 + 3f * p1.position - 3f * p2.position + p3) * t3);
                }
            }
        }

        /// <summary>Neighbour point for the cubic forms; past an open end it is mirrored (p1 + (p1 - p2)).</summary>
        private Vector3 EndAwarePoint(int index, SplinePoint near, SplinePoint far, bool before)
        {
            if (isClosed || (before ? index >= 0 : index < points.Length))
            {
                return PointAt(index).position;
            }
            return near.position + (near.position - far.position);
        }

        private Vector3 TangentOnSegment(int seg, float t)
        {
            const float h = 0.001f;
            float t0 = Mathf.Max(0f, t - h);
            float t1 = Mathf.Min(1f, t + h);
            Vector3 d = PositionOnSegment(seg, t1) - PositionOnSegment(seg, t0);
            return d.sqrMagnitude > 0f ? d.normalized : Vector3.zero;
        }

        /// <summary>Percent of the point between from and to that is closest to point.</summary>
        public double Project(Vector3 point, double from, double to, int sampleRate)
        {
            if (points.Length < 2)
            {
                return from;
            }
            from = Clamp01(from);
            to = Clamp01(to);
            if (to < from)
            {
                double tmp = from;
                from = to;
                to = tmp;
            }
            int steps = Math.Max(2, (int)Math.Ceiling(SegmentCount * Math.Max(sampleRate, 1) * (to - from)) * 2);
            double step = (to - from) / steps;
            double best = from;
            float bestSqr = float.PositiveInfinity;
            for (int i = 0; i <= steps; i++)
            {
                double p = from + step * i;
                float d = (EvaluatePosition(p) - point).sqrMagnitude;
                if (d < bestSqr)
                {
                    bestSqr = d;
                    best = p;
                }
            }
            // Refine inside the neighbouring steps by ternary search.
            double lo = Math.Max(from, best - step);
            double hi = Math.Min(to, best + step);
            for (int i = 0; i < 40; i++)
            {
                double m1 = lo + (hi - lo) / 3.0;
                double m2 = hi - (hi - lo) / 3.0;
                if ((EvaluatePosition(m1) - point).sqrMagnitude <= (EvaluatePosition(m2) - point).sqrMagnitude)
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            double refined = (lo + hi) * 0.5;
            return (EvaluatePosition(refined) - point).sqrMagnitude <= bestSqr ? refined : best;
        }

        private static double Clamp01(double v)
        {
            return v < 0.0 ? 0.0 : (v > 1.0 ? 1.0 : v);
        }
    }

    /// <summary>
    /// Holds the spline points (in world space, or relative to the transform when space is Local)
    /// and evaluates the spline on demand.
    /// </summary>
    public class SplineComputer : MonoBehaviour
    {
        public enum Space
        {
            World,
            Local
        }

        [SerializeField]
        private Spline spline = new Spline(Spline.Type.CatmullRom);
        [SerializeField]
        private Space _space = Space.World;
        [SerializeField]
        private int _sampleRate = 10;

        public event Action onRebuild;

        public int pointCount { get { return spline.points.Length; } }

        private SplinePoint FromSpace(SplinePoint p, Space givenIn)
        {
            if (givenIn == Space.World && _space == Space.Local)
            {
                return p.Transformed(transform, false);
            }
            if (givenIn == Space.Local && _space == Space.World)
            {
                return p.Transformed(transform, true);
            }
            return p;
        }

        private SplinePoint ToSpace(SplinePoint p, Space wanted)
        {
            if (wanted == Space.World && _space == Space.Local)
            {
                return p.Transformed(transform, true);
            }
            if (wanted == Space.Local && _space == Space.World)
            {
                return p.Transformed(transform, false);
            }
            return p;
        }

        public SplinePoint[] GetPoints(Space getSpace = Space.World)
        {
            var result = new SplinePoint[spline.points.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = ToSpace(spline.points[i], getSpace);
            }
            return result;
        }

        public void SetPoints(SplinePoint[] points, Space setSpace = Space.World)
        {
            var stored = new SplinePoint[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                stored[i] = FromSpace(points[i], setSpace);
            }
            spline.points = stored;
            Rebuild();
        }

        public SplinePoint GetPoint(int index, Space getSpace = Space.World)
        {
            return ToSpace(spline.points[index], getSpace);
        }

        public Vector3 GetPointPosition(int index, Space getSpace = Space.World)
        {
            return GetPoint(index, getSpace).position;
        }

        private Spline WorldSpline()
        {
            if (_space == Space.World)
            {
                return spline;
            }
            var world = new Spline(spline.type) { closed = spline.closed };
            world.points = GetPoints(Space.World);
            return world;
        }

        /// <summary>The sample closest to a world point, searched between the percents from and to.</summary>
        public SplineSample Project(Vector3 position, double from = 0.0, double to = 1.0)
        {
            var result = new SplineSample();
            Project(result, position, from, to);
            return result;
        }

        public void Project(SplineSample result, Vector3 position, double from = 0.0, double to = 1.0)
        {
            Spline world = WorldSpline();
            world.Evaluate(world.Project(position, from, to, _sampleRate), result);
        }

        /// <summary>Tells the users (meshes, renderers) to rebuild.</summary>
        public void Rebuild(bool forceUpdateAll = false)
        {
            onRebuild?.Invoke();
        }

        /// <summary>
        /// Both arguments are ignored and no samples are calculated, so this does exactly what
        /// Rebuild does here: it only raises onRebuild.
        /// </summary>
        public void RebuildImmediate(bool calculateSamples = true, bool forceUpdateAll = false)
        {
            onRebuild?.Invoke();
        }
    }

    /// <summary>Base of the components that build something from a SplineComputer.</summary>
    public class SplineUser : MonoBehaviour
    {
        public bool autoUpdate = true;
    }

    /// <summary>Extrudes meshes along a spline (state only: channels and UV settings, no mesh is built).</summary>
    public class SplineMesh : SplineUser
    {
        [Serializable]
        public class Channel
        {
            public string name = "Channel";
            /// <summary>How many times the channel's meshes repeat along the spline.</summary>
            public int count = 1;

            public Channel(string name)
            {
                this.name = name;
            }
        }

        [SerializeField]
        private List<Channel> channels = new List<Channel> { new Channel("Channel 1") };
        public Vector2 uvScale = Vector2.one;

        public Channel GetChannel(int index)
        {
            return channels[index];
        }

        public Channel AddChannel(string name)
        {
            var channel = new Channel(name);
            channels.Add(channel);
            return channel;
        }
    }
}
