// Stand-in for the A* Pathfinding Project's paths: Path, ABPath, OnPathDelegate, ITraversalProvider, with a real A* search over the graph nodes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public enum PathState
    {
        Created = 0,
        PathQueue = 1,
        Processing = 2,
        ReturnQueue = 3,
        Returned = 4
    }

    public enum PathCompleteState
    {
        NotCalculated = 0,
        Error = 1,
        Complete = 2,
        Partial = 3
    }

    /// <summary>Decides which nodes a path may enter and what entering them costs.</summary>
    public interface ITraversalProvider
    {
        bool CanTraverse(Path path, GraphNode node);

        uint GetTraversalCost(Path path, GraphNode node);

        /// <summary>Called for every connection the search follows.</summary>
        bool CanTraverse(Path path, GraphNode from, GraphNode to)
        {
            return CanTraverse(path, to);
        }
    }

    /// <summary>The rule a path uses without a traversal provider: walkable, enabled tag; cost = tag penalty + node penalty.</summary>
    public static class DefaultITraversalProvider
    {
        public static bool CanTraverse(Path path, GraphNode node)
        {
            return node.Walkable && ((path.enabledTags >> (int)node.Tag) & 1) != 0;
        }

        public static uint GetTraversalCost(Path path, GraphNode node)
        {
            return path.GetTagPenalty((int)node.Tag) + node.Penalty;
        }
    }

    public abstract class Path
    {
        /// <summary>Points of the path in world space (start point, node positions, end point).</summary>
        public List<Vector3> vectorPath;
        /// <summary>The nodes the path goes through.</summary>
        public List<GraphNode> path;

        public OnPathDelegate callback;
        public OnPathDelegate immediateCallback;
        public NNConstraint nnConstraint = PathNNConstraint.Default;
        public ITraversalProvider traversalProvider;
        /// <summary>Bit n allows tag n.</summary>
        public int enabledTags = -1;
        public float heuristicScale = 1f;
        public int searchedNodes { get; protected set; }
        public float duration { get; protected set; }

        private int[] internalTagPenalties;
        private readonly List<object> claimed = new List<object>();
        private bool releasedNotSilent;

        public PathState PipelineState { get; internal set; }
        public PathCompleteState CompleteState { get; protected set; }
        public bool error { get { return CompleteState == PathCompleteState.Error; } }
        public string errorLog { get; private set; } = "";

        public int[] tagPenalties
        {
            get { return internalTagPenalties; }
            set
            {
                if (value == null || value.Length != 32)
                {
                    internalTagPenalties = null;
                }
                else
                {
                    internalTagPenalties = value;
                }
            }
        }

        public uint GetTagPenalty(int tag)
        {
            return internalTagPenalties != null ? (uint)internalTagPenalties[tag] : 0u;
        }

        public bool CanTraverse(GraphNode from, GraphNode to)
        {
            if (traversalProvider != null)
            {
                return traversalProvider.CanTraverse(this, from, to);
            }
            return DefaultITraversalProvider.CanTraverse(this, to);
        }

        public uint GetTraversalCost(GraphNode node)
        {
            if (traversalProvider != null)
            {
                return traversalProvider.GetTraversalCost(this, node);
            }
            return DefaultITraversalProvider.GetTraversalCost(this, node);
        }

        public void FailWithError(string msg)
        {
            errorLog += msg;
            CompleteState = PathCompleteState.Error;
        }

        public void Claim(object o)
        {
            if (o == null)
            {
                throw new ArgumentNullException(nameof(o));
            }
            if (claimed.Contains(o))
            {
                throw new ArgumentException("You have already claimed the path with that object (" + o + "). Are you claiming the path with the same object twice?");
            }
            claimed.Add(o);
        }

        public void Release(object o, bool silent = false)
        {
            if (o == null)
            {
                throw new ArgumentNullException(nameof(o));
            }
            if (!claimed.Remove(o))
            {
                throw new ArgumentException("You are releasing a path which is not claimed at all (most likely it has been pooled already). Are you releasing the path with the same object (" + o + ") twice?");
            }
            // Releasing the last claim only records that a non-silent release happened; the path
            // is never pooled here, unlike the library, which returns it to its path pool once
            // every claim is released.
            releasedNotSilent |= !silent;
        }

        internal abstract void Calculate(AstarPath astar);

        internal void ReturnPath()
        {
            PipelineState = PathState.Returned;
            if (immediateCallback != null)
            {
                immediateCallback(this);
            }
            if (callback != null)
            {
                callback(this);
            }
        }

        /// <summary>
        /// A* over node connections from start to target (or until the open set is empty). Cost
        /// of a step is the connection length (Int3 units) plus the traversal cost of the node
        /// entered; the heuristic is the straight distance to the target node.
        /// </summary>
        protected List<GraphNode> Search(GraphNode start, GraphNode target, int maxNodes)
        {
            var gScore = new Dictionary<GraphNode, long>();
            var parent = new Dictionary<GraphNode, GraphNode>();
            var closed = new HashSet<GraphNode>();
            var open = new PriorityQueue<GraphNode, long>();
            gScore[start] = 0;
            open.Enqueue(start, Heuristic(start, target));
            int searched = 0;
            while (open.Count > 0)
            {
                GraphNode current = open.Dequeue();
                if (!closed.Add(current))
                {
                    continue;
                }
                searched++;
                if (current == target)
                {
                    searchedNodes = searched;
                    var result = new List<GraphNode>();
                    for (GraphNode n = target; n != null; n = parent.TryGetValue(n, out GraphNode p) ? p : null)
                    {
                        result.Add(n);
                    }
                    result.Reverse();
                    return result;
                }
                if (maxNodes > 0 && searched >= maxNodes)
                {
                    break;
                }
                long g = gScore[current];
                current.GetConnections(other =>
                {
                    if (closed.Contains(other) || !CanTraverse(current, other))
                    {
                        return;
                    }
                    // Step cost here is the full 3D distance between the node positions, so a
                    // height change raises it, whereas the library's grid nodes use the fixed
                    // neighbourCosts. Example: nodeSize 1 with a rise of 1 gives round(sqrt(1000²
                    // + 1000²)) = 1414 instead of 1000.
                    long cost = (other.position - current.position).costMagnitude + GetTraversalCost(other);
                    long ng = g + cost;
                    if (!gScore.TryGetValue(other, out long old) || ng < old)
                    {
                        gScore[other] = ng;
                        parent[other] = current;
                        open.Enqueue(other, ng + Heuristic(other, target));
                    }
                });
            }
            searchedNodes = searched;
            return null;
        }

        private long Heuristic(GraphNode node, GraphNode target)
        {
            return (long)((node.position - target.position).magnitude * heuristicScale);
        }
    }

    /// <summary>A path from one point to another.</summary>
    public class ABPath : Path
    {
        public Vector3 originalStartPoint;
        public Vector3 originalEndPoint;
        public Vector3 startPoint;
        public Vector3 endPoint;
        public GraphNode startNode;
        public GraphNode endNode;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var p = new ABPath();
            p.originalStartPoint = start;
            p.originalEndPoint = end;
            p.startPoint = start;
            p.endPoint = end;
            p.callback = callback;
            return p;
        }

        internal override void Calculate(AstarPath astar)
        {
            PipelineState = PathState.Processing;
            var started = DateTime.UtcNow;
            try
            {
                CalculateInternal(astar);
            }
            finally
            {
                duration = (float)(DateTime.UtcNow - started).TotalMilliseconds;
            }
        }

        private void CalculateInternal(AstarPath astar)
        {
            if (CompleteState == PathCompleteState.Error)
            {
                return;
            }
            NNConstraint constraint = nnConstraint ?? NNConstraint.Default;
            constraint.tags = enabledTags;
            NNInfo startInfo = astar.GetNearest(originalStartPoint, constraint);
            NNInfo endInfo = astar.GetNearest(originalEndPoint, constraint);
            startNode = startInfo.node;
            endNode = endInfo.node;
            if (startNode == null && endNode == null)
            {
                FailWithError("Couldn't find nodes close to the start or the end point");
                return;
            }
            if (startNode == null)
            {
                FailWithError("Couldn't find a node close to the start point");
                return;
            }
            if (endNode == null)
            {
                FailWithError("Couldn't find a node close to the end point");
                return;
            }
            if (!startNode.Walkable)
            {
                FailWithError("The node closest to the start point is not walkable");
                return;
            }
            if (!endNode.Walkable)
            {
                FailWithError("The node closest to the end point is not walkable");
                return;
            }
            startPoint = startInfo.position;
            endPoint = endInfo.position;

            List<GraphNode> nodes = Search(startNode, endNode, astar.maxSearchedNodes);
            if (nodes == null)
            {
                FailWithError("Searching for a path failed: the end node could not be reached");
                return;
            }
            path = nodes;
            vectorPath = new List<Vector3>(nodes.Count + 1);
            for (int i = 0; i < nodes.Count; i++)
            {
                vectorPath.Add((Vector3)nodes[i].position);
            }
            // Like the Seeker's start/end modifier: the end points are the closest points on the
            // first and last nodes.
            if (vectorPath.Count == 1)
            {
                vectorPath.Add(vectorPath[0]);
            }
            vectorPath[0] = startPoint;
            vectorPath[vectorPath.Count - 1] = endPoint;
            CompleteState = PathCompleteState.Complete;
        }
    }
}
