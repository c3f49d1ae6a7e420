// Stand-in for the A* Pathfinding Project's graphs: NavGraph and a GridGraph laid over the terrain (scan, nearest node, connections, region queries).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public enum NumNeighbours
    {
        Four,
        Eight,
        Six
    }

    public abstract class NavGraph
    {
        public uint graphIndex;
        public AstarPath active;

        /// <summary>Calls action for every node of the graph.</summary>
        public abstract void GetNodes(Action<GraphNode> action);

        public virtual NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            GraphNode best = null;
            float bestDist = float.PositiveInfinity;
            float maxDist = MaxNearestDistanceSqr(constraint);
            GetNodes(node =>
            {
                if (constraint != null && !constraint.Suitable(node))
                {
                    return;
                }
                float d = (node.ClosestPointOnNode(position) - position).sqrMagnitude;
                if (d < bestDist && d <= maxDist)
                {
                    bestDist = d;
                    best = node;
                }
            });
            return best == null ? NNInfo.Empty : new NNInfo(best, best.ClosestPointOnNode(position));
        }

        protected internal abstract void ScanInternal();

        internal static float MaxNearestDistanceSqr(NNConstraint constraint)
        {
            if (constraint == null || !constraint.constrainDistance)
            {
                return float.PositiveInfinity;
            }
            float max = AstarPath.active != null ? AstarPath.active.maxNearestNodeDistance : 100f;
            return max * max;
        }
    }

    /// <summary>
    /// Grid of width x depth square nodes of nodeSize world units centred on center (no rotation).
    /// Scan puts every node on the terrain height under it (Terrain.activeTerrains, SampleHeight)
    /// and makes it walkable; connections follow neighbours, cutCorners and maxClimb.
    /// </summary>
    [Serializable]
    public class GridGraph : NavGraph
    {
        public int width = 100;
        public int depth = 100;
        public float nodeSize = 1f;
        public Vector3 center;
        public Vector2 unclampedSize = new Vector2(100f, 100f);
        public NumNeighbours neighbours = NumNeighbours.Eight;
        public bool cutCorners = true;
        /// <summary>Largest height step between connected nodes; 0 means no limit.</summary>
        public float maxClimb = 0f;
        /// <summary>Node penalty given to every node by Scan.</summary>
        public uint initialPenalty = 0;

        public GridNode[] nodes;

        /// <summary>Directions 0..3 straight (-z, +x, +z, -x), 4..7 diagonal.</summary>
        public readonly int[] neighbourXOffsets = { 0, 1, 0, -1, 1, 1, -1, -1 };
        public readonly int[] neighbourZOffsets = { -1, 0, 1, 0, -1, 1, 1, -1 };
        public readonly int[] neighbourOffsets = new int[8];
        public readonly uint[] neighbourCosts = new uint[8];

        public Vector3 Origin
        {
            get { return center - new Vector3(width * nodeSize * 0.5f, 0f, depth * nodeSize * 0.5f); }
        }

        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = width;
            this.depth = depth;
            this.nodeSize = nodeSize;
            unclampedSize = new Vector2(width * nodeSize, depth * nodeSize);
            SetUpOffsetsAndCosts();
        }

        public void SetUpOffsetsAndCosts()
        {
            for (int i = 0; i < 8; i++)
            {
                neighbourOffsets[i] = neighbourZOffsets[i] * width + neighbourXOffsets[i];
            }
            uint straight = (uint)Math.Round(nodeSize * Int3.Precision);
            uint diagonal = (uint)Math.Round(nodeSize * Math.Sqrt(2.0) * Int3.Precision);
            for (int i = 0; i < 4; i++)
            {
                neighbourCosts[i] = straight;
                neighbourCosts[i + 4] = diagonal;
            }
        }

        public override void GetNodes(Action<GraphNode> action)
        {
            if (nodes == null)
            {
                return;
            }
            for (int i = 0; i < nodes.Length; i++)
            {
                action(nodes[i]);
            }
        }

        public GridNode GetNode(int x, int z)
        {
            if (nodes == null || x < 0 || z < 0 || x >= width || z >= depth)
            {
                return null;
            }
            return nodes[z * width + x];
        }

        /// <summary>The neighbour cell in the direction, whether or not a connection exists; null outside the grid.</summary>
        public GridNode GetNeighbourInDirection(GridNodeBase node, int dir)
        {
            int x = node.NodeInGridIndex % width + neighbourXOffsets[dir];
            int z = node.NodeInGridIndex / width + neighbourZOffsets[dir];
            return GetNode(x, z);
        }

        public Vector3 GraphPointToWorld(int x, int z, float height)
        {
            Vector3 o = Origin;
            return new Vector3(o.x + (x + 0.5f) * nodeSize, height, o.z + (z + 0.5f) * nodeSize);
        }

        /// <summary>Cell coordinates (clamped into the grid) of a world position.</summary>
        public Vector2Int WorldToGrid(Vector3 position)
        {
            Vector3 o = Origin;
            int x = Mathf.Clamp(Mathf.FloorToInt((position.x - o.x) / nodeSize), 0, width - 1);
            int z = Mathf.Clamp(Mathf.FloorToInt((position.z - o.z) / nodeSize), 0, depth - 1);
            return new Vector2Int(x, z);
        }

        protected internal override void ScanInternal()
        {
            SetUpOffsetsAndCosts();
            Terrain[] terrains = Terrain.activeTerrains;
            nodes = new GridNode[width * depth];
            for (int z = 0; z < depth; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    var node = new GridNode(this);
                    node.NodeInGridIndex = z * width + x;
                    node.Penalty = initialPenalty;
                    nodes[z * width + x] = node;
                    UpdateNodePositionCollision(node, x, z, terrains);
                }
            }
            for (int z = 0; z < depth; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    CalculateConnections(x, z);
                }
            }
        }

        internal void UpdateNodePositionCollision(GridNode node, int x, int z, Terrain[] terrains)
        {
            Vector3 p = GraphPointToWorld(x, z, center.y);
            p.y = SampleGroundHeight(p, center.y, terrains);
            node.position = (Int3)p;
            // Every node is made walkable here with no collision or obstacle test, and its height
            // comes from Terrain.SampleHeight; the library's grid raycasts for the ground instead
            // and, by default, leaves nodes with no ground under them unwalkable, while here such
            // a node just keeps center.y.
            node.Walkable = true;
        }

        internal static float SampleGroundHeight(Vector3 p, float fallback, Terrain[] terrains)
        {
            if (terrains != null)
            {
                for (int i = 0; i < terrains.Length; i++)
                {
                    Terrain t = terrains[i];
                    if (t == null || t.terrainData == null)
                    {
                        continue;
                    }
                    Vector3 tp = t.GetPosition();
                    Vector3 size = t.terrainData.size;
                    if (p.x >= tp.x && p.x <= tp.x + size.x && p.z >= tp.z && p.z <= tp.z + size.z)
                    {
                        return t.SampleHeight(p) + tp.y;
                    }
                }
            }
            return fallback;
        }

        public void CalculateConnections(GridNode node)
        {
            CalculateConnections(node.NodeInGridIndex % width, node.NodeInGridIndex / width);
        }

        /// <summary>Recomputes the grid connections of one cell from walkability and height.</summary>
        public void CalculateConnections(int x, int z)
        {
            GridNode node = GetNode(x, z);
            if (node == null)
            {
                return;
            }
            node.ResetConnectionsInternal();
            if (!node.Walkable)
            {
                return;
            }
            for (int dir = 0; dir < 4; dir++)
            {
                GridNode other = GetNode(x + neighbourXOffsets[dir], z + neighbourZOffsets[dir]);
                if (IsValidConnection(node, other))
                {
                    node.SetConnectionInternal(dir, true);
                }
            }
            // NumNeighbours.Six gets only the four straight connections here, the same as Four,
            // whereas the library's grid connects six neighbours for hexagonal graphs.
            if (neighbours == NumNeighbours.Eight)
            {
                for (int dir = 4; dir < 8; dir++)
                {
                    // Diagonal dir d sits between straight dirs d-4 and (d-3)%4.
                    bool a = node.HasConnectionInDirection(dir - 4);
                    bool b = node.HasConnectionInDirection((dir - 3) % 4);
                    if (cutCorners ? !(a || b) : !(a && b))
                    {
                        continue;
                    }
                    GridNode other = GetNode(x + neighbourXOffsets[dir], z + neighbourZOffsets[dir]);
                    if (IsValidConnection(node, other))
                    {
                        node.SetConnectionInternal(dir, true);
                    }
                }
            }
        }

        private bool IsValidConnection(GridNode a, GridNode b)
        {
            if (a == null || b == null || !a.Walkable || !b.Walkable)
            {
                return false;
            }
            if (maxClimb <= 0f)
            {
                return true;
            }
            return Math.Abs(a.position.y - b.position.y) <= maxClimb * Int3.Precision;
        }

        public override NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            if (nodes == null || nodes.Length == 0)
            {
                return NNInfo.Empty;
            }
            Vector2Int cell = WorldToGrid(position);
            float maxDistSqr = MaxNearestDistanceSqr(constraint);
            GridNode first = nodes[cell.y * width + cell.x];
            if (constraint == null || constraint.Suitable(first))
            {
                Vector3 p = first.ClosestPointOnNode(position);
                if ((p - position).sqrMagnitude <= maxDistSqr)
                {
                    return new NNInfo(first, p);
                }
                return NNInfo.Empty;
            }

            // Search outward ring by ring for the closest suitable node.
            GridNode best = null;
            float bestDist = float.PositiveInfinity;
            int maxRing = Math.Max(width, depth);
            if (!float.IsPositiveInfinity(maxDistSqr))
            {
                maxRing = Math.Min(maxRing, Mathf.CeilToInt(Mathf.Sqrt(maxDistSqr) / nodeSize) + 1);
            }
            for (int ring = 1; ring <= maxRing; ring++)
            {
                for (int dz = -ring; dz <= ring; dz++)
                {
                    for (int dx = -ring; dx <= ring; dx++)
                    {
                        if (Math.Abs(dx) != ring && Math.Abs(dz) != ring)
                        {
                            continue;
                        }
                        GridNode node = GetNode(cell.x + dx, cell.y + dz);
                        if (node == null || !constraint.Suitable(node))
                        {
                            continue;
                        }
                        float d = (node.ClosestPointOnNode(position) - position).sqrMagnitude;
                        if (d < bestDist && d <= maxDistSqr)
                        {
                            bestDist = d;
                            best = node;
                        }
                    }
                }
                // Any node in a further ring is at least (ring) cells away on one axis.
                if (best != null && (ring * nodeSize) * (ring * nodeSize) > bestDist)
                {
                    break;
                }
            }
            return best == null ? NNInfo.Empty : new NNInfo(best, best.ClosestPointOnNode(position));
        }
    }
}
