// Stand-in for Unity's coroutine scheduler: Coroutine, YieldInstruction, WaitForSeconds, and the list of running
// coroutines the engine resumes once a frame (after Update), in simulated game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Coroutine waitingFor;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal int resumeFrame;
        internal double resumeTime;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                bool moved;
                try
                {
                    moved = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    moved = false;
                }
                if (co.done)
                {
                    return; // stopped from inside
                }
                if (!moved)
                {
                    Finish(co);
                    return;
                }
                object current = co.routine.Current;
                IEnumerator nested = current as IEnumerator;
                Coroutine awaited = current as Coroutine;
                if (nested != null)
                {
                    awaited = Start(co.owner, nested);
                }
                if (awaited != null)
                {
                    if (awaited.done)
                    {
                        continue;
                    }
                    co.waitingFor = awaited;
                    awaited.waiters.Add(co);
                    return;
                }
                // Any yielded value other than a Coroutine, an IEnumerator or WaitForSeconds, null
                // included, resumes on the next frame's coroutine phase here, whereas Unity gives
                // some other yield instructions, such as WaitForEndOfFrame, their own timing.
                WaitForSeconds wait = current as WaitForSeconds;
                co.resumeFrame = Engine.FrameCount + 1;
                co.resumeTime = wait != null ? Engine.Now + wait.seconds : 0;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            List<Coroutine> waiters = new List<Coroutine>(co.waiters);
            co.waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (!w.done && w.waitingFor == co)
                {
                    w.waitingFor = null;
                    Advance(w);
                }
            }
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == owner && ReferenceEquals(co.routine, routine))
                {
                    Stop(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    Stop(co);
                }
            }
        }

        // The frame's coroutine phase: resumes every coroutine whose wait is over.
        internal static void Resume()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.waitingFor != null)
                {
                    continue;
                }
                if (co.resumeFrame <= Engine.FrameCount && Engine.Now >= co.resumeTime - 1e-6)
                {
                    Advance(co);
                }
            }
        }
    }
}
