// Stand-in for UnityEngine coroutines: YieldInstruction, Coroutine, WaitForSeconds(Realtime), WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, and the runner the loop drives.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal CoroutineRunner.Wait wait;
        internal float waitUntil;
        internal object waitTarget;
        internal int yieldFrame;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// In Unity this type is a CustomYieldInstruction, an IEnumerator that is polled through
    /// keepWaiting. Here it only carries waitTime, which CoroutineRunner.Advance reads once, when
    /// it is yielded, to set a realtime deadline.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>An operation that finishes over the frame loop; the completed event is raised on the main thread at
    /// the next frame, or at once for a handler added after it was raised.</summary>
    public class AsyncOperation : YieldInstruction
    {
        static readonly ConcurrentQueue<AsyncOperation> s_Finished = new ConcurrentQueue<AsyncOperation>();

        volatile bool m_Done;
        bool m_CompletedRaised;
        float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone
        {
            get { return m_Done; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_CompletedRaised)
                    value(this);
                else
                    m_Completed += value;
            }
            remove
            {
                m_Completed -= value;
            }
        }

        internal void SetProgress(float value)
        {
            m_Progress = value;
        }

        /// <summary>Marks the operation done (any thread); the completed event follows on the main thread.</summary>
        internal void MarkDone()
        {
            if (m_Done)
                return;
            m_Done = true;
            s_Finished.Enqueue(this);
        }

        internal static AsyncOperation CreateCompleted()
        {
            AsyncOperation op = new AsyncOperation();
            op.MarkDone();
            return op;
        }

        internal static void RaiseCompletions()
        {
            AsyncOperation op;
            int count = s_Finished.Count;
            while (count-- > 0 && s_Finished.TryDequeue(out op))
            {
                op.m_CompletedRaised = true;
                Action<AsyncOperation> handlers = op.m_Completed;
                op.m_Completed = null;
                if (handlers == null)
                    continue;
                try
                {
                    handlers(op);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearPending()
        {
            AsyncOperation op;
            while (s_Finished.TryDequeue(out op))
            {
            }
        }
    }

    internal static class CoroutineRunner
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            Realtime,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
            Operation
        }

        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        static readonly List<Coroutine> s_Active = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                string goName = (object)owner.m_GameObject == null ? owner.GetType().Name : owner.m_GameObject.m_Name;
                Debug.LogError("Coroutine couldn't be started because the the game object '" + goName + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.root = routine;
            co.stack.Push(routine);
            if (owner.m_Coroutines == null)
                owner.m_Coroutines = new List<Coroutine>();
            owner.m_Coroutines.Add(co);
            s_Active.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null || owner.m_Coroutines == null)
                return;
            foreach (Coroutine co in owner.m_Coroutines.ToArray())
            {
                if (ReferenceEquals(co.root, routine))
                    Finish(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null || !ReferenceEquals(routine.owner, owner))
                return;
            Finish(routine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_Coroutines == null || owner.m_Coroutines.Count == 0)
                return;
            foreach (Coroutine co in owner.m_Coroutines.ToArray())
                Finish(co);
        }

        static void Finish(Coroutine co)
        {
            if (co.done)
                return;
            co.done = true;
            co.stack.Clear();
            if (co.owner.m_Coroutines != null)
                co.owner.m_Coroutines.Remove(co);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.owner);
                    Finish(co);
                    return;
                }
                if (co.done)
                    return;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                co.yieldFrame = Time.frameCount;
                co.waitTarget = null;
                if (yielded == null)
                {
                    co.wait = Wait.NextFrame;
                    return;
                }
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                {
                    co.wait = Wait.Seconds;
                    co.waitUntil = Time.time + seconds.m_Seconds;
                    return;
                }
                WaitForSecondsRealtime realtime = yielded as WaitForSecondsRealtime;
                if (realtime != null)
                {
                    co.wait = Wait.Realtime;
                    co.waitUntil = Time.realtimeSinceStartup + realtime.waitTime;
                    return;
                }
                if (yielded is WaitForEndOfFrame)
                {
                    co.wait = Wait.EndOfFrame;
                    return;
                }
                if (yielded is WaitForFixedUpdate)
                {
                    co.wait = Wait.FixedUpdate;
                    return;
                }
                Coroutine other = yielded as Coroutine;
                if (other != null)
                {
                    co.wait = Wait.Coroutine;
                    co.waitTarget = other;
                    return;
                }
                AsyncOperation operation = yielded as AsyncOperation;
                if (operation != null)
                {
                    co.wait = Wait.Operation;
                    co.waitTarget = operation;
                    return;
                }
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = Wait.NextFrame;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.wait)
            {
                case Wait.FixedUpdate:
                    return phase == Phase.FixedUpdate;
                case Wait.EndOfFrame:
                    return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update || co.yieldFrame >= Time.frameCount)
                return false;
            switch (co.wait)
            {
                case Wait.NextFrame:
                    return true;
                case Wait.Seconds:
                    return Time.time >= co.waitUntil;
                case Wait.Realtime:
                    return Time.realtimeSinceStartup >= co.waitUntil;
                case Wait.Coroutine:
                    return ((Coroutine)co.waitTarget).done;
                case Wait.Operation:
                    return ((AsyncOperation)co.waitTarget).isDone;
            }
            return true;
        }

        internal static void Resume(Phase phase)
        {
            if (s_Active.Count == 0)
                return;
            Coroutine[] snapshot = s_Active.ToArray();
            foreach (Coroutine co in snapshot)
            {
                if (co.done)
                    continue;
                if (co.owner.m_Destroyed)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, phase))
                    Advance(co);
            }
            if (phase == Phase.Update)
            {
                // a coroutine waiting on one that finished in this pass goes on in the same frame
                bool progressed = true;
                while (progressed)
                {
                    progressed = false;
                    foreach (Coroutine co in s_Active.ToArray())
                    {
                        if (!co.done && co.wait == Wait.Coroutine && ((Coroutine)co.waitTarget).done
                            && co.yieldFrame < Time.frameCount && !co.owner.m_Destroyed)
                        {
                            Advance(co);
                            progressed = true;
                        }
                    }
                }
            }
            s_Active.RemoveAll(c => c.done);
        }

        internal static void Reset()
        {
            foreach (Coroutine co in s_Active)
                co.done = true;
            s_Active.Clear();
            AsyncOperation.ClearPending();
        }
    }
}
