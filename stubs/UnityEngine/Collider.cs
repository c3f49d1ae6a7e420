// Stand-in for UnityEngine colliders: Collider, BoxCollider, CapsuleCollider, MeshCollider, TerrainCollider (shapes for the physics queries).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of the colliders. A collider is a box in its object's space (centre, rotation, half size)
    /// unless a subclass says otherwise; queries in <see cref="Physics"/> run against these shapes.
    /// </summary>
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>World-space axis-aligned box around the collider.</summary>
        public virtual Bounds bounds
        {
            // Unity returns an empty box while the collider is disabled or its object is inactive.
            // This getter always returns the shape's box.
            get
            {
                Vector3 c, h;
                Quaternion r;
                GetBox(out c, out r, out h);
                return BoxBounds(c, r, h);
            }
        }

        /// <summary>The point on or in the collider nearest to the position.</summary>
        public virtual Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c, h;
            Quaternion r;
            GetBox(out c, out r, out h);
            Quaternion inv = Quaternion.Inverse(r);
            Vector3 local = inv * (position - c);
            local = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return c + r * local;
        }

        /// <summary>The collider as an oriented box: world centre, rotation and half size.</summary>
        internal virtual void GetBox(out Vector3 center, out Quaternion rotation, out Vector3 halfExtents)
        {
            Transform t = transform;
            center = t.position;
            rotation = t.rotation;
            halfExtents = Vector3.zero;
        }

        /// <summary>Live for queries: not destroyed, enabled and on an active object.</summary>
        internal bool IsLive
        {
            get { return this != null && m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 c, h;
            Quaternion r;
            GetBox(out c, out r, out h);
            return RaycastBox(c, r, h, origin, direction, maxDistance, out distance, out normal);
        }

        internal virtual bool OverlapsBox(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            Vector3 c, h;
            Quaternion r;
            GetBox(out c, out r, out h);
            return BoxesOverlap(c, r, h, center, rotation, halfExtents);
        }

        internal virtual bool OverlapsSphere(Vector3 center, float radius)
        {
            Vector3 closest = ClosestPoint(center);
            return (closest - center).sqrMagnitude <= radius * radius;
        }

        internal static Vector3 AbsScale(Vector3 s)
        {
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        internal static Bounds BoxBounds(Vector3 c, Quaternion r, Vector3 h)
        {
            Vector3 ax = r * new Vector3(h.x, 0f, 0f);
            Vector3 ay = r * new Vector3(0f, h.y, 0f);
            Vector3 az = r * new Vector3(0f, 0f, h.z);
            Vector3 e = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(c, e * 2f);
        }

        /// <summary>Ray against an oriented box; a ray starting inside does not hit (as Unity).</summary>
        internal static bool RaycastBox(Vector3 c, Quaternion r, Vector3 h, Vector3 origin, Vector3 direction, float maxDistance,
            out float distance, out Vector3 normal)
        {
            Quaternion inv = Quaternion.Inverse(r);
            Vector3 o = inv * (origin - c);
            Vector3 d = inv * direction;
            distance = 0f;
            normal = Vector3.zero;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int hitAxis = -1;
            float hitSign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < -h[i] || o[i] > h[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i];
                float t2 = (h[i] - o[i]) / d[i];
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    hitAxis = i;
                    hitSign = sign;
                }
                tMax = Math.Min(tMax, t2);
            }
            if (hitAxis < 0 || tMax < tMin || tMin < 0f || tMin > maxDistance)
            {
                return false;
            }
            Vector3 n = Vector3.zero;
            n[hitAxis] = hitSign;
            distance = tMin;
            normal = r * n;
            return true;
        }

        /// <summary>Separating-axis test between two oriented boxes (touching counts as overlap).</summary>
        internal static bool BoxesOverlap(Vector3 ca, Quaternion ra, Vector3 ha, Vector3 cb, Quaternion rb, Vector3 hb)
        {
            Vector3[] a = { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
            Vector3[] b = { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
            Vector3 t = cb - ca;
            Vector3[] axes = new Vector3[15];
            int n = 0;
            for (int i = 0; i < 3; i++)
            {
                axes[n++] = a[i];
                axes[n++] = b[i];
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    axes[n++] = Vector3.Cross(a[i], b[j]);
                }
            }
            for (int k = 0; k < n; k++)
            {
                Vector3 axis = axes[k];
                if (axis.sqrMagnitude < 1e-10f)
                {
                    continue;
                }
                float projA = ha.x * Math.Abs(Vector3.Dot(a[0], axis)) + ha.y * Math.Abs(Vector3.Dot(a[1], axis)) + ha.z * Math.Abs(Vector3.Dot(a[2], axis));
                float projB = hb.x * Math.Abs(Vector3.Dot(b[0], axis)) + hb.y * Math.Abs(Vector3.Dot(b[1], axis)) + hb.z * Math.Abs(Vector3.Dot(b[2], axis));
                if (Math.Abs(Vector3.Dot(t, axis)) > projA + projB + 1e-5f)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 halfExtents)
        {
            Transform t = transform;
            worldCenter = t.TransformPoint(center);
            rotation = t.rotation;
            halfExtents = Vector3.Scale(AbsScale(size), AbsScale(t.lossyScale)) * 0.5f;
        }
    }

    /// <summary>Capsule; queries use its enclosing box along the chosen axis.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        /// <summary>
        /// Unity tests the rounded capsule and scales its radius by the larger of the two
        /// cross-axis scales. Here every query sees the enclosing box, with each axis scaled on its
        /// own. A ray or box near a rounded end can therefore hit where Unity would miss. Example:
        /// radius 0.5, height 2 and direction 1 give half extents (0.5, 1, 0.5) before scale.
        /// </summary>
        internal override void GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 halfExtents)
        {
            Transform t = transform;
            worldCenter = t.TransformPoint(center);
            rotation = t.rotation;
            Vector3 local = new Vector3(radius, radius, radius);
            local[direction] = Math.Max(height * 0.5f, radius);
            halfExtents = Vector3.Scale(AbsScale(local), AbsScale(t.lossyScale));
        }
    }

    /// <summary>Mesh collider; queries use the box of the mesh's bounds in the object's space.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        /// <summary>
        /// Unity tests the mesh's triangles, or its hull when convex. Here every query sees only
        /// the box of sharedMesh.bounds, so empty space inside that box still counts as solid.
        /// </summary>
        internal override void GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 halfExtents)
        {
            Transform t = transform;
            rotation = t.rotation;
            // With no mesh, Unity's collider has no shape to hit. Here it becomes a zero-size box
            // at the object's position, which a query box or sphere covering that point still
            // overlaps.
            if (sharedMesh == null)
            {
                worldCenter = t.position;
                halfExtents = Vector3.zero;
                return;
            }
            Bounds local = sharedMesh.bounds;
            worldCenter = t.TransformPoint(local.center);
            halfExtents = Vector3.Scale(AbsScale(local.extents), AbsScale(t.lossyScale));
        }
    }

    /// <summary>Height-field collider over a <see cref="TerrainData"/>, placed at its object's position.</summary>
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;

        public override Bounds bounds
        {
            get
            {
                Vector3 p = transform.position;
                if (terrainData == null)
                {
                    return new Bounds(p, Vector3.zero);
                }
                Vector3 size = terrainData.size;
                return new Bounds(p + size * 0.5f, size);
            }
        }

        internal override void GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 halfExtents)
        {
            Bounds b = bounds;
            worldCenter = b.center;
            rotation = Quaternion.identity;
            halfExtents = b.extents;
        }

        /// <summary>World height of the surface at x/z, or false when outside the terrain.</summary>
        internal bool SurfaceHeight(float x, float z, out float height)
        {
            height = 0f;
            if (terrainData == null)
            {
                return false;
            }
            Vector3 p = transform.position;
            Vector3 size = terrainData.size;
            float nx = (x - p.x) / size.x;
            float nz = (z - p.z) / size.z;
            const float edge = 0.0001f;
            if (nx < -edge || nx > 1f + edge || nz < -edge || nz > 1f + edge || float.IsNaN(nx) || float.IsNaN(nz))
            {
                return false;
            }
            height = p.y + terrainData.GetInterpolatedHeight(Mathf.Clamp01(nx), Mathf.Clamp01(nz));
            return true;
        }

        private float SampleStep
        {
            get
            {
                int res = Math.Max(2, terrainData.heightmapResolution);
                Vector3 size = terrainData.size;
                return Math.Max(0.01f, Math.Min(size.x, size.z) / (res - 1));
            }
        }

        /// <summary>Surface hit from above: marches along the ray, then refines by bisection.</summary>
        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            if (terrainData == null)
            {
                return false;
            }
            // Clip the ray to the terrain's x/z rectangle and vertical range.
            Bounds b = bounds;
            Vector3 mn = b.min;
            Vector3 mx = b.max;
            float t0 = 0f;
            float t1 = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-12f)
                {
                    if (origin[i] < mn[i] || origin[i] > mx[i])
                    {
                        return false;
                    }
                    continue;
                }
                float a = (mn[i] - origin[i]) / direction[i];
                float c = (mx[i] - origin[i]) / direction[i];
                if (a > c)
                {
                    float tmp = a;
                    a = c;
                    c = tmp;
                }
                t0 = Math.Max(t0, a);
                t1 = Math.Min(t1, c);
            }
            if (t1 < t0 || float.IsInfinity(t1))
            {
                return false;
            }
            // Unity intersects the height field exactly. This march checks a sample every half
            // cell of the heightmap, so a ray that dips under a peak between two samples and comes
            // out above it is missed.
            float step = SampleStep * 0.5f;
            float prevT = t0;
            float prevGap;
            if (!Gap(origin, direction, prevT, out prevGap))
            {
                return false;
            }
            if (prevGap < 0f)
            {
                // Starts under the surface: the height field is only hit from above.
                return false;
            }
            float tCur = t0;
            while (tCur < t1)
            {
                tCur = Math.Min(t1, tCur + step);
                float gap;
                if (!Gap(origin, direction, tCur, out gap))
                {
                    break;
                }
                if (gap <= 0f)
                {
                    float lo = prevT;
                    float hi = tCur;
                    for (int k = 0; k < 24; k++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        float g;
                        Gap(origin, direction, mid, out g);
                        if (g > 0f)
                        {
                            lo = mid;
                        }
                        else
                        {
                            hi = mid;
                        }
                    }
                    distance = hi;
                    Vector3 point = origin + direction * hi;
                    Vector3 p = transform.position;
                    Vector3 size = terrainData.size;
                    normal = terrainData.GetInterpolatedNormal(Mathf.Clamp01((point.x - p.x) / size.x), Mathf.Clamp01((point.z - p.z) / size.z));
                    return true;
                }
                prevT = tCur;
            }
            return false;
        }

        private bool Gap(Vector3 origin, Vector3 direction, float t, out float gap)
        {
            Vector3 point = origin + direction * t;
            float h;
            if (!SurfaceHeight(point.x, point.z, out h))
            {
                gap = 0f;
                return false;
            }
            gap = point.y - h;
            return true;
        }

        /// <summary>Highest surface point under the x/z rectangle (clipped to the terrain), or false when they do not meet.</summary>
        internal bool MaxHeightIn(float minX, float minZ, float maxX, float maxZ, out float maxHeight)
        {
            maxHeight = float.NegativeInfinity;
            if (terrainData == null)
            {
                return false;
            }
            Vector3 p = transform.position;
            Vector3 size = terrainData.size;
            float x0 = Math.Max(minX, p.x);
            float z0 = Math.Max(minZ, p.z);
            float x1 = Math.Min(maxX, p.x + size.x);
            float z1 = Math.Min(maxZ, p.z + size.z);
            if (x1 < x0 || z1 < z0)
            {
                return false;
            }
            float step = SampleStep;
            for (float x = x0; ; x = Math.Min(x1, x + step))
            {
                for (float z = z0; ; z = Math.Min(z1, z + step))
                {
                    float h;
                    if (SurfaceHeight(x, z, out h) && h > maxHeight)
                    {
                        maxHeight = h;
                    }
                    if (z >= z1)
                    {
                        break;
                    }
                }
                if (x >= x1)
                {
                    break;
                }
            }
            return !float.IsNegativeInfinity(maxHeight);
        }

        internal override bool OverlapsBox(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            // Unity tests the query box as rotated. Here only its world axis-aligned bounds are
            // tested, so a rotated box counts as touching terrain that only the corners of those
            // bounds reach.
            Bounds q = BoxBounds(center, rotation, halfExtents);
            float maxHeight;
            if (!MaxHeightIn(q.min.x, q.min.z, q.max.x, q.max.z, out maxHeight))
            {
                return false;
            }
            // The height field is solid below its surface.
            return q.min.y <= maxHeight;
        }

        internal override bool OverlapsSphere(Vector3 center, float radius)
        {
            if (terrainData == null)
            {
                return false;
            }
            Vector3 p = transform.position;
            Vector3 size = terrainData.size;
            float x0 = Math.Max(center.x - radius, p.x);
            float z0 = Math.Max(center.z - radius, p.z);
            float x1 = Math.Min(center.x + radius, p.x + size.x);
            float z1 = Math.Min(center.z + radius, p.z + size.z);
            if (x1 < x0 || z1 < z0)
            {
                return false;
            }
            // The sphere is tested only at grid samples spaced one heightmap cell apart, plus its
            // centre column, unlike Unity's exact test. A thin peak between samples can be missed.
            float step = SampleStep;
            for (float x = x0; ; x = Math.Min(x1, x + step))
            {
                for (float z = z0; ; z = Math.Min(z1, z + step))
                {
                    float dx = x - center.x;
                    float dz = z - center.z;
                    float flat = dx * dx + dz * dz;
                    float h;
                    if (flat <= radius * radius && SurfaceHeight(x, z, out h))
                    {
                        float lowest = center.y - (float)Math.Sqrt(radius * radius - flat);
                        if (lowest <= h)
                        {
                            return true;
                        }
                    }
                    if (z >= z1)
                    {
                        break;
                    }
                }
                if (x >= x1)
                {
                    break;
                }
            }
            // The sphere's centre column, in case it falls between samples.
            float hc;
            return SurfaceHeight(center.x, center.z, out hc) && center.y - radius <= hc;
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            float h;
            if (SurfaceHeight(position.x, position.z, out h) && position.y > h)
            {
                return new Vector3(position.x, h, position.z);
            }
            return position;
        }
    }
}
