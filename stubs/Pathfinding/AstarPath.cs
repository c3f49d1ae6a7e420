// Stand-in for the A* Pathfinding Project's AstarPath and AstarData: graph holder, scanning, nearest-node queries, work items and the path queue.
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

/// <summary>
/// Scene singleton of the pathfinding system. Path requests are queued and calculated in Update
/// (their callbacks come back from there, as with a background pathfinder); work items and graph
/// updates run immediately.
/// </summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData data = new AstarData();
    public bool scanOnStartup = true;
    public float maxNearestNodeDistance = 100f;
    /// <summary>Upper bound on nodes expanded by one path search (0 = no limit).</summary>
    public int maxSearchedNodes = 0;
    public bool isScanning { get; private set; }

    private readonly Queue<Path> pathQueue = new Queue<Path>();
    private readonly Queue<AstarWorkItem> workItems = new Queue<AstarWorkItem>();
    private bool workItemsRunning;

    protected virtual void Awake()
    {
        active = this;
        data.owner = this;
        if (scanOnStartup && data.graphs.Length > 0)
        {
            Scan();
        }
    }

    protected virtual void OnEnable()
    {
        if (active == null)
        {
            active = this;
        }
    }

    protected virtual void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    protected virtual void Update()
    {
        FlushWorkItems();
        ProcessPathQueue();
    }

    public void Scan()
    {
        Scan(data.graphs);
    }

    public void Scan(NavGraph[] graphsToScan)
    {
        isScanning = true;
        try
        {
            foreach (NavGraph g in graphsToScan)
            {
                if (g != null)
                {
                    g.active = this;
                    g.ScanInternal();
                }
            }
            data.RenumberNodes();
        }
        finally
        {
            isScanning = false;
        }
    }

    public NNInfo GetNearest(Vector3 position)
    {
        return GetNearest(position, NNConstraint.None);
    }

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        NNInfo best = NNInfo.Empty;
        float bestDist = float.PositiveInfinity;
        NavGraph[] gs = data.graphs;
        for (int i = 0; i < gs.Length; i++)
        {
            if (gs[i] == null || (constraint != null && !constraint.SuitableGraph(i, gs[i])))
            {
                continue;
            }
            NNInfo info = gs[i].GetNearest(position, constraint);
            if (info.node == null)
            {
                continue;
            }
            float d = (info.position - position).sqrMagnitude;
            if (d < bestDist)
            {
                bestDist = d;
                best = info;
            }
        }
        return best;
    }

    /// <summary>Runs the item at once (work items may edit the graphs).</summary>
    public void AddWorkItem(AstarWorkItem item)
    {
        workItems.Enqueue(item);
        FlushWorkItems();
    }

    public void FlushWorkItems()
    {
        if (workItemsRunning)
        {
            return;
        }
        workItemsRunning = true;
        try
        {
            while (workItems.Count > 0)
            {
                AstarWorkItem item = workItems.Peek();
                if (item.init != null)
                {
                    item.init();
                    item.init = null;
                }
                if (item.initWithContext != null)
                {
                    item.initWithContext(WorkItemContext.Instance);
                    item.initWithContext = null;
                }
                bool done = true;
                if (item.update != null)
                {
                    done = item.update(true);
                }
                else if (item.updateWithContext != null)
                {
                    done = item.updateWithContext(WorkItemContext.Instance, true);
                }
                else if (item.callback != null)
                {
                    item.callback();
                }
                else if (item.callbackWithContext != null)
                {
                    item.callbackWithContext(WorkItemContext.Instance);
                }
                workItems.Dequeue();
                if (!done)
                {
                    Debug.LogError("AstarWorkItem did not complete when forced");
                }
            }
        }
        finally
        {
            workItemsRunning = false;
        }
    }

    /// <summary>Queues a path; it is calculated and its callback called on the next Update.</summary>
    public static void StartPath(Path path, bool pushToFront = false)
    {
        AstarPath astar = active;
        if (astar == null)
        {
            Debug.LogError("There is no AstarPath object in the scene or it has not been initialized yet");
            path.FailWithError("No AstarPath object in the scene");
            path.ReturnPath();
            return;
        }
        // pushToFront is ignored here, so the path always joins the back of the queue. The
        // library's AstarPath puts such a path ahead of the paths already waiting.
        path.PipelineState = PathState.PathQueue;
        astar.pathQueue.Enqueue(path);
    }

    private void ProcessPathQueue(Path until = null)
    {
        FlushWorkItems();
        int count = pathQueue.Count;
        while (count-- > 0)
        {
            Path p = pathQueue.Dequeue();
            if (p.PipelineState == PathState.PathQueue)
            {
                p.Calculate(this);
                p.ReturnPath();
            }
            if (p == until)
            {
                break;
            }
        }
    }
}

namespace Pathfinding
{
    /// <summary>Holds the graphs of an AstarPath.</summary>
    [Serializable]
    public class AstarData
    {
        public static AstarPath active { get { return AstarPath.active; } }

        [NonSerialized]
        internal AstarPath owner;
        public NavGraph[] graphs = new NavGraph[0];

        public NavGraph AddGraph(Type type)
        {
            var graph = (NavGraph)Activator.CreateInstance(type);
            var list = new List<NavGraph>(graphs);
            graph.graphIndex = (uint)list.Count;
            graph.active = owner != null ? owner : AstarPath.active;
            list.Add(graph);
            graphs = list.ToArray();
            return graph;
        }

        public T AddGraph<T>() where T : NavGraph
        {
            return (T)AddGraph(typeof(T));
        }

        internal void RenumberNodes()
        {
            int index = 0;
            foreach (NavGraph g in graphs)
            {
                if (g != null)
                {
                    g.GetNodes(n => n.NodeIndex = index++);
                }
            }
        }
    }

    public struct NNInfo
    {
        public readonly GraphNode node;
        /// <summary>Closest point on the node to the queried position.</summary>
        public readonly Vector3 position;

        public static readonly NNInfo Empty = new NNInfo(null, new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity));

        public NNInfo(GraphNode node, Vector3 position)
        {
            this.node = node;
            this.position = position;
        }
    }

    /// <summary>Filter for nearest-node queries.</summary>
    public class NNConstraint
    {
        public GraphMask graphMask = GraphMask.everything;
        public bool constrainArea;
        public int area = -1;
        public bool constrainWalkability = true;
        public bool walkable = true;
        public bool constrainTags = true;
        public int tags = -1;
        /// <summary>Only nodes within AstarPath.maxNearestNodeDistance qualify.</summary>
        public bool constrainDistance = true;

        public virtual bool SuitableGraph(int graphIndex, NavGraph graph)
        {
            return graphMask.Contains(graphIndex);
        }

        public virtual bool Suitable(GraphNode node)
        {
            if (constrainWalkability && node.Walkable != walkable)
            {
                return false;
            }
            if (constrainArea && area >= 0 && node.Area != area)
            {
                return false;
            }
            if (constrainTags && ((tags >> (int)node.Tag) & 1) == 0)
            {
                return false;
            }
            return true;
        }

        public static NNConstraint Default { get { return new NNConstraint(); } }

        /// <summary>A new constraint that accepts every node of every graph, at any distance.</summary>
        public static NNConstraint None
        {
            get
            {
                return new NNConstraint
                {
                    constrainWalkability = false,
                    constrainArea = false,
                    constrainTags = false,
                    constrainDistance = false,
                    graphMask = GraphMask.everything,
                };
            }
        }
    }

    public class PathNNConstraint : NNConstraint
    {
        public static new PathNNConstraint Default { get { return new PathNNConstraint { constrainArea = true }; } }
    }

    /// <summary>Bit mask of graph indices.</summary>
    [Serializable]
    public struct GraphMask
    {
        public int value;

        public GraphMask(int value)
        {
            this.value = value;
        }

        public static GraphMask everything { get { return new GraphMask(-1); } }

        public bool Contains(int graphIndex)
        {
            return ((value >> graphIndex) & 1) != 0;
        }

        public override string ToString() { return value.ToString(); }
    }

    public interface IWorkItemContext
    {
    }

    internal sealed class WorkItemContext : IWorkItemContext
    {
        internal static readonly WorkItemContext Instance = new WorkItemContext();
    }

    /// <summary>A piece of work that may edit the graphs safely.</summary>
    public struct AstarWorkItem
    {
        public Action init;
        public Action<IWorkItemContext> initWithContext;
        public Func<bool, bool> update;
        public Func<IWorkItemContext, bool, bool> updateWithContext;
        internal Action callback;
        internal Action<IWorkItemContext> callbackWithContext;

        public AstarWorkItem(Action callback)
        {
            this.callback = callback;
            init = null;
            initWithContext = null;
            update = null;
            updateWithContext = null;
            callbackWithContext = null;
        }
    }
}
