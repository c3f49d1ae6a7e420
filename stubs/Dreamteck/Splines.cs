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

        public SplinePoint(Vector3 position, Vector3 tangent, Vector3 normal, float size, Color color)
        {
            type = Type.SmoothMirrored;
            this.position = position;
            this.tangent = tangent;
            tangent2 = position + (position - tangent);
            this.normal = normal;
            this.size = size;
            this.color = color;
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

        public Vector3 right { get { return Vector3.Cross(up, forward).normalized; } }

        public Quaternion rotation
        {
            get { return forward.sqrMagnitude > 0f ? Quaternion.LookRotation(forward, up) : Quaternion.identity; }
        }

        public SplineSample()
        {
        }

        public SplineSample(SplineSample input)
        {
            CopyFrom(input);
        }

        public void CopyFrom(SplineSample input)
        {
            position = input.position;
            up = input.up;
            forward = input.forward;
            color = input.color;
            size = input.size;
            percent = input.percent;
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

        public enum Direction
        {
            Forward = 1,
            Backward = -1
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

        /// <summary>Length between two percents, summed over sampleRate steps per segment.</summary>
        public float CalculateLength(double from, double to, int sampleRate)
        {
            if (points.Length < 2 || to <= from)
            {
                return 0f;
            }
            int steps = Math.Max(1, (int)Math.Ceiling(SegmentCount * Math.Max(sampleRate, 1) * (to - from)) * 4);
            float length = 0f;
            Vector3 prev = EvaluatePosition(from);
            for (int i = 1; i <= steps; i++)
            {
                Vector3 p = EvaluatePosition(from + (to - from) * i / steps);
                length += Vector3.Distance(prev, p);
                prev = p;
            }
            return length;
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

        public Space space
        {
            get { return _space; }
            set
            {
                if (value == _space)
                {
                    return;
                }
                SplinePoint[] world = GetPoints(Space.World);
                _space = value;
                SetPoints(world, Space.World);
            }
        }

        public Spline.Type type
        {
            get { return spline.type; }
            set { spline.type = value; Rebuild(); }
        }

        public int sampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = Mathf.Max(2, value); }
        }

        public int pointCount { get { return spline.points.Length; } }

        public bool isClosed { get { return spline.isClosed; } }

        public void Close()
        {
            spline.closed = true;
            Rebuild();
        }

        public void Break()
        {
            spline.closed = false;
            Rebuild();
        }

        private SplinePoint ToWorld(SplinePoint p)
        {
            return _space == Space.Local ? p.Transformed(transform, true) : p;
        }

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

        /// <summary>Sets a point; an index past the end grows the point list.</summary>
        public void SetPoint(int index, SplinePoint point, Space setSpace = Space.World)
        {
            if (index >= spline.points.Length)
            {
                var grown = new SplinePoint[index + 1];
                Array.Copy(spline.points, grown, spline.points.Length);
                for (int i = spline.points.Length; i < index; i++)
                {
                    grown[i] = new SplinePoint(Vector3.zero);
                }
                spline.points = grown;
            }
            spline.points[index] = FromSpace(point, setSpace);
            Rebuild();
        }

        public void SetPointPosition(int index, Vector3 pos, Space setSpace = Space.World)
        {
            SplinePoint p = GetPoint(index, setSpace);
            Vector3 delta = pos - p.position;
            p.position = pos;
            p.tangent += delta;
            p.tangent2 += delta;
            SetPoint(index, p, setSpace);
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

        public SplineSample Evaluate(double percent)
        {
            var result = new SplineSample();
            Evaluate(percent, result);
            return result;
        }

        public void Evaluate(double percent, SplineSample result)
        {
            WorldSpline().Evaluate(percent, result);
        }

        public Vector3 EvaluatePosition(double percent)
        {
            return WorldSpline().EvaluatePosition(percent);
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

        public float CalculateLength(double from = 0.0, double to = 1.0)
        {
            return WorldSpline().CalculateLength(from, to, _sampleRate);
        }

        /// <summary>The percent reached by moving distance world units from start along the spline.</summary>
        public double Travel(double start, float distance, Spline.Direction direction = Spline.Direction.Forward)
        {
            Spline world = WorldSpline();
            if (world.points.Length < 2)
            {
                return start;
            }
            int steps = Math.Max(10, world.points.Length * _sampleRate * 4);
            double step = 1.0 / steps * (int)direction;
            double percent = start;
            float moved = 0f;
            Vector3 prev = world.EvaluatePosition(percent);
            while (moved < distance)
            {
                double next = percent + step;
                if (next <= 0.0 || next >= 1.0)
                {
                    return next <= 0.0 ? 0.0 : 1.0;
                }
                Vector3 p = world.EvaluatePosition(next);
                float d = Vector3.Distance(prev, p);
                if (moved + d >= distance)
                {
                    return percent + step * ((distance - moved) / Mathf.Max(d, 1e-6f));
                }
                moved += d;
                prev = p;
                percent = next;
            }
            return percent;
        }

        /// <summary>Tells the users (meshes, renderers) to rebuild.</summary>
        public void Rebuild(bool forceUpdateAll = false)
        {
            onRebuild?.Invoke();
        }

        public void RebuildImmediate(bool calculateSamples = true, bool forceUpdateAll = false)
        {
            onRebuild?.Invoke();
        }
    }

    /// <summary>Base of the components that build something from a SplineComputer.</summary>
    public class SplineUser : MonoBehaviour
    {
        [SerializeField]
        private SplineComputer _spline;
        public bool autoUpdate = true;
        public double clipFrom;
        public double clipTo = 1.0;

        public SplineComputer spline
        {
            get
            {
                if (_spline == null)
                {
                    _spline = GetComponent<SplineComputer>();
                }
                return _spline;
            }
            set { _spline = value; }
        }

        public virtual void Rebuild()
        {
        }

        public virtual void RebuildImmediate()
        {
        }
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
            public bool autoCount;
            public double clipFrom;
            public double clipTo = 1.0;
            public List<Mesh> meshes = new List<Mesh>();

            public Channel(string name)
            {
                this.name = name;
            }

            public void AddMesh(Mesh mesh)
            {
                meshes.Add(mesh);
            }
        }

        [SerializeField]
        private List<Channel> channels = new List<Channel> { new Channel("Channel 1") };
        public Vector2 uvScale = Vector2.one;
        public Vector2 uvOffset = Vector2.zero;

        public int GetChannelCount()
        {
            return channels.Count;
        }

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

        public void RemoveChannel(int index)
        {
            channels.RemoveAt(index);
        }
    }
}
