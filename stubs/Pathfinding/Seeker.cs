// Stand-in for the A* Pathfinding Project's Seeker: starts path requests with its tags, tag penalties and graph mask and hands the results back.
using System;
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        /// <summary>Bit n allows tag n.</summary>
        public int traversableTags = -1;
        /// <summary>Penalty per tag (32 entries).</summary>
        public int[] tagPenalties = new int[32];
        public GraphMask graphMask = GraphMask.everything;

        /// <summary>Called for every path this Seeker completes (after the per-request callback).</summary>
        public OnPathDelegate pathCallback;
        public OnPathDelegate preProcessPath;
        public OnPathDelegate postProcessPath;

        private Path path;
        private OnPathDelegate tmpPathCallback;

        public Path GetCurrentPath()
        {
            return path;
        }

        public bool IsDone()
        {
            return path == null || path.PipelineState >= PathState.Returned;
        }

        public void CancelCurrentPathRequest(bool pool = true)
        {
            if (!IsDone())
            {
                path.FailWithError("Canceled by script (Seeker.CancelCurrentPathRequest)");
            }
        }

        public Path StartPath(Path p, OnPathDelegate callback = null)
        {
            return StartPath(p, callback, graphMask);
        }

        /// <summary>
        /// Queues the path with this Seeker's tags and penalties. A request still running is
        /// superseded: its callbacks are never called.
        /// </summary>
        public Path StartPath(Path p, OnPathDelegate callback, GraphMask graphMask)
        {
            if (p.nnConstraint != null)
            {
                p.nnConstraint.graphMask = graphMask;
            }
            p.enabledTags = traversableTags;
            p.tagPenalties = tagPenalties;
            p.callback += OnPathComplete;

            if (path != null && path.PipelineState <= PathState.Processing && path.CompleteState != PathCompleteState.Error)
            {
                path.FailWithError("Canceled path because a new one was requested.");
            }
            path = p;
            tmpPathCallback = callback;
            preProcessPath?.Invoke(p);
            AstarPath.StartPath(p);
            return p;
        }

        private void OnPathComplete(Path p)
        {
            if (p != path)
            {
                return;
            }
            if (this == null)
            {
                return;
            }
            postProcessPath?.Invoke(p);
            OnPathDelegate cb = tmpPathCallback;
            tmpPathCallback = null;
            cb?.Invoke(p);
            pathCallback?.Invoke(p);
        }

        protected virtual void OnDestroy()
        {
            CancelCurrentPathRequest();
        }
    }
}
