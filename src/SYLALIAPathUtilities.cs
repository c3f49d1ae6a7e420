using System;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Grid graph helpers for the path builders. BFS gathers the nodes around a point and takes away
/// their diagonal connections, so a path drawn through them can only turn at right angles;
/// SetDiagonalConnections gives them back.
/// </summary>
public static class SYLALIAPathUtilities
{
    /// <summary>
    /// Breadth-first search from seed, at most depth steps out, over walkable nodes whose tag is in
    /// tagMask (bit n for tag n) and that pass the filter. Every node reached loses its diagonal
    /// connections. Returns the nodes reached, seed first.
    /// </summary>
    public static IEnumerable<GraphNode> BFS(GraphNode seed, int depth, int tagMask = -1, Func<GraphNode, bool> filter = null)
    {
        List<GraphNode> result = new List<GraphNode>();
        if (seed == null || !IsSuitable(seed, tagMask, filter))
        {
            return result;
        }

        HashSet<GraphNode> visited = new HashSet<GraphNode>();
        List<GraphNode> currentRing = new List<GraphNode>();
        List<GraphNode> nextRing = new List<GraphNode>();

        visited.Add(seed);
        currentRing.Add(seed);

        for (int step = 0; step <= depth && currentRing.Count > 0; step++)
        {
            for (int i = 0; i < currentRing.Count; i++)
            {
                GraphNode node = currentRing[i];
                result.Add(node);

                if (step == depth)
                {
                    continue;
                }

                node.GetConnections(other =>
                {
                    if (!visited.Contains(other) && IsSuitable(other, tagMask, filter))
                    {
                        visited.Add(other);
                        nextRing.Add(other);
                    }
                });
            }

            List<GraphNode> swap = currentRing;
            currentRing = nextRing;
            nextRing = swap;
            nextRing.Clear();
        }

        for (int i = 0; i < result.Count; i++)
        {
            if (result[i] is GridNode gridNode)
            {
                SetDiagonalConnections(gridNode, false);
            }
        }

        return result;
    }

    private static bool IsSuitable(GraphNode node, int tagMask, Func<GraphNode, bool> filter)
    {
        return node.Walkable && ((tagMask >> (int)node.Tag) & 1) != 0 && (filter == null || filter(node));
    }

    /// <summary>
    /// Off: the node and its diagonal neighbours stop linking to each other. On: the connections
    /// of the node and of its diagonal neighbours are worked out again by the graph.
    /// </summary>
    public static void SetDiagonalConnections(GridNode node, bool enabled)
    {
        GridGraph graph = node.Graph as GridGraph;

        if (enabled)
        {
            if (graph == null)
            {
                return;
            }

            graph.CalculateConnections(node);
            for (int dir = 4; dir < 8; dir++)
            {
                GridNode neighbour = graph.GetNode(node.XCoordinateInGrid + graph.neighbourXOffsets[dir], node.ZCoordinateInGrid + graph.neighbourZOffsets[dir]);
                if (neighbour != null)
                {
                    graph.CalculateConnections(neighbour);
                }
            }

            return;
        }

        for (int dir = 4; dir < 8; dir++)
        {
            GridNodeBase neighbour = node.GetNeighbourAlongDirection(dir);
            node.SetConnectionInternal(dir, false);

            if (neighbour is GridNode gridNeighbour)
            {
                // Diagonal directions 4..7 point (1,-1), (1,1), (-1,1), (-1,-1); the reverse of d is
                // two steps round.
                gridNeighbour.SetConnectionInternal(((dir - 4 + 2) % 4) + 4, false);
            }
        }
    }
}
