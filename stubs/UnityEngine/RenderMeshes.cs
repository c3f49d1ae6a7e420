// Stand-in for UnityEngine meshes and renderers: Mesh (real arrays, bounds), MeshFilter, Renderer family, LineRenderer, LOD/LODGroup.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];
        private int[] meshTriangles = new int[0];

        public Bounds bounds;

        public Mesh()
        {
            name = "";
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m.meshVertices = (Vector3[])meshVertices.Clone();
            m.meshTriangles = (int[])meshTriangles.Clone();
            m.bounds = bounds;
            return m;
        }

        /// <summary>Setting vertices recalculates bounds, as Unity does.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set
            {
                meshVertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])meshTriangles.Clone(); }
            set
            {
                // This setter does not check that the index count is a multiple of three, which
                // Unity requires.
                int[] tris = value ?? new int[0];
                foreach (int t in tris)
                {
                    if (t < 0 || t >= meshVertices.Length)
                    {
                        throw new ArgumentException("Mesh.triangles: some indices are referencing out of bounds vertices");
                    }
                }
                meshTriangles = (int[])tris.Clone();
                RecalculateBounds();
            }
        }

        public void RecalculateBounds()
        {
            if (meshVertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = meshVertices[0];
            Vector3 max = meshVertices[0];
            for (int i = 1; i < meshVertices.Length; i++)
            {
                min = Vector3.Min(min, meshVertices[i]);
                max = Vector3.Max(max, meshVertices[i]);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        private bool ownsInstance;

        /// <summary>First read gives this filter its own copy of the shared mesh, as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && !ownsInstance)
                {
                    sharedMesh = sharedMesh.Copy();
                    ownsInstance = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                ownsInstance = value != null;
            }
        }
    }

    /// <summary>
    /// Renderers here hold materials and report bounds, but nothing is drawn. In Unity, enabled
    /// renderers are rendered each frame.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] private Material[] shared = new Material[0];
        // Which slots hold a material this renderer instantiated itself (not serialized: a clone
        // shares the instance until it reads .material, as in Unity).
        private bool[] instanced = new bool[0];

        public bool enabled = true;
        public bool staticShadowCaster;

        private void SyncFlags()
        {
            if (instanced.Length != shared.Length)
            {
                Array.Resize(ref instanced, shared.Length);
            }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0)
                {
                    shared = new Material[1];
                }
                SyncFlags();
                shared[0] = value;
                instanced[0] = false;
            }
        }

        /// <summary>A copy of the array; assign the array back to change it.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set
            {
                shared = value != null ? (Material[])value.Clone() : new Material[0];
                instanced = new bool[shared.Length];
            }
        }

        /// <summary>First read instantiates the first material for this renderer, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (shared.Length == 0)
                {
                    return null;
                }
                Instance(0);
                return shared[0];
            }
            set
            {
                sharedMaterial = value;
                if (shared.Length > 0)
                {
                    instanced[0] = value != null;
                }
            }
        }

        /// <summary>Instances of all materials, in a new array; assign the array back to change it.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                {
                    Instance(i);
                }
                return (Material[])shared.Clone();
            }
            set
            {
                sharedMaterials = value;
                SyncFlags();
                for (int i = 0; i < instanced.Length; i++)
                {
                    instanced[i] = shared[i] != null;
                }
            }
        }

        private void Instance(int i)
        {
            SyncFlags();
            if (!instanced[i] && shared[i] != null)
            {
                Material copy = new Material(shared[i]);
                copy.name = shared[i].name + " (Instance)";
                shared[i] = copy;
                instanced[i] = true;
            }
        }

        /// <summary>World bounds of the mesh (from a MeshFilter on the same object), else a point at the position.</summary>
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh m = filter != null ? filter.sharedMesh : null;
                return m != null ? TransformBounds(transform, m.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            Vector3 c = local.center;
            Vector3 e = local.extents;
            Vector3 first = t.TransformPoint(c + new Vector3(-e.x, -e.y, -e.z));
            Vector3 min = first;
            Vector3 max = first;
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                Vector3 p = t.TransformPoint(c + corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        /// <summary>
        /// This uses the unskinned mesh bounds placed at this transform. Unity's skinned bounds
        /// follow the root bone and the current pose.
        /// </summary>
        public override Bounds bounds
        {
            get { return sharedMesh != null ? TransformBounds(transform, sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] points = new Vector3[0];

        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return points.Length; }
            set
            {
                Vector3[] resized = new Vector3[Math.Max(0, value)];
                Array.Copy(points, resized, Math.Min(points.Length, resized.Length));
                points = resized;
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length)
            {
                throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
            }
            points[index] = position;
        }

        /// <summary>Sets the first positionCount points (Unity does not resize here).</summary>
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
        }

        /// <summary>
        /// These bounds span the points only and ignore startWidth and endWidth. Unity's
        /// LineRenderer bounds also grow by the line width.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (points.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector3 first = useWorldSpace ? points[0] : transform.TransformPoint(points[0]);
                Bounds b = new Bounds(first, Vector3.zero);
                for (int i = 1; i < points.Length; i++)
                {
                    b.Encapsulate(useWorldSpace ? points[i] : transform.TransformPoint(points[i]));
                }
                return b;
            }
        }
    }

    [Serializable]
    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
            fadeTransitionWidth = 0f;
        }
    }

    /// <summary>
    /// This class stores LODs and bounds only, and it never enables or disables renderers by screen
    /// size. In Unity, the LODGroup switches between levels as it renders.
    /// </summary>
    public class LODGroup : Component
    {
        [SerializeField] private LOD[] lods = new LOD[0];

        public Vector3 localReferencePoint;
        public float size = 1f;

        public void SetLODs(LOD[] scriptingLODs)
        {
            lods = scriptingLODs != null ? (LOD[])scriptingLODs.Clone() : new LOD[0];
        }

        /// <summary>Reference point and size from the world bounds of all LOD renderers, in local space.</summary>
        public void RecalculateBounds()
        {
            bool any = false;
            Bounds total = new Bounds();
            foreach (LOD lod in lods)
            {
                if (lod.renderers == null) continue;
                foreach (Renderer r in lod.renderers)
                {
                    if (r == null) continue;
                    if (!any)
                    {
                        total = r.bounds;
                        any = true;
                    }
                    else
                    {
                        total.Encapsulate(r.bounds);
                    }
                }
            }
            if (!any)
            {
                return;
            }
            localReferencePoint = transform.InverseTransformPoint(total.center);
            Vector3 s = total.size;
            size = Math.Max(s.x, Math.Max(s.y, s.z));
        }
    }
}
