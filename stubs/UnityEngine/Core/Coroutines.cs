// Stand-in for Unity's coroutine scheduler and yield instructions; written for this project, not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator root;
        internal string methodName;
        internal object waitingFor;
        internal float waitUntil;
        internal bool finished;
        internal int advancedInFrame = -1;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f)
                {
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup + 1e-6f >= waitUntil)
                {
                    waitUntil = -1f;
                    return false;
                }
                return true;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Progress stays at 1 here, and nothing in this class raises completed, unlike Unity,
        /// where progress rises from 0 as the operation runs and completed fires when it ends.
        /// </summary>
        public float progress { get; internal set; } = 1f;

        public event Action<AsyncOperation> completed;
    }
}

namespace StandIn
{
    /// <summary>Runs coroutines: started at once up to their first yield, resumed in the frame after Update.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear()
        {
            running.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner)
            {
                Finish(routine);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && c.root == routine)
                {
                    Finish(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && c.methodName == methodName)
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Finish(c);
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.finished = true;
            running.Remove(c);
        }

        internal static void Tick()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.finished)
                {
                    continue;
                }
                if (ReferenceEquals(c.owner, null) || c.owner.destroyed)
                {
                    Finish(c);
                    continue;
                }
                if (c.advancedInFrame == Time.frameCount || IsWaiting(c))
                {
                    // A coroutine that yielded in this frame resumes in the next one at the earliest.
                    continue;
                }
                Advance(c);
            }
        }

        private static bool IsWaiting(Coroutine c)
        {
            object w = c.waitingFor;
            if (w is WaitForSeconds)
            {
                return Time.time + 1e-6f < c.waitUntil;
            }
            if (w is Coroutine other)
            {
                return !other.finished;
            }
            if (w is CustomYieldInstruction custom)
            {
                return custom.keepWaiting;
            }
            return false;
        }

        /// <summary>Moves the coroutine on until it yields something to wait for, or ends.</summary>
        private static void Advance(Coroutine c)
        {
            c.waitingFor = null;
            c.advancedInFrame = Time.frameCount;
            while (c.stack.Count > 0 && !c.finished)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.finished)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                {
                    c.waitingFor = wait;
                    c.waitUntil = Time.time + wait.m_Seconds;
                    return;
                }
                if (current is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting)
                    {
                        c.waitingFor = null;
                        return;
                    }
                    c.waitingFor = custom;
                    return;
                }
                // A yielded AsyncOperation, like null or any other value, only holds the coroutine
                // until the next frame in this stub, unlike Unity, which waits until the operation
                // is done.
                c.waitingFor = current;
                return;
            }
            if (c.stack.Count == 0)
            {
                Finish(c);
            }
        }
    }
}
