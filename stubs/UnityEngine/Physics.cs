// Stand-in for UnityEngine.Physics queries (Raycast, BoxCast, OverlapBox, OverlapSphere) against live colliders' shapes, RaycastHit, Physics2D.SyncTransforms.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every query gathers live colliders through FindObjectsOfType, filtered by layer mask and the
    /// trigger rule, then runs each collider's own shape tests and keeps either the nearest hit or
    /// all overlaps. Box casts go through SweepBox, which sweeps axis-aligned bounds and hands
    /// terrain to a stepped search.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>Whether queries hit trigger colliders when they pass UseGlobal.</summary>
        public static bool queriesHitTriggers = true;

        /// <summary>The queries read transforms directly, so there is nothing to push.</summary>
        public static void SyncTransforms()
        {
        }

        private static List<Collider> Candidates(int layerMask, QueryTriggerInteraction triggers)
        {
            bool hitTriggers = triggers == QueryTriggerInteraction.Collide
                || (triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive)
                {
                    continue;
                }
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (c.isTrigger && !hitTriggers)
                {
                    continue;
                }
                result.Add(c);
            }
            return result;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                float distance;
                Vector3 normal;
                if (c.RaycastShape(origin, dir, maxDistance, out distance, out normal) && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit(c, origin + dir * distance, normal, distance);
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // ---- Overlaps ----

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return OverlapBox(center, halfExtents, Quaternion.identity, AllLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 h = Collider.AbsScale(halfExtents);
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (c.OverlapsBox(center, orientation, h))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (c.OverlapsSphere(position, radius))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        // ---- Box casts ----

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo,
            Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (RaycastHit hit in SweepBox(center, halfExtents, direction, orientation, maxDistance, layerMask, queryTriggerInteraction))
            {
                // A collider the box already overlaps at the start is not reported (as Unity).
                if (hit.distance > 0f && hit.distance < best)
                {
                    best = hit.distance;
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction,
            Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SweepBox(center, halfExtents, direction, orientation, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        /// <summary>
        /// Sweeps the box's world bounds along the direction against each collider's world bounds
        /// (terrain: its surface). Colliders overlapping at the start give distance 0 and point zero.
        /// </summary>
        private static List<RaycastHit> SweepBox(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation,
            float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            Vector3 h = Collider.AbsScale(halfExtents);
            Bounds box = Collider.BoxBounds(center, orientation, h);
            if (dir == Vector3.zero)
            {
                return hits;
            }
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (c.OverlapsBox(center, orientation, h))
                {
                    hits.Add(new RaycastHit(c, Vector3.zero, -dir, 0f));
                    continue;
                }
                TerrainCollider terrain = c as TerrainCollider;
                if (terrain != null)
                {
                    RaycastHit terrainHit;
                    if (SweepTerrain(terrain, center, orientation, h, dir, maxDistance, out terrainHit))
                    {
                        hits.Add(terrainHit);
                    }
                    continue;
                }
                Bounds target = c.bounds;
                // Growing the target's bounds by the box's bounds turns the sweep into a ray test.
                // Both boxes are axis-aligned, though, so a rotated box or collider is hit earlier
                // than by Unity's exact sweep, and the point is only the closest point on the
                // bounds.
                Bounds expanded = new Bounds(target.center, target.size + box.size);
                float distance;
                Vector3 normal;
                if (Collider.RaycastBox(expanded.center, Quaternion.identity, expanded.extents, center, dir, maxDistance, out distance, out normal))
                {
                    Vector3 boxAtHit = center + dir * distance;
                    Vector3 point = target.ClosestPoint(boxAtHit);
                    hits.Add(new RaycastHit(c, point, normal, distance));
                }
            }
            return hits;
        }

        private static bool SweepTerrain(TerrainCollider terrain, Vector3 center, Quaternion orientation, Vector3 h, Vector3 dir,
            float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (terrain.terrainData == null)
            {
                return false;
            }
            Vector3 size = terrain.terrainData.size;
            int res = Math.Max(2, terrain.terrainData.heightmapResolution);
            float step = Math.Max(0.05f, Math.Min(size.x, size.z) / (res - 1) * 0.5f);
            Bounds reach = terrain.bounds;
            // Only march over the stretch where the box can meet the terrain's volume.
            float limit = Math.Min(maxDistance, (reach.center - center).magnitude + reach.extents.magnitude + Collider.BoxBounds(center, orientation, h).extents.magnitude);
            float prev = 0f;
            // The distance is found by marching in steps of half a heightmap cell, at least 0.05,
            // and then halving the last step 20 times, so it is approximate. For example, a
            // terrain 100 wide with resolution 513 gives a step of about 0.098.
            for (float t = Math.Min(limit, step); ; t = Math.Min(limit, t + step))
            {
                if (terrain.OverlapsBox(center + dir * t, orientation, h))
                {
                    float lo = prev;
                    float hi = t;
                    for (int k = 0; k < 20; k++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        if (terrain.OverlapsBox(center + dir * mid, orientation, h))
                        {
                            hi = mid;
                        }
                        else
                        {
                            lo = mid;
                        }
                    }
                    Vector3 at = center + dir * hi;
                    Vector3 point = terrain.ClosestPoint(new Vector3(at.x, at.y - h.y, at.z));
                    Vector3 p = terrain.transform.position;
                    Vector3 normal = terrain.terrainData.GetInterpolatedNormal(Mathf.Clamp01((point.x - p.x) / size.x), Mathf.Clamp01((point.z - p.z) / size.z));
                    hit = new RaycastHit(terrain, point, normal, hi);
                    return true;
                }
                prev = t;
                if (t >= limit)
                {
                    return false;
                }
            }
        }
    }

    public static class Physics2D
    {
        /// <summary>No 2D physics world here; nothing to push.</summary>
        public static void SyncTransforms()
        {
        }
    }
}
