// Stands in for the engine's coroutine types (YieldInstruction, WaitForSeconds, Coroutine, ...) and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the things a coroutine can yield to wait.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        /// <summary>Waits seconds of scaled time.</summary>
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A wait that lasts while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        /// <summary>True while the coroutine must keep waiting.</summary>
        public abstract bool keepWaiting { get; }

        /// <summary>Always null.</summary>
        public object Current
        {
            get { return null; }
        }

        /// <summary>Same as keepWaiting.</summary>
        public bool MoveNext()
        {
            return keepWaiting;
        }

        /// <summary>Does nothing.</summary>
        public void Reset()
        {
        }
    }

    /// <summary>Waits the given seconds of unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float waitUntil;

        /// <summary>Waits time seconds of unscaled time from now.</summary>
        public WaitForSecondsRealtime(float time)
        {
            waitUntil = Time.realtimeSinceStartup + time;
        }

        /// <summary>True until the time has passed.</summary>
        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < waitUntil; }
        }
    }

    /// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs to its end before its caller goes on). Yielding one waits for it.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        private object waitingOn;
        private int yieldFrame;
        private float resumeAt;
        internal bool done;

        private Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            stack.Push(routine);
            this.owner = owner;
        }

        /// <summary>Runs routine up to its first wait and schedules the rest; owner null = runs until it ends or the world resets.</summary>
        internal static Coroutine Start(IEnumerator routine, MonoBehaviour owner)
        {
            Coroutine coroutine = new Coroutine(routine, owner);
            coroutine.Advance();
            if (!coroutine.done)
            {
                World.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        /// <summary>True when the thing waited on is over: not before the next frame, then per its kind.</summary>
        internal bool Ready
        {
            get
            {
                if (Time.frameCount <= yieldFrame)
                {
                    return false;
                }
                switch (waitingOn)
                {
                    case WaitForSeconds _:
                        return Time.time >= resumeAt;
                    case Coroutine other:
                        return other.done;
                    default:
                        return true;
                }
            }
        }

        /// <summary>Runs the iterators on until the next wait or the end.</summary>
        internal void Advance()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                {
                    // Stopped while it ran, e.g. it deactivated its own object.
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = top.Current;
                yieldFrame = Time.frameCount;
                if (waitingOn is WaitForSeconds wait)
                {
                    resumeAt = Time.time + wait.seconds;
                }
                return;
            }
            done = true;
        }

        /// <summary>Ends the coroutine where it stands.</summary>
        internal void Stop()
        {
            stack.Clear();
            done = true;
        }
    }
}
