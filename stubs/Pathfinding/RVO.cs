// Stand-in for the A* Pathfinding Project's Pathfinding.RVO: RVOSimulator, RVOController, IAgent, RVODestinationCrowdedBehavior (state only; no local avoidance is simulated).
using System;
using UnityEngine;
using Pathfinding.Jobs;

namespace Pathfinding.RVO
{
    public interface IAgent
    {
        int AgentIndex { get; }
    }

    internal sealed class Agent : IAgent
    {
        public int AgentIndex { get; internal set; }
        public Vector3 Position { get; set; }
        public bool Locked { get; set; }
    }

    /// <summary>Scene singleton of the local avoidance simulation.</summary>
    public class RVOSimulator : VersionedMonoBehaviour
    {
        public static RVOSimulator active;

        internal int agentCount;

        protected virtual void OnEnable()
        {
            active = this;
        }

        protected virtual void OnDisable()
        {
            if (active == this)
            {
                active = null;
            }
        }
    }

    public class RVOController : VersionedMonoBehaviour
    {
        public bool locked;

        private Agent agent;

        /// <summary>The simulator's agent (created on first use).</summary>
        public IAgent rvoAgent
        {
            get
            {
                if (agent == null)
                {
                    agent = new Agent();
                    if (RVOSimulator.active != null)
                    {
                        agent.AgentIndex = RVOSimulator.active.agentCount++;
                    }
                }
                agent.Position = transform.position;
                agent.Locked = locked;
                return agent;
            }
        }
    }

    /// <summary>Stops agents whose destination is crowded. Without a simulation no destination is ever crowded.</summary>
    [Serializable]
    public struct RVODestinationCrowdedBehavior
    {
        public bool enabled;
        public float densityThreshold;
        public bool returnAfterBeingPushedAway;
        public float progressAverage;
        private bool wasStopped;

        public RVODestinationCrowdedBehavior(bool enabled, float densityFraction, bool returnAfterBeingPushedAway)
        {
            this.enabled = enabled;
            densityThreshold = densityFraction;
            this.returnAfterBeingPushedAway = returnAfterBeingPushedAway;
            progressAverage = 0f;
            wasStopped = false;
        }

        public void ReadJobResult(ref JobDensityCheck jobResult, int index)
        {
            bool crowded = jobResult.outThresholdResult[index];
            progressAverage = jobResult.progressAverage[index];
            // Execute never reports crowding in this stub, so wasStopped always ends false and an
            // agent is never stopped at a crowded destination, unlike the library's behaviour.
            wasStopped = enabled && crowded;
        }

        /// <summary>Per-agent density check over the agents set with Set.</summary>
        public struct JobDensityCheck : IJobParallelForBatched
        {
            internal int[] agentIndex;
            internal Vector3[] agentDestination;
            internal float[] agentTargetPoint;
            internal float[] densityThreshold;
            internal bool[] outThresholdResult;
            internal float[] progressAverage;
            internal float deltaTime;

            public JobDensityCheck(int size, float deltaTime)
            {
                agentIndex = new int[size];
                agentDestination = new Vector3[size];
                agentTargetPoint = new float[size];
                densityThreshold = new float[size];
                outThresholdResult = new bool[size];
                progressAverage = new float[size];
                this.deltaTime = deltaTime;
            }

            public void Set(int index, int rvoAgentIndex, Vector3 destination, float densityThreshold, float progressAverage)
            {
                agentIndex[index] = rvoAgentIndex;
                agentDestination[index] = destination;
                this.densityThreshold[index] = densityThreshold;
                this.progressAverage[index] = progressAverage;
            }

            public void Execute(int startIndex, int count)
            {
                for (int i = startIndex; i < startIndex + count; i++)
                {
                    // No simulated neighbours: the density around every destination is zero.
                    outThresholdResult[i] = false;
                }
            }

            public void Dispose()
            {
                agentIndex = null;
                agentDestination = null;
                agentTargetPoint = null;
                densityThreshold = null;
                outThresholdResult = null;
                progressAverage = null;
            }
        }
    }
}
