// Stand-in for the A* Pathfinding Project's nodes: GraphNode, GridNodeBase, GridNode (position, walkability, tag, penalty, grid connections).
using System;
using UnityEngine;

namespace Pathfinding
{
    public abstract class GraphNode
    {
        /// <summary>World position in Int3 fixed point (1000 per world unit).</summary>
        public Int3 position;

        private int nodeIndex;
        private bool walkable = true;
        private uint tag;
        private uint penalty;
        internal NavGraph graph;

        protected GraphNode(NavGraph graph)
        {
            this.graph = graph;
        }

        public NavGraph Graph { get { return graph; } }
        public int NodeIndex { get { return nodeIndex; } internal set { nodeIndex = value; } }
        public bool Walkable { get { return walkable; } set { walkable = value; } }
        /// <summary>Tag 0..31; the Seeker's traversableTags bit n allows tag n.</summary>
        public uint Tag { get { return tag; } set { tag = value & 31u; } }
        public uint Penalty { get { return penalty; } set { penalty = value; } }
        public uint Area { get; internal set; }

        /// <summary>Calls action for every node this node has a connection to.</summary>
        public abstract void GetConnections(Action<GraphNode> action);

        public virtual Vector3 ClosestPointOnNode(Vector3 p)
        {
            return (Vector3)position;
        }

        public override string ToString()
        {
            return GetType().Name + " #" + nodeIndex + " " + position;
        }
    }

    public abstract class GridNodeBase : GraphNode
    {
        protected GridNodeBase(NavGraph graph) : base(graph)
        {
        }

        /// <summary>Index in the graph's nodes array (z * width + x).</summary>
        public int NodeInGridIndex { get; internal set; }

        public int XCoordinateInGrid { get { return NodeInGridIndex % GridGraph().width; } }
        public int ZCoordinateInGrid { get { return NodeInGridIndex / GridGraph().width; } }

        internal GridGraph GridGraph()
        {
            return (GridGraph)graph;
        }

        public abstract bool HasConnectionInDirection(int direction);

        public abstract GridNodeBase GetNeighbourAlongDirection(int direction);

        public override Vector3 ClosestPointOnNode(Vector3 p)
        {
            GridGraph gg = GridGraph();
            Vector3 c = (Vector3)position;
            float half = gg.nodeSize * 0.5f;
            return new Vector3(Mathf.Clamp(p.x, c.x - half, c.x + half), c.y, Mathf.Clamp(p.z, c.z - half, c.z + half));
        }
    }

    /// <summary>
    /// A node of a GridGraph. Connections to the 8 neighbours are bits of a mask; directions follow
    /// the graph's neighbourXOffsets/neighbourZOffsets (0..3 straight, 4..7 diagonal).
    /// </summary>
    public class GridNode : GridNodeBase
    {
        private int gridConnections;

        public GridNode(NavGraph graph) : base(graph)
        {
        }

        public override bool HasConnectionInDirection(int dir)
        {
            return (gridConnections >> dir & 1) != 0;
        }

        /// <summary>Sets one grid connection; the neighbour's reverse connection is not touched.</summary>
        public void SetConnectionInternal(int dir, bool value)
        {
            if (value)
            {
                gridConnections |= 1 << dir;
            }
            else
            {
                gridConnections &= ~(1 << dir);
            }
        }

        public void ResetConnectionsInternal()
        {
            gridConnections = 0;
        }

        public override GridNodeBase GetNeighbourAlongDirection(int direction)
        {
            if (!HasConnectionInDirection(direction))
            {
                return null;
            }
            return GridGraph().GetNeighbourInDirection(this, direction);
        }

        public override void GetConnections(Action<GraphNode> action)
        {
            GridGraph gg = GridGraph();
            for (int i = 0; i < 8; i++)
            {
                if (HasConnectionInDirection(i))
                {
                    GridNode other = gg.GetNeighbourInDirection(this, i);
                    if (other != null)
                    {
                        action(other);
                    }
                }
            }
        }
    }
}
